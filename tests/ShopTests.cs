/*
 * Walks the shop screens by clicks in a Play session, after setting gold, kill counts or power-up
 * levels directly on LocalDataManager. Label texts, sprite names and whether objects are active
 * are read back to check prices, levels and descriptions. Relaunch then shows which purchases and
 * unlocks were stored. Pack payments are logged to the output with their result and pay only after
 * HEGspKit.AnswerPaidForTest(true).
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The power-up shop, the recharge screen and the themes screen.
/// </summary>
public class ShopTests
{
    [Fact]
    public void APowerUpIsBoughtLevelByLevelWithGold()
    {
        using var play = new Play();
        LocalDataManager.Instance.AddGoldCount(150);
        play.Run("click BtnGoods");
        Assert.Equal("0", play.Text("BtnDecelerate/ImageLevel/TextLevel"));
        // The point marker on a button shows while its upgrade can be paid for; 150 gold covers a
        // first level.
        Assert.True(play.Active("BtnBomb/ImagePoint"));
        play.Run("click BtnDecelerate");
        Assert.Equal("Slow Down", play.Text("GoodsUpgradeUI/TextName"));
        Assert.Equal("icon_Decelerate", play.Find("GoodsUpgradeUI/Icon").GetComponent<Image>().sprite.name);
        Assert.Equal("Lasts 5 seconds", play.Text("CurLevelDesc/TextDurationDecs"));
        Assert.Equal("Mosquitoes slowed by 30%", play.Text("CurLevelDesc/TextEffectDecs"));
        Assert.Equal("Mosquitoes slowed by 35%", play.Text("NextLevelDesc/TextEffectDecs"));
        Assert.Equal("100", play.Text("TextCost"));
        // Five of the six Level objects are active, one for each level up to the max of 5.
        Assert.Equal(5, Enumerable.Range(1, 6).Count(i => play.Active("LevelLight/Level" + i)));
        play.Run("click BtnLevelup");
        Assert.Equal(1, LocalDataManager.Instance.GetPropLevel(EPropType.DECELERATE));
        // The first level costs 100, leaving 50. The price then reads 200, and only the first
        // light turns to level_on.
        Assert.Equal(50, LocalDataManager.Instance.CurGold);
        Assert.Equal("200", play.Text("TextCost"));
        Assert.Equal("level_on", play.Find("LevelLight/Level1").GetComponent<Image>().sprite.name);
        Assert.Equal("level_off", play.Find("LevelLight/Level2").GetComponent<Image>().sprite.name);
        // Not enough gold: the recharge screen, nothing bought.
        play.Run("click BtnLevelup");
        Assert.True(play.Active("RechargeUI"));
        Assert.Equal(1, LocalDataManager.Instance.GetPropLevel(EPropType.DECELERATE));
        Assert.Equal(50, LocalDataManager.Instance.CurGold);
        // Back from the recharge screen returns to the upgrade screen, then to the goods list.
        // There the decelerate button shows level 1 and no point, since 50 gold is less than its
        // 200 price.
        play.Run("click BtnBack");
        Assert.True(play.Active("GoodsUpgradeUI"));
        play.Run("click BtnBack");
        Assert.Equal("1", play.Text("BtnDecelerate/ImageLevel/TextLevel"));
        Assert.False(play.Active("BtnDecelerate/ImagePoint"));
        play.Run("click BtnBack");
        Assert.True(play.Active("MainUI"));
        play.Relaunch();
        // The level and the remaining gold survive a relaunch.
        Assert.Equal(1, LocalDataManager.Instance.GetPropLevel(EPropType.DECELERATE));
        Assert.Equal(50, LocalDataManager.Instance.CurGold);
    }

    [Fact]
    public void AtTheTopLevelTheMaxTipShowsInsteadOfThePrice()
    {
        using var play = new Play();
        LocalDataManager.Instance.SetPropLevel(EPropType.BOMB, 5);
        LocalDataManager.Instance.AddGoldCount(5000);
        play.Run("click BtnGoods", "click BtnBomb");
        // At level 5 the max tip replaces the level-up button and the next-level block, even with
        // 5000 gold. For the bomb, the duration line holds its damage text.
        Assert.True(play.Active("MaxTip"));
        Assert.False(play.Active("BtnLevelup"));
        Assert.False(play.Active("NextLevelDesc"));
        Assert.Equal("Bomb damage reduced by 20", play.Text("CurLevelDesc/TextDurationDecs"));
    }

    [Fact]
    public void PacksAreAnsweredUnpaidUnlessATestSaysOtherwise()
    {
        using var play = new Play();
        play.Run("click BtnGold");
        Assert.True(play.Active("RechargeUI"));
        play.Run("click BtnRecharge2");
        // By default a pack's payment is answered with Error, so no gold is added and the purchase
        // flag stays off.
        Assert.Contains("payment: mosquitomustdie_iap002,Error", play.Output.ToString());
        Assert.Equal(0, LocalDataManager.Instance.CurGold);
        Assert.False(LocalDataManager.Instance.IsPurchased);
        // Once paid answers are on, pack 3 adds 3200 gold, sets the purchase flag and updates the
        // gold label on the recharge screen.
        HEGspKit.AnswerPaidForTest(true);
        play.Run("click BtnRecharge3");
        Assert.Equal(3200, LocalDataManager.Instance.CurGold);
        Assert.True(LocalDataManager.Instance.IsPurchased);
        Assert.Equal("3200", play.Text("RechargeUI/BtnGold/TextGold"));
    }

    [Fact]
    public void TheThemesScreenPagesThroughSixCards()
    {
        using var play = new Play();
        play.Run("click BtnScenes");
        Assert.Equal("1/6", play.Text("TextPage"));
        Assert.Equal("Bedroom", play.Text("Scene_1/Window/TextName"));
        // Card 2 shows its 20-kill need and the kill count so far, but it is absent from the
        // Show() listing until it is paged to.
        Assert.Equal("0/20", play.Text("Scene_2/Window/TextCondition"));
        Assert.Equal("Kill 20 mosquitoes to unlock", play.Text("Scene_2/Window/TextConditionDesc"));
        Assert.DoesNotContain("Scene_2", play.Show());
        play.Run("click BtnRight");
        Assert.Equal("2/6", play.Text("TextPage"));
        Assert.Contains("Scene_2/Window/TextCondition: 0/20", play.Show());
        // The play button is disabled on a locked card, and clicking it does not start a round.
        Assert.False(play.Find("SceneUI/BtnPlay").GetComponent<Button>().interactable);
        play.Run("click BtnPlay");
        Assert.False(GameContext.inGame);
        // A drag of -300 moves forward one card, and +300 moves back one.
        play.Run("drag SceneList -300");
        Assert.Equal("3/6", play.Text("TextPage"));
        play.Run("drag SceneList 300", "click BtnLeft");
        Assert.Equal("1/6", play.Text("TextPage"));
        play.Run("click BtnShare");
        Assert.Contains("share: I unlocked the Bedroom theme", play.Output.ToString());
        // A swipe past the last card stays on it.
        play.Run("click BtnRight", "click BtnRight", "click BtnRight", "click BtnRight", "click BtnRight");
        play.Run("drag SceneList -300", "drag SceneList -300");
        Assert.Equal("6/6", play.Text("TextPage"));
        Assert.Contains("Scene_6/Window/TextCondition: 0/400", play.Show());
    }

    [Fact]
    public void AnUnlockableThemeIsUnlockedWithATapAndPlayed()
    {
        using var play = new Play();
        LocalDataManager.Instance.AddKillNum(25);
        play.SkipTutorials();
        play.Run("click BtnScenes");
        // With 25 kills, theme 2 can be unlocked, and the themes screen opens on its card.
        Assert.Equal("2/6", play.Text("TextPage"));
        Assert.Equal("Tap to unlock", play.Text("Scene_2/Window/TextTapToUnlock"));
        play.Run("click Scene_2/Window");
        Assert.True(LocalDataManager.Instance.IsSceneryUnlock(2));
        Assert.Equal("Kitchen", play.Text("Scene_2/Window/TextName"));
        Assert.Equal("They are after the fruit bowl.", play.Text("Scene_2/Window/TextDesc"));
        // Once the theme is unlocked, the Lock child is gone, so Find returns null.
        Assert.Null(play.Find("Scene_2/Window/Lock"));
        // Play stores theme 2 as the selected theme and starts a round in it. Five seconds lets
        // the round load its hands, scene and music.
        play.Run("click BtnPlay", "wait 5");
        Assert.Equal(2, LocalDataManager.Instance.GetSelectedSceneryId());
        Assert.Equal("Hands2(Clone)", SceneManager.Instance.CurHand.name);
        Assert.Contains(Engine.Objects(), go => go.name.EndsWith("-Scene2"));
        Assert.Contains("music_theme2", play.Show());
    }
}
