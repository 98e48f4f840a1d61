/*
 * Shows Unity Ads rewarded videos from a persistent singleton and maps each result to the
 * AdsController callbacks. Start initializes the SDK once it is supported. A show call does
 * nothing unless an ad is ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsUnityScript : MonoBehaviour
{
	public static AdsUnityScript instance;

	void Awake ()
	{
		if (instance) {
			DestroyImmediate (gameObject);
		} else {
			DontDestroyOnLoad (gameObject);
			instance = this;
		}
	}

	void Start ()
	{
		string videoAdsId = "YOUR_UNITY_ADS_GAME_ID";
		if (Advertisement.isSupported)
		{
			if (!Advertisement.isInitialized)
            {
                // This is skipped on unsupported platforms, and the log below then reports false.
                Advertisement.Initialize(videoAdsId);
            }
		}
		Debug.Log ("Unity ads intialized " + Advertisement.isInitialized);
    }

    internal void ShowRewardedVideoAds()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhanler;
        // When no ad is ready, nothing is shown and no callback fires.
        if (Advertisement.IsReady())
        {
            Advertisement.Show(options);
        }
    }

    internal bool IsUnityRewardAdsReady()
    {
        return Advertisement.IsReady();
    }

    #region ADS
    private void AdCallbackhanler(ShowResult result)
    {
        switch(result)
        {
            case ShowResult.Finished:
                // A finished view reports completion before closing, so any reward is granted
                // before close handling runs.
                AdsController.instance._OnRewardedVideoComplete();
                AdsController.instance._OnRewardedVideoClosed();
                break;
            case ShowResult.Failed:
                AdsController.instance._OnRewardedVideoFailed();
                break;
            // A skipped view counts as failed, so skipping gives no reward.
            case ShowResult.Skipped:
                AdsController.instance._OnRewardedVideoFailed();
                break;
        }
    }
    #endregion
}
