/*
 * Theme-selection screen that builds one page per configured scene inside a HorizontalScrollSnap
 * and records which scenes are unlocked. The player can start a game on, or share, the selected
 * theme. ShowUI reloads the saved selection and rebuilds the pages. A coroutine then scrolls to
 * the lowest theme that can now be unlocked, or to the saved one. Update reads the visible page
 * every frame to enable Play and Share and to show the page counter, whose total of 6 is written
 * in code, not taken from the config.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class SceneUI : BaseUI
{
    [SerializeField]
    private Button m_BtnPlay;
    [SerializeField]
    private Button m_BtnBack;
    [SerializeField]
    private Button m_BtnShare;
    [SerializeField]
    private Button m_BtnLeft;
    [SerializeField]
    private Button m_BtnRight;
    [SerializeField]
    private GameObject m_SceneItem;
    [SerializeField]
    private Text m_Page;

    private Transform m_SceneListContainer;
    private HorizontalScrollSnap m_HorizontalScroll;
    /// <summary>
    /// Scene ids start at 1; this is the id that Play saves and Share names.
    /// </summary>
    private int m_SelectedSceneId = 1;
    /// <summary>
    /// Maps each scene id to its unlocked state; SceneUnlocked treats a missing id as locked.
    /// </summary>
    private Dictionary<int, bool> m_SceneLockInfo = new Dictionary<int, bool>();

    void Awake()
    {
        m_SceneListContainer = gameObject.transform.Find("SceneList").Find("Content");
        m_HorizontalScroll = gameObject.transform.Find("SceneList").GetComponent<HorizontalScrollSnap>();
    }

    void Start()
    {
        BindButtonEvent(m_BtnPlay);
        BindButtonEvent(m_BtnBack);
        BindButtonEvent(m_BtnShare);
        BindButtonEvent(m_BtnLeft);
        BindButtonEvent(m_BtnRight);
    }

    void Update()
    {
        // CurrentScreen counts from 0 while scene ids start at 1, so screen 0 is scene 1.
        int currentPage = m_HorizontalScroll.CurrentScreen() + 1;
        bool isSceneUnlocked = SceneUnlocked(currentPage);
        if (isSceneUnlocked)
        {
            m_BtnPlay.interactable = true;
            m_BtnShare.interactable = true;
        }
        else
        {
            m_BtnPlay.interactable = false;
            m_BtnShare.interactable = false;
        }
        m_Page.text = currentPage.ToString() + "/" + 6;
    }

    private bool SceneUnlocked(int sceneId)
    {
        return m_SceneLockInfo.ContainsKey(sceneId) && m_SceneLockInfo[sceneId];
    }

    /// <summary>
    /// The arrow buttons follow the given id even when the selection is not changed. A locked id
    /// leaves the previous selection in place, so Play still uses that one.
    /// </summary>
    public void SetSelectedSceneId(int sceneId)
    {
        m_BtnLeft.interactable = sceneId != 1;
        m_BtnRight.interactable = sceneId != 6;

        if (!SceneUnlocked(sceneId) || m_SelectedSceneId == sceneId)
        {
            return;
        }

        m_SelectedSceneId = sceneId;
    }

    public override void ShowUI(params object[] param)
    {
        m_SelectedSceneId = LocalDataManager.Instance.GetSelectedSceneryId();

        // ShowUI can run while the object is still inactive and its Awake has not run yet, so the
        // references are looked up here as well.
        m_SceneListContainer = gameObject.transform.Find("SceneList").Find("Content");
        m_HorizontalScroll = gameObject.transform.Find("SceneList").GetComponent<HorizontalScrollSnap>();

        InitSceneInfo();
        gameObject.SetActive(true);
        // StartCoroutine needs an active object, which is why SetActive comes first.
        StartCoroutine(ShowCurrentScene());
    }

    private IEnumerator ShowCurrentScene()
    {
        int currentShowSceneId = m_SelectedSceneId;
        List<int> canUnlockSceneId = HESingleton<SceneManager>.Instance.GetCurrentCanUnlockThemeId();
        if (canUnlockSceneId.Count > 0)
        {
            // For example, if themes 3 and 5 can now be unlocked, theme 3 is selected and shown
            // instead of the saved selection.
            currentShowSceneId = Mathf.Min(canUnlockSceneId.ToArray());
        }

        SetSelectedSceneId(currentShowSceneId);

        // Waits briefly so the newly created pages are in place before the scroll snap jumps.
        yield return new WaitForSeconds(0.05f);
        m_HorizontalScroll.ShowScreen(currentShowSceneId);

    }


    public override void HideUI(params object[] param)
    {
        gameObject.SetActive(false);
    }

    private void BindButtonEvent(Button button)
    {
        button.onClick.AddListener(delegate()
        {
            OnClick(button);
        });
    }

    private void OnClick(Button button)
    {
        switch (button.name)
        {
            case "BtnPlay":
                LocalDataManager.Instance.SetSelectedSceneryId(m_SelectedSceneId);
                HESingleton<SoundManager>.Instance.ClickButton();
                HESingleton<GameManager>.Instance.StartGame(GameContext.gameMode);
                break;
            case "BtnShare":
                HESingleton<SoundManager>.Instance.ClickButton();
                // The theme name comes from a localization key built from the id, for example
                // kThemeName_2 for scene 2.
                string themeName =  HESingleton<Localizatron>.Instance.Translate("kThemeName_" + m_SelectedSceneId, null, null);
                HEPlatform.ShareWithScreenshot(HESingleton<Localizatron>.Instance.Translate("kThemeShareSNSText","name", themeName), "https://play.google.com/store/apps/details?id=com.example.mosquitomustdie");
                break;
            case "BtnBack":
                HESingleton<SoundManager>.Instance.ClickButton();
                HESingleton<UIManager>.Instance.PrevUI();
                break;
            case "BtnGold":
                HESingleton<SoundManager>.Instance.ClickButton();
                HESingleton<UIManager>.Instance.ShowUI(EUIType.RECHARGE_UI);
                break;
            case "BtnLeft":
            case "BtnRight":
                HESingleton<SoundManager>.Instance.ChooseTheme();
                break;
            default:
                Debug.LogError("unknown button type...");
                break;
        }
    }


    private void InitSceneInfo()
    {
        // Rebuilds on every show so that lock states are current; the lock map is cleared too, so
        // the Add below never meets a duplicate key.
        MosquitoUtils.ClearChild(m_SceneListContainer);
        m_SceneLockInfo.Clear();

        var sceneConfigs = HESingleton<SceneManager>.Instance.SceneListConfig;

        var parentWidth = m_SceneListContainer.transform.parent.GetComponent<RectTransform>().rect.width;
        // The content is as wide as all pages together. For example, a 720-wide viewport with 6
        // scenes gives a width of 4320, and the content is placed at half that, 2160.
        m_SceneListContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(parentWidth * sceneConfigs.Count, 0);
        m_SceneListContainer.GetComponent<RectTransform>().localPosition = new Vector3(parentWidth * sceneConfigs.Count / 2, 0, 0);

        foreach (var sceneConfig in sceneConfigs.Values)
        {
            int sceneId = sceneConfig.SceneId;
            var unlocked = LocalDataManager.Instance.IsSceneryUnlock(sceneId);

            var sceneItem = Instantiate(m_SceneItem);
            sceneItem.name = "Scene_" + sceneId;

            var themeModel = sceneItem.GetComponent<ThemeModel>();
            // ThemeModel receives the locked flag, the inverse of unlocked.
            themeModel.Init(sceneId, !unlocked);

            var rect = sceneItem.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(parentWidth, 0);
            // Pages are placed by scene id, not by dictionary order. With a width of 720, scene 1
            // is centred at 360 and scene 3 at 1800.
            var localPosition = new Vector3((sceneId - 1) * parentWidth + parentWidth / 2, 0, 0);
            rect.localPosition = localPosition;
            // Passing false keeps the size and position set above as local values under the new
            // parent.
            sceneItem.transform.SetParent(m_SceneListContainer, false);

            sceneItem.transform.Find("Window").Find("Theme").gameObject.GetComponent<Image>().sprite = sceneConfig.TapeImg;

            m_SceneLockInfo.Add(sceneId, unlocked);
        }
    }

    /// <summary>
    /// Remove followed by Add sets the entry to true whether or not the id was already present.
    /// </summary>
    public void NewThemeUnlocked(int sceneId)
    {
        m_SceneLockInfo.Remove(sceneId);
        m_SceneLockInfo.Add(sceneId, true);
    }
}
