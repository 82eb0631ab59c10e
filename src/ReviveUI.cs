/*
 * Revive prompt. ShowUI halts play, clears mosquitoes, props and tips, and starts a countdown that
 * steps through number sprites once per real-time second. Pressing cancel, or running past the
 * last sprite, ends the game. A rewarded video watched to the end revives the game through
 * HandleShowResult; a failed or skipped video ends it. Timing uses Time.realtimeSinceStartup
 * because timeScale is 0 while the prompt is up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ReviveUI : BaseUI
{
    [SerializeField]
    private Button m_BtnCancel;
    [SerializeField]
    private Button m_BtnVideo;
    [SerializeField]
    private Image m_Timer;
    [SerializeField]
    private Sprite[] m_TimerNumber;

    private float m_RealtimeSinceStartup;
    private bool m_StartTimer;
    private int m_NumberIndex;

    void Awake()
    {
        // Keeps UIManager.PrevUI from returning to this screen through the history stack.
        CanShowOutGame = false;
    }

    void Update()
    {
        if (m_StartTimer == false)
        {
            return;
        }

        // Each full real-time second advances one sprite. With 5 sprites, the index goes from 1 to
        // 4 over four seconds, and GameOver fires at the fifth second.
        var diff = Time.realtimeSinceStartup - m_RealtimeSinceStartup;
        if (diff >= 1)
        {
            ++m_NumberIndex;
            if (m_NumberIndex == m_TimerNumber.Length)
            {
                GameOver();
                return;
            }

            m_Timer.sprite = m_TimerNumber[m_NumberIndex];
            m_RealtimeSinceStartup = Time.realtimeSinceStartup;
        }

    }

    void Start()
    {
        BindBtnEvent(m_BtnCancel);
        BindBtnEvent(m_BtnVideo);
    }

    private void BindBtnEvent(Button btn)
    {
        btn.onClick.AddListener(delegate()
        {
            OnClick(btn);
        });
    }

    private void OnClick(Button btn)
    {
        string btnName = btn.name;
        HESingleton<SoundManager>.Instance.ClickButton();

        // Stopping the countdown on any click keeps it from calling GameOver while a video plays.
        m_StartTimer = false;

        switch (btnName)
        {
            case "BtnCancel":
                GameOver();
                break;
            case "BtnVideo":
                // Disabled first so that a second tap cannot start another video before the result
                // callback arrives.
                DisableBtnVideo();
                AdManager.Instance.ShowAdVideo(new ShowOptions
                {
                    resultCallback = HandleShowResult
                });
                HEGspKit.DC101("ads", "hit_pop_video_ads", string.Empty);
                break;
        }

    }

    private void EnabledBtnVideo()
    {
        m_BtnVideo.interactable = true;
        MosquitoUtils.BtnAvailable(m_BtnVideo.gameObject, Color.white);
        m_BtnVideo.gameObject.GetComponent<Image>().color = Color.white;

    }

    private void DisableBtnVideo()
    {
        m_BtnVideo.interactable = false;
        MosquitoUtils.BtnDisable(m_BtnVideo.gameObject, Color.gray);
        var c = m_BtnVideo.gameObject.GetComponent<Image>().color;
        m_BtnVideo.gameObject.GetComponent<Image>().color = new Color(0.35f, 0.5f, 0.75f, c.a);
    }

    public override void HideUI(params object[] param)
    {
        m_StartTimer = false;
        gameObject.SetActive(false);
    }

    public override void ShowUI(params object[] param)
    {
        HESingleton<UIManager>.Instance.InGameUI.StopAutoReduceEnergy();
        GameContext.waitRevive = true;
        GameContext.AddReviveTimes();
        GameContext.ClearPropEffect();
        HESingleton<MosquitoGenerator>.Instance.ClearMosquito();
        HESingleton<PropGenerator>.Instance.ClearProp();
        HESingleton<PropGenerator>.Instance.ClearAllTips();

        // The index and reference time are reset on every show, so each revive prompt starts its
        // countdown from the first sprite.
        m_NumberIndex = 0;
        m_StartTimer = true;
        m_RealtimeSinceStartup = Time.realtimeSinceStartup;
        m_Timer.sprite = m_TimerNumber[m_NumberIndex];

        EnabledBtnVideo();
        gameObject.SetActive(true);
        // Freezes gameplay; GameOver and ReviveGame both set timeScale back to 1 before hiding.
        Time.timeScale = 0;

        HEGspKit.DC101("ads", "pop_video_ads", string.Empty);

    }

    public void GameOver()
    {
        // Restores time before handing off to SceneManager; HideUI then also stops the countdown.
        Time.timeScale = 1;
        HESingleton<SceneManager>.Instance.GameOver();
        HideUI();
    }

    private void ReviveGame()
    {
        Time.timeScale = 1;
        // Clearing waitRevive makes UIManager's Escape and resume handling treat the game as
        // running again.
        GameContext.waitRevive = false;
        HESingleton<MosquitoGenerator>.Instance.Generate();
        HESingleton<PropGenerator>.Instance.StartGenerateProp(false);
        HESingleton<UIManager>.Instance.InGameUI.ResetEnergyAndStartAutoRecude();
        HideUI();
    }

    /// <summary>
    /// A result not listed here leaves the prompt open, with its timer already stopped by OnClick.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                ReviveGame();
                break;
            case ShowResult.Failed:
            case ShowResult.Skipped:
                GameOver();
                break;
        }
    }
}
