/*
 * Starts the project's game server with dotnet run as a class fixture and checks how the splash
 * scene handles its ads config. Ids of the wrong length and a false status must keep the values
 * already saved in PlayerPrefs, and the ads-rate request must return the file's text unchanged.
 * Each test writes its reply into the fixture's config file before pointing GameHost at the server
 * URL.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host.GameData;

/// <summary>The server stand-in started by its README command on a free port and stopped after the class; its ads config file is rewritten per test.</summary>
public sealed class GameServerProcess : IDisposable
{
    public readonly string Url;
    /// <summary>
    /// The config file sits next to a fresh test directory, using that directory's name with a
    /// suffix.
    /// </summary>
    public readonly string ConfigPath = TestWorld.NewDir() + "-ads.json";
    private readonly Process process;

    public GameServerProcess()
    {
        int port = FreePort();
        Url = "http://127.0.0.1:" + port;
        // Uses DOTNET_HOST_PATH when it is set and dotnet from the path otherwise; standard output
        // is redirected so the startup line can be read.
        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true, WorkingDirectory = TestWorld.Root };
        // Arguments after "--" are passed to the server program, not to dotnet run.
        foreach (var arg in new[] { "run", "--project", Path.Combine("stubs", "GameServer"), "--", "--port", port.ToString(), "--config", ConfigPath })
            start.ArgumentList.Add(arg);
        process = Process.Start(start);
        string line;
        // Blocks until the server prints its startup line; a null line means the output closed
        // before that line appeared.
        do line = process.StandardOutput.ReadLine(); while (line != null && !line.StartsWith("Game server on"));
        if (line == null) throw new InvalidOperationException("The game server did not start.");
    }

    public static int FreePort()
    {
        // Binding to port 0 lets the system pick a free port, and the listener is stopped so the
        // server can bind that port itself.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree, so the server started by dotnet run stops as
        // well.
        process.Kill(true);
        process.WaitForExit();
        File.Delete(ConfigPath);
    }
}

public class ServerRulesTests : IClassFixture<GameServerProcess>
{
    private const string SavedBanner = "ca-app-pub-9999999999999999/9999999999";
    private const string SavedFbBanner = "999999999999999_99999999999999999";
    private static readonly string[] SavedIds = { SavedBanner, SavedBanner, SavedFbBanner, SavedFbBanner };
    /// <summary>
    /// HTTPControllerScript is resolved by name from the assembly that holds LeaderboardController
    /// and is then used through reflection.
    /// </summary>
    private static readonly Type Http = typeof(LeaderboardController).Assembly.GetType("HTTPControllerScript");
    private readonly GameServerProcess server;

    public ServerRulesTests(GameServerProcess server) => this.server = server;

    /// <summary>
    /// Builds the reply with the four ids in the order banner, int, fb_banner and fb_int, followed
    /// by the given rate.
    /// </summary>
    private static string Config(string[] ids, int rate) =>
        "{\"banner\":\"" + ids[0] + "\",\"int\":\"" + ids[1] + "\",\"fb_banner\":\"" + ids[2] + "\",\"fb_int\":\"" + ids[3] +
        "\",\"active\":1,\"ads_rate\":" + rate + ",\"ads_click\":1,\"first_ads\":1}";

    /// <summary>A splash on a device that saved SavedIds and rate 2 on an earlier run; answers the ids the ad scripts were given.</summary>
    private string[] Splash(string reply)
    {
        TestWorld.Fresh();
        // Sets up the earlier run's saved ids and rate 2, which a rejected reply must leave in
        // place.
        foreach (var key in new[] { "CONFIG_ADMOB_BANNER", "CONFIG_ADMOB_INTER" }) PlayerPrefs.SetString(key, SavedBanner);
        foreach (var key in new[] { "CONFIG_fb_BANNER", "CONFIG_fb_INTER" }) PlayerPrefs.SetString(key, SavedFbBanner);
        PlayerPrefs.SetInt("ADS_RATE", 2);
        File.WriteAllText(server.ConfigPath, reply);
        GameHost.PointAt(server.Url);
        TestWorld.Add<AdsController>();
        TestWorld.Add<AdsAdmobScript>();
        TestWorld.Add<AdsFANScript>();
        // The begin scene controller has its bar image set before any frame runs.
        Set(TestWorld.Add<BeginScenceController>(), "_imgBar", TestWorld.Add<Image>());
        // Five frames give the splash time to request the config and apply it.
        TestWorld.Frames(5);
        return new[]
        {
            Get<string>(AdsAdmobScript.instance, "admobBannerId"), Get<string>(AdsAdmobScript.instance, "admobInterId"),
            Get<string>(AdsFANScript.instance, "fanBannerId"), Get<string>(AdsFANScript.instance, "fanInterId")
        };
    }

    [Fact]
    public void SplashFallsBackToTheSavedIdsWhenTheLengthsAreWrong()
    {
        Assert.Equal(SavedIds, Splash(Config(new[] { "ca-app-pub-1/2", "ca-app-pub-1/3", "12_34", "12_35" }, 3)));
        Assert.Equal(SavedBanner, PlayerPrefs.GetString("CONFIG_ADMOB_BANNER"));
        Assert.Equal(SavedFbBanner, PlayerPrefs.GetString("CONFIG_fb_BANNER"));
    }

    [Fact]
    public void AdsRateAsksTheMediationConfig()
    {
        TestWorld.Fresh();
        File.WriteAllText(server.ConfigPath, Config(SavedIds, 2));
        GameHost.PointAt(server.Url);
        string reply = null;
        // Starts the private GetAdsRate coroutine on an AdsController, and its callback captures
        // the reply text.
        TestWorld.Add<AdsController>().StartCoroutine((IEnumerator)Http.GetMethod("GetAdsRate").Invoke(null, new object[] { (Action<string>)(r => reply = r) }));
        TestWorld.Frames(5);
        Assert.Equal(Config(SavedIds, 2), reply);
    }

    [Fact]
    public void SplashKeepsTheSavedConfigOnAFalseReply()
    {
        Assert.Equal(SavedIds, Splash("{\"status\":false}"));
        Assert.Equal(2, BeginScenceController._instance.GetCurrentAdsRate());
        Assert.Equal(2, PlayerPrefs.GetInt("ADS_RATE"));
    }
}
