/*
 * Shows one prop's upgrade screen and buys levels for it with gold. ShowUI picks the prop, reads
 * gold and level from LocalDataManager and the level cap, icon and name from PropGenerator and
 * Localizatron, then calls RefreshPropInfo, which redraws the current-level and next-level texts,
 * the cost and the row of level pips. The upgrade button checks the cached gold against the cost
 * set by the last refresh, writes the new level and reduced gold back to LocalDataManager, then
 * refreshes again. Buttons are told apart by GameObject name, so the scene objects must be named
 * BtnBack and BtnLevelup.
 */
using HE;
using UnityEngine;
using UnityEngine.UI;

public class GoodsUpgradeUI : BaseUI
{
    /// <summary>
    /// Pip sprite for levels not yet reached; m_Lvup02 marks levels already reached (see
    /// LevelLight).
    /// </summary>
    [SerializeField]
    private Sprite m_Lvup01;

    [SerializeField]
    private Sprite m_Lvup02;

    [SerializeField]
    private Button m_BtnUpgrade;

    [SerializeField]
    private Button m_BtnBack;

    [SerializeField]
    private Image m_Icon;

    [SerializeField]
    private Text m_CostText;

    [SerializeField]
    private Text m_PropName;

    [SerializeField]
    private GameObject m_MaxTip;

    /// <summary>
    /// Parent of the level pips, one child per level; it needs at least m_MaxLevel children,
    /// because LevelLight indexes them directly with GetChild.
    /// </summary>
    [SerializeField]
    private Transform m_LevelLight;

    /// <summary>
    /// Both description objects must have children named TextDurationDecs and TextEffectDecs, each
    /// with a Text component, since the Show...LevelEffect methods look them up by name.
    /// </summary>
    [SerializeField]
    private GameObject m_CurLevelDesc;

    [SerializeField]
    private GameObject m_NextLevelDesc;

    private EPropType m_PropType;

    private int m_CurrentLevel;

    private int m_MaxLevel;

    /// <summary>
    /// Price of going from m_CurrentLevel to the next level; set only by RefreshPropInfo while the
    /// prop is below its cap, and read by the upgrade click.
    /// </summary>
    private int m_UpgradeCost;

    /// <summary>
    /// Gold read once in ShowUI and then lowered in step with each purchase, so repeated upgrades
    /// need no fresh read from storage.
    /// </summary>
    private int m_CurrentGold;

    private void Start()
    {
        BindBtnEvent(m_BtnUpgrade);
        BindBtnEvent(m_BtnBack);
    }

    private void BindBtnEvent(Button button)
    {
        // The lambda captures the button, so one OnClick serves both buttons and tells them apart
        // by name.
        button.onClick.AddListener(delegate
        {
            OnClick(button);
        });
    }

    private void OnClick(Button button)
    {
        HESingleton<SoundManager>.Instance.ClickButton();
        switch (button.name)
        {
            case "BtnBack":
                HESingleton<UIManager>.Instance.PrevUI();
                break;
            case "BtnLevelup":
                // Too little gold opens the recharge screen instead and leaves level and gold
                // unchanged.
                if (m_CurrentGold < m_UpgradeCost)
                {
                    HESingleton<UIManager>.Instance.ShowUI(EUIType.RECHARGE_UI);
                    break;
                }
                HESingleton<SoundManager>.Instance.PropUpgrade();
                // Level and gold change locally and in LocalDataManager before RefreshPropInfo,
                // which reads m_CurrentLevel to price the next step; e.g. going from level 2 to 3
                // costs GetUpgradeCost(type, 3), and the refresh then shows GetUpgradeCost(type,
                // 4).
                m_CurrentLevel++;
                m_CurrentGold -= m_UpgradeCost;
                LocalDataManager.Instance.AddGoldCount(-m_UpgradeCost);
                LocalDataManager.Instance.SetPropLevel(m_PropType, m_CurrentLevel);
                RefreshPropInfo();
                break;
            default:
                Debug.Log("unknown button......");
                break;
        }
    }

    public override void HideUI(params object[] param)
    {
        gameObject.SetActive(false);
    }

    public override void ShowUI(params object[] param)
    {
        // With no argument the previously shown prop type is kept; otherwise param[0] must be an
        // EPropType.
        if (param != null && param.Length > 0)
        {
            m_PropType = (EPropType)param[0];
        }
        m_CurrentGold = (int)LocalDataManager.Instance.CurGold;
        m_CurrentLevel = LocalDataManager.Instance.GetPropLevel(m_PropType);
        m_MaxLevel = HESingleton<PropGenerator>.Instance.GetPropMaxLevel(m_PropType);
        m_Icon.sprite = HESingleton<PropGenerator>.Instance.GetPropIcon(m_PropType);
        // The key appends the enum's integer value, e.g. value 2 gives kPropName_2; the
        // description keys below are built the same way.
        m_PropName.text = HESingleton<Localizatron>.Instance.Translate("kPropName_" + (int)m_PropType);
        // Refreshing before activation lets the screen appear already filled in for this prop.
        RefreshPropInfo();
        gameObject.SetActive(true);
    }

