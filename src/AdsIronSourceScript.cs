/*
 * Wraps the IronSource SDK as a persistent singleton that loads and shows interstitial, banner and
 * rewarded video ads. Awake sets the app key and initializes the SDK, so it must run before any
 * load or show call. OnEnable subscribes private handlers to the SDK's static events, and these
 * handlers report results to AdsController.instance. The isLoadedInterstitial flag is shared by
 * the show, load and event code: only a ready event sets it, and a load request or a show clears
 * it. Banners are loaded on request, but they are displayed only if AdsController still wants one
 * when loading completes.
 */
using UnityEngine;

public class AdsIronSourceScript : MonoBehaviour
{
	public static AdsIronSourceScript instance;
	/// <summary>
	/// Copied from AdsController.isLog in Awake; it only gates some logs, and several handlers
	/// print unconditionally.
	/// </summary>
	private bool isLog = false;
	
	private string ironAppKey;
	/// <summary>
	/// True only from an interstitial ready event until the next load request or show.
	/// </summary>
	internal bool isLoadedInterstitial = false;

	void OnApplicationPause(bool pause)
	{
		// Forwards the pause and resume state to the SDK.
		IronSource.Agent.onApplicationPause(pause);
	}

	void Awake ()
	{
		// A later copy destroys itself, so the SDK is initialized only once for the game's
		// lifetime.
		if (instance) {
			DestroyImmediate (gameObject);
		} else {
			DontDestroyOnLoad (gameObject);
			instance = this;
			isLog = AdsController.isLog;
			// When nothing has set the key yet, SetId supplies the built-in one, because init
			// below needs a key.
			if (string.IsNullOrEmpty (ironAppKey)) {
				SetId ("YOUR_IRONSOURCE_APP_KEY");
			}
			// Registers all three ad units in one call; the load and show methods here assume this
			// has already run.
			IronSource.Agent.init (ironAppKey, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);
			IronSource.Agent.validateIntegration ();
		}
	}

	public void SetId(string _ironAppKey)
	{
		if (isLog) {
			Debug.Log ("GARSADEX_IRON_APP_KEY " + _ironAppKey);
		}
		ironAppKey = _ironAppKey;
	}

	void OnEnable()
	{
		// Every handler is attached while the component is enabled; without this, SDK results
		// would never reach the flag or AdsController.
		IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
		IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
		IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
		IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
		IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
		IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
		IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

		IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
		IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
		IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
		IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
		IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
		IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;

		IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
		IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
	}

	public void LoadInterstitial()
	{
		if (isLog) {
			Debug.Log ("GARSADEX_LOAD_INTERS_IRON");
		}
		// The flag is cleared before requesting, so a ShowInterstitial call made while loading
		// requests again instead of showing.
		isLoadedInterstitial = false;
		IronSource.Agent.loadInterstitial ();
	}

	public void ShowInterstitial()
	{
		if (isLog) {
			Debug.Log ("GARSADEX_SHOW_INTERS_IRON");
		}
		// When nothing is ready, the call shows no ad and only starts a load, so the caller gets
		// no immediate ad.
		if (isLoadedInterstitial) {
			IronSource.Agent.showInterstitial ();
			// Clearing after showing means each ad is shown once; the closed handler then starts
			// loading the next one.
			isLoadedInterstitial = false;
		} else {
			LoadInterstitial ();
		}
	}

	#region Interstitial Delegate Methods

	//Invoked when the interstitial ad fails to load.
	void InterstitialAdLoadFailedEvent (IronSourceError error)
	{
	}

	void InterstitialAdShowSucceededEvent ()
	{
	}

	//Invoked when the ad fails to show.
	void InterstitialAdShowFailedEvent (IronSourceError error)
	{
	}

	//Invoked when end user clicked on the interstitial ad.
	void InterstitialAdClickedEvent ()
	{
	}

	//Invoked when the interstitial ad closed and the user goes back to the application screen.
	void InterstitialAdClosedEvent ()
	{
		// The next ad is requested before AdsController is notified, so a show attempted in that
		// callback still finds the flag false.
		LoadInterstitial ();
		AdsController.instance._OnInterstitialClosed();
	}
    #endregion

