/*
 * Checks the rules the game rests on, one class at a time. The energy and random-pick rules run on
 * bare objects built here without a Play session. The tests that touch stored data open a Play
 * session, so LocalDataManager and the other singletons start from first-launch values and can be
 * relaunched to show what was written. Some tests edit stored prefs directly or read a private key
 * by reflection so that time-based rules can be moved across a boundary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, through the first commit's classes on the scene.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Sets the max and starting-energy fields by name, then calls Reset, which (as the first
    /// test's last step shows) puts current energy at the starting value and the drain rate back to
    /// 1.
    /// </summary>
    static EnergyModel Energy(float max, float origin)
    {
        var model = Build.New<EnergyModel>("m_MaxEnergy", max, "m_OriginEnergy", origin);
        model.Reset();
        return model;
    }

    [Fact]
    public void EnergyStaysWithinItsBoundsAndIgnoresNegativeAmounts()
    {
        var model = Energy(100, 50);
        // With max 100 and start 50, adding 80 is capped at 100. The return value is the new
        // energy, and a negative add leaves it unchanged.
        Assert.Equal(100, model.AddEnergy(80));
        Assert.Equal(100, model.AddEnergy(-30));
        // Reducing by 130 floors at 0, and a negative reduction is ignored, leaving 0.
        Assert.Equal(0, model.ReduceEnergy(130));
        Assert.Equal(0, model.ReduceEnergy(-10));
        model.Reset();
        Assert.Equal(50, model.CurrentEnergy);
    }

    [Fact]
    public void DrainRateRisesInWholeStepsUpToItsCap()
    {
        var model = Energy(100, 50);
        // The rate is reported in whole steps. From 1 after Reset, adding 0.9 still reads 1, and
        // another 0.2 crosses to 2. A raise of 5 stops at the cap of 3, which IncDecreaseRate also
        // returns.
        model.IncDecreaseRate(0.9f);
        Assert.Equal(1, model.DecreaseRate);
        model.IncDecreaseRate(0.2f);
        Assert.Equal(2, model.DecreaseRate);
        Assert.Equal(3, model.IncDecreaseRate(5f));
        Assert.Equal(3, model.DecreaseRate);
        model.Reset();
        Assert.Equal(1, model.DecreaseRate);
    }

    [Fact]
    public void PowerUpTimerExtendsARunningEffectAndRestartsAnExpiredOne()
    {
        // The power-up timers live statically on GameContext, so clearing first keeps effects left
        // by other tests from leaking in.
        GameContext.ClearPropEffect();
        // A running effect (ending next second) is extended: 1 - 1 leaves it ending now, still on.
        GameContext.AddPropEffecTime(EPropType.DOUBLE_SCORE, 1f);
        GameContext.AddPropEffecTime(EPropType.DOUBLE_SCORE, -1f);
        Assert.True(GameContext.PropEffect(EPropType.DOUBLE_SCORE));
        // An expired one restarts from now: extended, -5 + 3 would still be over.
        GameContext.AddPropEffecTime(EPropType.BOMB, -5f);
        Assert.False(GameContext.PropEffect(EPropType.BOMB));
        GameContext.AddPropEffecTime(EPropType.BOMB, 3f);
        Assert.True(GameContext.PropEffect(EPropType.BOMB));
        // A type that was never given time reads as off.
        Assert.False(GameContext.PropEffect(EPropType.DECELERATE));
        GameContext.ClearPropEffect();
        Assert.False(GameContext.PropEffect(EPropType.BOMB));
    }

    [Fact]
    public void RandomPickComesFromTheListAndShortListsComeBackWhole()
    {
        var list = new List<RandomObject> { new RandomObject(), new RandomObject(), new RandomObject() };
        for (int i = 0; i < 20; i++)
        {
            // Twenty draws of two from three must always give two different members of the list.
            var pick = RandomHelper.GetRandomList(list, 2);
            Assert.Equal(2, pick.Count);
            Assert.NotEqual(pick[0], pick[1]);
            Assert.Contains(pick[0], list);
        }
        // Asking for as many items as the list holds, or for 0, returns the very same list
        // instance, not a new list.
        Assert.Same(list, RandomHelper.GetRandomList(list, 3));
        Assert.Same(list, RandomHelper.GetRandomList(list, 0));
    }

    [Fact]
    public void ScoreAboveTheBestIsARecordAndIsStored()
    {
        using var play = new Play();
        var data = GameDataManager.Instance;
        // From a best of 0, a score of 12 is a record: it becomes the best and is written to
        // LocalDataManager. LastBestScore keeps the earlier best, 0, and still reads 0 after the
        // score rises to 14.
        data.Score = 12;
        Assert.True(data.IsNewRecord);
        Assert.Equal(12, data.BestScore);
        Assert.Equal(0, data.LastBestScore);
        Assert.Equal(12, LocalDataManager.Instance.BestScore);
        data.Score = 14;
        Assert.Equal(0, data.LastBestScore);
        // A lower score clears IsNewRecord but leaves the best at 14, and the value read after
        // Relaunch shows it was stored.
        data.Score = 5;
        Assert.False(data.IsNewRecord);
        Assert.Equal(14, data.BestScore);
        play.Relaunch();
        Assert.Equal(14, GameDataManager.Instance.BestScore);
    }

    [Fact]
    public void FirstLaunchWritesTheDefaults()
    {
        using var play = new Play();
        var local = LocalDataManager.Instance;
        Assert.Equal(0, local.CurGold);
        Assert.Equal(0, local.BestScore);
        Assert.False(local.IsPurchased);
        Assert.Equal(1, local.GetSelectedSceneryId());
        Assert.Equal(0, local.GetPropLevel(EPropType.BOMB));
        Assert.Equal(0, local.GetFreeGiftTime());
        // Gold cannot go below zero: taking 50 from 0 leaves 0.
        local.AddGoldCount(-50);
        Assert.Equal(0, local.CurGold);
    }

    [Fact]
    public void EachGiftOfTheDayLengthensTheNextCooldown()
    {
        using var play = new Play();
        var local = LocalDataManager.Instance;
        // Each claim sets the cooldown to the next step: 60 s, then 300, 900, 1800, 7200 and
        // 21600, where it stays. The read may trail the claim by up to 2 seconds.
        foreach (var seconds in new long[] { 60, 300, 900, 1800, 7200, 21600, 21600 })
        {
            local.GetFreeGift();
            Assert.InRange(local.GetFreeGiftTime(), seconds - 2, seconds);
        }
    }

    [Fact]
    public void TheGiftCountStartsAgainWhenTheDayHasTurnedAtFour()
    {
        using var play = new Play();
        var local = LocalDataManager.Instance;
        local.GetFreeGift();
        local.GetFreeGift();
        // The last claim was yesterday.
        var key = (string)typeof(LocalDataManager).GetField("LastGetFreeGiftTimeKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        ObscuredPrefs.SetLong(key, DateTimeUtils.GetTodayZeroTimestamp(4) - 3600);
        local.GetFreeGift();
        // If the clock is past 4 today, that claim counts as the previous day, the count restarts
        // and the cooldown is the first step, 60 s. Before 4 it is still the same day, and this
        // third claim gets 900 s.
        bool turned = DateTime.Now >= DateTime.Today.AddHours(4);
        Assert.InRange(local.GetFreeGiftTime(), turned ? 58 : 898, turned ? 60 : 900);
    }

    [Fact]
    public void PowerUpLevelsRunFromZeroToTheMaxWithTheirPrices()
    {
        using var play = new Play();
        var props = PropGenerator.Instance;
        Assert.Equal(5, props.GetPropMaxLevel(EPropType.HAND_BLOW_UP));
        // A DECELERATE upgrade costs 100 gold for level 1 and 1600 for level 5.
        Assert.Equal(100, props.GetUpgradeCost(EPropType.DECELERATE, 1));
        Assert.Equal(1600, props.GetUpgradeCost(EPropType.DECELERATE, 5));
        Assert.Equal(0.3f, props.GetPropEffect(EPropType.HAND_BLOW_UP, 0));
        Assert.Equal(7f, props.GetPropDurationTime(EPropType.DOUBLE_SCORE, 2));
        // With no gold nothing can be upgraded. 100 gold makes four kinds affordable from level 0,
        // and BOMB set to level 5, its max, drops out of the list.
        Assert.Empty(props.GetCurrentCanUpdateProp());
        LocalDataManager.Instance.AddGoldCount(100);
        Assert.Equal(4, props.GetCurrentCanUpdateProp().Count);
        LocalDataManager.Instance.SetPropLevel(EPropType.BOMB, 5);
        Assert.DoesNotContain(EPropType.BOMB, props.GetCurrentCanUpdateProp());
    }

    [Fact]
    public void ThemesUnlockByKillsAndTheNextNeedIsTheSmallestLocked()
    {
        using var play = new Play();
        var scenes = SceneManager.Instance;
        Assert.True(LocalDataManager.Instance.IsSceneryUnlock(1));
        Assert.Empty(scenes.GetCurrentCanUnlockThemeId());
        // Theme 1 is unlocked from the start, so the next need, 20 kills, is theme 2's.
        Assert.Equal(20, scenes.UnlockNextThemeNum());
        Assert.Equal(2, scenes.GetNextCanUnlockSceneId());
        LocalDataManager.Instance.AddKillNum(60);
        // Sixty kills cover both theme 2 and theme 3. Once theme 2 is unlocked, the smallest need
        // still locked is theme 3's 50.
        Assert.Equal(new List<int> { 2, 3 }, scenes.GetCurrentCanUnlockThemeId());
        scenes.UnlockScene(2);
        Assert.Equal(new List<int> { 3 }, scenes.GetCurrentCanUnlockThemeId());
        Assert.Equal(50, scenes.UnlockNextThemeNum());
    }
}
