// Stand-in for the interstitial ad manager UM_AdManager (an ad service, not rebuilt). Only the
// members CustomAdsManager calls. Loading always succeeds at once; a show is counted in
// InterstitialsShown and closes at once.
using System;

public static class UM_AdManager
{
    public static event Action OnInterstitialLoaded = delegate { };
    public static event Action<int> OnInterstitialLoadFail = delegate { };
    public static event Action OnInterstitialClosed = delegate { };

    public static int InterstitialsShown;

    // A fresh start: nobody listening, no shows.
    public static void Reset()
    {
        OnInterstitialLoaded = delegate { };
        OnInterstitialLoadFail = delegate { };
        OnInterstitialClosed = delegate { };
        InterstitialsShown = 0;
    }

    public static void Init()
    {
    }

    public static void LoadInterstitialAd()
    {
        OnInterstitialLoaded();
    }

    // Loads an interstitial and shows it.
    public static void StartInterstitialAd()
    {
        LoadInterstitialAd();
        ShowInterstitialAd();
    }

    public static void ShowInterstitialAd()
    {
        InterstitialsShown++;
        OnInterstitialClosed();
    }
}