    #region Interstitial Delegate Methods

    void InterstitialAdReadyEvent ()
	{
		// This is the only place the flag becomes true.
		isLoadedInterstitial = true;
		AdsController.instance._OnInterstitialLoaded();
    }

	void InterstitialAdOpenedEvent ()
	{
		AdsController.instance._OnInterstitialOpenning();
    }
    #endregion

    public void ShowBanner()
	{
		if (isLog) {
			Debug.Log ("GARSADEX_LOAD_BANNER_IRON");
		}
        // This only loads a smart banner at the bottom; whether it appears is decided in
        // BannerAdLoadedEvent.
        IronSource.Agent.loadBanner(IronSourceBannerSize.SMART_BANNER, IronSourceBannerPosition.BOTTOM);
    }
    public void HideBanner()
	{
		if (isLog) {
			Debug.Log ("GARSADEX_HIDE_BANNER_IRON");
		}
		IronSource.Agent.hideBanner ();
	}

    #region Banner Delegate Methods

    void BannerAdLoadedEvent ()
	{
		// The decision uses AdsController's wish at load completion, so a hide requested during
		// loading still wins.
		if(AdsController.instance.isShowBanner)
        {
            AdsController.instance.isShowBannerIron = true;
            IronSource.Agent.displayBanner();
			if (isLog) {
				Debug.Log ("GARSADEX_SHOW_BANNER");
			}
		} else {
            // This log is not gated by isLog.
            IronSource.Agent.hideBanner();
            Debug.Log ("GARSADEX_HIDE_BANNER");
        }
    }

	void BannerAdLoadFailedEvent (IronSourceError error)
	{
        // Marks the IronSource banner as not shown before notifying, so AdsController sees the
        // updated flag.
        AdsController.instance.isShowBannerIron = false;
        AdsController.instance._OnBannerLoadFailed();
    }

	void BannerAdClickedEvent ()
	{
	}

	void BannerAdScreenPresentedEvent ()
	{
	}

	void BannerAdScreenDismissedEvent ()
	{
    }

    void BannerAdLeftApplicationEvent ()
	{
	}

    internal void ShowRewardedVideo()
    {
        // When no video is available, this only logs, and AdsController receives no failure
        // callback.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
			if (isLog) {
				Debug.Log ("GARSADEX_SHOW_REWARDED_IRON");
			}
			IronSource.Agent.showRewardedVideo();
        } else {
			Debug.Log ("GARSADEX_FAIL_REWARDED_IRON");
		}
    }

    // Invoked when the Rewarded Video Ad Unit is opened
    void RewardedVideoAdOpenedEvent()
    {
		if (isLog) {
			Debug.Log ("GARSADEX_OPEN_REWARDED_IRON");
		}
    }

    //Invoked when the rewarded video is closed and the user goes back to the application screen.
    void RewardedVideoAdClosedEvent()
    {
		if (isLog) {
			Debug.Log ("GARSADEX_SHOW_CLOSE_REWARDED_IRON");
		}
        // Closing is reported separately from the reward, so AdsController may receive both a
        // complete call and a closed call.
        AdsController.instance._OnRewardedVideoClosed();

	}

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
    }

    void RewardedVideoAdStartedEvent()
    {
    }

    void RewardedVideoAdEndedEvent()
    {
        Debug.Log ("GARSADEX_SHOW_END_REWARDED_IRON");
    }

    //Invoked when the user completed the video and should be rewarded
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        Debug.Log("GARSADEX_COMPLETED_REWARDED_IRON");
        // Reward is granted through this SDK event, not through the closed or ended events.
        AdsController.instance._OnRewardedVideoComplete();
    }

    //Invoked when the Rewarded Video failed to show
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("GARSADEX_SHOW_FAIL_REWARDED_IRON");
        // Show failures go to the same AdsController callback that AdsUnityScript uses.
        AdsController.instance._OnRewardedVideoFailed();
    }
    #endregion

    /// <summary>
    /// Reports rewarded video availability only; interstitial readiness is tracked by
    /// isLoadedInterstitial.
    /// </summary>
    public bool IsLoaded()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
	}
}
