/*
 * These tests start the game through Play in a fresh data folder, drive it with timed commands,
 * and check the objects shown, the localized texts and the stored data. Relaunch quits and starts
 * again on the same folder. The tests on stored data and on sound therefore set values first,
 * relaunch, and then read them back. The red-dot checks rely on Find giving null for an object
 * that is not shown.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Boot to the main menu, sound, achievements, frame animation.
/// </summary>
public class BootTests
{
    [Fact]
    public void FirstLaunchOpensTheMainMenuInTheSystemLanguage()
    {
        // Play clears LC_ALL and sets LANG, so the English theme name below shows which language
        // was picked from this locale.
        using var play = new Play("en_US.UTF-8");
        Assert.True(play.Active("MainUI"));
        // A fresh data folder starts with no gold, so the gold button reads 0.
        Assert.Equal("0", play.Text("BtnGold/TextGold"));
        Assert.Equal("Bedroom", HESingleton<Localizatron>.Instance.Translate("kThemeName_1"));
        Assert.True(LocalDataManager.Instance.IsSceneryUnlock(1));
        Assert.False(LocalDataManager.Instance.IsSceneryUnlock(2));
        // Nothing to unlock or buy yet: no red dots, plain sprites.
        Assert.Null(play.Find("BtnScenes/RedPoint"));
        Assert.Equal("btn_scenes", play.Find("BtnScenes").GetComponent<Image>().sprite.name);
        Assert.Null(play.Find("BtnGoods/RedPoint"));
    }

    [Fact]
    public void ALaterLaunchReadsTheStoredData()
    {
        using var play = new Play();
        LocalDataManager.Instance.AddGoldCount(150);
        LocalDataManager.Instance.SetBestScore(42);
        LocalDataManager.Instance.AddKillNum(25);
        LocalDataManager.Instance.SetPropLevel(EPropType.DECELERATE, 2);
        // Lets a second and a half of play run before the relaunch, whose quit saves what was set
        // above.
        play.Run("wait 1.5");
        play.Relaunch();
        Assert.Equal("150", play.Text("BtnGold/TextGold"));
        Assert.Equal(42, GameDataManager.Instance.BestScore);
        Assert.Equal(2, LocalDataManager.Instance.GetPropLevel(EPropType.DECELERATE));
        // Theme 2 needs 20 kills and a power-up costs 100: both red dots, both notice sprites.
        Assert.NotNull(play.Find("BtnScenes/RedPoint"));
        Assert.Equal("btn_scenes_new", play.Find("BtnScenes").GetComponent<Image>().sprite.name);
        Assert.NotNull(play.Find("BtnGoods/RedPoint"));
        Assert.Equal("btn_goods_new", play.Find("BtnGoods").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheDieSignBlinks()
    {
        using var play = new Play();
        // Samples every 0.3 s for 3 s whether Die is shown. The query is lazy and runs once, when
        // Count enumerates it. Distinct leaves two values only if the sign both appeared and
        // vanished.
        var seen = Enumerable.Range(0, 10).Select(i => { play.Run("wait 0.3"); return play.Active("Die"); }).Distinct();
        Assert.Equal(2, seen.Count());
    }

    [Fact]
    public void TheSoundToggleSwitchesAllSoundAndIsKept()
    {
        using var play = new Play();
        play.Run("click ToggleSound");
        Assert.Equal(0, AudioListener.volume);
        Assert.Contains("BtnClick", play.Show());
        // Picks the toggle's line from Show's listing and expects it to read off.
        Assert.Equal("ToggleSound: off", play.Show().Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("ToggleSound")));
        // Volume 0 and an unchecked toggle after the relaunch show that the setting was stored.
        // The next click brings the volume back to 1.
        play.Relaunch();
        Assert.Equal(0, AudioListener.volume);
        Assert.False(play.Find("ToggleSound").GetComponent<Toggle>().isOn);
        play.Run("click ToggleSound");
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void TheAchievementButtonOpensTheAchievements()
    {
        using var play = new Play();
        play.Run("click BtnAchievement");
        // The click only has to produce this line on the captured console.
        Assert.Contains("game services: achievements shown", play.Output.ToString());
    }

    [Fact]
    public void TheLogoIsAnimatedFrameByFrame()
    {
        using var play = new Play();
        var logo = play.Find("Logo").GetComponent<Image>();
        // Sixty samples 0.02 s apart cover 1.2 s, enough to see logo_2 and then logo_1 again.
        var seen = Enumerable.Range(0, 60).Select(i => { play.Run("wait 0.02"); return logo.sprite.name; }).ToList();
        // Each picture stays half a second (frameTime), whatever the frame rate.
        int shown = seen.IndexOf("logo_2");
        // Samples from the first logo_2 to the next logo_1, times 0.02 s, give how long logo_2
        // stayed. For example, 25 samples make 0.5 s. The window allows 24 to 27 samples, and a
        // missing sprite makes IndexOf return -1, which fails the check.
        Assert.InRange((seen.IndexOf("logo_1", shown) - shown) * 0.02f, 0.48f, 0.54f);
    }
}
