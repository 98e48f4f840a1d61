// Stand-in for the ironSource SDK (IronSource.Agent, IronSourceEvents and their types): plain, ads load and show at once and report through IronSourceEvents on the next frame; Mode makes it have none, fail or be skipped; what it readies, shows and hides is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
    private static readonly IronSource s_Agent = new IronSource();

    private readonly List<string> m_AdUnits = new List<string>();
    private string m_AppKey;
    private bool m_InterstitialReady;
    private bool m_BannerLoaded;

    private IronSource()
    {
    }

    public static IronSource Agent => s_Agent;

    /// <summary>Not SDK API: whether ads fill, fail to show or are skipped.</summary>
    public static AdAvailability Mode { get; set; }

    /// <summary>Not SDK API: what was shown and whether a banner is on screen.</summary>
    public static int InterstitialsShown { get; private set; }
    public static int RewardedVideosShown { get; private set; }
    public static bool IsBannerDisplayed { get; private set; }

    internal static void ResetStandIn()
    {
        s_Agent.m_AdUnits.Clear();
        s_Agent.m_AppKey = null;
        s_Agent.m_InterstitialReady = false;
        s_Agent.m_BannerLoaded = false;
        Mode = AdAvailability.Filled;
        InterstitialsShown = 0;
        RewardedVideosShown = 0;
        IsBannerDisplayed = false;
        IronSourceEvents.Clear();
    }

    public void init(string appKey, params string[] adUnits)
    {
        m_AppKey = appKey;
        foreach (string unit in adUnits)
            if (!m_AdUnits.Contains(unit)) m_AdUnits.Add(unit);
        if (IsInitialized(IronSourceAdUnits.REWARDED_VIDEO))
        {
            bool available = Mode != AdAvailability.NoFill;
            AdCallbacks.Post(() => IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(available));
        }
    }

    /// <summary>
    /// The real call checks the integration of each ad network and logs what it finds; this stub
    /// only logs the app key and the ad units.
    /// </summary>
    public void validateIntegration()
    {
        if (string.IsNullOrEmpty(m_AppKey))
            Debug.LogWarning("IronSource: no app key; call init first");
        else
            Debug.Log("IronSource: integration of " + string.Join(", ", m_AdUnits) + " for app key " + m_AppKey);
    }

    /// <summary>
    /// Does nothing in this stub; the real agent passes the pausing and resuming of the app on to
    /// the native SDK.
    /// </summary>
    public void onApplicationPause(bool isPaused)
    {
    }

    public void loadInterstitial()
    {
        if (!IsInitialized(IronSourceAdUnits.INTERSTITIAL) || Mode == AdAvailability.NoFill)
        {
            AdCallbacks.Post(() => IronSourceEvents.RaiseInterstitialAdLoadFailed(new IronSourceError()));
            return;
        }
        AdCallbacks.Post(() =>
        {
            m_InterstitialReady = true;
            Debug.Log("ironSource: interstitial ready");
            IronSourceEvents.RaiseInterstitialAdReady();
        });
    }

    public void showInterstitial()
    {
        if (!m_InterstitialReady || Mode == AdAvailability.ShowFails)
        {
            AdCallbacks.Post(() => IronSourceEvents.RaiseInterstitialAdShowFailed(new IronSourceError()));
            return;
        }
        m_InterstitialReady = false;
        InterstitialsShown++;
        Debug.Log("ironSource: interstitial shown");
        AdCallbacks.Post(IronSourceEvents.RaiseInterstitialAdOpened);
        AdCallbacks.Post(IronSourceEvents.RaiseInterstitialAdShowSucceeded);
        AdCallbacks.Post(IronSourceEvents.RaiseInterstitialAdClosed);
    }

    public bool isRewardedVideoAvailable()
    {
        return IsInitialized(IronSourceAdUnits.REWARDED_VIDEO) && Mode != AdAvailability.NoFill;
    }

    /// <summary>A watched video raises opened, started, ended, rewarded, closed; a skipped one opened, started, closed.</summary>
    public void showRewardedVideo()
    {
        if (!isRewardedVideoAvailable() || Mode == AdAvailability.ShowFails)
        {
            Debug.Log("ironSource: rewarded video failed to show");
            AdCallbacks.Post(() => IronSourceEvents.RaiseRewardedVideoAdShowFailed(new IronSourceError()));
            return;
        }
        RewardedVideosShown++;
        bool watched = Mode != AdAvailability.Skipped;
        Debug.Log("ironSource: rewarded video " + (watched ? "watched" : "skipped"));
        AdCallbacks.Post(IronSourceEvents.RaiseRewardedVideoAdOpened);
        AdCallbacks.Post(IronSourceEvents.RaiseRewardedVideoAdStarted);
        if (watched)
        {
            AdCallbacks.Post(IronSourceEvents.RaiseRewardedVideoAdEnded);
            AdCallbacks.Post(() => IronSourceEvents.RaiseRewardedVideoAdRewarded(new IronSourcePlacement()));
        }
        AdCallbacks.Post(IronSourceEvents.RaiseRewardedVideoAdClosed);
    }

    /// <summary>A loaded banner is displayed at once, as the SDK does.</summary>
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        // Size and position are ignored in this stub; the real SDK shows the banner at the given
        // size and place.
        if (!IsInitialized(IronSourceAdUnits.BANNER) || Mode == AdAvailability.NoFill)
        {
            AdCallbacks.Post(() => IronSourceEvents.RaiseBannerAdLoadFailed(new IronSourceError()));
            return;
        }
        AdCallbacks.Post(() =>
        {
            m_BannerLoaded = true;
            IsBannerDisplayed = true;
            Debug.Log("ironSource: banner shown");
            IronSourceEvents.RaiseBannerAdLoaded();
        });
    }

    public void displayBanner()
    {
        if (m_BannerLoaded) IsBannerDisplayed = true;
    }

    public void hideBanner()
    {
        if (IsBannerDisplayed) Debug.Log("ironSource: banner hidden");
        IsBannerDisplayed = false;
    }

    private bool IsInitialized(string adUnit)
    {
        return !string.IsNullOrEmpty(m_AppKey) && m_AdUnits.Contains(adUnit);
    }
}

