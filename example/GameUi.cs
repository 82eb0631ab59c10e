using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Build;

/// <summary>
/// The twelve UI panels, inactive until UIManager shows them, each with the named children and
/// buttons that its script looks up.
/// </summary>
public static class GameUi
{
    static GameObject Panel(string name, Transform canvas)
    {
        var panel = Ui(name, canvas);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        panel.SetActive(false);
        return panel;
    }

    static void GoldBar(Transform parent, bool canClick)
    {
        var bar = Ui("BtnGold", parent, typeof(Image), typeof(Button));
        var rechargeBar = bar.AddComponent<RechargeBar>();
        Set(rechargeBar, "m_GoldText", Text("TextGold", bar.transform).transform);
        Set(rechargeBar, "m_GoldIcon", Image("GoldIcon", bar.transform, Sprite("gold")).transform);
        Set(rechargeBar, "m_Plus", Image("Plus", bar.transform, Sprite("plus")).transform);
        Set(rechargeBar, "m_CanClick", canClick);
    }

    public static MainUI Main(Transform canvas)
    {
        var p = Panel("MainUI", canvas).transform;
        var ui = p.gameObject.AddComponent<MainUI>();
        var logo = Image("Logo", p, Sprite("logo_1")).gameObject.AddComponent<UpdateFrame>();
        logo.sprites = new[] { Sprite("logo_1"), Sprite("logo_2") };
        Set(ui, "m_Die", Image("Die", p, Sprite("die")).gameObject);
        Set(ui, "m_BtnChallengeMode", Button("BtnChallengeMode", p));
        Set(ui, "m_BtnZenMode", Button("BtnZenMode", p));
        var scenes = Button("BtnScenes", p);
        Set(ui, "m_BtnScene", scenes);
        Set(ui, "m_SceneBtnRedPoint", Image("RedPoint", scenes.transform, Sprite("red_point")).gameObject);
        Set(ui, "m_SceneBtnSprite", new[] { Sprite("btn_scenes"), Sprite("btn_scenes_new") });
        var goods = Button("BtnGoods", p);
        Set(ui, "m_BtnGoods", goods);
        Set(ui, "m_GoodsBtnRedPoint", Image("RedPoint", goods.transform, Sprite("red_point")).gameObject);
        Set(ui, "m_GoodsBtnSprite", new[] { Sprite("btn_goods"), Sprite("btn_goods_new") });
        Set(ui, "m_BtnAchievement", Button("BtnAchievement", p));
        Set(ui, "m_BtnPromotion", Button("BtnAdPromotion", p));
        var promotion = Ui("Promotion", p);
        promotion.SetActive(false);
        Set(ui, "m_PromotionGO", promotion);
        Set(ui, "m_BtnAdForPromotion", Button("BtnAdForPromotion", promotion.transform));
        Set(ui, "m_BtnCloseAdPromotion", Button("BtnCloseAdPromotion", promotion.transform));
        var sound = Ui("ToggleSound", p, typeof(Toggle), typeof(PointerClickTrigger));
        sound.GetComponent<PointerClickTrigger>().onPointerClick = new EventTrigger.TriggerEvent();
        Set(ui, "m_SoundToggle", sound.GetComponent<Toggle>());
        GoldBar(p, true);
        return ui;
    }

    public static InGameUI InGame(Transform canvas)
    {
        var p = Panel("InGameUI", canvas).transform;
        var ui = p.gameObject.AddComponent<InGameUI>();
        var slot = Ui("AngleSlot", p);
        Image("Inner", slot.transform).color = new Color(0.3f, 0.8f, 0.3f);
        Set(ui, "m_AngleSlot", (RectTransform)slot.transform);
        Set(ui, "m_BtnPause", Button("BtnPause", p));
        Set(ui, "m_ScoreTxt", Text("TextScore", p));
        Set(ui, "m_energyModel", New<EnergyModel>("m_MaxEnergy", GameScene.MaxEnergy, "m_OriginEnergy", GameScene.OriginEnergy));
        Ui("PropList", p);
        return ui;
    }

    public static PauseUI Pause(Transform canvas)
    {
        var p = Panel("PauseUI", canvas).transform;
        var ui = p.gameObject.AddComponent<PauseUI>();
        Set(ui, "m_Coffee", Image("Coffee", p, Sprite("coffee")));
        Set(ui, "m_Pause", Image("Pause", p, Sprite("pause")));
        Set(ui, "m_BtnPlay", Button("BtnPlay", p));
        return ui;
    }

