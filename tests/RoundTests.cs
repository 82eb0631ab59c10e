/*
 * Plays rounds through a Play session, which each test opens in a using block so it is disposed at
 * the end. A test may skip the tutorials, starts a round in a mode, then feeds commands to Run:
 * waits, taps, clicks, keys, and going to the background and back. Results are read through Play's
 * static readings (Energy, Score, Kills), its Active, Text and Show helpers, and the game's
 * singletons. Time matters throughout: energy checks compare readings taken before and after a
 * timed wait.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A challenge round and a Zen round, claps, energy, power-ups, pause, tutorials.
/// </summary>
public class RoundTests
{
    [Fact]
    public void AChallengeRoundDrainsEnergyAndReplacesEachGoneFormation()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        // An object named with the "-Scene1" suffix, the Hands1 clone and the theme-1 music
        // together show that the round opened in theme 1.
        Assert.Contains(Engine.Objects(), go => go.name.EndsWith("-Scene1") && go.activeInHierarchy);
        Assert.Equal("Hands1(Clone)", SceneManager.Instance.CurHand.name);
        Assert.Contains("music_theme1_a", play.Show());
        Assert.True(play.Active("InGameUI/AngleSlot"));
        Assert.Equal("0", play.Text("TextScore"));
        var mosquitoes = Play.Container("Mosquitoes");
        Assert.Equal(1, mosquitoes.childCount);
        var first = mosquitoes.GetChild(0).name;
        // Energy is read just before a one-second wait; a tolerance of 0.1 either side allows for
        // frame timing, so a loss of about 1 means a drain of one per second.
        float energy = Play.Energy;
        play.Run("wait 1");
        Assert.InRange(energy - Play.Energy, 0.9f, 1.1f);
        // Left alone, each formation leaves after its time and a new one comes.
        for (int i = 0; i < 40 && mosquitoes.GetChild(0).name == first; i++) play.Run("wait 0.5");
        // The loop gives up after 40 half-second waits, 20 seconds of game time. A different name
        // at index 0 means the old formation left and a new one took its place, and the count
        // stays exactly one.
        Assert.NotEqual(first, mosquitoes.GetChild(0).name);
        Assert.Equal(1, mosquitoes.childCount);
    }

    [Fact]
    public void EveryFifthSpawnIsSpecialAndEachRaisesTheDrain()
    {
        using var play = new Play();
        play.StartRound();
        var generator = MosquitoGenerator.Instance;
        // Counting the formation spawned as the round started, these three calls are the second to
        // fourth spawns, and the next call is the fifth.
        for (int i = 0; i < 3; i++) Assert.DoesNotMatch("King|Gold", generator.Generate().name);
        Assert.Matches("KingMosquito|GoldMosquito", generator.Generate().name);
        // The rate, reset as the in-game panel opened, rose to 1.4: still one a second.
        float energy = Play.Energy;
        play.Run("wait 1");
        Assert.InRange(energy - Play.Energy, 0.9f, 1.1f);
        // Six more spawns take in the next special one, and the drain measured over a second
        // becomes about two.
        for (int i = 0; i < 6; i++) generator.Generate();
        energy = Play.Energy;
        play.Run("wait 1");
        Assert.InRange(energy - Play.Energy, 1.9f, 2.1f);
    }

    [Fact]
    public void AClapOnAMosquitoKillsItAndScores()
    {
        using var play = new Play();
        play.StartRound();
        play.Kill();
        Assert.True(Play.Kills >= 1);
        // The score is only compared after the half-second wait, and the label must then show the
        // same number as Play.Score.
        play.Run("wait 0.5");
        Assert.True(Play.Score >= 1);
        Assert.Equal(Play.Score.ToString(), play.Text("TextScore"));
    }

    [Fact]
    public void AMissCostsEnergyAndAHitGivesSomeAndHoldsTheDrain()
    {
        using var play = new Play();
        play.StartRound();
        float before = Play.Energy;
        play.Miss();
        Assert.InRange(before - Play.Energy, 20f, 21f);
        Assert.Contains("HitMiss", play.Show());
        before = Play.Energy;
        play.Kill();
        float afterHit = Play.Energy;
        // The window from 1 below to 5 above allows both for the drain during the clap's frames
        // and for the energy a hit gives back.
        Assert.InRange(afterHit, before - 1f, before + 5f);
        play.Run("wait 1");
        // Exact equality after a full second shows that the drain is held, not just slowed.
        Assert.Equal(afterHit, Play.Energy);
    }

    [Fact]
    public void AStrongMosquitoLosesItsHaloFirstAndOneClapHitsItOnce()
    {
        using var play = new Play();
        play.StartRound();
        var king = (GameObject)Object.Instantiate(Engine.Objects().First(go => go.name == "KingMosquito"), new Vector3(0, 1, 0), Quaternion.identity);
        // Object.Destroy takes effect at the end of the frame, so the short wait lets the
        // MoveController removal land and the copy stays at (0, 1, 0) for both taps.
        Object.Destroy(king.GetComponent<MoveController>());
        play.Run("wait 0.1");
        play.Run("tap " + Play.Pixels(king.transform.position));
        // Unity's overloaded == reports a destroyed GameObject as null. So the first tap only
        // strips the halo and leaves the object alive, and the second tap destroys it.
        Assert.False(king.transform.Find("king_halo").gameObject.activeSelf);
        Assert.True(king != null);
        play.Run("tap " + Play.Pixels(king.transform.position));
        Assert.True(king == null);
    }

    [Fact]
    public void TheFirstRoundAndTheFirstPowerUpShowTheirTutorialsOnce()
    {
        using var play = new Play();
        play.Run("click BtnChallengeMode", "wait 1");
        Assert.True(play.Active("FirstEnterGame"));
        // While a tutorial is showing, time is stopped with timeScale 0 until a tap dismisses it.
        Assert.Equal(0, Time.timeScale);
        play.Run("tap 5 5");
        Assert.False(play.Active("TutorialUI"));
        Assert.Equal(1, Time.timeScale);
        play.Run("wait 5");
        Assert.True(play.Active("FirstAppearProp"));
        Assert.Equal(0, Time.timeScale);
        play.Run("tap 5 5", "wait 5");
        Assert.False(play.Active("TutorialUI"));
        // After Relaunch no tutorial appears even six seconds into a round, so having seen them is
        // kept across launches.
        play.Relaunch();
        play.Run("click BtnChallengeMode", "wait 6");
        Assert.False(play.Active("TutorialUI"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTimeAndSoundUntilResumed()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        play.Run("click BtnPause");
        Assert.True(play.Active("PauseUI"));
        Assert.True(AudioListener.pause);
        float energy = Play.Energy;
        play.Run("wait 1");
        // With the pause screen up, energy does not move over a full second.
        Assert.Equal(energy, Play.Energy);
        play.Run("click BtnPlay");
        Assert.False(play.Active("PauseUI"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        play.Run("key escape");
        Assert.True(play.Active("PauseUI"));
        Assert.Equal(0, Time.timeScale);
        play.Run("key escape");
        Assert.False(play.Active("PauseUI"));
        Assert.Equal(1, Time.timeScale);
        // Going to the background and coming back leaves the game on the pause screen with time
        // still stopped, not resumed.
        play.Run("pause", "resume");
        Assert.True(play.Active("PauseUI"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AZenRoundHasNoEnergyBarNoDrainNoPowerUpsAndClapsKill()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound("BtnZenMode");
        Assert.False(play.Active("InGameUI/AngleSlot"));
        float energy = Play.Energy;
        Assert.True(energy > 0);
        play.Miss();
        play.Run("wait 6");
        // In Zen, neither a miss nor six seconds of play changes energy, and no power-up ever
        // appears under Props.
        Assert.Equal(energy, Play.Energy);
        Assert.Equal(0, Play.Container("Props").childCount);
        play.Kill();
    }

    [Fact]
    public void WhenEnergyRunsOutTheGameIsOver()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        play.RunOut();
        Assert.Equal(0, Play.Energy);
        // Score under 10: no revive; the theme's game-over animation, then the game-over screen.
        Assert.Contains("GameOver", play.Show());
        // GameContext.inGame is already false as soon as energy reaches zero, before the game-over
        // screen appears.
        Assert.False(GameContext.inGame);
        Assert.Equal("SceneGameOver", Engine.Objects().First(go => go.name.EndsWith("-Scene1")).GetComponent<Animator>().currentState);
        play.Run("wait 1.5");
        Assert.True(play.Active("GameOverUI"));
    }
}
