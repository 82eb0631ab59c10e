/*
 * Central screen switcher that holds one reference per UI type, tracks the current screen and a
 * history stack, and defers each switch across frames. ShowUI and PrevUI hide the current screen
 * and record what to open next. Update waits until the closing screen's GameObject is inactive,
 * then calls ShowUI on the next one with the stored parameters. Escape is routed to back
 * navigation, pause, resume, or ending a pending revive. Returning to the app in the middle of a
 * game pauses it.
 */
using UnityEngine;
using System.Collections;

public class UIManager : HESingleton<UIManager>
{
    [SerializeField]
    private InGameUI m_InGameUI;
    [SerializeField]
    private PauseUI m_PauseUI;
    [SerializeField]
    private MainUI m_MainUI;
    [SerializeField]
    private ReviveUI m_ReviveUI;
    [SerializeField]
    private GameOverUI m_GameOverUI;
    [SerializeField]
    private GoodsUI m_GoodsUI;
    [SerializeField]
    private GoodsUpgradeUI m_GoodsUpgradeUI;
    [SerializeField]
    private SceneUI m_SceneUI;
    [SerializeField]
    private RechargeUI m_RechargeUI;
    [SerializeField]
    private FreeGiftUI m_FreeGiftUI;
    [SerializeField]
    private TutorialUI m_TutorialUI;
    [SerializeField]
    private FeverUI m_FeverUI;

    public IceFrameUI iceFrameUI;

    /// <summary>
    /// param of next ui
    /// </summary>
    private object[] m_ShowUIParams;

    public InGameUI InGameUI
    {
        get { return m_InGameUI; }
    }

    public SceneUI SceneUI
    {
        get { return m_SceneUI; }
    }


    /// <summary>
    /// In each of these fields, UNKNOWN_UI means none.
    /// </summary>
    private EUIType m_CurrentUI = EUIType.UNKNOWN_UI;
    private EUIType m_WaitCloseUI = EUIType.UNKNOWN_UI;
    private EUIType m_WaitOpenUI = EUIType.UNKNOWN_UI;
    private EUIType m_PrevUI = EUIType.UNKNOWN_UI;

    /// <summary>
    /// Holds boxed EUIType values of screens that were left through ShowUI.
    /// </summary>
    private Stack m_UIHistory = new Stack();

    void Start()
    {
        HEGameKit.InitGameKitModel("YOUR_GAME_SERVICES_ID");
        HEGspKit.InitGspKitModel();

        HEGspKit.DC5(2);
    }

    void OnApplicationPause(bool paused)
    {
        // Runs when the app resumes (paused is false), so returning in the middle of a game shows
        // the pause screen, unless the revive prompt is waiting.
        if (!paused && GameContext.inGame && !GameContext.waitRevive)
        {
            PauseGame();
        }
    }

    void Update()
    {
        // Outside a game, Escape means back, except while game over is pending or the free gift
        // screen is open.
        if (Input.GetKeyDown(KeyCode.Escape) && !GameContext.waitGameOver && !GameContext.inGame && !GetGameObjectByType(EUIType.FREE_GIFT_UI).activeInHierarchy)
        {
            PrevUI();
        }
        else if (GameContext.inGame && Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameContext.waitRevive)
            {
                m_ReviveUI.GameOver();
            }
            else
            {
                // A timeScale of 0 is taken as already paused, so Escape toggles between pause and
                // resume.
                if (Time.timeScale == 0)
                {
                    RestartGame();
                }
                else
                {
                    PauseGame();
                }
            }
            return;
        }

        // A hidden screen can take frames to deactivate, as TutorialUI's 0.1 s scale-out does, so
        // opening the next screen waits until it is inactive.
        if (m_WaitCloseUI != EUIType.UNKNOWN_UI)
        {
            if (GetGameObjectByType(m_WaitCloseUI).activeInHierarchy)
            {
                return;
            }
            else
            {
                m_WaitCloseUI = EUIType.UNKNOWN_UI;
            }
        }

