using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The server stand-in started by its README command on a free port and stopped after the class; its ads config file is rewritten per test.</summary>
public sealed class GameServerProcess : IDisposable
{
    public readonly string Url;
    public readonly string ConfigPath = TestWorld.NewDir() + "-ads.json";
    private readonly Process process;

    public GameServerProcess()
    {
        int port = FreePort();
        Url = "http://127.0.0.1:" + port;
        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true, WorkingDirectory = TestWorld.Root };
        foreach (var arg in new[] { "run", "--project", Path.Combine("stubs", "GameServer"), "--", "--port", port.ToString(), "--config", ConfigPath })
            start.ArgumentList.Add(arg);
        process = Process.Start(start);
        string line;
        do line = process.StandardOutput.ReadLine(); while (line != null && !line.StartsWith("Game server on"));
        if (line == null) throw new InvalidOperationException("The game server did not start.");
    }

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public void Dispose()
    {
        process.Kill(true);
        process.WaitForExit();
        File.Delete(ConfigPath);
    }
}

public class ServerRulesTests : IClassFixture<GameServerProcess>
{
    private const string SavedBanner = "ca-app-pub-9999999999999999/9999999999";
    private const string SavedFbBanner = "999999999999999_99999999999999999";
    private static readonly string[] NewIds =
        { "ca-app-pub-0000000000000000/0000000000", "ca-app-pub-0000000000000000/1111111111", "000000000000000_00000000000000000", "000000000000000_11111111111111111" };
    private static readonly string[] SavedIds = { SavedBanner, SavedBanner, SavedFbBanner, SavedFbBanner };
    private static readonly Type Http = typeof(LeaderboardController).Assembly.GetType("HTTPControllerScript");
    private readonly GameServerProcess server;

    public ServerRulesTests(GameServerProcess server) => this.server = server;

    private static object Get(object target, string field) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>HTTPControllerScript is internal to the game's assembly, so its statics are reached by name.</summary>
    private static string HttpField(string field, string value = null)
    {
        if (value != null) Http.GetField(field).SetValue(null, value);
        return (string)Http.GetField(field).GetValue(null);
    }

    /// <summary>The server setting as the start makes it: identifiers first (SetUrl fills them only while the address is empty), then the address.</summary>
    private static void PointAt(string url)
    {
        Http.GetField("urlRequest").SetValue(null, null);
        Http.GetMethod("SetUrl").Invoke(null, null);
        HttpField("urlRequest", url);
    }

    private static string Config(string[] ids, int rate) =>
        "{\"banner\":\"" + ids[0] + "\",\"int\":\"" + ids[1] + "\",\"fb_banner\":\"" + ids[2] + "\",\"fb_int\":\"" + ids[3] +
        "\",\"active\":1,\"ads_rate\":" + rate + ",\"ads_click\":1,\"first_ads\":1}";

    /// <summary>A splash on a device that saved SavedIds and rate 2 on an earlier run; answers the ids the ad scripts were given.</summary>
    private string[] Splash(string reply)
    {
        TestWorld.Fresh();
        foreach (var key in new[] { "CONFIG_ADMOB_BANNER", "CONFIG_ADMOB_INTER" }) PlayerPrefs.SetString(key, SavedBanner);
        foreach (var key in new[] { "CONFIG_fb_BANNER", "CONFIG_fb_INTER" }) PlayerPrefs.SetString(key, SavedFbBanner);
        PlayerPrefs.SetInt("ADS_RATE", 2);
        File.WriteAllText(server.ConfigPath, reply);
        PointAt(server.Url);
        TestWorld.Add<AdsController>();
        TestWorld.Add<AdsAdmobScript>();
        TestWorld.Add<AdsFANScript>();
        Set(TestWorld.Add<BeginScenceController>(), "_imgBar", TestWorld.Add<Image>());
        TestWorld.Frames(5);
        return new[]
        {
            (string)Get(AdsAdmobScript.instance, "admobBannerId"), (string)Get(AdsAdmobScript.instance, "admobInterId"),
            (string)Get(AdsFANScript.instance, "fanBannerId"), (string)Get(AdsFANScript.instance, "fanInterId")
        };
    }

    [Fact]
    public void SplashAppliesAndSavesIdsOfTheRightLength()
    {
        Assert.Equal(NewIds, Splash(Config(NewIds, 3)));
        Assert.Equal(NewIds[0], PlayerPrefs.GetString("CONFIG_ADMOB_BANNER"));
        Assert.Equal(NewIds[3], PlayerPrefs.GetString("CONFIG_fb_INTER"));
        Assert.Equal(3, BeginScenceController._instance.GetCurrentAdsRate());
        Assert.Equal(3, PlayerPrefs.GetInt("ADS_RATE"));
    }

