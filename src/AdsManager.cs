using GarnoNo;
using UnityEngine;

/// <summary>
/// Game-side ad rules on top of AdsController and BaseService: an interstitial only after enough
/// gameplay since the last one, and no interstitial or banner once ads are removed. Rewarded
/// videos stay available after ads are removed, since the player asks for them.
/// </summary>
public class AdsManager : MonoSingleton<AdsManager>
{
    [SerializeField]
    private float interstitialGameplaySeconds = 30f;

    private float gameplaySinceInterstitial;
    private float gameplayStartTime;
    private bool isGameplayTimerRunning;

    private void OnEnable()
    {
        AdsController.OnInterstitialOpening += OnInterstitialOpening;
    }

    private void OnDisable()
    {
        AdsController.OnInterstitialOpening -= OnInterstitialOpening;
    }

    /// <summary>
    /// Also preloads an interstitial, so one can be ready when the run ends.
    /// </summary>
    public void StartNewGameplayTimer()
    {
        gameplayStartTime = Time.time;
        isGameplayTimerRunning = true;

        if (PurchaseManager.Instance.HasAds && !AdsController.instance.isLoadedInterstitial)
        {
            AdsController.instance.LoadInterstitial();
        }
    }

    public void HandleEndGameplay()
    {
        if (!isGameplayTimerRunning)
        {
            return;
        }
        isGameplayTimerRunning = false;
        gameplaySinceInterstitial += Time.time - gameplayStartTime;
    }

    public bool CanShowRewarded()
    {
        return AdsController.instance != null && AdsController.instance.IsRewardVideoAvailable();
    }

    /// <summary>
    /// The result comes back through AdsController's rewarded video events, failure included.
    /// </summary>
    public void ShowRewarded()
    {
        BaseService._instance.ShowRewardVideo();
    }

    /// <summary>
    /// The gameplay count restarts only when an interstitial actually opens, so a skipped or
    /// unready one is tried again after the next run.
    /// </summary>
    public void TryShowInterstitial()
    {
        if (!PurchaseManager.Instance.HasAds || gameplaySinceInterstitial < interstitialGameplaySeconds)
        {
            return;
        }
        BaseService._instance.ShowAds(false, true);
    }

    public void DestroyBanner()
    {
        AdsController.instance.HideBanner();
    }

    private void OnInterstitialOpening()
    {
        gameplaySinceInterstitial = 0f;
    }
}
