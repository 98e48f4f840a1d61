using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GarnoNo;
using Host;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;
using Feedback = GarnoNo.Haptic.iOSHapticFeedback.iOSFeedbackType;

/// <summary>host/ads.txt through the start program, once, with what it left behind.</summary>
public sealed class AdsRun
{
    /// <summary>
    /// Output holds everything the script run wrote; Opened and Closed count interstitial open and
    /// close events; Reported is the size of Social.ReportedScores after the last line.
    /// </summary>
    public readonly string Output;
    public readonly int Opened, Closed, Reported;
    public readonly bool LoadingPanelOn;

    public AdsRun()
    {
        int opened = 0, closed = 0;
        // The handlers are kept in locals so that exactly these delegates can be removed below;
        // the events are static, so handlers left attached would keep counting during later tests.
        AdsController.AdsControllerAction open = () => opened++, close = () => closed++;
        AdsController.OnInterstitialOpening += open;
        AdsController.OnInterstitialClosed += close;
        var text = new StringWriter();
        // The host writes to the StringWriter rather than TextWriter.Null, which lets the fixture
        // keep the whole script's output for the InOrder checks.
        var host = new GameHost(TestWorld.NewDir(), 44, null, text);
        // Lines run one at a time in file order, and each Execute result is dropped because the
        // same text already reaches the writer.
        foreach (var line in File.ReadLines(Path.Combine(TestWorld.Root, "host", "ads.txt"))) host.Execute(line);
        // The panel state and the score count are read before Quit, so they show the game as the
        // script left it.
        LoadingPanelOn = BaseService._instance._loadingAds.activeSelf;
        Reported = Social.ReportedScores.Count;
        host.Quit();
        AdsController.OnInterstitialOpening -= open;
        AdsController.OnInterstitialClosed -= close;
        (Output, Opened, Closed) = (text.ToString(), opened, closed);
    }
}

/// <summary>Ads, the remove-ads purchase, analytics and haptics through their stand-ins.</summary>
public class AdsTests : IClassFixture<AdsRun>
{
    private readonly AdsRun run;

    public AdsTests(AdsRun run) => this.run = run;

    /// <summary>
    /// Hosts built here have already run "wait 7" with their output discarded, so the text a test
    /// checks starts after that wait.
    /// </summary>
    private static GameHost Started(string dir = null)
    {
        var host = new GameHost(dir ?? TestWorld.NewDir(), 44, null, TextWriter.Null);
        host.Execute("wait 7");
        return host;
    }

    /// <summary>
    /// Joins the text of each executed line in order; for example Run(h, "tap A", "screen") is
    /// h.Execute("tap A") followed by h.Execute("screen").
    /// </summary>
    private static string Run(GameHost host, params string[] lines) => string.Concat(lines.Select(host.Execute));

    /// <summary>
    /// Each part is searched ordinally, starting where the previous match ended, so a part that
    /// appears twice in the list must occur twice. For "ab ab", the parts "ab","ab" match at 0 and
    /// then at 3, while a third "ab" fails with the message "\"ab\" after character 5".
    /// </summary>
    private static void InOrder(string text, params string[] parts)
    {
        int at = 0;
        foreach (var part in parts)
        {
            int i = text.IndexOf(part, at, StringComparison.Ordinal);
            Assert.True(i >= 0, $"\"{part}\" after character {at}");
            at = i + part.Length;
        }
    }

    /// <summary>
    /// Reflection finds only non-public instance methods; a misspelled name makes GetMethod return
    /// null, so Invoke throws NullReferenceException, and an overloaded name throws
    /// AmbiguousMatchException.
    /// </summary>
    private static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

    [Fact]
    public void UnpaidNoAdsTapChangesNothing() =>
        InOrder(run.Output, "store: removeads unpaid", "tap NoAdsButton", "[NoAdsButton]", "interstitial shown");

    [Fact]
    public void BannerShowsAtTheStartAndHidesWhileTheLeaderboardIsOpen() =>
        InOrder(run.Output, "Base service show ads", "ironSource: banner shown", "ironSource: banner hidden", "tap LeaderboardButton", "tap CloseButton",
            "ironSource: banner shown", "Base service show ads", "tap MarketButton");

    [Fact]
    public void InterstitialAfterThirtySecondsOfPlayOpensAndClosesThroughTheLoadingPanel()
    {
        InOrder(run.Output, "interstitial ready", "haptic: Failure", "interstitial shown");
        // During the whole script exactly one interstitial opens and one closes, and the loading
        // panel is off by the end.
        Assert.Equal((1, 1, false), (run.Opened, run.Closed, run.LoadingPanelOn));
    }

