using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Build;

/// <summary>
/// The scene, built in code with the project's own components, as the editor's scene file would hold
/// it: camera, managers, the twelve UI panels, themes, hands, mosquitoes, power-ups and score tips.
/// </summary>
public static class GameScene
{
    public const float MaxEnergy = 100f;
    public const float OriginEnergy = 50f;
    public static readonly int[] UnlockKills = { 0, 20, 50, 100, 200, 400 };

    public static void Create(string dataPath)
    {
        Engine.Reset(dataPath);
        // A fresh start, as a new process has it.
        GameContext.Reset();
        GameContext.gameMode = EGameMode.MODE_CHALLENGE;
        GameContext.feverEndTime = 0;

        var camera = Go("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera), typeof(CameraController));
        camera.tag = "MainCamera";

        // LocalDataManager first: GameDataManager and SceneManager read it in Awake.
        Go("LocalDataManager", null, typeof(LocalDataManager));
        Go("GameDataManager", null, typeof(GameDataManager));
        Go("Localizatron", null, typeof(Localizatron));
        Set(Go("GameManager", null, typeof(GameManager)).GetComponent<GameManager>(), "m_Fever", Fever());
        Go("AdManager", null, typeof(AdManager));
        Sounds();
        Themes();
        Mosquitoes();
        Props();
        Go("GameAchievements", null, typeof(GameAchievements));
        Go("HEADPromotion", null, typeof(HEADPromotion));
        Go("GameLocalNotification", null, typeof(GameLocalNotification));
        Go("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule));
        Panels();
    }

    static GameObject Fever()
    {
        var fever = Go("Fever", null);
        var spray = Go("Spray", fever.transform, typeof(AudioSource), typeof(CircleCollider2D));
        spray.tag = "Spray";
        spray.GetComponent<AudioSource>().clip = Clip("spray", 1f);
        spray.GetComponent<CircleCollider2D>().radius = 0.8f;
        var controller = spray.AddComponent<SprayController>();
        Set(controller, "m_ParticleSystem", Go("Particles", spray.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(controller, "m_InsecticideUp", Go("InsecticideUp", spray.transform, typeof(SpriteRenderer)));
        Set(controller, "m_InsecticideDown", Go("InsecticideDown", spray.transform, typeof(SpriteRenderer)));
        Set(controller, "m_BirthPosition", Go("SprayBirth", fever.transform, new Vector3(3.5f, -6f, 0)).transform);
        fever.SetActive(false);
        return fever;
    }

    static void Sounds()
    {
        var sound = Go("SoundManager", null, typeof(SoundManager)).GetComponent<SoundManager>();
        string[] clips = { "clapHands", "HitMiss", "BtnClick", "ChooseTheme", "PropUpgrade", "HitPerfect", "DestroyHalo",
            "GameOver", "EnterFever", "FeverBackgroundMusic", "OpenFreeGift", "FreeGiftGoldSpray", "ThemeUnlock" };
        foreach (var clip in clips)
        {
            Set(sound, "m_" + clip, Clip(clip, clip == "FeverBackgroundMusic" ? 30f : 1f));
        }
        Set(sound, "m_MosquitoDead", new List<AudioClip> { Clip("MosquitoDead1", 0.3f), Clip("MosquitoDead2", 0.3f) });
    }

    static void Themes()
    {
        var manager = Go("SceneManager", null, typeof(AudioSource));
        var configs = new List<SceneConfig>();
        for (int id = 1; id <= 6; id++)
        {
            configs.Add(New<SceneConfig>("m_SceneId", id, "m_HandPrefab", Hands(id), "m_ScenePrefab", SceneOfTheme(id),
                "m_TapeImg", Sprite("tape_" + id), "m_UnlockKillNum", UnlockKills[id - 1],
                "m_BackgoundMusic", new[] { Clip("music_theme" + id + "_a", 60f), Clip("music_theme" + id + "_b", 45f) }));
        }
        Set(manager.AddComponent<SceneManager>(), "m_SceneConfig", configs);
    }

    static GameObject SceneOfTheme(int id)
    {
        var scene = Engine.Prefab(Go("Scene" + id, null, typeof(SpriteRenderer), typeof(AudioSource)));
        scene.GetComponent<SpriteRenderer>().sprite = Sprite("background_" + id);
        scene.GetComponent<AudioSource>().clip = Clip("gameover_theme" + id, 1f);
        var controller = scene.AddComponent<SceneController>();
        Set(controller, "m_AnimationName", "SceneGameOver");
        Set(controller, "m_Eyes", Go("Eyes", scene.transform, new Vector3(0, 3, 0)).transform);
        Animator(scene).AddState("SceneGameOver", 1.5f, (0.2f, "SceneGameOverMusic"), (1.5f, "GameOverAnimationComplete"));
        return scene;
    }

    static GameObject Hands(int id)
    {
        var hands = Engine.Prefab(Go("Hands" + id, null));
        var controller = hands.AddComponent<HandsContoller>();
        Set(controller, "m_CloseTime", 0.15f);
        foreach (var side in new[] { "Left", "Right" })
        {
            var hand = Go(side + "Hand", hands.transform, new Vector3(side == "Left" ? -2f : 2f, -3.8f, 0), typeof(SpriteRenderer));
            hand.GetComponent<SpriteRenderer>().sprite = Sprite("hand_" + side.ToLower() + "_" + id);
            Set(controller, "m_" + side + "Hand", hand.transform);
            Set(controller, "m_" + side + "HandTopPoint", Go("TopPoint", hand.transform, new Vector3(0, 1.5f, 0)).transform);
            Set(controller, "m_" + side + "HandBottomPoint", Go("BottomPoint", hand.transform, new Vector3(0, -1.5f, 0)).transform);
        }
        return hands;
    }

    static void Mosquitoes()
    {
        // Birth points just off screen: at the sides for single mosquitoes, above and below for formations.
        foreach (var p in new[] { new Vector3(-3.2f, 2f, 0), new Vector3(3.2f, -2f, 0), new Vector3(-3.2f, -3f, 0), new Vector3(3.2f, 3f, 0) })
        {
            Go("UnitStartPos", null, p).tag = "UnitStartPos";
        }
        foreach (var p in new[] { new Vector3(-1f, 5.5f, 0), new Vector3(1f, -5.5f, 0), new Vector3(0.5f, 5.5f, 0), new Vector3(-0.5f, -5.5f, 0) })
        {
            Go("FormationBirthPos", null, p).tag = "FormationBirthPos";
        }

        var single = Formation(Mosquito("Mosquito", false, EAppearMode.RAMDOM, 6f), EAppearMode.RANDOM_UNIT);
        var cross = Formation(Mosquito("CrossingMosquito", false, EAppearMode.BOTTOM_OR_TOP, 0f), EAppearMode.FORMATION_UNIT);
        var trio = Formation(Engine.Prefab(Go("MosquitoTrio", null)), EAppearMode.RANDOM_UNIT);
        Set(trio, "m_KillAllGetScore", 3);
        Set(trio, "m_OneTimeKillAllGetScore", 5);
        Set(trio, "m_KillAllEffect", Effect("KillAllEffect", "GoodJob", 0.8f));
        foreach (var offset in new[] { new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 0, 0), new Vector3(0, 0.6f, 0) })
        {
            Mosquito("Mosquito", true, EAppearMode.RAMDOM, 8f).transform.SetParent(trio.transform, false);
            trio.transform.GetChild(trio.transform.childCount - 1).localPosition = offset;
        }

        var king = Mosquito("KingMosquito", false, EAppearMode.RAMDOM, 8f);
        Set(king.GetComponent<MosquitoController>(), "m_HealthPoint", 2);
        Go("king_halo", king.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Sprite("king_halo");
        var kingFormation = Formation(king, EAppearMode.RANDOM_UNIT);
        Set(kingFormation, "m_KillGetScore", 3);
        var gold = Formation(Mosquito("GoldMosquito", false, EAppearMode.RAMDOM, 6f), EAppearMode.RANDOM_UNIT);
        Set(gold, "m_KillGetGold", 5);
        Set(gold, "m_GoldBombPrefab", Effect("GoldBomb", "GoldBomb", 0.6f, false));

        var fever = Formation(Engine.Prefab(Go("FeverMosquitoes", null)), EAppearMode.RANDOM_UNIT);
        Set(fever, "m_IsFever", true);
        foreach (var offset in new[] { new Vector3(-0.6f, 0.6f, 0), new Vector3(0.6f, 0.6f, 0), new Vector3(-0.6f, -0.6f, 0), new Vector3(0.6f, -0.6f, 0) })
        {
            var m = Mosquito("FeverMosquito", true, EAppearMode.RAMDOM, 0f);
            Set(m.GetComponent<MoveController>(), "m_InFever", true);
            m.transform.SetParent(fever.transform, false);
            m.transform.localPosition = offset;
        }

        var generator = Go("MosquitoGenerator", null).AddComponent<MosquitoGenerator>();
        Set(generator, "m_MosquitoContainer", Go("Mosquitoes", null).transform);
        Set(generator, "m_DefaultMosquito", new List<FormationMosquito> { single, cross, trio });
        Set(generator, "m_MosquitoList", new List<FormationMosquito> { kingFormation, gold });
        Set(generator, "m_FeverMosquito", fever);
        Set(generator, "m_MosquitoDeadBySpray", Sprite("mosquito_sprayed"));
    }

    static GameObject Mosquito(string name, bool inFormation, EAppearMode move, float appearSeconds)
    {
        var go = Engine.Prefab(Go(name, null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D)));
        go.tag = "Mosquito";
        go.GetComponent<SpriteRenderer>().sprite = Sprite("mosquito_fly_1");
        go.GetComponent<Rigidbody2D>().gravityScale = 0f;
        go.GetComponent<CircleCollider2D>().radius = 0.3f;
        Animator(go).AddState("mosquitoDead", 0.3f, (0.3f, "Destory"));
        var controller = go.AddComponent<MosquitoController>();
        Set(controller, "m_FlyingSprite", Sprite("mosquito_fly_2"));
        Set(controller, "m_InFormation", inFormation);
        var mover = go.AddComponent<MoveController>();
        Set(mover, "m_AppearMode", move);
        Set(mover, "m_AppearSeconds", appearSeconds);
        return go;
    }

    static FormationMosquito Formation(GameObject go, EAppearMode appear)
    {
        var formation = go.AddComponent<FormationMosquito>();
        Set(formation, "m_AppearMode", appear);
        return formation;
    }

    /// <summary>A score tip or burst: plays once, then its animation event destroys it.</summary>
    static GameObject Effect(string name, string state, float length, bool playOnEnable = true)
    {
        var go = Engine.Prefab(Go(name, null, typeof(SpriteRenderer), typeof(ScoreTipsController)));
        go.GetComponent<SpriteRenderer>().sprite = Sprite(name);
        var animator = Animator(go).AddState(state, length, (length, "Destroy"));
        if (playOnEnable) animator.defaultState = state;
        return go;
    }

    static void Props()
    {
        var generator = Go("PropGenerator", null).AddComponent<PropGenerator>();
        Set(generator, "m_PropContainer", Go("Props", null).transform);
        generator.handBlowUpPropConfig = PropConfig<HandBiggerPropConfig>(EPropType.HAND_BLOW_UP, "HandBlowUp", new[] { 0.3f, 0.35f, 0.4f, 0.45f, 0.5f, 0.6f });
        generator.doubleScorePropConfig = PropConfig<DoubleScorePropConfig>(EPropType.DOUBLE_SCORE, "DoubleScore", new[] { 2f, 2f, 2f, 2f, 2f, 2f });
        generator.deceleratePropConfig = PropConfig<DeceleratePropConfig>(EPropType.DECELERATE, "Decelerate", new[] { 0.3f, 0.35f, 0.4f, 0.45f, 0.5f, 0.55f });
        generator.bombPropConfig = PropConfig<BombPropConfig>(EPropType.BOMB, "Bomb", new[] { 30f, 26f, 22f, 18f, 14f, 10f });
        Set(generator.bombPropConfig, "m_BombDamage", 30f);

        var tips = new List<ScoreTipConfig>();
        foreach (var score in new[] { 1, 2, 3, 4, 5, 6, 10 })
        {
            tips.Add(New<ScoreTipConfig>("m_Score", score, "m_Prefab", Effect("Score+" + score, "ScoreTip", 0.6f)));
        }
        Set(generator.doubleScorePropConfig, "m_ScoreTips", tips);
        Set(generator.doubleScorePropConfig, "m_AwesomeSprite", Sprite("awesome"));
        Set(generator.doubleScorePropConfig, "m_PerfectSprite", Sprite("perfect"));
    }

    static T PropConfig<T>(EPropType type, string name, float[] effects) where T : BasePropConfig, new()
    {
        var prefab = Engine.Prefab(Go("Prop" + name, null, typeof(SpriteRenderer), typeof(BoxCollider2D)));
        prefab.GetComponent<SpriteRenderer>().sprite = Sprite("prop_" + name);
        prefab.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        Animator(prefab).AddState(name + "PropHit", 0.5f, (0.5f, "AnimationComplete"));
        var controller = prefab.AddComponent<PropController>();
        Set(controller, "m_PropType", type);
        Set(controller, "m_MoveSpeed", 0.4f);

        int[] costs = { 0, 100, 200, 400, 800, 1600 };
        var levels = new List<PropLevelConfig>();
        for (int level = 0; level < costs.Length; level++)
        {
            levels.Add(New<PropLevelConfig>("m_Level", level, "m_DurationTime", 5f + level, "m_PropEffect", effects[level], "m_UpgradeCost", costs[level]));
        }
        return New<T>("m_Weight", 10, "m_Prefab", prefab, "m_Icon", Sprite("icon_" + name), "m_HitEffect", Clip("hit_" + name, 0.5f), "m_Levels", levels);
    }

    static void Panels()
    {
        var canvas = Ui("Canvas", null);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var ui = Go("UIManager", null).AddComponent<UIManager>();
        Set(ui, "m_MainUI", GameUi.Main(canvas.transform));
        Set(ui, "m_InGameUI", GameUi.InGame(canvas.transform));
        Set(ui, "m_GoodsUI", GameUi.Goods(canvas.transform));
        Set(ui, "m_GoodsUpgradeUI", GameUi.GoodsUpgrade(canvas.transform));
        Set(ui, "m_SceneUI", GameUi.Scenes(canvas.transform));
        Set(ui, "m_RechargeUI", GameUi.Recharge(canvas.transform));
        Set(ui, "m_GameOverUI", GameUi.GameOver(canvas.transform));
        Set(ui, "m_ReviveUI", GameUi.Revive(canvas.transform));
        Set(ui, "m_PauseUI", GameUi.Pause(canvas.transform));
        Set(ui, "m_FreeGiftUI", GameUi.FreeGift(canvas.transform));
        Set(ui, "m_FeverUI", GameUi.Fever(canvas.transform));
        Set(ui, "m_TutorialUI", GameUi.Tutorial(canvas.transform));
        ui.iceFrameUI = Image("IceFrame", canvas.transform).gameObject.AddComponent<IceFrameUI>();
    }
}
