/*
 * Takes a round to its end and checks what follows. ScoreElevenAndRunOut scores 11 with one clap
 * on a three-mosquito formation, then misses until the energy is 0. With a video ready and a score
 * of 10 or more, the revive offer comes first. Cancelling it and waiting 2 s brings the game-over
 * screen, and GameOverScreen does this for the later tests. Advertisement.TestReady and
 * TestResult, reset by each new Play, decide whether a video is available and how it ends.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Revive, the game-over screen, the free gift and the video reward.
/// </summary>
public class GameOverTests
{
    /// <summary>Scores 11 with one clap on a formation of three, then misses until the energy is out.</summary>
    static void ScoreElevenAndRunOut(Play play)
    {
        play.SkipTutorials();
        play.StartRound();
        // Place puts the flying mosquitoes aside and holds the formation still, so one tap on its
        // center hits all three.
        var trio = Play.Place("MosquitoTrio", new Vector3(0, 3f, 0));
        play.Run("tap " + Play.Pixels(trio.transform.position), "wait 0.5");
        // 11 is 1 per kill plus the formation bonuses of 3 and 5, which is above the 10 that a
        // revive needs.
        Assert.Equal(11, Play.Score);
        play.RunOut();
    }

    static void GameOverScreen(Play play)
    {
        ScoreElevenAndRunOut(play);
        // Declines the revive, then waits 2 s for the game-over screen.
        play.Run("click BtnCancel", "wait 2");
        Assert.True(play.Active("GameOverUI"));
    }

    [Fact]
    public void ARoundOfTenOrMoreOffersARevivePaidWithAVideo()
    {
        using var play = new Play();
        ScoreElevenAndRunOut(play);
        Assert.True(play.Active("ReviveUI"));
        Assert.True(GameContext.waitRevive);
        Assert.Equal(EHandsStatus.NORMAL, GameContext.handsStatus);
        // While the offer waits, time is stopped (timeScale 0) and no mosquitoes are left.
        Assert.Equal(0, Time.timeScale);
        Assert.Empty(Play.Mosquitoes());
        Assert.Equal("timer_5", play.Find("Timer").GetComponent<UnityEngine.UI.Image>().sprite.name);
        play.Run("wait 1");
        // The countdown steps from timer_5 to timer_4 in one second even with timeScale at 0, so
        // it runs on time the pause does not stop.
        Assert.Equal("timer_4", play.Find("Timer").GetComponent<UnityEngine.UI.Image>().sprite.name);
        play.Run("click BtnVideo");
        // A finished video pays for the revive: time runs again, energy is back near OriginEnergy
        // and mosquitoes return.
        Assert.Contains("ad: video shown, Finished", play.Output.ToString());
        Assert.False(play.Active("ReviveUI"));
        Assert.False(GameContext.waitRevive);
        Assert.Equal(1, Time.timeScale);
        Assert.InRange(Play.Energy, GameScene.OriginEnergy - 1, GameScene.OriginEnergy);
        Assert.NotEmpty(Play.Mosquitoes());
        Assert.Equal(EHandsStatus.IDLE, GameContext.handsStatus);
        // Only once a round.
        play.RunOut();
        // Running out a second time brings no offer, only the game-over screen after 2 s.
        play.Run("wait 2");
        Assert.True(play.Active("GameOverUI"));
    }

    [Fact]
    public void ASkippedVideoEndsTheGame()
    {
        using var play = new Play();
        // Skipped ends the video unwatched, so the click ends the game instead of reviving it.
        Advertisement.TestResult = ShowResult.Skipped;
        ScoreElevenAndRunOut(play);
        play.Run("click BtnVideo");
        Assert.False(GameContext.inGame);
        Assert.Contains("GameOver", play.Show());
        play.Run("wait 2");
        Assert.True(play.Active("GameOverUI"));
    }

    [Fact]
    public void TheCountdownRunningOutEndsTheGame()
    {
        using var play = new Play();
        ScoreElevenAndRunOut(play);
        // At 4.5 s the offer is still up. One more second empties the five-step countdown, and 2 s
        // after that the game-over screen is up.
        play.Run("wait 4.5");
        Assert.True(play.Active("ReviveUI"));
        play.Run("wait 1", "wait 2");
        Assert.True(play.Active("GameOverUI"));
    }

    [Fact]
    public void NoReviveWithoutAVideo()
    {
        using var play = new Play();
        // With no video ready no offer appears, and the game-over screen comes after the usual 2
        // s.
        Advertisement.TestReady = false;
        ScoreElevenAndRunOut(play);
        Assert.False(play.Active("ReviveUI"));
        play.Run("wait 2");
        Assert.True(play.Active("GameOverUI"));
    }

    [Fact]
    public void TheGameOverScreenShowsTheRoundAndReportsIt()
    {
        using var play = new Play();
        GameOverScreen(play);
        Assert.Equal("11", play.Text("GameOverUI/TextScore"));
        Assert.Equal("11", play.Text("TextBestScore"));
        // 3 kills this round against the 20 that the next theme needs.
        Assert.Equal("3/20", play.Text("Lock/TextProgress"));
        Assert.Equal(11, HEGameKit.LastScore);
        // Progress for the two achievement ids is reported as 6 and 55, compared to 3 decimal
        // places.
        Assert.Equal(6, HEGameKit.Achievements["YOUR_ACHIEVEMENT_ID_01"], 3);
        Assert.Equal(55, HEGameKit.Achievements["YOUR_ACHIEVEMENT_ID_08"], 3);
        // A new record: the badge comes after a second and shakes.
        Assert.False(play.Active("NewBestScore"));
        play.Run("wait 1");
        Assert.True(play.Active("NewBestScore"));
        var badge = play.Find("NewBestScore").transform;
        var rotation = badge.rotation;
        play.Run("wait 0.1");
        // A changed z rotation after 0.1 s shows the badge shaking.
        Assert.NotEqual(rotation.z, badge.rotation.z);
        play.Run("click BtnRank", "click BtnShare", "click BtnLike");
        var output = play.Output.ToString();
        Assert.Contains("leaderboard shown", output);
        Assert.Contains("share: I scored 11 points", output);
        Assert.Contains("open url: https://play.google.com/store/apps/details?id=", output);
        play.Run("click BtnRestart");
        // Restart starts a new round at score 0.
        Assert.True(GameContext.inGame);
        Assert.True(play.Active("InGameUI"));
        Assert.Equal(0, Play.Score);
        // A record restarted before its badge came in: the next round, no record, shows none.
        var trio = Play.Place("MosquitoTrio", new Vector3(0, 3f, 0));
        play.Run("tap " + Play.Pixels(trio.transform.position), "wait 0.5");
        // The trio's 11 plus this kill beat the stored 11, a new record. Restarting right as the
        // screen appears leaves that badge still pending.
        play.Kill();
        play.RunOut();
        play.Run("click BtnCancel", "wait 2");
        Assert.False(play.Active("NewBestScore"));
        play.Run("click BtnRestart");
        // Score 0 is below 10, so no revive is offered and the wait ends on the game-over screen.
        play.RunOut();
        play.Run("wait 3.5");
        Assert.Equal("0", play.Text("GameOverUI/TextScore"));
        Assert.False(play.Active("NewBestScore"));
    }

    [Fact]
    public void HomeGoesBackToTheMenuWithTheSceneCleared()
    {
        using var play = new Play();
        GameOverScreen(play);
        play.Run("click BtnHome");
        Assert.True(play.Active("MainUI"));
        Assert.False(play.Active("GameOverUI"));
        // Home destroys the hand and the mosquitoes, so Unity's null comparison holds for the hand
        // and the tag search finds nothing.
        Assert.True(SceneManager.Instance.CurHand == null);
        Assert.Empty(Play.Mosquitoes());
    }

    [Fact]
    public void TheThemePanelShowsTheUnlockBoxOrThatAllAreUnlocked()
    {
        using var play = new Play();
        LocalDataManager.Instance.AddKillNum(30);
        GameOverScreen(play);
        // Unlock is checked on the second game-over screen, so the box has been shown twice before
        // the click below.
        play.Run("click BtnRestart");
        play.RunOut();
        play.Run("wait 3.5");
        Assert.True(play.Active("Unlock"));
        play.Run("click BtnBox");
        Assert.True(play.Active("SceneUI"));
        // The box was shown twice; one tap clicks once.
        Assert.Single(SoundManager.Instance.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "BtnClick");
        // Range(2, 5) gives ids 2 to 6. With those unlocked, the screen shows AllUnlock on return
        // instead of the box.
        foreach (var id in Enumerable.Range(2, 5)) LocalDataManager.Instance.UnlockScenery(id);
        play.Run("click BtnBack", "wait 0.5");
        Assert.True(play.Active("AllUnlock"));
    }

    [Fact]
    public void InterstitialsFollowTheScoreOnlyAfterARoundAndNeverForPayers()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        // Each pass sets the score, opens the game-over screen as from a round or not, waits 0.7
        // s, and goes back to the menu. The result is how many interstitials were shown over the
        // ten passes.
        int Shown(float score, bool fromGame)
        {
            int before = InterstitialAd.ShownCount;
            for (int i = 0; i < 10; i++)
            {
                GameDataManager.Instance.Score = score;
                UIManager.Instance.ShowUI(EUIType.GAMEOVER_UI, fromGame);
                play.Run("wait 0.7");
                UIManager.Instance.ShowUI(EUIType.MAIN_UI);
                play.Run("wait 0.1");
            }
            return InterstitialAd.ShownCount - before;
        }
        // At score 50 every pass shows one. At 4, when not opened from a round, or once
        // IsPurchased is set, none show.
        Assert.Equal(10, Shown(50, true));
        Assert.Equal(0, Shown(4, true));
        Assert.Equal(0, Shown(60, false));
        LocalDataManager.Instance.IsPurchased = true;
        Assert.Equal(0, Shown(60, true));
    }

    [Fact]
    public void TheFreeGiftPaysTheAmountShownThenCoolsDown()
    {
        using var play = new Play();
        GameOverScreen(play);
        Assert.Equal("Free gift", play.Text("BtnFreeGift/TextTitle"));
        float gold = LocalDataManager.Instance.CurGold;
        play.Run("click BtnFreeGift");
        Assert.True(play.Active("FreeGiftUI"));
        // The amount is read from the screen, so the check is that the gold paid equals what was
        // shown, whatever value the roll gave in 20 to 100.
        var amount = float.Parse(play.Text("FreeGiftUI/TextGold"));
        Assert.InRange(amount, 20, 100);
        play.Run("wait 2");
        Assert.False(play.Active("FreeGiftUI"));
        Assert.Equal(gold + amount, LocalDataManager.Instance.CurGold);
        // A one-minute countdown then replaces the title. A click during it neither opens the
        // panel nor pays.
        Assert.Equal("00:01:00", play.Text("BtnFreeGift/TextTime"));
        Assert.Null(play.Find("BtnFreeGift/TextTitle"));
        play.Run("click BtnFreeGift");
        Assert.False(play.Active("FreeGiftUI"));
        Assert.Equal(gold + amount, LocalDataManager.Instance.CurGold);
    }

    [Fact]
    public void AVideoAfterARoundPaysFiftyGoldOnce()
    {
        using var play = new Play();
        GameOverScreen(play);
        Assert.Contains("Watch a video: +50 gold", play.Show());
        float gold = LocalDataManager.Instance.CurGold;
        play.Run("click BtnVideoAd");
        // The first click pays AppConfig.WatchADGold and disables the button, so the second click
        // pays nothing.
        Assert.Equal(gold + AppConfig.WatchADGold, LocalDataManager.Instance.CurGold);
        Assert.Contains("BtnVideoAd (disabled)", play.Show());
        play.Run("click BtnVideoAd");
        Assert.Equal(gold + AppConfig.WatchADGold, LocalDataManager.Instance.CurGold);
    }

    [Fact]
    public void NoVideoButtonWithoutAVideo()
    {
        using var play = new Play();
        GameOverScreen(play);
        // TestReady is turned off only after the first screen, so it is the next game-over screen
        // that shows the button disabled.
        Advertisement.TestReady = false;
        play.Run("click BtnRestart");
        play.RunOut();
        play.Run("wait 2");
        Assert.Contains("BtnVideoAd (disabled)", play.Show());
    }
}
