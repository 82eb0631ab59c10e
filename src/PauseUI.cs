/*
 * Shows the pause screen and resumes play: BtnPlay restores the normal time scale, unpauses audio
 * and hides the screen through UIManager, undoing what InGameUI's pause button set.
 */
using HE;
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : BaseUI
{
    [SerializeField]
    private Button m_BtnPlay;

    [SerializeField]
    private Image m_Pause;

    [SerializeField]
    private Image m_Coffee;

    private void Awake()
    {
        CanShowOutGame = false;
    }

    private void Start()
    {
        m_BtnPlay.onClick.AddListener(delegate
        {
            OnClick(m_BtnPlay.gameObject);
        });
    }

    private void OnClick(GameObject sender)
    {
        switch (sender.name)
        {
            case "BtnPlay":
                Time.timeScale = 1f;
                AudioListener.pause = false;
                HESingleton<UIManager>.Instance.HideUI(EUIType.PAUSE_UI);
                break;
            default:
                Debug.LogError("unknown button");
                break;
        }
    }

    public override void ShowUI(params object[] param)
    {
        gameObject.SetActive(true);
        ShowUIAnimation();
    }

    private void ShowUIAnimation()
    {
        // Each image is snapped to transparent and then faded in over 0.2, 0.4 and 0.6 s to
        // stagger the reveal; ignoreTimeScale true is needed because time scale is zero while
        // paused.
        m_Coffee.CrossFadeAlpha(0f, 0f, true);
        m_Coffee.CrossFadeAlpha(1f, 0.2f, true);
        m_Pause.CrossFadeAlpha(0f, 0f, true);
        m_Pause.CrossFadeAlpha(1f, 0.4f, true);
        m_BtnPlay.GetComponent<Image>().CrossFadeAlpha(0f, 0f, true);
        m_BtnPlay.GetComponent<Image>().CrossFadeAlpha(1f, 0.6f, true);
    }

    public override void HideUI(params object[] param)
    {
        gameObject.SetActive(false);
    }
}
