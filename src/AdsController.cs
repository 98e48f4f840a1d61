using UnityEngine;

/// <summary>
/// Persistent singleton that mediates the ad networks: interstitials and banners go to
/// AdsIronSourceScript, rewarded video to ironSource or, when it has none, to AdsUnityScript.
/// The network scripts report back through the underscore callbacks, which raise the static events.
/// </summary>
public class AdsController : MonoBehaviour
{
	public static AdsController instance;
	public static bool isLog = false;

	public delegate void AdsControllerAction();

	public static event AdsControllerAction OnInterstitialOpening;
	public static event AdsControllerAction OnInterstitialClosed;
	public static event AdsControllerAction OnRewardedVideoComplete;
	public static event AdsControllerAction OnRewardedVideoClosed;
	public static event AdsControllerAction OnRewardedVideoFailed;

	/// <summary>
	/// True while an interstitial is wanted on screen as soon as one is loaded; clearing it cancels
	/// a pending show.
	/// </summary>
	internal bool isShowInterstitial = false;
	internal bool isLoadedInterstitial = false;
	internal bool isShowBanner = false;
	internal bool isShowBannerIron = false;

	void Awake ()
	{
		if (instance) {
			DestroyImmediate (gameObject);
		} else {
			DontDestroyOnLoad (gameObject);
			instance = this;
		}
	}

	public void SetModeActive(int _modeActive)
	{
		if (isLog) {
			Debug.Log ("GARSADEX_MODE_ACTIVE " + _modeActive);
		}
	}

	#region Banner
	public void ShowBanner()
	{
		isShowBanner = true;
		// A banner already on screen stays; loading again would only replace it.
		if (!isShowBannerIron && AdsIronSourceScript.instance != null) {
			AdsIronSourceScript.instance.ShowBanner ();
		}
	}

	public void HideBanner()
	{
		isShowBanner = false;
		isShowBannerIron = false;
		if (AdsIronSourceScript.instance != null) {
			AdsIronSourceScript.instance.HideBanner ();
		}
	}

	internal void _OnBannerLoadFailed()
	{
		if (isLog) {
			Debug.Log ("GARSADEX_FAIL_BANNER");
		}
	}
	#endregion

	#region Interstitial
	/// <summary>
	/// With isShowNow the interstitial is shown as soon as it is ready, or at once when one is
	/// already loaded.
	/// </summary>
	public void LoadInterstitial(bool isShowNow = false)
	{
		if (isShowNow) {
			isShowInterstitial = true;
		}
		if (isLoadedInterstitial) {
			if (isShowInterstitial) {
				ShowInterstitial ();
			}
		} else if (AdsIronSourceScript.instance != null) {
			AdsIronSourceScript.instance.LoadInterstitial ();
		}
	}

	/// <summary>
	/// Without a loaded interstitial this starts a load and keeps the show pending until it
	/// arrives or isShowInterstitial is cleared.
	/// </summary>
	public void ShowInterstitial()
	{
		if (isLog) {
			Debug.Log ("GARSADEX_SHOW_INTERS " + isLoadedInterstitial);
		}
		if (AdsIronSourceScript.instance == null) {
			return;
		}
		if (isLoadedInterstitial) {
			isShowInterstitial = false;
			isLoadedInterstitial = false;
			AdsIronSourceScript.instance.ShowInterstitial ();
		} else {
			isShowInterstitial = true;
			LoadInterstitial ();
		}
	}

	internal void _OnInterstitialLoaded()
	{
		isLoadedInterstitial = true;
		if (isShowInterstitial) {
			ShowInterstitial ();
		}
	}

	internal void _OnInterstitialOpenning()
	{
		isShowInterstitial = false;
		isLoadedInterstitial = false;
		if (OnInterstitialOpening != null) {
			OnInterstitialOpening ();
		}
	}

	internal void _OnInterstitialClosed()
	{
		BeginScenceController.isViewedAds = true;
		if (OnInterstitialClosed != null) {
			OnInterstitialClosed ();
		}
	}
	#endregion

	#region Rewarded Video
	internal bool IsRewardVideoAvailable()
	{
		return (AdsIronSourceScript.instance != null && AdsIronSourceScript.instance.IsLoaded ())
			|| (AdsUnityScript.instance != null && AdsUnityScript.instance.IsUnityRewardAdsReady ());
	}

	/// <summary>
	/// With no video from either network the failure is reported at once, so a caller waiting on
	/// the video does not wait forever.
	/// </summary>
	public void ShowRewardVideo()
	{
		if (AdsIronSourceScript.instance != null && AdsIronSourceScript.instance.IsLoaded ()) {
			BaseService.isWatchingVideo = true;
			AdsIronSourceScript.instance.ShowRewardedVideo ();
		} else if (AdsUnityScript.instance != null && AdsUnityScript.instance.IsUnityRewardAdsReady ()) {
			BaseService.isWatchingVideo = true;
			AdsUnityScript.instance.ShowRewardedVideoAds ();
		} else {
			if (isLog) {
				Debug.Log ("GARSADEX_NO_REWARDED");
			}
			_OnRewardedVideoFailed ();
		}
	}

	internal void _OnRewardedVideoComplete()
	{
		if (OnRewardedVideoComplete != null) {
			OnRewardedVideoComplete ();
		}
	}

	internal void _OnRewardedVideoClosed()
	{
		BaseService.isWatchingVideo = false;
		if (OnRewardedVideoClosed != null) {
			OnRewardedVideoClosed ();
		}
	}

	internal void _OnRewardedVideoFailed()
	{
		BaseService.isWatchingVideo = false;
		if (OnRewardedVideoFailed != null) {
			OnRewardedVideoFailed ();
		}
	}
	#endregion
}
