// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad service, not rebuilt. Only the members
// the game calls. Whether an ad is ready and the result a show reports come from AdStandIn, which a
// test sets (defaults: ready, Finished); AdStandIn.ShowCount counts the shows. Show calls back
// synchronously.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished,
        Skipped,
        Failed
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class AdStandIn
    {
        public static bool Ready = true;
        public static ShowResult Result = ShowResult.Finished;
        public static int ShowCount;

        // A fresh start: ready, Finished, no shows.
        public static void Reset()
        {
            Ready = true;
            Result = ShowResult.Finished;
            ShowCount = 0;
        }
    }

    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return AdStandIn.Ready;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            AdStandIn.ShowCount++;
            options.resultCallback(AdStandIn.Result);
        }
    }
}
