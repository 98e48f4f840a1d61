/*
 * Plays the game through GameHost in two ways. PlayRun runs host/play.txt once and files each
 * command's output under the job numbers in the comment line before it, and the Job tests read
 * those outputs by index. The other tests build their own host and reach into RoadFactory,
 * GameManager and Car, partly through reflection, to check road generation, piece pooling, release
 * timing, fever and continue rules. Num reads numbers out of screen text, and Until advances a
 * host one frame at a time until a condition holds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GarnoNo;
using Host;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Host.GameData;

/// <summary>host/play.txt through the start program, once: what the commands after each job's comment printed.</summary>
public sealed class PlayRun
{
    /// <summary>
    /// Maps each job number to the outputs recorded for it, in script order, so Job[n][i] is the
    /// i-th recorded command for job n.
    /// </summary>
    public readonly Dictionary<int, List<string>> Job = new Dictionary<int, List<string>>();

    public PlayRun()
    {
        var host = PlayTests.NewHost();
        // No job is current at the start, so commands before the first numbered comment run but
        // are not recorded.
        var jobs = new int[0];
        foreach (var line in PlayTests.Input("play.txt"))
        {
            if (line.StartsWith("#"))
            {
                // Takes numbers written as "# 2. " at the start of the line or "; 3. " after a
                // semicolon, so "# 2. Hold; 3. Perfect" files later output under both 2 and 3; a
                // comment with no numbers leaves the current jobs unchanged.
                var numbers = Regex.Matches(line, @"(?:^# |; )(\d+)\. ").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
                if (numbers.Length > 0) jobs = numbers;
                continue;
            }
            var output = host.Execute(line);
            // Outputs of wait, hold and release are not recorded, so the indexes count only other
            // commands such as screen and tap.
            if (!line.StartsWith("wait") && !line.StartsWith("hold") && !line.StartsWith("release"))
                foreach (var job in jobs) (Job.TryGetValue(job, out var list) ? list : Job[job] = new List<string>()).Add(output);
        }
        host.Quit();
    }
}

/// <summary>The gameplay jobs as host/play.txt and host/play-bonus.txt play them, then the rules they rest on.</summary>
public class PlayTests : IClassFixture<PlayRun>
{
    private readonly PlayRun run;

    public PlayTests(PlayRun run) => this.run = run;

    internal static GameHost NewHost() =>
        new GameHost(TestWorld.NewDir(), 44, null, TextWriter.Null);

    private static void Until(GameHost host, Func<bool> done)
    {
        // Runs at most 600 steps of 1/60 s, about ten seconds of game time, and the assertion
        // afterwards fails the test if the condition never came true.
        for (int frame = 0; frame < 600 && !done(); frame++) host.Execute("wait 0.0166667");
        Assert.True(done());
    }

    internal static string[] Input(string file)
    {
        return File.ReadAllLines(Path.Combine(TestWorld.Root, "host", file));
    }

    private static float Num(string screen, string key) =>
        float.Parse(Regex.Match(screen, Regex.Escape(key) + @" x?(-?[\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

    [Fact]
    public void Job1TransitionStretchZoomsColoursAndSpeedsAlongTheRoad()
    {
        // Job 1 records three outputs: the start, middle and end of the transition stretch.
        var (start, mid, end) = (run.Job[1][0], run.Job[1][1], run.Job[1][2]);
        Assert.Contains("transition on", start);
        Assert.True(Num(start, "camera") > 10f && Num(start, "speed particles") == 30f && Num(start, "arrows") == 8f, start);
        Assert.Contains("background #2E3B55", start);
        Assert.DoesNotContain("background #2E3B55", mid);
        Assert.True(Num(mid, "speed particles") < 30f, mid);
        Assert.Contains("transition off", end);
        Assert.Contains("background #4A2E55", end);
        Assert.True(Num(end, "camera") < 9.5f && Num(end, "speed particles") == 0f, end);
    }

    [Fact]
    public void Job2HoldRopesTheCarToThePinAndReleaseDrivesOnAlongTheTangent()
    {
        var (held, later, released) = (run.Job[2][0], run.Job[2][1], run.Job[2][2]);
        Assert.Contains("roped True", held);
        Assert.Contains("screech on", held);
        Assert.True(Num(held, "rope") > 4f && Num(held, "pin") > 1f, held);
        Assert.True(Num(later, "drifting") > Num(held, "drifting"), later);
        Assert.Contains("roped False", released);
        Assert.Contains("screech off", released);
        Assert.Contains("rope 0.00", released);
        Assert.Contains("heading 270  roped", released);
        Assert.Matches(@"car at \(\d+\.\d+, 13\.07\)", released);
        Assert.Matches(@"#4 .*\(active pin\)", run.Job[3][1]);
    }

    [Fact]
    public void Job3PerfectsBuildFeverAndAPoorReleaseEndsIt()
    {
        var (first, fever, poor) = (run.Job[3][0], run.Job[3][1], run.Job[3][2]);
        Assert.Contains("Perfect <size=80%>x<size=100%>1", first);
        Assert.Contains("streak 1", first);
        Assert.Contains("fever False", first);
        Assert.Contains("fever True", fever);
        Assert.Contains("streak 3  fever dial 1.00  trail 2.00s tires #2E3B55  perfect road 1.00", fever);
        Assert.Contains("fever False", poor);
        Assert.Contains("streak 0", poor);
        Assert.True(Num(poor, "fever dial") < 1f && Num(poor, "trail") < 2f, poor);
    }

    [Fact]
    public void Job4TurnsRaiseTheScoreAndTheBestLineFiresWhenCrossed()
    {
        Assert.Contains("score 1", run.Job[4][0]);
        Assert.Contains("lit #1", run.Job[4][0]);
        var crossed = run.Job[4][1];
        Assert.Contains("best 3", crossed);
        Assert.Matches(@"high-score line at \([\d.]+, [\d.]+\) NewBest", crossed);
        Assert.Contains("high-score line off", run.Job[3][0]);
    }

    [Fact]
    public void Job5RubiesRaiseTheCounterAndGoBackToThePool()
    {
        var (collecting, back) = (run.Job[5][0], run.Job[5][1]);
        Assert.True(Num(collecting, "collecting") > 0f && Num(collecting, "currency") > 0f, collecting);
        Assert.Contains("rubies 0 collecting 0", back);
        Assert.Contains("GameCanvas/Currency: \"24\"", back);
    }

    [Fact]
    public void Job6ACrashEndsTheRunWithTheEndPanelAndCountsTheGame()
    {
        var (crash, later) = (run.Job[6][0], run.Job[6][1]);
        Assert.Contains("EndGamePanel: \"3\"  \"Best\"  \"3\"  [RetryButton]", crash);
        Assert.DoesNotContain("ContinueButton", crash);
        Assert.Contains("finished True", crash);
        Assert.Contains("shaking", crash);
        Assert.Contains("games 0", crash);
        Assert.True(Num(later, "camera") > 9.5f, later);
        Assert.Contains("games 1  mission 2", later);
    }

    [Fact]
    public void Job7ContinueRevivesOnceAndNoThanksEndsTheRun()
    {
        var s = run.Job[7];
        Assert.Contains("[NoThanksButton off]", s[0]);
        Assert.Contains("[ContinueButton]", s[0]);
        Assert.Contains("NoThanksButton is not interactable", s[1]);
        Assert.Contains("[NoThanksButton]", s[2]);
        Assert.True(Num(s[2], "CountdownRing") < Num(s[0], "CountdownRing"), s[2]);
        Assert.Contains("tap ContinueButton", s[3]);
        // Outputs 4 to 6 show the resume countdown as 3, 2 and 1 in turn.
        for (int i = 0; i < 3; i++) Assert.Contains($"ResumeCountdown: \"{3 - i}\"", s[4 + i]);
        // The car position in the first countdown screen must also begin a straight road, so a
        // revived car sits at the start of a straight.
        var car = Regex.Match(s[4], @"car at (\(\S+ \S+\))").Groups[1].Value;
        Assert.Matches(@"road Straight " + Regex.Escape(car), s[4]);
        Assert.Contains("finished False", s[7]);
        Assert.True(Num(s[8], "score") > Num(s[0], "score"), s[8]);
        Assert.Contains("EndGamePanel", s[9]);
        Assert.DoesNotContain("ContinueButton", s[9]);
        Assert.Contains("games 2", s[9]);
        Assert.Contains("[NoThanksButton]", s[12]);
        Assert.Contains("tap NoThanksButton", s[13]);
        Assert.DoesNotContain("ContinueButton", s[14]);
        Assert.Contains("games 3", s[14]);
    }

    [Fact]
    public void Job8TheFourthRunOffersBonusRubiesForAnAd()
    {
        var host = NewHost();
        // Only outputs containing "screen at" are kept, so these indexes count screen dumps rather
        // than commands.
        var outputs = Input("play-bonus.txt").Select(host.Execute).Where(o => o.Contains("screen at")).ToList();
        Assert.DoesNotContain("RubyBonusButton", outputs[0]);
        Assert.Contains("[RubyBonusButton]", outputs[2]);
        Assert.Contains("currency 0", outputs[2]);
        Assert.DoesNotContain("RubyBonusButton", outputs[3]);
        Assert.Contains("currency 20", outputs[3]);
        Assert.Equal(0, CarUserDataManager.Instance.PlayCounter);
    }

    [Fact]
    public void Job9RetryReloadsTheGameSceneOnAFreshRoad()
    {
        var menu = run.Job[9][1];
        Assert.Contains("tap RetryButton", run.Job[9][0]);
        Assert.Contains("scenes: Managers, GameScene", menu);
        Assert.Contains("[StartButton]", menu);
        Assert.Contains("best 3", menu);
        Assert.Contains("score 0  started False  finished False", menu);
        Assert.Contains("car at (0.00, 1.00)", menu);
        Assert.Contains("road Straight (0.00, 0.00) -> (0.00, 4.25)", menu);
    }

    [Fact]
    public void Job10ANewUserSeesTheHintsWhileTheCarSlowsForThem()
    {
        var (tap, hold, release) = (run.Job[10][0], run.Job[10][1], run.Job[10][2]);
        Assert.Contains("Tutorial: \"Tap and hold\"", tap);
        Assert.Contains("time x0.35", tap);
        Assert.Contains("Tutorial: \"Hold\"", hold);
        Assert.Contains("time x1.00", hold);
        Assert.Contains("Tutorial: \"Release\"", release);
        Assert.Contains("time x0.35", release);
    }

    private static (RoadFactory, List<RoadObject>) Factory()
    {
        // Advances seven seconds of game time before the factory is read; activeRoads is read once
        // and the same list is checked again after further Pick calls.
        NewHost().Execute("wait 7");
        var factory = MonoSingleton<RoadFactory>.Instance;
        return (factory, Get<List<RoadObject>>(factory, "activeRoads"));
    }

    private static void EnterNext(RoadFactory factory, List<RoadObject> roads, Car car)
    {
        // Takes the piece after the last entered one and raises its OnCarEntered as if the car had
        // driven in.
        var next = roads[roads.IndexOf(factory.LastEnteredRoad) + 1];
        next.OnCarEntered(next, car);
    }

    private static void Pick(RoadFactory factory) =>
        typeof(RoadFactory).GetMethod("PickARandomRoad", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(factory, null);

    /// <summary>Left turns count positive, in degrees; straights 0.</summary>
    private static float Turn(RoadObject road) => road is RoadTurn
        ? (road is RoadBackTurn ? 270f : road is FullTurnRoad ? 180f : 90f) * Mathf.Sign(Vector3.Cross(road.transform.up, road.GetPivotPoint().position - road.transform.position).z)
        : 0f;

    [Fact]
    public void TurnsStayWithinHalfACircleAStraightFollowsEachAndBackTurnsWaitForLevelOne()
    {
        var (factory, roads) = Factory();
        // PointCount is reset to 0 after each pick, keeping points below the level threshold so no
        // transition stretch is added to the sequence.
        for (int i = 0; i < 150; i++, factory.PointCount = 0) Pick(factory);
        // heading sums the signed turns, and low and high keep its range; for example left 90,
        // right 90, right 90 gives a range from +90 to -90, exactly the 180 allowed.
        float heading = 0f, low = 0f, high = 0f;
        for (int i = 0; i < roads.Count; i++)
        {
            heading += Turn(roads[i]);
            (low, high) = (Mathf.Min(low, heading), Mathf.Max(high, heading));
            Assert.True(high - low <= 180f, $"piece {i} turns the road {high - low} degrees");
            Assert.False(roads[i] is RoadBackTurn);
            if (i > 0 && roads[i - 1] is RoadTurn) Assert.IsType<RoadStraight>(roads[i]);
            // From the eighth piece on, every window of four pieces ending at the current one must
            // contain a turn.
            if (i > 6) Assert.Contains(roads.Skip(i - 3).Take(4), r => r is RoadTurn);
        }

        // Back turns first appear at road level 1, and each one's nearest earlier turn must not be
        // a full turn.
        factory.currentRoadLevel = 1;
        int from = roads.Count;
        for (int i = 0; i < 300; i++, factory.PointCount = 0) Pick(factory);
        var backs = Enumerable.Range(from, roads.Count - from).Where(i => roads[i] is RoadBackTurn).ToList();
        Assert.NotEmpty(backs);
        foreach (int i in backs) Assert.False(roads.Take(i).Last(r => r is RoadTurn) is FullTurnRoad, $"back turn {i} after a full turn");
    }

    [Fact]
    public void APieceBehindTheStartThatThePoolHandsOutAgainFiresCarEnteredOnce()
    {
        var (factory, roads) = Factory();
        var car = UnityEngine.Object.FindObjectOfType<Car>();
        // The first piece with a handler attached to OnCarEntered is treated as the piece behind
        // the start.
        var behindStart = roads.First(r => r.OnCarEntered != null);
        while (roads[0] == behindStart || !roads.Contains(behindStart)) EnterNext(factory, roads, car);
        // By now the piece is back in the list without being first, and raising its event once
        // must make it the last entered piece on the Road layer.
        behindStart.OnCarEntered(behindStart, car);
        Assert.Same(behindStart, factory.LastEnteredRoad);
        Assert.Equal("Road", LayerMask.LayerToName(behindStart.gameObject.layer));
    }

    [Fact]
    public void APieceTheCarEnteredGoesBackToThePoolWithItsWallsDown()
    {
        var (factory, roads) = Factory();
        var car = UnityEngine.Object.FindObjectOfType<Car>();
        var entered = roads[roads.IndexOf(factory.LastEnteredRoad) + 1];
        var walls = Get<List<GameObject>>(entered, "Walls");
        // Calls the private trigger method with the car's collider to enter the piece, which
        // raises its walls.
        typeof(RoadObject).GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(entered, new object[] { car.GetComponent<Collider2D>() });
        Assert.All(walls, w => Assert.True(w.activeSelf));
        while (roads.Contains(entered)) EnterNext(factory, roads, car);
        // Once the piece has left the active list, its walls must be down.
        Assert.All(walls, w => Assert.False(w.activeSelf));
    }

    [Fact]
    public void ALevelTransitionDuringTheTwoSecondZoomTakesTheCameraOver()
    {
        var host = NewHost();
        host.Execute("wait 7");
        var zoom = UnityEngine.Object.FindObjectOfType<LevelChangerUIHandler>();
        // A zoom to 5 is started, then a transition begins 0.1 s later; after 2.5 s the camera
        // must be at the transition's size, to three decimals, and not at the zoom target.
        zoom.AnimateToZoom(5f);
        host.Execute("wait 0.1");
        zoom.TransitionStart();
        host.Execute("wait 2.5");
        Assert.Equal(10.5f, Get<Camera>(zoom, "currentCamera").orthographicSize, 3);
    }

    [Fact]
    public void PastTheNextLevelsPointsATransitionStretchOfElevenStraightsRaisesTheLevel()
    {
        var (factory, roads) = Factory();
        // PointCount is set to 14 after each pick and no transition begins.
        for (int i = 0; i < 20; i++, factory.PointCount = 14) Pick(factory);
        Assert.DoesNotContain(roads, r => r.IsLevelChangerBegin);

        // At 16 points the next picks insert the transition stretch.
        factory.PointCount = 16;
        for (int i = 0; i < 14; i++) Pick(factory);
        int begin = roads.FindIndex(r => r.IsLevelChangerBegin);
        // The stretch is read from one piece before its begin marker, giving 11 straights: begin
        // at index 1, mid at 7, end at 10, force on 1 to 8, and three rubies on each of 1 to 8.
        var stretch = roads.Skip(begin - 1).Take(11).ToList();
        Assert.All(stretch, r => Assert.IsType<RoadStraight>(r));
        Assert.Equal(new[] { 1 }, Enumerable.Range(0, 11).Where(i => stretch[i].IsLevelChangerBegin));
        Assert.Equal(new[] { 7 }, Enumerable.Range(0, 11).Where(i => stretch[i].IsLevelChangerMid));
        Assert.Equal(new[] { 10 }, Enumerable.Range(0, 11).Where(i => stretch[i].IsLevelChangerEnd));
        Assert.Equal(Enumerable.Range(1, 8), Enumerable.Range(0, 11).Where(i => ((RoadStraight)stretch[i]).HasForce));
        Assert.Equal(new[] { 0, 3, 3, 3, 3, 3, 3, 3, 3, 0, 0 }, stretch.Select(r => r.GetComponentsInChildren<RubyItem>().Length));
        Assert.Equal(1, factory.currentRoadLevel);
    }

    /// <summary>A started run with the car put on the first turn's way in at the given distance off its centre line, ready to hold.</summary>
    private static (GameHost, Car, RoadObject) OnFirstTurn(float offCentre)
    {
        var host = NewHost();
        host.Execute("wait 7");
        host.Execute("tap StartButton");
        var factory = MonoSingleton<RoadFactory>.Instance;
        Until(host, () => factory.GetActivePin() != null);
        var road = factory.GetActiveRoad();
        var car = UnityEngine.Object.FindObjectOfType<Car>();
        var pivot = road.GetPivotPoint().position;
        // Places the car on the line from the pivot through the road's position, at the base
        // radius plus offCentre; a positive value puts it further from the pivot.
        car.transform.position = pivot + (road.transform.position - pivot).normalized * (road.GetBaseRadius() + offCentre);
        car.transform.rotation = road.transform.rotation;
        return (host, car, road);
    }

    [Fact]
    public void PerfectNeedsTheReleaseInsideTheBandAndNearThePerfectPoint()
    {
        // Each case gives the distance off centre, whether to release early at frame 20, and the
        // expected result; ±0.45 must still count as perfect, while ±0.6 and an early release must
        // not.
        foreach (var (offCentre, early, perfect) in new[] { (0f, false, true), (-0.45f, false, true), (0.45f, false, true), (0.6f, false, false), (-0.6f, false, false), (0f, true, false) })
        {
            var (host, car, road) = OnFirstTurn(offCentre);
            host.Execute("hold");
            float heading = car.transform.eulerAngles.z;
            for (int frame = 0; frame < 600; frame++)
            {
                host.Execute("wait 0.0166667");
                // step is this frame's turn; heading is read as DeltaAngle's first argument before
                // the assignment updates it.
                float step = Mathf.Abs(Mathf.DeltaAngle(heading, heading = car.transform.eulerAngles.z));
                // Releases once the car's heading is within 1.5 frames of turn of the perfect
                // point's angle.
                if (car.HasActiveRopeConnection && (early ? frame == 20 : Mathf.Abs(Mathf.DeltaAngle(heading, road.GetPerfectPoint().eulerAngles.z)) <= 1.5f * step)) break;
            }
            host.Execute("release");
            host.Execute("wait 0.1");
            Assert.False(car.HasActiveRopeConnection);
            // Every case starts on a new host, so a PerfectStreak of 1 means this single release
            // counted as perfect.
            Assert.True(perfect == (MonoSingleton<GameManager>.Instance.PerfectStreak == 1), $"{offCentre} off centre, early {early}");
        }
    }

    [Fact]
    public void ALateReleaseMovesThePinOnSoTheNextHoldRopesTheTurnAhead()
    {
        var (host, car, road) = OnFirstTurn(0f);
        var factory = MonoSingleton<RoadFactory>.Instance;
        host.Execute("hold");
        // The hold is kept until the car has entered the turn piece and then left it, while the
        // rope is still attached.
        Until(host, () => factory.LastEnteredRoad == road);
        Until(host, () => factory.LastEnteredRoad != road);
        Assert.True(car.HasActiveRopeConnection);
        host.Execute("release");
        host.Execute("wait 0.05");
        Assert.NotSame(road, factory.GetActiveRoad());
    }

    [Fact]
    public void FeverStartsOnTheThirdPerfectInARowAndAFailOrACrashEndsItAndTheCount()
    {
        var host = NewHost();
        host.Execute("wait 7");
        var game = MonoSingleton<GameManager>.Instance;
        var car = UnityEngine.Object.FindObjectOfType<Car>();
        var trail = Get<TrailRenderer>(car, "carTrail");
        var perfectBody = Get<SpriteRenderer>(car, "perfectBodyRenderer");
        foreach (bool crash in new[] { false, true })
        {
            // Two successes and 0.55 s leave fever off with the dial at 0; two more turn it on
            // with the dial at 1.
            game.PerfectSuccess();
            game.PerfectSuccess();
            host.Execute("wait 0.55");
            Assert.False(game.IsFeverMode);
            Assert.Equal(0f, game.FeverDial);
            game.PerfectSuccess();
            game.PerfectSuccess();
            host.Execute("wait 0.55");
            Assert.True(game.IsFeverMode);
            Assert.Equal(1f, game.FeverDial);
            Assert.True(perfectBody.enabled);
            Assert.Equal(game.GameSettings.CarTrailMax, trail.time);
            Assert.Equal((Color32)MonoSingleton<RoadFactory>.Instance.GetCurrentLevelColor(), (Color32)car.CurrentTrailColor);
            // The first round ends with a failed release and the second with a crash, and both
            // must reset fever, trail and body so that the second round starts again from zero.
            if (!crash) game.PerfectFail();
            else
            {
                host.Execute("tap StartButton");
                Until(host, () => game.IsFinished);
            }
            host.Execute("wait 0.55");
            Assert.False(game.IsFeverMode);
            Assert.Equal(0f, game.FeverDial);
            Assert.False(perfectBody.enabled);
            Assert.Equal(game.GameSettings.CarTrailMin, trail.time);
        }
    }

    [Fact]
    public void ContinueNeedsTenPointsAndAReadyAdAndAFailedOrSkippedAdLetsTheCountdownRunOut()
    {
        var host = NewHost();
        host.Execute("wait 7");
        foreach (var (score, ads, offered) in new[] { (9, AdAvailability.Filled, false), (10, AdAvailability.NoFill, false), (10, AdAvailability.ShowFails, true), (10, AdAvailability.Skipped, true) })
        {
            // Sets the same availability mode on both ad back ends for this case.
            IronSource.Mode = Advertisement.Mode = ads;
            host.Execute("tap StartButton");
            var game = MonoSingleton<GameManager>.Instance;
            game.Score = score;
            Until(host, () => game.IsFinished);
            host.Execute("wait 0.5");
            int games = game.GameCount;
            // The test treats the tap command echoed in the output as the sign that the button was
            // there to tap.
            Assert.Equal(offered, host.Execute("tap ContinueButton").Contains("tap ContinueButton"));
            // Six seconds let the continue countdown run out after a failed or skipped ad.
            host.Execute("wait 6");
            Assert.True(game.IsFinished, $"{score} {ads}");
            // The game count rises by one more only in the cases where continue was offered.
            Assert.Equal(offered ? games + 1 : games, game.GameCount);
            var screen = host.Execute("screen");
            Assert.Contains("[RetryButton]", screen);
            Assert.DoesNotContain("ContinueButton", screen);
            // Retry reloads the scene before the next case starts.
            host.Execute("tap RetryButton");
            host.Execute("wait 1");
        }
    }

    [Fact]
    public void GameplayTimeSavesWholeSecondsOfDrivingButNotTheContinueCountdown()
    {
        var host = NewHost();
        host.Execute("wait 7");
        var game = MonoSingleton<GameManager>.Instance;
        var tenjin = MonoSingleton<TenjinSDKManager>.Instance.BaseTenjin;
        int sent = tenjin.SentEvents.Count;
        host.Execute("tap StartButton");
        game.Score = 10;
        var times = new List<float>();
        // Runs for at most 3600 frames, about one minute, until two crashes; times gets an entry
        // at each change of driving state: start, crash, revive and crash.
        for (int frame = 0, crashes = 0; crashes < 2 && frame < 3600; frame++)
        {
            bool driving = game.IsStarted && !game.IsFinished;
            host.Execute("wait 0.0166667");
            if (driving != (game.IsStarted && !game.IsFinished)) times.Add(Time.time);
            // Waits 0.5 s after the first crash so the end panel is up before any tap.
            if (driving && game.IsFinished && ++crashes == 1) host.Execute("wait 0.5");
            // While the first crash is unresolved, taps continue once every 60 frames.
            if (crashes == 1 && game.IsFinished && frame % 60 == 0) host.Execute("tap ContinueButton");
        }
        // Sums the whole seconds of each drive; for example drives of 12.7 s and 5.4 s give 12 + 5
        // = 17, and the saved time may be 16 or 17.
        int expected = (int)(times[1] - times[0]) + (int)(times[3] - times[2]);
        Assert.InRange(CarUserDataManager.Instance.GameplayTime, expected - 1, expected);
        // The gap between the crash and the revive is over three seconds, which shows the
        // countdown is left out of the saved time.
        Assert.True(times[2] - times[1] > 3f);
        // The run must send no tracking events.
        Assert.Equal(sent, tenjin.SentEvents.Count);
    }
}
