/*
 * Plays the game end to end through GameHost as a phone would. It goes from the splash to the
 * menu, then a run steered by Drive, then a crash, a retry, and a second start on the same data
 * folder. Each host command advances the game, and later steps read the singletons the earlier
 * steps created. Drive moves one frame at a time and decides each frame whether to hold or release
 * from the car's position and heading against the active road piece.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarnoNo;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The game started through the start program, as the phone would run it.</summary>
public class HostTests
{
    /// <summary>
    /// Both GameHost instances get this seed, so the second start runs under the same seed as the
    /// first.
    /// </summary>
    private const int Seed = 44;

    [Fact]
    public void SplashMenuRunAndASecondStartSeeingTheSave()
    {
        // The second host below reuses this folder, which is how it finds the first run's save.
        var dir = TestWorld.NewDir();
        var host = new GameHost(dir, Seed, null, TextWriter.Null);
        // Building the host leaves the splash as the active scene before any command has run.
        Assert.Equal(Scenes.Splash, SceneManager.GetActiveScene().name);

        // Seven seconds is enough for the splash to unload and both the Managers and Game scenes
        // to be loaded.
        host.Execute("wait 7");
        Assert.False(SceneManager.GetSceneByName(Scenes.Splash).isLoaded);
        Assert.True(SceneManager.GetSceneByName(Scenes.Managers).isLoaded);
        Assert.True(SceneManager.GetSceneByName(Scenes.Game).isLoaded);
        Assert.Contains("GameCanvas/StartMenu: [StartButton]", host.Execute("screen"));

        // Captured before the retry, so the NotSame check further down can show that the retry
        // built a new GameManager.
        var game = MonoSingleton<GameManager>.Instance;
        var factory = MonoSingleton<RoadFactory>.Instance;
        Assert.Contains("tap StartButton", host.Execute("tap StartButton"));
        host.Execute("wait 0.6");
        Assert.True(game.IsStarted);

        // Entering the 10th piece after the start puts the car on the first piece spawned during the run.
        int spawned = factory.SpawnedRoadCount;
        // Drive can return fewer than 10 if the game finishes or its frame cap runs out, which the
        // next assert would catch.
        int entered = Drive(host, 10);
        Assert.True(entered >= 10, $"entered {entered} pieces");
        // Each entered piece spawns exactly one more: with 5 spawned before and 10 entered, the
        // count must be 15.
        Assert.Equal(spawned + entered, factory.SpawnedRoadCount);
        Assert.True(game.Score >= 3);
        // Reads the factory's private list; consecutive pieces must join, each one starting within
        // 0.001 of the previous end point.
        var roads = GameData.Get<List<RoadObject>>(factory, "activeRoads");
        for (int i = 1; i < roads.Count; i++)
            Assert.True(Vector3.Distance(roads[i].transform.position, roads[i - 1].GetEndPoint().position) < 0.001f, $"piece {i} starts where {i - 1} ended");

        host.Execute("release");
        // With no further hold the car leaves the road; this polls for up to 600 × 0.1 = 60
        // seconds of game time.
        for (int i = 0; i < 600 && !game.IsFinished; i++) host.Execute("wait 0.1");
        Assert.True(game.IsFinished);
        int score = game.Score;
        // HighScore is not an int, hence the cast before comparing with the run's score.
        Assert.Equal(score, (int)CarUserDataManager.Instance.HighScore);

        host.Execute("wait 8");
        Assert.Contains("tap RetryButton", host.Execute("tap RetryButton"));
        host.Execute("wait 1");
        Assert.NotSame(game, MonoSingleton<GameManager>.Instance);
        Assert.Contains("[StartButton]", host.Execute("screen"));
        host.Quit();

        // A fresh host on the same folder must read the save: not a new user, the same best score
        // and one initial game.
        var second = new GameHost(dir, Seed, null, TextWriter.Null);
        second.Execute("wait 7");
        Assert.False(CarUserDataManager.Instance.IsNewUser);
        Assert.Equal(score, (int)CarUserDataManager.Instance.HighScore);
        Assert.Equal(1, CarUserDataManager.Instance.InitialGameCount);
        Assert.Contains($"best {score}", second.Execute("screen"));
    }

    /// <summary>
    /// Holds when the car reaches the active pin's pivot and lets go as it faces the way out (the
    /// frame a finger lifts still counts as a touch, hence one step early). Returns the pieces entered.
    /// </summary>
    private static int Drive(GameHost host, int pieces)
    {
        var game = MonoSingleton<GameManager>.Instance;
        var factory = MonoSingleton<RoadFactory>.Instance;
        var car = UnityEngine.Object.FindObjectOfType<Car>();
        // done and donePosition mark the piece just released on, so the car does not hold it
        // again; the same object placed at a new position counts as a new piece.
        RoadObject entered = factory.LastEnteredRoad, done = null;
        Vector3 donePosition = default;
        float heading = car.transform.eulerAngles.z;
        int count = 0;
        // The cap is 60 × 60 = 3600 frames, and the loop stops early once enough pieces are
        // entered or the game ends.
        for (int frame = 0; frame < 60 * 60 && count < pieces && !game.IsFinished; frame++)
        {
            var road = factory.GetActiveRoad();
            if (road != null && !car.HasActiveRopeConnection && (road != done || road.transform.position != donePosition))
            {
                var toPivot = car.transform.position - road.GetPivotPoint().position;
                // Holds once the car is at most slightly behind the pivot along the piece's up
                // axis (dot ≥ -0.14) and within the base radius plus 1.
                if (Vector2.Dot(toPivot, road.transform.up) >= -0.14f && toPivot.magnitude < road.GetBaseRadius() + 1f)
                    host.Execute("hold");
            }
            else if (road != null && car.HasActiveRopeConnection)
            {
                // step is the heading change over the last frame; turning 4° per frame means
                // releasing when within 6° of the perfect point, before the car would pass it.
                float step = Mathf.Abs(Mathf.DeltaAngle(heading, car.transform.eulerAngles.z));
                if (Mathf.Abs(Mathf.DeltaAngle(car.transform.eulerAngles.z, road.GetPerfectPoint().eulerAngles.z)) <= 1.5f * step)
                {
                    host.Execute("release");
                    done = road;
                    donePosition = road.transform.position;
                }
            }
            heading = car.transform.eulerAngles.z;
            // Invariant formatting keeps a '.' decimal separator in the command whatever the
            // culture.
            host.Execute(FormattableString.Invariant($"wait {GameHost.FrameTime}"));
            // A change of LastEnteredRoad is the only thing that counts a piece.
            if (factory.LastEnteredRoad != entered) { entered = factory.LastEnteredRoad; count++; }
        }
        return count;
    }
}