    public static ReviveUI Revive(Transform canvas)
    {
        var p = Panel("ReviveUI", canvas).transform;
        var ui = p.gameObject.AddComponent<ReviveUI>();
        Set(ui, "m_Timer", Image("Timer", p));
        Set(ui, "m_TimerNumber", new[] { Sprite("timer_5"), Sprite("timer_4"), Sprite("timer_3"), Sprite("timer_2"), Sprite("timer_1") });
        Set(ui, "m_BtnVideo", Button("BtnVideo", p, "Revive"));
        Set(ui, "m_BtnCancel", Button("BtnCancel", p));
        return ui;
    }

    public static GameOverUI GameOver(Transform canvas)
    {
        var p = Panel("GameOverUI", canvas).transform;
        Animator(p.gameObject).AddState("GameOverShow", 0.5f, (0.5f, "ShowComplete")).defaultState = "GameOverShow";
        var ui = p.gameObject.AddComponent<GameOverUI>();
        Set(ui, "m_ScoreText", Text("TextScore", p));
        Set(ui, "m_BestScoreTitleText", Text("TextBestScoreTitle", p, "Best"));
        Set(ui, "m_BestScoreText", Text("TextBestScore", p));
        Set(ui, "m_NewBestScore", Image("NewBestScore", p, Sprite("new_record")).gameObject);
        Set(ui, "m_Zen", Image("Zen", p, Sprite("zen")).gameObject);
        foreach (var name in new[] { "Home", "Rank", "Share", "Like", "Restart" })
        {
            Set(ui, "m_Btn" + name, Button("Btn" + name, p));
        }
        var gift = Button("BtnFreeGift", p);
        Text("TextTitle", gift.transform, "Free gift");
        Text("TextTime", gift.transform);
        Set(ui, "m_BtnFreeGift", gift);
        var video = Button("BtnVideoAd", p);
        Text("TextGold", video.transform);
        Set(ui, "m_BtnVideo", video);

        var locked = Ui("Lock", p);
        Text("TextProgress", locked.transform);
        Image("ImageInner", Ui("ImageBar", locked.transform).transform);
        Set(ui, "m_LockObject", locked);
        var unlock = Ui("Unlock", p);
        Text("TextUnlock", unlock.transform, "A new theme can be unlocked!");
        Button("BtnBox", unlock.transform);
        Set(ui, "m_UnlockObject", unlock);
        var all = Ui("AllUnlock", p);
        Text("TextAllUnlock", all.transform, "All themes unlocked");
        Set(ui, "m_AllUnlockObject", all);
        return ui;
    }

    public static GoodsUI Goods(Transform canvas)
    {
        var p = Panel("GoodsUI", canvas).transform;
        var ui = p.gameObject.AddComponent<GoodsUI>();
        Set(ui, "m_BtnBack", Button("BtnBack", p));
        foreach (var name in new[] { "HandBig", "DoubleScore", "Decelerate", "Bomb" })
        {
            var button = Button("Btn" + name, p);
            Text("TextLevel", Image("ImageLevel", button.transform).transform);
            Image("ImagePoint", button.transform, Sprite("red_point"));
            Set(ui, "m_Btn" + name, button);
        }
        GoldBar(p, true);
        return ui;
    }

    public static GoodsUpgradeUI GoodsUpgrade(Transform canvas)
    {
        var p = Panel("GoodsUpgradeUI", canvas).transform;
        var ui = p.gameObject.AddComponent<GoodsUpgradeUI>();
        Set(ui, "m_Lvup01", Sprite("level_off"));
        Set(ui, "m_Lvup02", Sprite("level_on"));
        Set(ui, "m_BtnBack", Button("BtnBack", p));
        Set(ui, "m_Icon", Image("Icon", p));
        Set(ui, "m_PropName", Text("TextName", p));
        var levels = Ui("LevelLight", p).transform;
        for (int i = 1; i <= 6; i++) Image("Level" + i, levels);
        Set(ui, "m_LevelLight", levels);
        foreach (var name in new[] { "CurLevelDesc", "NextLevelDesc" })
        {
            var desc = Ui(name, p);
            Text("TextDurationDecs", desc.transform);
            Text("TextEffectDecs", desc.transform);
            Set(ui, "m_" + name, desc);
        }
        var upgrade = Button("BtnLevelup", p);
        Set(ui, "m_BtnUpgrade", upgrade);
        Set(ui, "m_CostText", Text("TextCost", upgrade.transform));
        Set(ui, "m_MaxTip", Text("MaxTip", p, "Max level").gameObject);
        GoldBar(p, true);
        return ui;
    }