public static class IronSourceEvents
{
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    /// <summary>
    /// Click events, and the banner screen and leave-application events below, are never raised in
    /// this stub, where nothing can be tapped; the real SDK raises them on user action.
    /// </summary>
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;

    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static event Action onBannerAdClickedEvent;
    public static event Action onBannerAdScreenPresentedEvent;
    public static event Action onBannerAdScreenDismissedEvent;
    public static event Action onBannerAdLeftApplicationEvent;

    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action onRewardedVideoAdClosedEvent;

    internal static void RaiseInterstitialAdReady() => onInterstitialAdReadyEvent?.Invoke();
    internal static void RaiseInterstitialAdLoadFailed(IronSourceError error) => onInterstitialAdLoadFailedEvent?.Invoke(error);
    internal static void RaiseInterstitialAdShowSucceeded() => onInterstitialAdShowSucceededEvent?.Invoke();
    internal static void RaiseInterstitialAdShowFailed(IronSourceError error) => onInterstitialAdShowFailedEvent?.Invoke(error);
    internal static void RaiseInterstitialAdOpened() => onInterstitialAdOpenedEvent?.Invoke();
    internal static void RaiseInterstitialAdClosed() => onInterstitialAdClosedEvent?.Invoke();
    internal static void RaiseBannerAdLoaded() => onBannerAdLoadedEvent?.Invoke();
    internal static void RaiseBannerAdLoadFailed(IronSourceError error) => onBannerAdLoadFailedEvent?.Invoke(error);
    internal static void RaiseRewardedVideoAdOpened() => onRewardedVideoAdOpenedEvent?.Invoke();
    internal static void RaiseRewardedVideoAvailabilityChanged(bool available) => onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    internal static void RaiseRewardedVideoAdStarted() => onRewardedVideoAdStartedEvent?.Invoke();
    internal static void RaiseRewardedVideoAdEnded() => onRewardedVideoAdEndedEvent?.Invoke();
    internal static void RaiseRewardedVideoAdRewarded(IronSourcePlacement placement) => onRewardedVideoAdRewardedEvent?.Invoke(placement);
    internal static void RaiseRewardedVideoAdShowFailed(IronSourceError error) => onRewardedVideoAdShowFailedEvent?.Invoke(error);
    internal static void RaiseRewardedVideoAdClosed() => onRewardedVideoAdClosedEvent?.Invoke();

    internal static void Clear()
    {
        onInterstitialAdReadyEvent = null;
        onInterstitialAdLoadFailedEvent = null;
        onInterstitialAdShowSucceededEvent = null;
        onInterstitialAdShowFailedEvent = null;
        onInterstitialAdClickedEvent = null;
        onInterstitialAdOpenedEvent = null;
        onInterstitialAdClosedEvent = null;
        onBannerAdLoadedEvent = null;
        onBannerAdLoadFailedEvent = null;
        onBannerAdClickedEvent = null;
        onBannerAdScreenPresentedEvent = null;
        onBannerAdScreenDismissedEvent = null;
        onBannerAdLeftApplicationEvent = null;
        onRewardedVideoAdOpenedEvent = null;
        onRewardedVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdStartedEvent = null;
        onRewardedVideoAdEndedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
        onRewardedVideoAdClosedEvent = null;
    }
}

public static class IronSourceAdUnits
{
    public static string REWARDED_VIDEO => "rewardedvideo";
    public static string INTERSTITIAL => "interstitial";
    public static string BANNER => "banner";
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize SMART_BANNER = new IronSourceBannerSize();

    private IronSourceBannerSize()
    {
    }
}

public enum IronSourceBannerPosition
{
    /// <summary>
    /// Only BOTTOM here; the real enum also has TOP.
    /// </summary>
    BOTTOM = 2
}

/// <summary>
/// Empty in this stub; the real error carries a code and a description.
/// </summary>
public class IronSourceError
{
}

/// <summary>
/// Empty in this stub; the real placement carries its name and the reward's name and amount.
/// </summary>
public class IronSourcePlacement
{
}
