/*
 * Shows the four prop upgrade buttons, each with the prop's current level and a marker on props
 * that can be upgraded now. Tapping one opens GOODS_UPGRADE_UI with that button's EPropType as the
 * argument, and the back button returns through PrevUI. Listeners are bound once in Start, while
 * ShowUI refreshes levels and markers on every show.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodsUI : BaseUI
{
    [SerializeField] private Button m_BtnBack;
    [SerializeField] private Button m_BtnHandBig;
    [SerializeField] private Button m_BtnDoubleScore;
    [SerializeField] private Button m_BtnDecelerate;
    [SerializeField] private Button m_BtnBomb;

    void Start()
    {
        m_BtnBack.onClick.AddListener(() =>
        {
            HESingleton<SoundManager>.Instance.ClickButton();
            HESingleton<UIManager>.Instance.PrevUI();
        });
        BindUpgradeBtnClick(m_BtnHandBig, EPropType.HAND_BLOW_UP);
        BindUpgradeBtnClick(m_BtnDoubleScore, EPropType.DOUBLE_SCORE);
        BindUpgradeBtnClick(m_BtnDecelerate, EPropType.DECELERATE);
        BindUpgradeBtnClick(m_BtnBomb, EPropType.BOMB);
    }

    private void BindUpgradeBtnClick(Button button, EPropType propType)
    {
        // Each call captures its own propType, so every button passes the prop it was bound with.
        button.onClick.AddListener(() =>
        {
            HESingleton<SoundManager>.Instance.ClickButton();
            HESingleton<UIManager>.Instance.ShowUI(EUIType.GOODS_UPGRADE_UI, propType);
        });
    }

    public override void ShowUI(params object[] param)
    {
        // The level becomes text by appending an empty string to it.
        m_BtnHandBig.transform.Find("ImageLevel").Find("TextLevel").GetComponent<Text>().text = LocalDataManager.Instance.GetPropLevel(EPropType.HAND_BLOW_UP) + "";

        m_BtnDoubleScore.transform.Find("ImageLevel").Find("TextLevel").GetComponent<Text>().text = LocalDataManager.Instance.GetPropLevel(EPropType.DOUBLE_SCORE) + "";

        m_BtnDecelerate.transform.Find("ImageLevel").Find("TextLevel").GetComponent<Text>().text = LocalDataManager.Instance.GetPropLevel(EPropType.DECELERATE) + "";

        m_BtnBomb.transform.Find("ImageLevel").Find("TextLevel").GetComponent<Text>().text = LocalDataManager.Instance.GetPropLevel(EPropType.BOMB) + "";

        // Fetched once and then checked for each of the four props. ImagePoint is shown only for
        // props in this collection.
        var currentCanUpdateProp = HESingleton<PropGenerator>.Instance.GetCurrentCanUpdateProp();

        m_BtnHandBig.transform.Find("ImagePoint").gameObject.SetActive(currentCanUpdateProp.Contains(EPropType.HAND_BLOW_UP));

        m_BtnDoubleScore.transform.Find("ImagePoint").gameObject.SetActive(currentCanUpdateProp.Contains(EPropType.DOUBLE_SCORE));

        m_BtnDecelerate.transform.Find("ImagePoint").gameObject.SetActive(currentCanUpdateProp.Contains(EPropType.DECELERATE));

        m_BtnBomb.transform.Find("ImagePoint").gameObject.SetActive(currentCanUpdateProp.Contains(EPropType.BOMB));

        this.gameObject.SetActive(true);
    }

    public override void HideUI(params object[] param)
    {
        this.gameObject.SetActive(false);
    }
}