    private void LevelLight()
    {
        // Pips are coloured by index; e.g. level 2, cap 5 and 6 children give pips 0 and 1 the
        // reached sprite, 2 to 4 the unreached sprite, and pip 5 is hidden.
        int childCount = m_LevelLight.childCount;
        for (int i = 0; i < m_CurrentLevel; i++)
        {
            GameObject pip = m_LevelLight.GetChild(i).gameObject;
            pip.SetActive(true);
            pip.GetComponent<Image>().sprite = m_Lvup02;
        }
        for (int j = m_CurrentLevel; j < m_MaxLevel; j++)
        {
            GameObject pip = m_LevelLight.GetChild(j).gameObject;
            pip.SetActive(true);
            pip.GetComponent<Image>().sprite = m_Lvup01;
        }
        // Pips past the cap are hidden, so one pip row serves props with different caps.
        for (int k = m_MaxLevel; k < childCount; k++)
        {
            GameObject pip = m_LevelLight.GetChild(k).gameObject;
            pip.SetActive(false);
        }
    }

    private void RefreshPropInfo()
    {
        ShowCurrentLevelEffect();
        // Below the cap the button, cost and next-level text are shown; at the cap they give way
        // to the max tip.
        if (m_CurrentLevel < m_MaxLevel)
        {
            m_BtnUpgrade.gameObject.SetActive(true);
            m_MaxTip.SetActive(false);
            // The cost is looked up for the level being bought, one above the current level.
            m_UpgradeCost = HESingleton<PropGenerator>.Instance.GetUpgradeCost(m_PropType, m_CurrentLevel + 1);
            m_CostText.text = m_UpgradeCost.ToString();
            ShowNextLevelEffect();
        }
        else
        {
            m_BtnUpgrade.gameObject.SetActive(false);
            m_MaxTip.SetActive(true);
            // At the cap there is no next level, so its text is hidden and m_UpgradeCost keeps its
            // last value, unused while the button is hidden.
            m_NextLevelDesc.SetActive(false);
        }
        LevelLight();
    }

    private void ShowNextLevelEffect()
    {
        m_NextLevelDesc.SetActive(true);
        int nextLevel = m_CurrentLevel + 1;
        GameObject durationDesc = m_NextLevelDesc.transform.Find("TextDurationDecs").gameObject;
        durationDesc.SetActive(true);
        GameObject effectDesc = m_NextLevelDesc.transform.Find("TextEffectDecs").gameObject;
        float propEffect = HESingleton<PropGenerator>.Instance.GetPropEffect(m_PropType, nextLevel);
        float propDurationTime = HESingleton<PropGenerator>.Instance.GetPropDurationTime(m_PropType, nextLevel);
        // Prop types other than these four leave both texts as they were.
        switch (m_PropType)
        {
            case EPropType.BOMB:
                // For a bomb the number shown is BombDamage minus the level's effect value, passed
                // as the point argument; e.g. BombDamage 10 and effect 3 show 7.
                propEffect = HESingleton<PropGenerator>.Instance.bombPropConfig.BombDamage - propEffect;
                durationDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kDurationDesc_" + (int)m_PropType, "point", propEffect.ToString());
                effectDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kPropEffectDesc_" + (int)m_PropType);
                break;
            case EPropType.DECELERATE:
                durationDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kDurationDesc_" + (int)m_PropType, "second", propDurationTime.ToString());
                // The 0% format multiplies by 100, so an effect of 0.3 shows as 30%.
                effectDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kPropEffectDesc_" + (int)m_PropType, "size", propEffect.ToString("0%"));
                break;
            case EPropType.DOUBLE_SCORE:
                durationDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kDurationDesc_" + (int)m_PropType, "second", propDurationTime.ToString());
                effectDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kPropEffectDesc_" + (int)m_PropType);
                break;
            case EPropType.HAND_BLOW_UP:
                durationDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kDurationDesc_" + (int)m_PropType, "second", propDurationTime.ToString());
                // Here the effect is shown as a total size: 0.5 becomes 1.5, shown as 150%.
                effectDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kPropEffectDesc_" + (int)m_PropType, "size", (1f + propEffect).ToString("0%"));
                break;
        }
    }

    /// <summary>
    /// Same layout and formulas as ShowNextLevelEffect but for m_CurrentLevel, written into
    /// m_CurLevelDesc; it runs on every refresh, including at the cap.
    /// </summary>
    private void ShowCurrentLevelEffect()
    {
        GameObject durationDesc = m_CurLevelDesc.transform.Find("TextDurationDecs").gameObject;
        durationDesc.SetActive(true);
        GameObject effectDesc = m_CurLevelDesc.transform.Find("TextEffectDecs").gameObject;
        float propEffect = HESingleton<PropGenerator>.Instance.GetPropEffect(m_PropType, m_CurrentLevel);
        float propDurationTime = HESingleton<PropGenerator>.Instance.GetPropDurationTime(m_PropType, m_CurrentLevel);
        switch (m_PropType)
        {
            case EPropType.BOMB:
                propEffect = HESingleton<PropGenerator>.Instance.bombPropConfig.BombDamage - propEffect;
                durationDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kDurationDesc_" + (int)m_PropType, "point", propEffect.ToString());
                effectDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kPropEffectDesc_" + (int)m_PropType);
                break;
            case EPropType.DECELERATE:
                durationDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kDurationDesc_" + (int)m_PropType, "second", propDurationTime.ToString());
                effectDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kPropEffectDesc_" + (int)m_PropType, "size", propEffect.ToString("0%"));
                break;
            case EPropType.DOUBLE_SCORE:
                durationDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kDurationDesc_" + (int)m_PropType, "second", propDurationTime.ToString());
                effectDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kPropEffectDesc_" + (int)m_PropType);
                break;
            case EPropType.HAND_BLOW_UP:
                durationDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kDurationDesc_" + (int)m_PropType, "second", propDurationTime.ToString());
                effectDesc.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kPropEffectDesc_" + (int)m_PropType, "size", (1f + propEffect).ToString("0%"));
                break;
        }
    }
}