    [Fact]
    public void WatchedVideosCountForTheMarketCarAndPayTheBonusRubies() =>
        InOrder(run.Output, "ironSource: rewarded video watched", "tap VideoButton", "[VideoButton]  \"x 2\"",
            "ironSource: rewarded video watched", "tap RubyBonusButton", "Rewarded Closed True", "currency 20");

    [Fact]
    public void TwoQuickTapsOnTheVideoButtonCountOneVideo() =>
        Assert.Contains("[VideoButton]  \"x 2\"", Run(Started(), "key Escape", "wait 0.5", "tap MarketButton", "wait 1", "tap CarItem(Clone)", "tap VideoButton", "tap VideoButton", "wait 0.5", "screen"));

    [Fact]
    public void TenjinAndFacebookAtStartAndOnResume() =>
        InOrder(run.Output, "[1.02] Facebook: initialised", "[1.02] Facebook: app activated", "Tenjin: connected", "tap MarketCloseButton",
            "Facebook: app activated", "Tenjin: connected", "tap StartButton");

    [Fact]
    public void ButtonsPerfectsAndCrashesTriggerHaptics() =>
        InOrder(run.Output, "haptic: SelectionChange", "tap NoAdsButton", "haptic: ImpactLight", "tap CarItem(Clone)", "tap StartButton", "haptic: ImpactLight", "haptic: Failure");

    [Fact]
    public void GameCenterReportsNothingWithoutALogin()
    {
        // Nothing reaches Social.ReportedScores, and no REPORT SCORE line appears in the output.
        Assert.Equal(0, run.Reported);
        Assert.DoesNotContain("REPORT SCORE", run.Output);
    }

    [Fact]
    public void PaidRemoveAdsEndsBannersAndInterstitialsAndDisablesTheButtonForGood()
    {
        var dir = TestWorld.NewDir();
        var host = Started(dir);
        StoreStandIn.ApprovePurchase("removeads");
        InOrder(Run(host, "tap NoAdsButton", "screen"), "store: removeads paid", "ironSource: banner hidden", "[NoAdsButton off]");
        Assert.False(PurchaseManager.Instance.HasAds);

        // The private play-time counter is set to 60 so that an interstitial would be due at once;
        // the short games that follow could not reach thirty seconds by themselves, and without
        // this the checks for no interstitial would prove nothing.
        GameData.Set(AdsManager.Instance, "gameplaySinceInterstitial", 60f);
        var after = Run(host, "tap StartButton", "wait 3", "tap RetryButton", "wait 1", "tap LeaderboardButton", "tap CloseButton", "wait 1");
        Assert.Contains("haptic: Failure", after);
        Assert.DoesNotContain("banner shown", after);
        Assert.DoesNotContain("interstitial", after);

        // A new host on the same directory loads the saved state again, so the button must still
        // be off and the banner must stay away after a restart.
        var next = Run(new GameHost(dir, 44, null, TextWriter.Null), "wait 7", "screen");
        Assert.Contains("[NoAdsButton off]", next);
        Assert.DoesNotContain("banner shown", next);
    }

    [Fact]
    public void AdsFlagFollowsThePurchaseKeysAndTheRemoveAdsKeyBlocksAdsEvenWhenOn()
    {
        var dir = TestWorld.NewDir();
        // Building a host runs no script lines, yet isHaveAds is already set. The second host on
        // the same directory shows that the flag survives a restart.
        new GameHost(dir, 44, null, TextWriter.Null);
        Assert.True(GameData.Get<bool>(BaseService._instance, "isHaveAds"));
        new GameHost(dir, 44, null, TextWriter.Null);
        Assert.True(GameData.Get<bool>(BaseService._instance, "isHaveAds"));

        // PlayerPrefs is static, so this key is in place for the next host, which must start with
        // isHaveAds false and show no banner after seven seconds.
        PlayerPrefs.SetInt("Premium", 1);
        var host = new GameHost(dir, 44, null, TextWriter.Null);
        Assert.False(GameData.Get<bool>(BaseService._instance, "isHaveAds"));
        Assert.DoesNotContain("banner shown", host.Execute("wait 7"));

        // With IS_HAVE_ADS set to "true" the flag comes back on, yet the RemoveAds key still stops
        // the banner, and PurchaseManager.HasAds stays true.
        PlayerPrefs.SetString("IS_HAVE_ADS", "true");
        PlayerPrefs.SetInt("RemoveAds", 1);
        host = new GameHost(dir, 44, null, TextWriter.Null);
        Assert.True(GameData.Get<bool>(BaseService._instance, "isHaveAds"));
        Assert.DoesNotContain("banner shown", host.Execute("wait 7"));
        Assert.True(PurchaseManager.Instance.HasAds);
    }

