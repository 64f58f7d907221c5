using UnityEngine;
using UnityEngine.Advertisements;

public class CustomAdsManager : MonoBehaviour {

    public static CustomAdsManager Instance;

    [SerializeField]
    private string androidGameId = "YOUR_ANDROID_GAME_ID";

    [SerializeField]
    private string iosGameId = "YOUR_IOS_GAME_ID";

    [SerializeField]
    private bool enableTestMode = true;

    public int adImpressionCount;

    private bool isInterstitialReady;

    private bool isInterstitialsInited;

    void Awake() {
        if (Instance == null) {
            Instance = this;
            Initialize();
        } else {
            Destroy(gameObject);
        }
    }

    public void Initialize() {
        InitializeUnityAds();
        InitializeInterstitials();
    }

    private void InitializeUnityAds() {
        string gameId = null;

        //For live build only
        #if (UNITY_ANDROID)
        gameId = androidGameId;
        enableTestMode = false; // for live build only
        #endif
        if (string.IsNullOrEmpty(gameId)) {
            Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
        } else if (!Advertisement.isSupported) {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
        } else if (Advertisement.isInitialized) {
            Debug.Log("Unity Ads is already initialized.");
        } else {
            Advertisement.Initialize(gameId, enableTestMode);
        }
    }

    public void InitializeInterstitials() {
        if (!isInterstitialsInited) {
            UM_AdManager.OnInterstitialLoaded += HandleOnInterstitialLoaded;
            UM_AdManager.OnInterstitialLoadFail += HandleOnInterstitialLoadFail;

            UM_AdManager.OnInterstitialClosed += HandleOnInterstitialClosed;
            UM_AdManager.Init();
            isInterstitialsInited = true;
        }
        UM_AdManager.LoadInterstitialAd();
    }

    public void StartInterstitial() {
        UM_AdManager.StartInterstitialAd();
    }

    public void LoadInterstitial() {
        if (!GameConstants.Instance.isNoAdsPurchased) {
            UnityEngine.Debug.Log("Loading Ads");

            UM_AdManager.LoadInterstitialAd();
        } else {
            Debug.Log("No Ads Pruchased");
        }
    }

    public void ShowInterstitial() {
        if (!GameConstants.Instance.isNoAdsPurchased) {
            Debug.Log("Displaying Ads if proper count reached");

            adImpressionCount++;

            if (GameManager.Instance.currentLevel <= 10) { //Starting Levels
                if (adImpressionCount % 2 == 0) {
                    UM_AdManager.ShowInterstitialAd();
                }
            } else { //Regular Levels
                if (adImpressionCount % 1 == 0) {
                    UM_AdManager.ShowInterstitialAd();
                }
            }
        } else {
            Debug.Log("No Ads Pruchased");
        }
    }

    void HandleOnInterstitialClosed() {
        Debug.Log("Interstitial Ad was closed");

        isInterstitialReady = false;
        // Give a next ad request!
        LoadInterstitial();
    }

    private void HandleOnInterstitialLoadFail(int errorCode) {
        Debug.Log("Interstitial is failed to load with error: " + errorCode);
    }

    private void HandleOnInterstitialLoaded() {
        Debug.Log("Interstitial ad content ready");

        isInterstitialReady = true;
    }
}
