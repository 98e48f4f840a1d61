/*
 * Checks mission progress rules on BaseMission and two subclasses. Each mission is built by the
 * Mission helper with its save key, target and persistent and additive flags. Each test calls
 * Initialize, EnterValue, CompletionCheck and CompleteMission in order, and after
 * TestWorld.Restart it rebuilds a mission under the same key to read back what was restored.
 */
using UnityEngine;
using Xunit;

public class MissionRulesTests
{
    private static T Mission<T>(string key, int target, bool persistent, bool additive) where T : BaseMission
    {
        // ScriptableObject types are created through CreateInstance rather than a constructor, so
        // the fields are assigned after creation.
        var m = ScriptableObject.CreateInstance<T>();
        m.SaveKey = key; m.Target = target; m.IsPersistent = persistent; m.IsAdditive = additive;
        return m;
    }

    [Fact]
    public void PersistentAdditiveProgressSurvivesARestartAndCompletesAtTarget()
    {
        TestWorld.Fresh();
        var m = Mission<BaseMission>("Perfects", 5, true, true);
        m.Initialize();
        m.EnterValue(2);
        m.EnterValue(3);
        Assert.True(m.CompletionCheck());
        m.CompleteMission();

        TestWorld.Restart();
        var again = Mission<BaseMission>("Perfects", 5, true, true);
        again.Initialize();
        Assert.Equal(5, again.CurrentValue);
        Assert.True(again.IsCompleted);
    }

    [Fact]
    public void NonPersistentProgressResetsEachRunUnlessCompleted()
    {
        TestWorld.Fresh();
        var m = Mission<BaseMission>("Streak", 4, false, false);
        // Without IsAdditive each entry replaces the value, so 3 then 1 leaves 1 rather than 4.
        m.EnterValue(3);
        m.EnterValue(1);
        Assert.Equal(1, m.CurrentValue);
        m.Initialize();
        Assert.Equal(0, m.CurrentValue);

        m.EnterValue(4);
        m.CompleteMission();
        // A completed mission keeps its value across a restart even though it is not persistent.
        TestWorld.Restart();
        var again = Mission<BaseMission>("Streak", 4, false, false);
        again.Initialize();
        Assert.Equal(4, again.CurrentValue);
    }

    [Fact]
    public void MaxValueKeepsTheBestAndExactValueCompletesOnlyOnTheTarget()
    {
        TestWorld.Fresh();
        var max = Mission<MaxValueMission>("Max", 5, false, false);
        max.EnterValue(5);
        max.EnterValue(3);
        Assert.Equal(5, max.CurrentValue);
        Assert.True(max.CompletionCheck());

        var exact = Mission<ExactValueMission>("Exact", 3, false, true);
        exact.EnterValue(2);
        Assert.False(exact.CompletionCheck());
        exact.EnterValue(1);
        Assert.True(exact.CompletionCheck());
        // A further 1 raises the additive total from 3 to 4, past the target, so the exact check
        // fails again.
        exact.EnterValue(1);
        Assert.False(exact.CompletionCheck());
    }
}
