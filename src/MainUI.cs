/*
 * Runs the title screen: mode and menu buttons, the sound toggle, badge markers on the scene and
 * goods buttons, and an optional cross-promotion offer. Start wires the buttons, applies the saved
 * sound setting and asks HEADPromotion for a promotion; the offer button stays hidden unless that
 * request succeeds and its bundle id has no PlayerPrefs entry. ShowUI refreshes the badges and
 * starts a self-rescheduling blink of m_Die, which HideUI stops with CancelInvoke.
 */
using HE;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUI : BaseUI
{
    [SerializeField]
    private Button m_BtnAchievement;

    [SerializeField]
    private Button m_BtnChallengeMode;

    [SerializeField]
    private Button m_BtnZenMode;

    [SerializeField]
    private Button m_BtnScene;

    [SerializeField]
    private Button m_BtnGoods;

    [SerializeField]
    private Button m_BtnPromotion;

    [SerializeField]
    private Button m_BtnAdForPromotion;

    [SerializeField]
    private Button m_BtnCloseAdPromotion;

    [SerializeField]
    private Toggle m_SoundToggle;

    [SerializeField]
    private GameObject m_Die;

    [SerializeField]
    private GameObject m_SceneBtnRedPoint;

    [SerializeField]
    private GameObject m_GoodsBtnRedPoint;

    [SerializeField]
    private GameObject m_PromotionGO;

    /// <summary>
    /// Index 0 is the plain button sprite, and index 1 is the one shown when something can be
    /// unlocked or upgraded.
    /// </summary>
    [SerializeField]
    private Sprite[] m_SceneBtnSprite;

    [SerializeField]
    private Sprite[] m_GoodsBtnSprite;

    /// <summary>
    /// Set only by a successful promotion request; ClickPromotion uses both to record the click and
    /// open the target.
    /// </summary>
    private string m_PromotionLinkUrl;

    private string m_PromotionBundleId;

    private void Start()
    {
        BindBtnEvent(m_BtnChallengeMode);
        BindBtnEvent(m_BtnZenMode);
        BindBtnEvent(m_BtnScene);
        BindBtnEvent(m_BtnGoods);
        BindBtnEvent(m_BtnAchievement);
        BindBtnEvent(m_BtnPromotion);
        BindBtnEvent(m_BtnAdForPromotion);
        BindBtnEvent(m_BtnCloseAdPromotion);
        // Sound on or off is applied as full or zero listener volume, both here and on every later
        // toggle change.
        AudioListener.volume = GameDataManager.Instance.MusicEnable ? 1f : 0f;
        m_SoundToggle.isOn = GameDataManager.Instance.MusicEnable;
        m_SoundToggle.onValueChanged.AddListener(delegate (bool isOn)
        {
            GameDataManager.Instance.MusicEnable = isOn;
            AudioListener.volume = isOn ? 1f : 0f;
        });
        // The toggle gets its click sound through PointerClickTrigger, because a Toggle has no
        // onClick event of its own.
        m_SoundToggle.gameObject.GetComponent<PointerClickTrigger>().onPointerClick.AddListener(delegate
        {
            HESingleton<SoundManager>.Instance.ClickButton();
        });
        m_BtnPromotion.gameObject.SetActive(false);
        HESingleton<HEADPromotion>.Instance.GetAppConfig(delegate (string result, string bundleId, string linkUrl, Texture2D texture)
        {
            if (result == "success")
            {
                m_PromotionBundleId = bundleId;
                m_PromotionLinkUrl = linkUrl;
                // The bundle id doubles as the PlayerPrefs key, so an offer that was clicked once
                // stays hidden for that id.
                m_BtnPromotion.gameObject.SetActive(!IsClickedPromotion(m_PromotionBundleId));
                // The returned texture becomes the offer banner, with its pivot at the centre.
                m_BtnAdForPromotion.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        });
    }

    private void BindBtnEvent(Button button)
    {
        button.onClick.AddListener(delegate
        {
            OnClick(button);
        });
    }

    private void OnClick(Button button)
    {
        HESingleton<SoundManager>.Instance.ClickButton();
        // Cases match GameObject names, not field names, so renaming a button in the scene sends
        // its clicks to the default branch.
        switch (button.name)
        {
            case "BtnChallengeMode":
                HESingleton<GameManager>.Instance.StartGame(EGameMode.MODE_CHALLENGE);
                break;
            case "BtnZenMode":
                HESingleton<GameManager>.Instance.StartGame(EGameMode.MODE_ZEN);
                break;
            case "BtnScenes":
                HESingleton<UIManager>.Instance.ShowUI(EUIType.SCENE_UI);
                break;
            case "BtnGoods":
                HESingleton<UIManager>.Instance.ShowUI(EUIType.GOODS_UI);
                break;
            case "BtnAchievement":
                HEGameKit.ShowAchievements();
                break;
            case "BtnAdPromotion":
                HEGspKit.DC101("Promotion", "Show");
                m_PromotionGO.SetActive(true);
                break;
            case "BtnAdForPromotion":
                ClickPromotion();
                break;
            case "BtnCloseAdPromotion":
                m_PromotionGO.SetActive(false);
                break;
            default:
                Debug.LogError("unknown button......");
                break;
        }
    }

    private void ClickPromotion()
    {
        HEGspKit.DC101("Promotion", "Click");
        // A click grants 500 gold, hides the panel and its button, and saves the bundle id key
        // right away with PlayerPrefs.Save before the link is opened.
        LocalDataManager.Instance.AddGoldCount(500f);
        m_PromotionGO.SetActive(false);
        m_BtnPromotion.gameObject.SetActive(false);
        PlayerPrefs.SetInt(m_PromotionBundleId, 1);
        PlayerPrefs.Save();
        Application.OpenURL(m_PromotionLinkUrl);
    }

    private bool IsClickedPromotion(string promotionBundleId)
    {
        return PlayerPrefs.HasKey(promotionBundleId);
    }

    public override void ShowUI(params object[] param)
    {
        List<int> currentCanUnlockThemeId = HESingleton<SceneManager>.Instance.GetCurrentCanUnlockThemeId();
        if (currentCanUnlockThemeId.Count > 0)
        {
            m_SceneBtnRedPoint.SetActive(true);
            m_BtnScene.gameObject.GetComponent<Image>().sprite = m_SceneBtnSprite[1];
        }
        else
        {
            m_SceneBtnRedPoint.SetActive(false);
            m_BtnScene.gameObject.GetComponent<Image>().sprite = m_SceneBtnSprite[0];
        }
        List<EPropType> currentCanUpdateProp = HESingleton<PropGenerator>.Instance.GetCurrentCanUpdateProp();
        if (currentCanUpdateProp.Count > 0)
        {
            m_GoodsBtnRedPoint.SetActive(true);
            m_BtnGoods.gameObject.GetComponent<Image>().sprite = m_GoodsBtnSprite[1];
        }
        else
        {
            m_GoodsBtnRedPoint.SetActive(false);
            m_BtnGoods.gameObject.GetComponent<Image>().sprite = m_GoodsBtnSprite[0];
        }
        // A zero-delay Invoke starts the blink on a later frame instead of running it inside
        // ShowUI.
        Invoke("RandShowDie", 0f);
        gameObject.SetActive(true);
    }

    private void RandShowDie()
    {
        // Flips visibility and queues itself again after 0.5 to 0.6 s, so m_Die flickers until
        // HideUI cancels the invokes.
        m_Die.SetActive(!m_Die.activeInHierarchy);
        Invoke("RandShowDie", Random.Range(0.5f, 0.6f));
    }

    public override void HideUI(params object[] param)
    {
        // CancelInvoke with no name stops every pending call on this component, which ends the
        // RandShowDie chain.
        CancelInvoke();
        gameObject.SetActive(false);
    }
}
