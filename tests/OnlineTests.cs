/*
 * Drives GameHost through the command script host/online.txt, once with the fixture server's URL
 * and once with none. Each test checks the printed screens and what PlayerPrefs and the ad and
 * leaderboard singletons hold afterwards. One GameServerProcess is shared by the class, and tests
 * set its config file or post scores to it before a run. Two runs that share a directory show that
 * values saved while the server answered are still used when it is absent.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Host;
using UnityEngine;
using Xunit;

/// <summary>host/online.txt through the start, with the server stand-in and without it.</summary>
public class OnlineTests : IClassFixture<GameServerProcess>
{
    private const string Banner = "ca-app-pub-0000000000000000/0000000001", FbBanner = "000000000000000_00000000000000001";
    private readonly GameServerProcess server;

    public OnlineTests(GameServerProcess server)
    {
        this.server = server;
    }

    /// <summary>The output of each "screen" of the run, in order (0 is what came before the first).</summary>
    private string[] Run(bool withServer, string dir = null)
    {
        var output = new StringWriter();
        // A caller-supplied directory lets a later run reuse the saved state of an earlier one.
        dir ??= TestWorld.NewDir();
        // The whole script is fed in through a StringReader, and everything the host prints is
        // collected in the StringWriter.
        new GameHost(dir, 44, withServer ? server.Url : null, output).Run(new StringReader(File.ReadAllText(Path.Combine(TestWorld.Root, "host", "online.txt"))));
        // Splitting on "screen at " puts each screen dump in its own entry, so a script with n
        // screen commands gives n+1 entries.
        return output.ToString().Split("screen at ");
    }

    [Fact]
    public void SplashAppliesAndSavesTheServerConfigWhichStandsWithoutTheServer()
    {
        File.Copy(Path.Combine(TestWorld.Root, "stubs", "GameServer", "ads.json"), server.ConfigPath, true);
        var dir = TestWorld.NewDir();
        var screens = Run(true, dir);
        Assert.Contains("Config result {\"banner\":\"" + Banner, screens[0]);
        Assert.Contains("LoadingBar 34%", screens[1]);
        Assert.Contains("scenes: Managers, GameScene", screens[2]);
        Assert.Equal(Banner, PlayerPrefs.GetString("CONFIG_ADMOB_BANNER"));
        Assert.Equal(1, BeginScenceController._instance.GetCurrentAdsRate());
        Assert.Equal(1, PlayerPrefs.GetInt("ADS_RATE"));

        // This second run reuses dir with no server URL, so the scenes still load and the ad
        // scripts receive the banner ids saved by the first run.
        Assert.Contains("scenes: Managers, GameScene", Run(false, dir)[2]);
        Assert.Equal(Banner, GameData.Get<string>(AdsAdmobScript.instance, "admobBannerId"));
        Assert.Equal(FbBanner, GameData.Get<string>(AdsFANScript.instance, "fanBannerId"));
    }

    [Fact]
    public async Task LeaderboardListsMyRowTakesTheServerBestAndShrinksAway()
    {
        using var http = new HttpClient();
        // These two requests seed the board with a rival at 5 and this device as Guest at 3, so
        // the device ranks second.
        await http.GetStringAsync(server.Url + "/api/services/userscore?deviceid=rival&name=Rival&score=5");
        await http.GetStringAsync(server.Url + "/api/services/userscore?deviceid=" + SystemInfo.deviceUniqueIdentifier + "&name=Guest&score=3");
        var screens = Run(true);
        // Each row is listed as rank, name and score, and the device's own row is printed in a
        // different colour from the others.
        Assert.Contains("\"1\"#FFDD00  \"Rival\"#FFDD00  \"5\"#FFDD00  \"2\"#FFF9A3  \"Guest\"#FFF9A3  \"3\"#FFF9A3  \"Ranke Me: 2\"", screens[3]);
        Assert.Contains("best 3", screens[3]);
        // The device's best score from the server is written into the local HighScore.
        Assert.Equal(3f, PlayerPrefs.GetFloat("HighScore"));
        Assert.DoesNotContain("LeaderboardPopup", screens[7]);
        Assert.Contains("LeaderboardPopup", screens[8]);
        Assert.DoesNotContain("LeaderboardPopup", screens[9]);

        // Without a server the popup shows the data error text in place of rows.
        Assert.Contains("LeaderboardPopup(Clone): \"Data error!\"", Run(false)[3]);
    }

    [Fact]
    public void ChangeNameRenamesMyRowRefusesAnEmptyNameAndSendsIt()
    {
        var screens = Run(true);
        Assert.Contains("\"Ace\"#FFF9A3", screens[4]);
        Assert.Contains("\"Please enter your name!\"", screens[5]);
        Assert.Contains("\"Change name successfully\"", screens[6]);
        Assert.Equal("Bo", PlayerPrefs.GetString("USER_NAME"));

        // Without a server the rename fails and USER_NAME keeps the earlier name.
        screens = Run(false);
        Assert.Contains("\"Change name fail\"", screens[6]);
        Assert.Equal("Ace", PlayerPrefs.GetString("USER_NAME"));

        // This separate host types a 19-character name, and the row then shows only its first 15
        // characters.
        var host = new GameHost(TestWorld.NewDir(), 44, server.Url, TextWriter.Null);
        foreach (var line in new[] { "wait 7", "tap LeaderboardButton", "wait 1", "tap ChangeNameButton", "type NameField AVeryLongPlayerName", "tap OkButton", "tap CloseButton", "wait 0.5", "tap LeaderboardButton", "wait 1" })
            host.Execute(line);
        Assert.Contains("\"AVeryLongPlayer\"#FFF9A3", host.Execute("screen"));
    }
}
