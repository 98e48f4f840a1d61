// Stand-in for Unity Ads (UnityEngine.Advertisements): plain, an ad is ready once initialised and a shown one reports its result on the next frame; Mode makes it have none, fail or be skipped; each result is logged.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Not SDK API: whether ads fill, fail to show or are skipped.</summary>
        public static AdAvailability Mode { get; set; }

        /// <summary>Not SDK API: how many ads were put on screen.</summary>
        public static int AdsShown { get; private set; }

        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        internal static void ResetStandIn()
        {
            Mode = AdAvailability.Filled;
            AdsShown = 0;
            isInitialized = false;
        }

        public static void Initialize(string gameId, bool testMode = false)
        {
            if (string.IsNullOrEmpty(gameId))
            {
                Debug.LogError("Unity Ads: no game id");
                return;
            }
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized && Mode != AdAvailability.NoFill;
        }

        public static void Show(ShowOptions options)
        {
            ShowResult result;
            if (!IsReady() || Mode == AdAvailability.ShowFails)
            {
                result = ShowResult.Failed;
            }
            else
            {
                AdsShown++;
                result = Mode == AdAvailability.Skipped ? ShowResult.Skipped : ShowResult.Finished;
            }
            Debug.Log("Unity Ads: rewarded video " + result);
            Action<ShowResult> callback = options?.resultCallback;
            if (callback != null) AdCallbacks.Post(() => callback(result));
        }
    }
}