        if (m_WaitOpenUI != EUIType.UNKNOWN_UI)
        {
            // A target that is still active is not shown again; the open stays pending until the
            // target deactivates.
            if (GetGameObjectByType(m_WaitOpenUI).activeInHierarchy)
            {
                return;
            }
            else
            {
                GetUIScriptByType(m_WaitOpenUI).ShowUI(m_ShowUIParams);
                m_WaitOpenUI = EUIType.UNKNOWN_UI;
            }
        }
    }

    private void PauseGame()
    {
        Time.timeScale = 0;
        AudioListener.pause = true;
        // Shown on top without changing m_CurrentUI or the history.
        HESingleton<UIManager>.Instance.ShowUIWithNoHideCurrent(EUIType.PAUSE_UI);

    }

    private void RestartGame()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        HESingleton<UIManager>.Instance.HideUI(EUIType.PAUSE_UI);

    }

    public void ShowUI(EUIType type, params object[] param)
    {

        // Asking for the screen that is already current does nothing and discards the new
        // parameters.
        if (m_CurrentUI == type)
        {
            return;
        }

        m_PrevUI = m_CurrentUI;

        if (m_CurrentUI != EUIType.UNKNOWN_UI)
        {
            GetUIScriptByType(m_CurrentUI).HideUI();
            m_WaitCloseUI = m_CurrentUI;
        }

        if (m_CurrentUI != EUIType.UNKNOWN_UI)
        {
            m_UIHistory.Push(m_CurrentUI);
        }

        // Going to the main screen empties the history, so Back from the main screen finds an
        // empty stack and quits.
        if (type == EUIType.MAIN_UI)
        {
            m_UIHistory.Clear();
        }

        m_CurrentUI = type;
        m_WaitOpenUI = type;
        m_ShowUIParams = param;
    }

    /// <summary>
    /// Pops past screens whose CanShowOutGame is false, such as the revive and tutorial screens.
    /// When the stack runs empty, the application quits. The popped screen is opened later by
    /// Update, as with ShowUI.
    /// </summary>
    public void PrevUI(params object[] param)
    {
        m_PrevUI = m_CurrentUI;

        if (m_CurrentUI != EUIType.UNKNOWN_UI)
        {
            GetUIScriptByType(m_CurrentUI).HideUI();
            m_WaitCloseUI = m_CurrentUI;
        }

        while (true)
        {
            if (m_UIHistory.Count == 0)
            {
                Application.Quit();
                return;
            }

            m_WaitOpenUI = (EUIType)m_UIHistory.Pop();
            if (GetUIScriptByType(m_WaitOpenUI).CanShowOutGame)
            {
                break;
            }
        }
        m_CurrentUI = m_WaitOpenUI;
        m_ShowUIParams = param;
    }

    public void ShowUIWithNoHideCurrent(EUIType type, params object[] param)
    {
        // Skips the current-screen, history and deferred-open bookkeeping and shows the screen at
        // once as an overlay.
        GetUIScriptByType(type).ShowUI(param);
    }

    public void HideUI(EUIType type, params object[] param)
    {
        GetUIScriptByType(type).HideUI(param);
    }

    private BaseUI GetUIScriptByType(EUIType type)
    {
        switch (type)
        {
            case EUIType.GAMEOVER_UI:
                return m_GameOverUI;
            case EUIType.GOODS_UI:
                return m_GoodsUI;
            case EUIType.GOODS_UPGRADE_UI:
                return m_GoodsUpgradeUI;
            case EUIType.IN_GAME_UI:
                return m_InGameUI;
            case EUIType.MAIN_UI:
                return m_MainUI;
            case EUIType.PAUSE_UI:
                return m_PauseUI;
            case EUIType.SCENE_UI:
                return m_SceneUI;
            case EUIType.RECHARGE_UI:
                return m_RechargeUI;
            case EUIType.FREE_GIFT_UI:
                return m_FreeGiftUI;
            case EUIType.FEVER_UI:
                return m_FeverUI;
            case EUIType.TUTORIAL_UI:
                return m_TutorialUI;
            case EUIType.REVIVE_UI:
                return m_ReviveUI;
        }
        // Types not mapped here, including UNKNOWN_UI, give null.
        return null;
    }

    private GameObject GetGameObjectByType(EUIType type)
    {
        var ui = GetUIScriptByType(type);
        return ui == null ? null : ui.gameObject;
    }
}