    [Fact]
    public void RatePromptFromTheFifthAskCountsOnAfterARestartAndStopsWhenDeclined()
    {
        var dir = TestWorld.NewDir();
        new GameHost(dir, 44, null, TextWriter.Null);
        // Each call to isShowRatePopup counts as one ask, so Ask(6) returns six answers in a row;
        // the first true answer comes on the fifth call.
        bool[] Ask(int times) => Enumerable.Range(0, times).Select(_ => (bool)Call(BaseService._instance, "isShowRatePopup")).ToArray();
        Assert.Equal(new[] { false, false, false, false, true, true }, Ask(6));
        // After the prompt is accepted, the very next ask returns false.
        Call(BaseService._instance, "PopupRateOptions", true);
        Assert.Equal(new[] { false }, Ask(1));

        new GameHost(dir, 44, null, TextWriter.Null);
        // The host built on the same directory answers true on its fourth ask, so the earlier asks
        // still count after the restart.
        Assert.Equal(new[] { false, false, false, true }, Ask(4));
        // Declining and restarting must turn the prompt off, so none of the next six asks may
        // return true.
        Call(BaseService._instance, "PopupRateOptions", false);
        new GameHost(dir, 44, null, TextWriter.Null);
        Assert.DoesNotContain(true, Ask(6));
    }

    [Fact]
    public void RewardedVideoComesFromIronSourceElseUnityAdsAndOnlyACompletedOnePays()
    {
        var host = Started();
        var end = GameData.Get<EndGameScript>(MonoSingleton<GameManager>.Instance, "endGamePanel");
        var bonus = GameData.Get<RubyBonusButton>(end, "rubyBonusButton");
        end.gameObject.SetActive(true);
        var seen = new List<string>();
        AdsController.AdsControllerAction complete = () => seen.Add("complete"), closed = () => seen.Add("closed"), failed = () => seen.Add("failed");
        AdsController.OnRewardedVideoComplete += complete;
        AdsController.OnRewardedVideoClosed += closed;
        AdsController.OnRewardedVideoFailed += failed;
        try
        {
            // Each row gives the IronSource mode, the Unity Ads mode, the expected trace and the
            // rubies paid. In the trace, text before "|" is what happened during OnTap and text
            // after it is the events raised during the following 0.1 s wait. For example, NoFill
            // then Filled gives "unity |complete closed" and pays 20.
            foreach (var (iron, unity, expected, rubies) in new[]
            {
                (AdAvailability.Filled, AdAvailability.Filled, "iron |complete closed", 20),
                (AdAvailability.Skipped, AdAvailability.Filled, "iron |closed", 0),
                (AdAvailability.ShowFails, AdAvailability.Filled, "|failed", 0),
                (AdAvailability.NoFill, AdAvailability.Filled, "unity |complete closed", 20),
                (AdAvailability.NoFill, AdAvailability.Skipped, "unity |failed", 0),
                (AdAvailability.NoFill, AdAvailability.NoFill, "failed|", 0)
            })
            {
                (IronSource.Mode, Advertisement.Mode) = (iron, unity);
                // Counters are sampled before the tap, so "iron " or "unity " is added only when
                // that network showed a video on this row.
                int ironShown = IronSource.RewardedVideosShown, unityShown = Advertisement.AdsShown, currency = CarUserDataManager.Instance.Currency;
                seen.Clear();
                bonus.OnTap();
                string result = (IronSource.RewardedVideosShown > ironShown ? "iron " : "") + (Advertisement.AdsShown > unityShown ? "unity " : "") + string.Join(" ", seen) + "|";
                // The list is cleared so the second half of the trace holds only the events from
                // the wait.
                seen.Clear();
                host.Execute("wait 0.1");
                Assert.Equal(expected, result + string.Join(" ", seen));
                // Only rows ending in "complete" add rubies; skipped, failed and unfilled videos
                // leave the currency unchanged.
                Assert.Equal(currency + rubies, CarUserDataManager.Instance.Currency);
            }
        }
        finally
        {
            // The handlers are detached in finally so that a failed row does not leave them
            // attached to the static events.
            AdsController.OnRewardedVideoComplete -= complete;
            AdsController.OnRewardedVideoClosed -= closed;
            AdsController.OnRewardedVideoFailed -= failed;
        }
    }

