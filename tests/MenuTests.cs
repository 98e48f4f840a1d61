/*
 * Runs scripted command files through GameHost and checks the menus, popups, market, rewards,
 * sound and offline earnings. MenuRuns runs the menus, market and restart scripts once, in that
 * order, on one data folder with a fresh host per file, so later scripts see what earlier ones
 * saved. It files each command's output under the most recent '#' comment line. MenuTests looks up
 * those sections by file and comment prefix and matches text in them. MenuRuleTests instead starts
 * its own hosts with chosen PlayerPrefs and drives single rules directly, building an
 * offline-earnings popup by hand for the last two tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarnoNo;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Host.GameData;
using Object = UnityEngine.Object;

/// <summary>host/menus.txt, market.txt and restart.txt run on one data folder; the output kept per comment line.</summary>
public sealed class MenuRuns
{
    /// <summary>
    /// Maps file name plus comment line to all output printed from that comment up to the next one.
    /// </summary>
    private readonly Dictionary<string, string> sections = new Dictionary<string, string>();

    public MenuRuns()
    {
        var dir = TestWorld.NewDir();
        foreach (var file in new[] { "menus", "market", "restart" })
        {
            var host = new GameHost(dir, 44, null, TextWriter.Null);
            var key = file;
            foreach (var line in File.ReadLines(Path.Combine(TestWorld.Root, "host", file + ".txt")))
            {
                if (line.StartsWith("#")) key = file + line;
                // GetValueOrDefault yields null for a new key, and null + string gives just the
                // string.
                sections[key] = sections.GetValueOrDefault(key) + host.Execute(line);
            }
            host.Quit();
        }
    }

    /// <summary>
    /// Matches by prefix, so a short comment such as "2:" picks the first section starting with it;
    /// First throws when nothing matches.
    /// </summary>
    public string this[string file, string comment] => sections.First(p => p.Key.StartsWith(file + "# " + comment)).Value;
}

/// <summary>Jobs 1–8 of the menus as the scripted runs show them.</summary>
public class MenuTests : IClassFixture<MenuRuns>
{
    /// <summary>
    /// The printed line for opening the store page; the tests check for it both present and absent.
    /// </summary>
    private const string Store = "[OpenURL] https://play.google.com/store/apps/details?id=com.fingerdrift.mania";
    private readonly MenuRuns runs;

    /// <summary>
    /// xUnit builds one MenuRuns for the whole class, so the scripts run once for all these tests.
    /// </summary>
    public MenuTests(MenuRuns runs) => this.runs = runs;

    [Fact]
    public void Job1StartMenu()
    {
        Assert.Contains(Store, runs["menus", "1: the review"]);
        Assert.DoesNotContain("[Star1]", runs["menus", "1: the review"]);
        Assert.Contains("[MissionsButton]  \"!\"", runs["menus", "1: the missions"]);
        // The missions badge is gone in the section where rubies come from the missions.
        Assert.DoesNotContain("\"!\"", runs["menus", "Rubies from"]);
        Assert.Contains("[Star5]  [RateLaterButton]  [RateYesButton]  [RateNoButton]", runs["menus", "6: the fifth"]);
    }

    [Fact]
    public void Job2MissionsPopup()
    {
        // The missions row text in screen order: progress, reward, claim button, then the next
        // mission, whose skip is off and costs 100.
        Assert.Contains("\"3 / 3\"  \"+50\"  [ClaimMissionButton]  \"2\"  \"Make 10 perfect drifts in total\"  \"0 / 10\"  \"+75\"  [SkipMissionButton off]  \"-100\"  \"3\"  \"???\"", runs["menus", "1: the missions"]);
        Assert.Contains("\"+50\"  \"Claimed\"", runs["menus", "2, 3:"]);
        Assert.Contains("\"+75\"  \"Skipped\"  \"3\"  \"Make 5 perfect drifts in a row\"  \"0 / 5\"  \"+100\"  [SkipMissionButton off]  \"-150\"  \"4\"  \"???\"", runs["menus", "Rubies from"]);
        Assert.Contains("\"+50\"  \"Claimed\"  \"2\"  \"Make 10 perfect drifts in total\"  \"0 / 10\"  \"+75\"  \"Skipped\"", runs["restart", "2:"]);
    }

    [Fact]
    public void Job3Currency() =>
        Assert.Matches("(?s)GameCanvas/Currency: \"0\".*currency 50 .*GameCanvas/Currency: \"50\"", runs["menus", "2, 3:"]);

    [Fact]
    public void Job4CarMarket()
    {
        Assert.Contains("[CarItem(Clone)]  \"Selected\"  [CarItem(Clone)]  [BuyButton]  \"x 150\"  [CarItem(Clone)]  [VideoButton]  \"x 3\"  [CarItem(Clone)]  \"Daily reward\"  [CarItem(Clone)]  \"Daily reward\"  [CarItem(Clone)]  [InstagramButton]", runs["market", "4:"]);
        // With 35 rubies against a 150 car, the purchase plays Error after the button sounds.
        Assert.Contains("currency 35  best 3\n  music False  sound False  playing MenuButtonDown, MenuButtonUp, Error", runs["market", "Short of rubies"]);
        Assert.Matches("(?s)\"x 2\".*\\[SelectButton\\]  \\[CarItem\\(Clone\\)\\]  \\[BuyButton\\]  \"x 150\"  \\[CarItem\\(Clone\\)\\]  \"Selected\"", runs["market", "The video car"]);
        Assert.Contains("[OpenURL] instagram://user?username=examplestudio", runs["market", "The social car"]);
        Assert.Contains("\"Daily reward\"  [CarItem(Clone)]  \"Selected\"  [CarItem(Clone)]  [InstagramButton]", runs["market", "The social car"]);
        var bonus = runs["market", "The bonus button"];
        // The bonus flow shows 175 rubies, then 25 after the unlock, so 150 were spent.
        Assert.Matches("(?s)\\[InstagramButton\\]  \\[UnlockRandomButton\\].*currency 175 .*\\[SelectButton\\]  \\[CarItem\\(Clone\\)\\]  \"Selected\".*currency 25 ", bonus);
        Assert.Contains("MarketPopup(Clone): [CarItem(Clone)]  \"Selected\"", runs["market", "Random unlock"]);
        Assert.Contains("currency 25  best 3\n  music False  sound False  playing MenuButtonDown, MenuButtonUp, Error", runs["market", "Random unlock"]);
        var restart = runs["restart", "4:"];
        Assert.Contains("MarketPopup(Clone): [CarItem(Clone)]  \"Selected\"  [CarItem(Clone)]  [SelectButton]  [CarItem(Clone)]  [SelectButton]", restart);
        // After the restart the market bonus button is no longer offered.
        Assert.DoesNotContain("[MarketBonusButton]", restart);
    }

    [Fact]
    public void Job5DailyRewards()
    {
        Assert.Matches("(?s)DailyRewardsPopup\\(Clone\\): \"\\+25\".*GameCanvas/Currency: \"35\"", runs["menus", "5:"]);
        Assert.DoesNotContain("DailyRewardsPopup", runs["restart", "5:"]);
    }

    [Fact]
    public void Job6RatePopup()
    {
        // Splitting on "screen at" gives screens[1] and screens[2] as the outputs after the first
        // and second screen.
        var screens = runs["menus", "6: two stars"].Split("screen at");
        Assert.Contains("[SoundButton]  [ReviewCloseButton]", screens[1]);
        Assert.DoesNotContain("[Star1]", screens[1]);
        Assert.DoesNotContain("[ReviewCloseButton]", screens[2]);
        Assert.DoesNotContain(Store, runs["menus", "6: two stars"]);
        Assert.Contains("False || ", runs["restart", "5:"]);
    }

    [Fact]
    public void Job7ExitPopup()
    {
        Assert.Contains("ExitCanvas/ExitPopup: [InstallButton]  [InstallButton]  [InstallButton]  [ExitCloseButton]  [QuitButton]", runs["menus", "7:"]);
        Assert.DoesNotContain("ExitPopup", runs["menus", "1: the review"]);
    }

    [Fact]
    public void Job8Sound()
    {
        Assert.Contains("music False  sound False  playing MenuButtonDown, MenuButtonUp, MenuButtonDown, MenuButtonUp, MenuButtonDown, MenuButtonUp", runs["menus", "1: the review"]);
        Assert.Contains("music False  sound False  playing \n", runs["restart", "5:"]);
        // The sound controller's AudioSource stays muted after all scripts have run.
        Assert.True(SoundController.instance.GetComponent<AudioSource>().mute);
    }
}

/// <summary>The rules the menu jobs rest on, and job 9 through its own calls.</summary>
public class MenuRuleTests
{
    /// <summary>
    /// Points persistentDataPath at dir and writes the prefs before the host is built, so the game
    /// reads them as it starts; ints go through SetInt and everything else is cast to string.
    /// </summary>
    private static GameHost Start(string dir, params (string key, object value)[] prefs)
    {
        Application.persistentDataPath = dir;
        foreach (var (key, value) in prefs)
            if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetString(key, (string)value);
        var host = new GameHost(dir, 44, null, TextWriter.Null);
        host.Execute("wait 7");
        return host;
    }

    /// <summary>
    /// A file-time string for now minus the given seconds, the format the timestamp prefs use and
    /// that FromFileTimeUtc parses back.
    /// </summary>
    private static string Ago(double seconds) => DateTime.UtcNow.AddSeconds(-seconds).ToFileTimeUtc().ToString();

    private static CarSetup Car(int id) => CarUserDataManager.Instance.carDetails.List[id];

    /// <summary>
    /// Reads the car's private body renderer to learn which car sprite is driving.
    /// </summary>
    private static string CarSprite() => Get<SpriteRenderer>(Object.FindObjectOfType<Car>(), "bodyRenderer").sprite.name;

    /// <summary>
    /// The one-second wait lets the tapped popup finish opening.
    /// </summary>
    private static void Open(GameHost host, string button) { host.Execute("tap " + button); host.Execute("wait 1"); }

    [Fact]
    public void MenuButtonsSlideInTheCounterCatchesUpAndTheMarketBadgeFollowsTheThousand()
    {
        var host = Start(TestWorld.NewDir(), ("CurrencyKey", 1000));
        foreach (var item in Object.FindObjectsOfType<MenuButtonItem>())
            Assert.Equal(item.name == "MissionsButton" || item.name == "ReviewButton" ? -50f : 50f, item.rectTransform.anchoredPosition.x, 3);
        Assert.Contains("[MarketButton]  \"!\"", host.Execute("screen"));
        // The market badge shows at 1000 rubies and goes away at 999.
        GameManager.Instance.SpendCurrency(1);
        Assert.DoesNotContain("\"!\"", host.Execute("screen"));

        var currency = GameManager.Instance.CurrencyPanel;
        // The saved value jumps at once to 999 + 47 = 1046 while the shown counter stays at 999;
        // the badge follows the saved value, and the counter catches up within two seconds.
        currency.AddValueWithAnimation(currency.transform, 47);
        Assert.Equal(1046, PlayerPrefs.GetInt("CurrencyKey"));
        Assert.Equal(999, currency.VisibleCurrency);
        Assert.Contains("[MarketButton]  \"!\"", host.Execute("screen"));
        host.Execute("wait 2");
        Assert.Equal(1046, currency.VisibleCurrency);
    }

    [Fact]
    public void SkipsCostMoreForEachSkippedMissionAndNeedTheRubiesWhileTheActiveRowIsHighlightedAndScrolledTo()
    {
        var host = Start(TestWorld.NewDir(), ("CurrencyKey", 1000));
        Open(host, "MissionsButton");
        var popup = Object.FindObjectOfType<MissionsPopup>();
        var rows = Get<List<MissionButton>>(popup, "buttons");
        var scroll = Get<ScrollRect>(popup, "scroll");
        Assert.Equal(1f, scroll.verticalNormalizedPosition);
        // Skip costs are 100 + 50 × skipped, so 100, 150, 200, 250 and 300 spend exactly 1000. The
        // sixth shows -350 with the button off.
        for (int skipped = 0; skipped < 5; skipped++)
        {
            Assert.Equal(GameManager.Instance.GameSettings.ActiveColor, Get<Image>(rows[skipped], "background").color);
            Assert.Contains($"[SkipMissionButton]  \"-{100 + 50 * skipped}\"", host.Execute("screen"));
            host.Execute("tap SkipMissionButton");
            host.Execute("wait 0.6");
        }
        Assert.Equal(0, CarUserDataManager.Instance.Currency);
        // The scroll starts at the top (1) and follows the active row down to the bottom (0).
        Assert.Equal(0f, scroll.verticalNormalizedPosition, 3);
        Assert.Contains("[SkipMissionButton off]  \"-350\"", host.Execute("screen"));
    }

    [Fact]
    public void TheMissionsBadgeStaysWhileAnythingIsUnclaimedAndTheActiveRowShowsReportedProgress()
    {
        // Two completed missions give two claims; the badge must stay after the first and go after
        // the second.
        var host = Start(TestWorld.NewDir(), ("IsNewUser", 1), ("Mission1Completed", 1), ("Mission2", 10), ("Mission2Completed", 1));
        for (int claim = 0; claim < 2; claim++)
        {
            Assert.Contains("[MissionsButton]  \"!\"", host.Execute("screen"));
            Open(host, "MissionsButton");
            host.Execute("tap ClaimMissionButton");
            host.Execute("tap MissionsCloseButton");
        }
        Assert.DoesNotContain("\"!\"", host.Execute("screen"));
        // Reported progress of 3 on consecutive perfects shows as "3 / 5" on the active row.
        MissionsManager.Instance.EventReport(MissionsType.MaxConsecPerfectCount, 3);
        Open(host, "MissionsButton");
        Assert.Contains("\"3 / 5\"", host.Execute("screen"));
    }

    [Fact]
    public void RandomUnlockSpendsOnlyWhileARubyCarIsLeftAndTheSelectedCarDrivesAfterARestart()
    {
        var dir = TestWorld.NewDir();
        var host = Start(dir, ("CurrencyKey", 1400));
        Open(host, "MarketButton");
        // 1400 rubies are not enough, so the currency is unchanged.
        host.Execute("tap UnlockRandomButton");
        Assert.Equal(1400, CarUserDataManager.Instance.Currency);
        GameManager.Instance.IncreaseCurrency(250);
        host.Execute("tap MarketCloseButton");
        Open(host, "MarketButton");
        // At 1400 + 250 = 1650 the unlock spends 1500, leaves 150 and selects car 1.
        host.Execute("tap UnlockRandomButton");
        Assert.Equal(150, CarUserDataManager.Instance.Currency);
        Assert.True(Car(1).IsUnlocked);
        Assert.Equal("CarRuby", CarSprite());

        GameManager.Instance.IncreaseCurrency(1350);
        host.Execute("tap MarketCloseButton");
        Open(host, "MarketButton");
        // At 150 + 1350 = 1500 nothing is spent, and the car selected earlier still drives after
        // the restart.
        host.Execute("tap UnlockRandomButton");
        Assert.Equal(1500, CarUserDataManager.Instance.Currency);
        host.Quit();
        Start(dir);
        Assert.Equal("CarRuby", CarSprite());
    }

    [Fact]
    public void DailyCarsWaitForTheirClaimAndTheBonusButtonComesBackADayAfterItsTenthVideo()
    {
        foreach (var (since, shown) in new[] { (100.0, false), (86401.0, true) })
        {
            // With ten videos awarded, the bonus button stays hidden 100 s after the timestamp and
            // is back after 86401 s.
            var host = Start(TestWorld.NewDir(), ("ClaimedCars", 1), ("TimesAwarded", 10), ("Timestamp", Ago(since)));
            Open(host, "MarketButton");
            var screen = host.Execute("screen");
            Assert.Contains("[CarItem(Clone)]  [SelectButton]  [CarItem(Clone)]  \"Daily reward\"  [CarItem(Clone)]  [InstagramButton]", screen);
            Assert.Equal(shown, screen.Contains("[MarketBonusButton]"));
        }
    }

    [Fact]
    public void DailyRewardsRunFiveDayCyclesUnlockingBothCarsThenRubiesAndWaitForTheTimer()
    {
        var dir = TestWorld.NewDir();
        // Every fifth claim pays 0 but unlocks a car (car 3 on claim 4, car 4 on claim 9).
        // ClaimedCars = min(2, (claim + 1) / 5), so claim 14 pays 150 rubies instead.
        int[] rewards = { 25, 50, 75, 100, 0, 25, 50, 75, 100, 0, 25, 50, 75, 100, 150 };
        int total = 0;
        for (int claim = 0; claim < rewards.Length; claim++)
        {
            // Each claim is a new start on the same folder with the reward timestamp a full day
            // old.
            var host = Start(dir, ("IsNewUser", 1), ("DailyRewardTimestamp", Ago(86400)));
            Assert.Contains("DailyRewardsPopup", host.Execute("screen"));
            host.Execute("tap ClaimButton");
            host.Execute("wait 1");
            // A second tap is no longer echoed because the claim button is gone.
            Assert.DoesNotContain("tap ClaimButton", host.Execute("tap ClaimButton"));
            host.Execute("wait 3");
            Assert.Equal(total += rewards[claim], CarUserDataManager.Instance.Currency);
            Assert.Equal(Math.Min(2, (claim + 1) / 5), DailyRewardsManager.Instance.ClaimedCars);
            Assert.Equal(claim >= 4, Car(3).IsUnlocked);
            Assert.Equal(claim >= 9, Car(4).IsUnlocked);
            host.Quit();
        }
        // 86000 s is under a day, so no popup appears.
        Assert.DoesNotContain("DailyRewardsPopup", Start(dir, ("DailyRewardTimestamp", Ago(86000))).Execute("screen"));
    }

    [Fact]
    public void RateOptionsAndStarsOpenTheStoreOrTheReviewPanelAndSetTheCountdown()
    {
        foreach (var (command, store, review, show, count) in new[]
        {
            ("tap RateLaterButton", false, false, "true", "5"), ("tap RateYesButton", true, false, "false", "0"),
            ("tap RateNoButton", false, false, "false", "0"), ("tap Star4", true, false, "false", "0"),
            ("tap Star3", false, true, "false", "0"), ("key Escape", false, false, "true", "0")
        })
        {
            // A count of "1" makes the rate popup show at start, in a fresh folder for each case.
            var host = Start(TestWorld.NewDir(), ("COUNT_TIME_SHOW_RATE_POPUP", "1"));
            int urls = Application.OpenedURLs.Count;
            Assert.Contains("[RateLaterButton]", host.Execute("screen"));
            host.Execute(command);
            host.Execute("wait 0.5");
            var screen = host.Execute("screen");
            Assert.DoesNotContain("[Star1]", screen);
            Assert.Equal(store, Application.OpenedURLs.Count > urls);
            Assert.Equal(review, screen.Contains("[ReviewCloseButton]"));
            // The defaults "true" and "5" are what an unset key reads as.
            Assert.Equal(show, PlayerPrefsController.GetStringData("IS_SHOW_RATE_POPUP", "true"));
            Assert.Equal(count, PlayerPrefsController.GetStringData("COUNT_TIME_SHOW_RATE_POPUP", "5"));
        }
    }

    [Fact]
    public void ExitPopupHoldsUpToThreeValidGamesWithADotEachAndTheDotsFollowTheSnappedPage()
    {
        var host = Start(TestWorld.NewDir());
        var exit = Object.FindObjectOfType<PopupAskExit>();
        var dots = Get<Image[]>(exit, "_imgCircles");
        Assert.False(dots[1].gameObject.activeSelf);
        host.Execute("tap ExitCloseButton");
        host.Execute("wait 0.5");
        Assert.False(exit.gameObject.activeSelf);

        // Five entries, one with an empty link; the popup keeps three items, with a third dot and
        // items 600 apart at x 300, 900 and 1500.
        Set(BaseService._instance, "_dataMoreGame", "{\"return\":true,\"data\":[{\"linkandroid\":\"a\"},{\"linkandroid\":\"\"},{\"linkandroid\":\"b\"},{\"linkandroid\":\"c\"},{\"linkandroid\":\"d\"}]}");
        exit.gameObject.SetActive(true);
        Assert.Equal(3, Get<int>(exit, "_numberItem"));
        Assert.True(dots[2].gameObject.activeSelf);
        Assert.Equal(new[] { 300f, 900f, 1500f }, exit._itemsMoreGame.Select(g => g.transform.localPosition.x));
        // A drag ending 100 units left of its press snaps so that only the second dot turns gray.
        exit.GetComponentInChildren<ScrollRectSnap>().OnEndDrag(new PointerEventData(EventSystem.current) { pressPosition = new Vector2(600f, 0f), position = new Vector2(500f, 0f) });
        Assert.Equal(new[] { Color.white, Color.gray, Color.white }, dots.Select(d => d.color));
        host.Execute("key Escape");
        host.Execute("wait 0.5");
        Assert.False(exit.gameObject.activeSelf);
    }

    [Fact]
    public void PlaySoundPlaysTheClipOfItsTypeOnAPooledObjectThatGoesBackWhenTheClipEnds()
    {
        var host = Start(TestWorld.NewDir());
        // Clip names of all live SoundObjects, sorted so the comparison ignores order.
        IEnumerable<string> Playing() => Object.FindObjectsOfType<SoundObject>().Select(s => s.Clip.name).OrderBy(n => n);
        foreach (AudioTypes type in Enum.GetValues(typeof(AudioTypes))) SoundManager.PlaySound(type);
        Assert.Equal(Enum.GetNames(typeof(AudioTypes)).OrderBy(n => n), Playing());
        host.Execute("wait 1.6");
        // After 1.6 s only these three clips still play; after 30 s none do, and every pooled
        // object is back under the pooler.
        Assert.Equal(new[] { "Ambient", "DailyCarUnlock", "WinSound" }, Playing());
        host.Execute("wait 30");
        Assert.Empty(Playing());
        Assert.All(ObjectPooler.Instance.PoolDictionary[typeof(SoundObject).FullName], s => Assert.Same(ObjectPooler.Instance.transform, s.transform.parent));
    }

    private static OfflineEarningsHandler Offline<T>(bool abbreviate) where T : PopupOfflineEarnings
    {
        Engine.BuildingAssets = true;
        var go = new GameObject("OfflinePopup", typeof(RectTransform));
        var popup = go.AddComponent<T>();
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(go.transform, false);
        var amount = new GameObject("Amount", typeof(RectTransform));
        amount.transform.SetParent(content.transform, false);
        var collect = new GameObject("CollectButton", typeof(RectTransform));
        collect.transform.SetParent(go.transform, false);
        var button = collect.AddComponent<Button>();
        // The collect button calls the popup's own tap handler.
        button.onClick.AddListener(popup.OnCollectButtonTap);
        Set(popup, "content", content);
        Set(popup, "amountText", amount.AddComponent<TextMeshProUGUI>());
        Set(popup, "collectButton", button);
        popup.WillSpawnRubies = true;
        popup.WillAbbrivate = abbreviate;
        // The template stays inactive; the handler's copy is what appears on screen as
        // OfflinePopup(Clone).
        go.SetActive(false);
        Engine.BuildingAssets = false;
        var handler = new GameObject("OfflineEarnings").AddComponent<OfflineEarningsHandler>();
        Set(handler, "offlineEarningsPopUpTemplate", popup);
        return handler;
    }

    [Fact]
    public void Job9OfflineEarningsPayPerSecondAwayInACountingPopupWhoseCollectReportsTheAmount()
    {
        var host = Start(TestWorld.NewDir());
        ulong calculated = 0, collected = 0;
        var handler = Offline<PopupOfflineEarnings>(false).SetRubiesPerSecond(2).SetMaximumSecondsAllowed(3600).SetMinimumSecondsToShowPanel(60)
            .AddOnCalculationFinish(r => calculated = r).AddOnCollectButtonPress(r => collected = r);
        // 600.5 s away at 2 per second gives 1200, with the half second dropped.
        PlayerPrefs.SetString("Timestamp", Ago(600.5));
        handler.ShowOfflineEarnings();
        Assert.Equal(1200ul, calculated);
        host.Execute("wait 1");
        // After one second the amount is still counting (three digits) and collect is off; by 2.1
        // s it shows 1200 with collect on.
        Assert.Matches("OfflinePopup\\(Clone\\): \"[1-9]\\d{2}\"  \\[CollectButton off\\]", host.Execute("screen"));
        host.Execute("wait 1.1");
        Assert.Contains("OfflinePopup(Clone): \"1200\"  [CollectButton]", host.Execute("screen"));
        host.Execute("tap CollectButton");
        Assert.Equal(1200ul, collected);
        // Collecting spawns 40 to 49 ruby pieces, all gone three seconds later.
        Assert.InRange(Object.FindObjectsOfType<UIRubyPiece>().Length, 40, 49);
        host.Execute("wait 3");
        Assert.Empty(Object.FindObjectsOfType<UIRubyPiece>());
        Assert.DoesNotContain("OfflinePopup", host.Execute("screen"));
    }

    [Fact]
    public void OfflineEarningsStopAtTheMaximumAShortAbsenceIsCreditedWithoutAPopupAndQuitSavesTheTime()
    {
        var host = Start(TestWorld.NewDir());
        // 36000.5 s is capped at 7200 × 2 = 14400, shown abbreviated as "14.4k". 30.5 s is under
        // the 60 s minimum and credits 60 without a popup.
        foreach (var (away, earned, popup) in new[] { (36000.5, 14400ul, true), (30.5, 60ul, false) })
        {
            ulong calculated = 0, credited = 0;
            var handler = Offline<PopupIdleOfflineEarnings>(true).SetRubiesPerSecond(2).SetMaximumSecondsAllowed(7200).SetMinimumSecondsToShowPanel(60)
                .AddOnCalculationFinish(r => calculated = r).AddOnShortTermEarnings(r => credited = r);
            PlayerPrefs.SetString("Timestamp", Ago(away));
            handler.ShowOfflineEarnings();
            host.Execute("wait 2.1");
            Assert.Equal(earned, calculated);
            Assert.Equal(popup ? 0ul : earned, credited);
            Assert.Equal(popup, host.Execute("screen").Contains("OfflinePopup(Clone): \"14.4k\"  [CollectButton]"));
            if (popup) host.Execute("tap CollectButton");
            host.Execute("wait 1.1");
        }
        host.Quit();
        // Quit writes the Timestamp pref, which must lie within 5 s of now.
        Assert.InRange((DateTime.UtcNow - DateTime.FromFileTimeUtc(long.Parse(PlayerPrefs.GetString("Timestamp")))).TotalSeconds, 0, 5);
    }
}