    [Fact]
    public void SplashFallsBackToTheSavedIdsWhenTheLengthsAreWrong()
    {
        Assert.Equal(SavedIds, Splash(Config(new[] { "ca-app-pub-1/2", "ca-app-pub-1/3", "12_34", "12_35" }, 3)));
        Assert.Equal(SavedBanner, PlayerPrefs.GetString("CONFIG_ADMOB_BANNER"));
        Assert.Equal(SavedFbBanner, PlayerPrefs.GetString("CONFIG_fb_BANNER"));
    }

    [Fact]
    public void SplashKeepsTheSavedConfigOnAFalseReply()
    {
        Assert.Equal(SavedIds, Splash("{\"status\":false}"));
        Assert.Equal(2, BeginScenceController._instance.GetCurrentAdsRate());
        Assert.Equal(2, PlayerPrefs.GetInt("ADS_RATE"));
    }

    private static string Request(MonoBehaviour runner, int score, string name)
    {
        string reply = "unanswered";
        runner.StartCoroutine((IEnumerator)Http.GetMethod("SubmitScore").Invoke(null, new object[] { score, name, 25, (Action<string>)(result => reply = result) }));
        TestWorld.Frames(2);
        return reply;
    }

    /// <summary>A leaderboard popup with its widgets and row prefab, left inactive: only its reading of a reply is driven.</summary>
    private static LeaderboardController Board(int localBest)
    {
        var row = Engine.NewAsset("Row");
        var item = row.AddComponent<ItemLeaderboard>();
        foreach (var field in new[] { "_txtRank", "_txtName", "_txtScore" })
        {
            var text = Engine.NewAsset(field).AddComponent<Text>();
            text.transform.SetParent(row.transform);
            Set(item, field, text);
        }
        var popup = new GameObject("Leaderboard");
        popup.SetActive(false);
        var board = popup.AddComponent<LeaderboardController>();
        foreach (var field in new[] { "_txtLoading", "_myRankTxt", "_myNameTxt", "_myScoreTxt" }) Set(board, field, TestWorld.Add<Text>(field));
        Set(board, "_changeNameBtn", TestWorld.Add<Button>());
        Set(board, "_itemPrefabs", row);
        board.parentItem = new GameObject("Rows");
        Set(board, "highScore", localBest);
        return board;
    }

    private static void Read(LeaderboardController board, string reply) =>
        typeof(LeaderboardController).GetMethod("ReadData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(board, new object[] { reply });

    [Fact]
    public void LeaderboardReadsTheSubmitReplyMarksMyRowAndTakesTheServerBest()
    {
        TestWorld.Fresh();
        var data = TestWorld.Add<CarUserDataManager>();
        TestWorld.Frames(1);
        PointAt(server.Url);
        string me = HttpField("deviceID");
        HttpField("deviceID", "rival-" + Guid.NewGuid().ToString("N"));
        Request(data, 90, "Rival");
        HttpField("deviceID", me);
        Request(data, 70, "Me");
        data.HighScore = 40;

        var board = Board(40);
        Read(board, Request(data, 40, "Me"));

        Assert.Equal(2, board.parentItem.transform.childCount);
        var first = board.parentItem.transform.GetChild(0).GetComponent<ItemLeaderboard>();
        var mine = board.parentItem.transform.GetChild(1).GetComponent<ItemLeaderboard>();
        Assert.Equal((1, "Rival", "90"), (first.rankItem, ((Text)Get(first, "_txtName")).text, first.scoreItem));
        Assert.Equal((2, "Me", "70"), (mine.rankItem, ((Text)Get(mine, "_txtName")).text, mine.scoreItem));
        Assert.Equal((Color)new Color32(255, 221, 0, 255), ((Text)Get(first, "_txtRank")).color);
        Assert.Equal((Color)new Color32(255, 249, 163, 255), ((Text)Get(mine, "_txtName")).color);
        Assert.Equal("Ranke Me: 2", ((Text)Get(board, "_myRankTxt")).text);
        Assert.Equal(string.Empty, ((Text)Get(board, "_txtLoading")).text);
        Assert.Equal(70f, MonoSingleton<RGUserDataManager>.Instance.HighScore);
        Assert.Equal(70f, PlayerPrefs.GetFloat("HighScore"));
    }
}