    public static SceneUI Scenes(Transform canvas)
    {
        var p = Panel("SceneUI", canvas).transform;
        var list = Ui("SceneList", p, typeof(ScrollRect));
        ((RectTransform)list.transform).sizeDelta = new Vector2(600, 800);
        var content = (RectTransform)Ui("Content", list.transform).transform;
        content.pivot = new Vector2(0, 0.5f);
        list.GetComponent<ScrollRect>().content = content;
        var snap = list.AddComponent<HorizontalScrollSnap>();
        var ui = p.gameObject.AddComponent<SceneUI>();
        foreach (var name in new[] { "Play", "Back", "Share", "Left", "Right" })
        {
            Set(ui, "m_Btn" + name, Button("Btn" + name, p));
        }
        snap.PrevButton = p.Find("BtnLeft").gameObject;
        snap.NextButton = p.Find("BtnRight").gameObject;
        Set(ui, "m_Page", Text("TextPage", p));
        Set(ui, "m_SceneItem", SceneItem());
        GoldBar(p, true);
        return ui;
    }

    /// <summary>The theme card prefab.</summary>
    static GameObject SceneItem()
    {
        var item = Engine.Prefab(Ui("SceneItem", null));
        Animator(item).AddState("SceneList", 0.5f, (0.5f, "UnlockAnimationComplete"));
        item.AddComponent<ThemeModel>();
        var window = Ui("Window", item.transform, typeof(Image), typeof(Button)).transform;
        Image("Theme", window);
        Text("TextName", window);
        Text("TextDesc", window);
        Text("TextConditionDesc", window);
        Text("TextCondition", window);
        Text("TextTapToUnlock", window, "Tap to unlock");
        Image("Mask", window, Sprite("mask"));
        Image("Lock", window, Sprite("lock"));
        return item;
    }

    public static RechargeUI Recharge(Transform canvas)
    {
        var p = Panel("RechargeUI", canvas).transform;
        var ui = p.gameObject.AddComponent<RechargeUI>();
        Set(ui, "m_BtnBack", Button("BtnBack", p));
        string[] packs = { "400 gold", "1000 gold", "3200 gold", "7200 gold" };
        for (int i = 1; i <= 4; i++)
        {
            Set(ui, "m_BuyGoldBold0" + i, Button("BtnRecharge" + i, p, packs[i - 1]));
        }
        GoldBar(p, false);
        return ui;
    }

    public static FreeGiftUI FreeGift(Transform canvas)
    {
        var p = Panel("FreeGiftUI", canvas).transform;
        Animator(p.gameObject)
            .AddState("FreeGiftOpen", 1.2f, (0.6f, "AddGold"), (1.2f, "BoxOpenComplete"))
            .AddState("FreeGiftEnd", 0.4f, (0.4f, "AnimationComplete"))
            .defaultState = "FreeGiftOpen";
        var ui = p.gameObject.AddComponent<FreeGiftUI>();
        Image("Box", p, Sprite("gift_box"));
        Text("TextGold", p);
        Set(ui, "m_ParticleSystem", Go("Particles", p, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        return ui;
    }

    public static FeverUI Fever(Transform canvas)
    {
        var p = Panel("FeverUI", canvas).transform;
        Animator(p.gameObject)
            .AddState("FeverEnter", 1f, (1f, "EnterFeverAnimationComplete"))
            .AddState("FeverEnd", 0.5f, (0.5f, "FeverEndAnimationComplete"))
            .defaultState = "FeverEnter";
        Text("TextFever", p, "FEVER!");
        return p.gameObject.AddComponent<FeverUI>();
    }

    public static TutorialUI Tutorial(Transform canvas)
    {
        var p = Panel("TutorialUI", canvas).transform;
        var ui = p.gameObject.AddComponent<TutorialUI>();
        Set(ui, "m_FirstEnterGame", Text("FirstEnterGame", p, "Tap a mosquito: the hands clap on it!").transform);
        Set(ui, "m_FirstAppearProp", Text("FirstAppearProp", p, "Clap a power-up to use it; don't clap the bomb!").transform);
        Set(ui, "m_FirstEnterFever", Text("FirstEnterFever", p, "Fever! Hold to spray them all!").transform);
        return ui;
    }
}
