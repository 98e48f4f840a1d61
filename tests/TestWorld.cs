using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh stand-in world with its own data folder; Restart keeps the folder, as a phone keeps its data.</summary>
public static class TestWorld
{
    public static string Fresh()
    {
        var dir = Path.Combine(Path.GetTempPath(), "drift-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = dir;
        Restart();
        return dir;
    }

    public static void Restart()
    {
        Engine.Reset();
        SdkStandIn.Reset();
    }

    public static T Add<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(1f / 60f);
    }
}
