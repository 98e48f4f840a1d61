using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh stand-in world with its own data folder; Restart keeps the folder, as a phone keeps its data.</summary>
public static class TestWorld
{
    public static string NewDir() => Path.Combine(Path.GetTempPath(), "drift-tests", Guid.NewGuid().ToString("N"));

    /// <summary>The checkout's root folder, where Game.sln stands.</summary>
    public static readonly string Root = FindRoot();

    private static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
        return dir.FullName;
    }

    public static string Fresh()
    {
        var dir = NewDir();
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
