/*
 * Shows the player's current gold in a bar and keeps the gold text and icon to the left of the
 * text's measured width. When m_CanClick is set, the bar also works as a button that opens the
 * recharge screen. Awake wires up the button once. Update reads LocalDataManager every frame and
 * redoes the layout only when the value has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RechargeBar : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_GoldText;
    [SerializeField]
    private RectTransform m_GoldIcon;
    [SerializeField]
    private RectTransform m_Plus;
    [SerializeField]
    private bool m_CanClick = true;

    private Button m_BtnRecharge;
    /// <summary>
    /// Starts at -1 so the first Update always sees a change and lays out the text, even when gold
    /// is 0.
    /// </summary>
    private float m_CurGold = -1.0f;

    void Awake()
    {
        // Expects a Button on the same GameObject; m_CanClick is read once here to decide whether
        // the button responds and whether the plus sign shows.
        m_BtnRecharge = gameObject.GetComponent<Button>();

        if (!m_CanClick)
        {
            m_BtnRecharge.enabled = false;
            m_Plus.gameObject.SetActive(false);
        }
        else
        {
            m_BtnRecharge.enabled = true;
            m_Plus.gameObject.SetActive(true);
            m_BtnRecharge.onClick.AddListener(delegate()
            {
                HESingleton<SoundManager>.Instance.ClickButton();
                HESingleton<UIManager>.Instance.ShowUI(EUIType.RECHARGE_UI);
            });
        }
    }

    void Update()
    {
        float oldGold = m_CurGold;
        m_CurGold = LocalDataManager.Instance.CurGold;

        if (oldGold != m_CurGold)
        {
            var text = m_GoldText.GetComponent<Text>();
            text.text = m_CurGold.ToString();

            float width = HEUtils.GetTextWidth(text.font, text.fontSize, text.fontStyle, text.text);
            var pos = m_GoldText.anchoredPosition;

            // Example: for a text width of 100, a clickable bar puts the text at x -110 and the
            // icon at -180, while a non-clickable one uses -70 and -140, because its plus sign is
            // hidden.
            if (m_CanClick)
            {
                m_GoldText.anchoredPosition = new Vector2(-width / 2 - 60, pos.y);
                m_GoldIcon.anchoredPosition = new Vector2(-width - 80, 0);
            }
            else
            {
                m_GoldText.anchoredPosition = new Vector2(-width / 2 - 20, pos.y);
                m_GoldIcon.anchoredPosition = new Vector2(-width - 40, 0);
            }
        }
    }
}