    [Fact]
    public void InterstitialNeedsThirtySecondsOfPlayAndALoadedAdAndTheCountRestartsOnlyWhenOneOpens()
    {
        var host = Started();
        var manager = AdsManager.Instance;
        var panel = BaseService._instance._loadingAds;
        // With no fill, 29 s of play is not enough: the loading panel stays off.
        IronSource.Mode = AdAvailability.NoFill;
        manager.StartNewGameplayTimer();
        host.Execute("wait 29");
        manager.HandleEndGameplay();
        manager.TryShowInterstitial();
        Assert.False(panel.activeSelf);

        // A second gameplay of 1.1 s brings the total to 30.1 s, which is over thirty seconds only
        // if play time adds up across gameplays. Even so, nothing opens while IronSource has no
        // fill.
        manager.StartNewGameplayTimer();
        host.Execute("wait 1.1");
        manager.HandleEndGameplay();
        manager.TryShowInterstitial();
        Assert.False(panel.activeSelf);
        IronSource.Mode = AdAvailability.Filled;
        // Switching to Filled does not help the try made straight away, and after 0.1 s of host
        // time no interstitial has been shown yet.
        manager.TryShowInterstitial();
        Assert.False(panel.activeSelf);
        host.Execute("wait 0.1");
        Assert.Equal(0, IronSource.InterstitialsShown);

        // Only a try after that wait turns the loading panel on. After 0.6 s exactly one
        // interstitial has been shown and the panel is off again.
        manager.TryShowInterstitial();
        Assert.True(panel.activeSelf);
        host.Execute("wait 0.6");
        Assert.Equal(1, IronSource.InterstitialsShown);
        Assert.False(panel.activeSelf);
        // Opening an interstitial restarts the play-time count, so a try made right away does
        // nothing.
        manager.TryShowInterstitial();
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void MarketShowsTheBannerAndOneArrivingAfterAHideStaysHidden()
    {
        var host = Started();
        var ads = AdsController.instance;
        // The banner is hidden first, so the check below shows that opening the market brings it
        // back.
        ads.HideBanner();
        host.Execute("tap MarketButton");
        host.Execute("wait 0.1");
        Assert.True(IronSource.IsBannerDisplayed);

        // Hide, show and hide all run in the same frame; the show must not win, so the banner is
        // still hidden 0.1 s later.
        ads.HideBanner();
        ads.ShowBanner();
        ads.HideBanner();
        host.Execute("wait 0.1");
        Assert.False(IronSource.IsBannerDisplayed);
    }

    [Fact]
    public void PlayerTargetGoesToTenjinOnceWhenTheSavedPlayTimeReachesIt()
    {
        var dir = TestWorld.NewDir();
        // The persistent data path is pointed at this test's directory before the host starts.
        Application.persistentDataPath = dir;
        // GameplayTime starts at 899. Across both games, which each end in a crash and so give two
        // Failure haptics, the player_target event must be sent exactly once.
        PlayerPrefs.SetInt("GameplayTime", 899);
        var host = Started(dir);
        var output = Run(host, "tap StartButton", "wait 3", "tap RetryButton", "wait 1", "tap StartButton", "wait 3");
        Assert.Equal(2, Regex.Matches(output, "haptic: Failure").Count);
        Assert.Single(Regex.Matches(output, "Tenjin: event player_target sent"));
    }

    [Fact]
    public void PerfectStreakHapticsRiseLightMediumSuccessHeavyAndAFailStartsOver()
    {
        Started();
        var game = MonoSingleton<GameManager>.Instance;
        var haptic = GarnoNo.Haptic.iOSHapticFeedback.Instance;
        // TriggeredTypes also holds the haptics from starting the host, so only entries after this
        // count are compared.
        int from = haptic.TriggeredTypes.Count;
        for (int i = 0; i < 4; i++) game.PerfectSuccess();
        game.PerfectFail();
        game.PerfectSuccess();
        // Four perfects in a row give Light, Medium, Success and Heavy; a fail resets the streak,
        // so the next perfect gives Light again.
        Assert.Equal(new[] { Feedback.ImpactLight, Feedback.ImpactMedium, Feedback.Success, Feedback.ImpactHeavy, Feedback.ImpactLight }, haptic.TriggeredTypes.Skip(from));
    }
}
