/*
 * Checks the services around play inside a Play session: the promotion fetched over HTTP, local
 * notifications on going to the background, texts chosen by system language, the back key across
 * screens, and slow motion. The network tests point HttpClient.DefaultProxy at a local port and
 * put the old proxy back in finally, so later tests use the usual one. Results from background
 * work get real time through short sleeps taken between small game-time waits.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.iOS;
using Xunit;

/// <summary>
/// The promotion, local notifications, languages, the back key and slow motion.
/// </summary>
public class ServiceTests
{
    /// <summary>
    /// Binding port 0 lets the OS choose a free loopback port. The listener is stopped at once so
    /// the port can host the promotion server, or be left with nothing listening so that requests
    /// fail.
    /// </summary>
    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Polls up to 100 times, each a 50 ms real sleep plus a 0.05 s game step, so background
    /// downloads get about five seconds of both kinds of time before the caller asserts.
    /// </summary>
    static void WaitFor(Play play, string name)
    {
        for (int i = 0; i < 100 && !play.Active(name); i++)
        {
            System.Threading.Thread.Sleep(50);
            play.Run("wait 0.05");
        }
    }

    [Fact]
    public void ThePromotionPaysOnceOpensItsLinkAndKeepsItsImage()
    {
        int port = FreePort();
        var proxy = HttpClient.DefaultProxy;
        using var server = PromotionServer.Start(port);
        // With the default proxy on the local server, the game's HTTP requests go there.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        try
        {
            using var play = new Play();
            WaitFor(play, "BtnAdPromotion");
            play.Run("click BtnAdPromotion");
            Assert.True(play.Active("Promotion"));
            // A sprite 64 pixels wide shows the banner came from the server's image.
            Assert.Equal(64, play.Find("BtnAdForPromotion").GetComponent<UnityEngine.UI.Image>().sprite.texture.width);
            play.Run("click BtnCloseAdPromotion");
            Assert.False(play.Active("Promotion"));
            play.Run("click BtnAdPromotion", "click BtnAdForPromotion");
            // Taking the offer pays 500 gold, logs the opened link and hides the entry button.
            Assert.Equal(500, LocalDataManager.Instance.CurGold);
            Assert.Contains("open url: https://example.com/apps/another-game", play.Output.ToString());
            Assert.False(play.Active("BtnAdPromotion"));
            // Exactly one PNG in the data folder means the banner was saved to disk.
            Assert.Single(Directory.GetFiles(play.DataPath, "*.png"));
            play.Relaunch();
            play.Run("wait 1");
            // The real sleep between the two waits lets the relaunched game's background loading
            // finish.
            System.Threading.Thread.Sleep(500);
            play.Run("wait 0.1");
            Assert.Contains("LoadRemoteConfig--->System.IO.File.Exists", play.Output.ToString());
            // There is only one banner GET across both launches. The relaunch used the saved file,
            // as the File.Exists log line shows, and the gold is not paid again.
            Assert.Single(play.Output.ToString().Split('\n'), l => l.Contains("GET /images/banner.png"));
            Assert.False(play.Active("BtnAdPromotion"));
            Assert.Equal(500, LocalDataManager.Instance.CurGold);
        }
        finally
        {
            HttpClient.DefaultProxy = proxy;
        }
    }

    [Fact]
    public void WithoutTheServerThePromotionStaysHidden()
    {
        var proxy = HttpClient.DefaultProxy;
        // Nothing listens on a fresh free port, so requests through this proxy fail; up to 20
        // polls wait for the failure message.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + FreePort());
        try
        {
            using var play = new Play();
            for (int i = 0; i < 20 && !play.Output.ToString().Contains("download failed"); i++)
            {
                System.Threading.Thread.Sleep(50);
                play.Run("wait 0.05");
            }
            Assert.Contains("download failed", play.Output.ToString());
            Assert.False(play.Active("BtnAdPromotion"));
        }
        finally
        {
            HttpClient.DefaultProxy = proxy;
        }
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesTheNotificationsAndComingBackClearsThem()
    {
        using var play = new Play();
        LocalDataManager.Instance.GetFreeGift();
        play.Run("pause");
        var scheduled = NotificationServices.scheduledLocalNotifications;
        var gift = scheduled.Single(n => n.alertBody == "Your free gift is ready!");
        // The gift notice fires when the 60-second first cooldown ends, give or take the time the
        // test itself takes, and it does not repeat.
        Assert.InRange((gift.fireDate - DateTime.Now).TotalSeconds, 55, 61);
        Assert.Equal(0, (int)gift.repeatInterval);
        var daily = scheduled.Where(n => n.alertBody == "The mosquitoes are back! Come and clap them.").ToArray();
        // The daily reminder is set for noon today only while noon is still ahead; after noon none
        // is scheduled, so the check branches on the clock.
        if (DateTime.Now.Hour < 12)
        {
            Assert.Equal(DateTime.Today.AddHours(12), daily.Single().fireDate);
            Assert.Equal(CalendarUnit.Day, daily.Single().repeatInterval);
        }
        else
        {
            Assert.Empty(daily);
        }
        play.Run("resume");
        // Coming back removes every scheduled notification, and so does launching again after
        // going to the background.
        Assert.Empty(NotificationServices.scheduledLocalNotifications);
        play.Run("pause");
        play.Relaunch();
        Assert.Empty(NotificationServices.scheduledLocalNotifications);
    }

    [Theory]
    [InlineData("zh_CN.UTF-8", "卧室", "减速")]
    [InlineData("zh_TW.UTF-8", "臥室", "減速")]
    [InlineData("ja_JP.UTF-8", "寝室", "スロー")]
    [InlineData("fr_FR.UTF-8", "Bedroom", "Slow Down")]
    public void TheSystemLanguagePicksTheTexts(string lang, string theme, string slowDown)
    {
        // The locale string is passed to Play as the system language; a French system gets the
        // English texts.
        using var play = new Play(lang);
        play.Run("click BtnScenes");
        Assert.Equal(theme, play.Text("Scene_1/Window/TextName"));
        play.Run("click BtnShare");
        // The share line is found by its "share:" prefix and must carry the theme name in that
        // language.
        Assert.Contains(theme, play.Output.ToString().Split('\n').Single(l => l.StartsWith("share:")));
        play.Run("click BtnBack", "click BtnGoods", "click BtnDecelerate");
        Assert.Equal(slowDown, play.Text("GoodsUpgradeUI/TextName"));
    }

    [Fact]
    public void EveryLanguageFileHasEveryKey()
    {
        var dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages");
        // Each file's keys are the text before the first '=' on each line, sorted so that order
        // does not matter. All four files must match the first one and hold 30 keys.
        var keys = Directory.GetFiles(dir, "*.txt").Select(f => File.ReadAllLines(f).Select(l => l.Split('=')[0]).OrderBy(k => k).ToArray()).ToArray();
        Assert.Equal(4, keys.Length);
        Assert.All(keys, k => Assert.Equal(keys[0], k));
        Assert.Equal(30, keys[0].Length);
    }

    [Fact]
    public void TheBackKeyGoesBackThroughTheScreensAndQuitsFromTheMenu()
    {
        using var play = new Play();
        // Escape from the upgrade screen returns to the goods screen, then to the menu. Only on
        // the menu does it request quitting.
        play.Run("click BtnGoods", "click BtnBomb", "key escape");
        Assert.True(play.Active("GoodsUI"));
        play.Run("key escape");
        Assert.True(play.Active("MainUI"));
        Assert.False(Engine.QuitRequested);
        play.Run("key escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void AfterARoundTheBackKeyPassesOverTheRoundButNotTheGiftPopup()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        play.RunOut();
        play.Run("wait 2");
        Assert.True(play.Active("GameOverUI"));
        // Escape while the gift popup is open leaves the game-over screen in place. Two seconds
        // later, escape goes straight to the menu and not back into the round.
        play.Run("click BtnFreeGift", "key escape");
        Assert.True(play.Active("GameOverUI"));
        play.Run("wait 2", "key escape");
        Assert.True(play.Active("MainUI"));
    }

    [Fact]
    public void TheBackKeyEndsTheGameWhileARevivesWaits()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        // A score of 10 is enough for the revive offer. Escape on that screen ends the game, and
        // the game-over screen follows within two seconds.
        GameDataManager.Instance.Score = 10;
        play.RunOut();
        Assert.True(play.Active("ReviveUI"));
        play.Run("key escape", "wait 2");
        Assert.True(play.Active("GameOverUI"));
    }

    [Fact]
    public void SlowMotionSlowsTimeGrowsTheSceneAndFollowsTheHands()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        var scene = Engine.Objects().First(go => go.name.EndsWith("-Scene1")).transform;
        var camera = Camera.main.transform;
        SceneManager.Instance.StartSlowMotion();
        // Slow motion runs time at a fifth of normal speed. After a second the scene has grown to
        // 1.4 times its size, compared to two decimals.
        Assert.Equal(0.2f, Time.timeScale);
        play.Run("wait 1");
        Assert.Equal(1.4f, scene.localScale.x, 2);
        play.Run("tap 600 1000");
        var hands = SceneManager.Instance.CurHand.transform.position;
        // After a tap moves the hands, the camera sits on their x and y.
        Assert.Equal(hands.x, camera.position.x, 3);
        Assert.Equal(hands.y, camera.position.y, 3);
        SceneManager.Instance.StopSlowMotion();
        Assert.Equal(1f, Time.timeScale);
        // Stopping restores normal time and the camera's home position at once, while the scene
        // takes a second to shrink back to size 1.
        Assert.Equal(new Vector3(0, 0, -10), camera.position);
        play.Run("wait 1");
        Assert.Equal(1f, scene.localScale.x, 2);
    }
}
