/*
 * Spawns power-up props at random screen positions on a repeating timer while in game.
 * StartGenerateProp arms the timer and StopGenerateProp cancels it. The class is also the lookup
 * point for the four prop configs, giving duration, effect, prefab, weight, level cap, upgrade
 * cost, icon and hit sound. It also spawns floating score tips and the perfect/awesome banner.
 * ClearProp and ClearAllTips destroy the objects it tracked. The first prop ever spawned opens a
 * tutorial, and LocalDataManager stores that this has happened.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具生成器服
/// </summary>
public class PropGenerator : HESingleton<PropGenerator> 
{

    [SerializeField]
    [Tooltip("生成道具的间隔时间")]
    float m_PropGenerateIntervalTime = 5f;

    [Tooltip("道具容器")]
    [SerializeField]
    Transform m_PropContainer;

    //手放大道具配置
    [SerializeField]
    public HandBiggerPropConfig handBlowUpPropConfig;

    //减速道具配置
    [SerializeField]
    public DeceleratePropConfig deceleratePropConfig;

    //双倍得分道具配置
    [SerializeField]
    public DoubleScorePropConfig doubleScorePropConfig;

    //炸弹道具配置
    [SerializeField]
    public BombPropConfig bombPropConfig;

    /// <summary>
    /// Live props spawned by Generate, kept so ClearProp can destroy them.
    /// </summary>
    List<GameObject> m_PropList;

    List<GameObject> m_Tips;

    int m_GenerateCount;

    bool m_FirstGenerate;

    bool m_GeneratedPropAlready;

    void Awake()
    {
        m_PropList = new List<GameObject>();
        m_Tips = new List<GameObject>();

        // Each config is prepared once when this component wakes, before RandomProp or the lookup
        // methods below read it.
        handBlowUpPropConfig.AfterStart();

        deceleratePropConfig.AfterStart();

        doubleScorePropConfig.AfterStart();

        bombPropConfig.AfterStart();
    }

    void Start()
    {
        // The stored "prop already shown" flag is read once and cached; Generate updates both the
        // cache and the stored value.
        m_GeneratedPropAlready = LocalDataManager.Instance.GeneratedProp();
    }

    /// <summary>
    /// 开始生成道具
    /// </summary>
    public void StartGenerateProp(bool enterGame = false)
    {
        // This guard stops a second call from stacking another repeating schedule, which would
        // double the spawn rate.
        if (IsInvoking("Generate"))
        {
            return;
        }

        if (GameContext.inFever || GameContext.gameMode == EGameMode.MODE_ZEN)
        {
            return;
        }

        // Passing true marks the next spawn as the first, and RandomProp leaves the bomb out of
        // that draw.
        m_FirstGenerate = enterGame;

        if(GameContext.gameMode != EGameMode.MODE_ZEN)
        {
            // The first Generate runs after one interval, then repeats every interval (5 seconds
            // by default).
            InvokeRepeating("Generate", m_PropGenerateIntervalTime, m_PropGenerateIntervalTime);
        }
    }

    /// <summary>
    /// 停止生成道具
    /// </summary>
    public void StopGenerateProp()
    {
        CancelInvoke("Generate");
    }

    /// <summary>
    /// 生成道具
    /// </summary>
    void Generate()
    {
        // Scheduled calls keep firing outside a game and simply return.
        if (!GameContext.inGame)
        {
            return;
        }

        GameObject tobeGenPropPrefab = RandomProp();

        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        // Props appear within 10%–80% of the screen on each axis. On a 1080×1920 screen that is x
        // 108–864 and y 192–1536.
        Vector2 minPoint = new Vector2(screenWidth * 0.1f, screenHeight * 0.1f);
        Vector2 maxPoint = new Vector2(screenWidth * 0.8f, screenHeight * 0.8f);

        float posX = Random.Range(minPoint.x, maxPoint.x);
        float posY = Random.Range(minPoint.y, maxPoint.y);

        Vector2 randomPos = new Vector2(posX, posY);
        // The Vector2 converts with a z of 0, and the world result is cut back to x and y, so the
        // prop is placed at z 0.
        Vector2 worldPos = Camera.main.ScreenToWorldPoint(randomPos);

        GameObject go = GameObject.Instantiate(tobeGenPropPrefab, worldPos, Quaternion.identity) as GameObject;
        go.name = tobeGenPropPrefab.name;
        go.transform.parent = m_PropContainer;
        m_GenerateCount++;

        m_PropList.Add(go);

        // After any spawn the bomb becomes eligible in RandomProp.
        m_FirstGenerate = false;

        // The tutorial opens over the current UI once, and the stored flag keeps it from appearing
        // again.
        if (!m_GeneratedPropAlready)
        {
            HESingleton<UIManager>.Instance.ShowUIWithNoHideCurrent(EUIType.TUTORIAL_UI, EToturialType.FIRST_APPEAR_PROP);
            m_GeneratedPropAlready = true;
            LocalDataManager.Instance.SetGeneratedProp(true);
        }
    }

    /// <summary>
    /// 清除道具
    /// </summary>
    public void ClearProp()
    {
        foreach (GameObject go in m_PropList)
        {
            Destroy(go);
        }

        m_PropList.Clear();

        m_GenerateCount = 0;
    }

    /// <summary>
    /// 根据道具类型获取配置对象
    /// </summary>
    public BasePropConfig GetConfigByType(EPropType type)
    {
        // All the per-type accessors below route through this switch and use its result directly;
        // an unknown type logs an error and gives null.
        switch (type)
        {
            case EPropType.HAND_BLOW_UP:
                return handBlowUpPropConfig;
            case EPropType.DECELERATE:
                return deceleratePropConfig;
            case EPropType.DOUBLE_SCORE:
                return doubleScorePropConfig;
            case EPropType.BOMB:
                return bombPropConfig;
            default:
                Debug.LogError("unknown prop type......");
                break;
        }

        return null;
    }

    /// <summary>
    /// 获取道具持续时间
    /// </summary>
    public float GetPropDurationTime(EPropType propType, int level)
    {
        return GetConfigByType(propType).DurationTime(level);
    }

    /// <summary>
    /// 获取道具效果
    /// </summary>
    /// <returns>The prop effect.</returns>
    public float GetPropEffect(EPropType propType, int level)
    {
        return GetConfigByType(propType).PropEffect(level);
    }

    /// <summary>
    /// 获取道具预制体
    /// </summary>
    /// <returns>The prop prefab.</returns>
    /// <param name="propType">Prop type.</param>
    public GameObject GetPropPrefab(EPropType propType)
    {
        return GetConfigByType(propType).Prefab;
    }

    /// <summary>
    /// 获取道具权值
    /// </summary>
    /// <returns>The prop weight.</returns>
    /// <param name="propType">Prop type.</param>
    public int GetPropWeight(EPropType propType)
    {
        return GetConfigByType(propType).Weight;
    }

    /// <summary>
    /// 获取道具最高等级
    /// </summary>
    /// <returns>The prop max level.</returns>
    /// <param name="type">Type.</param>
    public int GetPropMaxLevel(EPropType type)
    {
        return GetConfigByType(type).MaxLevel();
    }

    /// <summary>
    /// 获取升级道具花费的金币数量
    /// </summary>
    /// <returns>The upgrade cost.</returns>
    /// <param name="type">Type.</param>
    /// <param name="level">Level.</param>
    public int GetUpgradeCost(EPropType type, int level)
    {
        return GetConfigByType(type).UpgradeCost(level);
    }

    /// <summary>
    /// 获取道具Icon
    /// </summary>
    /// <returns>The prop icon.</returns>
    /// <param name="type">Type.</param>
    public Sprite GetPropIcon(EPropType type)
    {
        return GetConfigByType(type).Icon;
    }

    /// <summary>
    /// 获取道具被消灭时的音效
    /// </summary>
    /// <returns>The hit effect.</returns>
    /// <param name="type">Type.</param>
    public AudioClip GetHitEffect(EPropType type)
    {
        return GetConfigByType(type).HitEffect;
    }

    /// <summary>
    /// 随机一个道具
    /// </summary>
    public GameObject RandomProp()
    {
        List<BasePropConfig> canGenPropList = new List<BasePropConfig>();
        canGenPropList.Add(handBlowUpPropConfig);
        canGenPropList.Add(deceleratePropConfig);
        canGenPropList.Add(doubleScorePropConfig);
        if(!m_FirstGenerate)
        {
            canGenPropList.Add(bombPropConfig);
        }

        // Draws one config from the three or four candidates and returns its prefab.
        return RandomHelper.GetRandomList(canGenPropList, 1)[0].Prefab;
    }

    /// <summary>
    /// 分数Prefab
    /// </summary>
    public GameObject GetScorePrefab(int score)
    {
        return doubleScorePropConfig.GetScorePrefab(score);
    }

    /// <summary>
    /// 显示获得分数
    /// </summary>
    public void ShowGetScoreTips(int score, Vector3 position)
    {
        GameObject prefab = GetScorePrefab(score);

        // Scores with no matching prefab show no tip.
        if (prefab == null)
        {
            return;
        }
            
        GameObject go = GameObject.Instantiate(prefab, position, Quaternion.identity) as GameObject;
        // Tips are tracked so ClearAllTips can remove any still on screen.
        m_Tips.Add(go);
    }

    /// <summary>
    /// 清除所有Tips
    /// </summary>
    public void ClearAllTips()
    {
        foreach (GameObject go in m_Tips)
        {
            Destroy(go);
        }

        m_Tips.Clear();
    }

    /// <summary>
    /// 爽！
    /// </summary>
    public void ShowAwesome(bool doubleScore)
    {
        Sprite sp = doubleScore ? doubleScorePropConfig.AwesomeSprite : doubleScorePropConfig.PerfectSprite;

        GameObject go = new GameObject("Awesome");
        // The banner starts at zero scale so TipsAnimation can grow it to full size.
        go.transform.localScale = Vector3.zero;
        var spRender = go.AddComponent<SpriteRenderer>();
        spRender.sprite = sp;

        TipsAnimation(go);
    }

    /// <summary>
    /// Tips动画
    /// </summary>
    void TipsAnimation(GameObject obj)
    {
        // The banner grows to scale 1 over 0.5 s. On completion iTween calls DestroyTips on this
        // generator's object, passing the banner, because the banner has no script of its own. The
        // banner is not added to m_Tips, so ClearAllTips does not touch it.
        iTween.ScaleTo(obj, iTween.Hash(
            "scale", Vector3.one,
            "time", 0.5f,
            "oncomplete", "DestroyTips",
            "oncompletetarget", gameObject,
            "oncompleteparams", obj));
    }

    /// <summary>
    /// 销毁tips
    /// </summary>
    void DestroyTips(GameObject obj)
    {
        Destroy(obj);
    }


    /// <summary>
    /// 获得当前可以升级的道具列表
    /// </summary>
    /// <returns>The cur can update prop.</returns>
    public List<EPropType> GetCurrentCanUpdateProp()
    {
        // Types are checked in a fixed order, so the list always keeps that order.
        List<EPropType> list = new List<EPropType>();

        if (PropCanUpgrade(EPropType.HAND_BLOW_UP))
        {
            list.Add(EPropType.HAND_BLOW_UP);
        }

        if (PropCanUpgrade(EPropType.DOUBLE_SCORE))
        {
            list.Add(EPropType.DOUBLE_SCORE);
        }

        if (PropCanUpgrade(EPropType.DECELERATE))
        {
            list.Add(EPropType.DECELERATE);
        }

        if (PropCanUpgrade(EPropType.BOMB))
        {
            list.Add(EPropType.BOMB);
        }

        return list;
    }

    /// <summary>
    /// 检查道具是否可升级
    /// </summary>
    /// <returns><c>true</c>, if upgrade was proped, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    bool PropCanUpgrade(EPropType type)
    {
        int curLevel = LocalDataManager.Instance.GetPropLevel(type);

        int maxLevel = GetPropMaxLevel(type);

        if (curLevel >= maxLevel)
        {
            return false;
        }

        // Checks the cost of the next level against current gold, with an equal amount counting as
        // enough. For example, at level 2 of max 5, the cost of level 3 is compared.
        int upgradeCost = GetUpgradeCost(type, curLevel + 1);
        return upgradeCost <= LocalDataManager.Instance.CurGold;
    }
}
