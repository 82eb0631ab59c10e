/*
 * Fills the energy bar to start a fever, then follows the fever through the spray and back to
 * normal play. FillEnergy leaves the bar 3 short, so a real kill is what starts the fever. Both
 * tests need tutorials skipped and a round started first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Fever, the spray and the way back to play.
/// </summary>
public class FeverTests
{
    /// <summary>Tops the energy up to just under full; the next hit fills it.</summary>
    static void FillEnergy(Play play)
    {
        // Adds MaxEnergy minus the current energy minus 3, so the hit in the following Kill tops
        // the bar up.
        UIManager.Instance.InGameUI.AddEnergy(GameScene.MaxEnergy - Play.Energy - 3);
        play.Kill();
    }

    [Fact]
    public void AFullBarStartsAFeverThatSpraysMosquitoesAndEndsBackInPlay()
    {
        using var play = new Play();
        play.SkipTutorials();
        play.StartRound();
        FillEnergy(play);
        Assert.True(GameContext.inFever);
        Assert.True(play.Active("FeverUI"));
        Assert.Contains("FeverBackgroundMusic", play.Show());
        Assert.False(SceneManager.Instance.CurHand.activeSelf);
        Assert.True(play.Active("Spray"));
        play.Run("wait 2");
        var fever = Play.Mosquitoes().Where(m => m.name == "FeverMosquito").ToArray();
        Assert.NotEmpty(fever);
        var target = fever[0];
        var sprite = target.GetComponent<SpriteRenderer>();
        // Holds for 0.2 s on the mosquito's screen position, which sprays it.
        play.Run("hold " + Play.Pixels(target.transform.position) + " 0.2");
        Assert.Equal("mosquito_sprayed", sprite.sprite.name);
        play.Run("wait 1");
        Assert.True(target == null);
        play.Run("wait 6");
        Assert.False(GameContext.inFever);
        Assert.False(play.Active("FeverUI"));
        Assert.False(play.Active("Spray"));
        Assert.True(SceneManager.Instance.CurHand.activeSelf);
        Assert.DoesNotContain(Play.Mosquitoes(), m => m.name == "FeverMosquito");
        // Energy is back at OriginEnergy after the fever, allowing up to 2 points below it.
        Assert.InRange(Play.Energy, GameScene.OriginEnergy - 2, GameScene.OriginEnergy);
        Assert.Contains("music_theme1", play.Show());
    }

    [Fact]
    public void TheFirstFeverShowsItsTutorialOnce()
    {
        using var play = new Play();
        play.SkipTutorials();
        // Resetting the fever count to 0 and relaunching brings the first-fever tutorial back.
        LocalDataManager.Instance.SetEnterFeverTimes(0);
        play.Relaunch();
        play.StartRound();
        FillEnergy(play);
        Assert.True(play.Active("FirstEnterFever"));
        // Waits, taps the tutorial away, and waits 9 s for that fever to end. The second fever
        // must then show no tutorial.
        play.Run("wait 0.5", "tap 5 5", "wait 9");
        Assert.False(GameContext.inFever);
        FillEnergy(play);
        Assert.True(GameContext.inFever);
        Assert.False(play.Active("TutorialUI"));
    }
}
