/*
 * Tutorial overlay. ShowUI picks one of three panels by the EToturialType passed as the first
 * parameter, pauses audio, and scales the panel in over half a second before freezing time.
 * Releasing Fire1 closes it through UIManager, but only when no animation is running. HideUI
 * restores time, scales the panel out and deactivates the overlay 0.1 s later. m_InAnimation
 * blocks input during both animations.
 */
using UnityEngine;

public class TutorialUI : BaseUI
{
    [SerializeField]
    private Transform m_FirstEnterGame;
    [SerializeField]
    private Transform m_FirstAppearProp;
    [SerializeField]
    private Transform m_FirstEnterFever;

    private GameObject m_CurrentShowToturial;

    private EToturialType m_ToturialType;
    private bool m_InAnimation = false;
    
    void Awake()
    {
        // Keeps UIManager.PrevUI from returning to this screen through the history stack.
        CanShowOutGame = false;
    }

    void Update()
    {
        if (m_InAnimation)
        {
            return;
        }

        if (Input.GetButtonUp("Fire1"))
        {
            HESingleton<UIManager>.Instance.HideUI(EUIType.TUTORIAL_UI);
        }
    }

    public override void HideUI(params object[] param)
    {
        m_InAnimation = true;
        // Invoke runs on scaled time, so time has to be restored first; otherwise HideTotutial
        // would never run.
        Restart();
        iTween.ScaleTo(m_CurrentShowToturial, iTween.Hash("scale", Vector3.zero, "time", 0.1f));
        Invoke("HideTotutial", 0.1f);
    }

    void HideTotutial()
    {
        m_InAnimation = false;
        AudioListener.pause = false;
        gameObject.SetActive(false);
    }

    public override void ShowUI(params object[] param)
    {
        // param[0] must be an EToturialType; a value not listed below leaves go null.
        m_ToturialType = (EToturialType)param[0];
        GameObject go = null;
        switch (m_ToturialType)
        {
            case EToturialType.FIRST_ENTER_GAME:
                m_FirstEnterGame.gameObject.SetActive(true);
                m_FirstAppearProp.gameObject.SetActive(false);
                m_FirstEnterFever.gameObject.SetActive(false);
                go = m_FirstEnterGame.gameObject;
                break;
            case EToturialType.FIRST_APPEAR_PROP:
                m_FirstEnterGame.gameObject.SetActive(false);
                m_FirstAppearProp.gameObject.SetActive(true);
                m_FirstEnterFever.gameObject.SetActive(false);
                go = m_FirstAppearProp.gameObject;
                break;
            case EToturialType.FIRST_ENTER_FEVER:
                m_FirstEnterGame.gameObject.SetActive(false);
                m_FirstAppearProp.gameObject.SetActive(false);
                m_FirstEnterFever.gameObject.SetActive(true);
                go = m_FirstEnterFever.gameObject;
                break;
        }

        AudioListener.pause = true;
        gameObject.SetActive(true);
        ShowToturial(go);
    }

    private void ShowToturial(GameObject toturial)
    {
        m_InAnimation = true;
        m_CurrentShowToturial = toturial;
        iTween.ScaleFrom(toturial, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
        // Time is frozen only after the half-second scale-in, because Invoke would not fire at
        // timeScale 0.
        Invoke("Pause", 0.5f);
    }

    private void Pause()
    {
        m_InAnimation = false;
        Time.timeScale = 0;
    }
    
    private void Restart()
    {
        Time.timeScale = 1;
    }
}
