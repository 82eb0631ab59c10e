/*
 * Fades a full-screen tint in and out for a timed effect by stepping the Image alpha by 0.05 every
 * 0.1 s through InvokeRepeating. SetEffectEndTime starts or extends the effect, and GameStop
 * cancels both fades and clears the tint at once.
 */
using HE;
using UnityEngine;
using UnityEngine.UI;

public class IceFrameUI : BaseUI
{
    private Image m_Image;

    private void Awake()
    {
        m_Image = GetComponent<Image>();
        m_Image.color = new Color(1f, 1f, 1f, 0f);
        CanShowOutGame = false;
    }

    public void GameStop()
    {
        CancelInvoke("FadeOut");
        CancelInvoke("FadeIn");
        m_Image.color = new Color(1f, 1f, 1f, 0f);
    }

    private void FadeOut()
    {
        float a = m_Image.color.a;
        if (a <= 0f)
        {
            CancelInvoke("FadeOut");
        }
        else
        {
            m_Image.color = new Color(1f, 1f, 1f, a - 0.05f);
        }
    }

    private void FadeIn()
    {
        float a = m_Image.color.a;
        if (a >= 1f)
        {
            CancelInvoke("FadeIn");
        }
        else
        {
            m_Image.color = new Color(1f, 1f, 1f, a + 0.05f);
        }
    }

    public void SetEffectEndTime(float time)
    {
        CancelInvoke("FadeOut");
        float a = m_Image.color.a;
        if (a < 1f && !IsInvoking("FadeIn"))
        {
            InvokeRepeating("FadeIn", 0f, 0.1f);
        }
        // A full fade takes about 20 steps of 0.1 s, so starting 2 s early lets the tint reach
        // zero near the end; e.g. time 5 begins fading out at 3 s. A repeat call cancels the
        // pending fade-out first, which extends the effect.
        InvokeRepeating("FadeOut", time - 2f, 0.1f);
    }

    public override void ShowUI(params object[] param)
    {
        gameObject.SetActive(true);
    }

    public override void HideUI(params object[] param)
    {
        gameObject.SetActive(false);
    }
}
