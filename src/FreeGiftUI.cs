/*
 * Shows a gift box holding a random amount of gold and pays that amount out. ShowUI draws the
 * amount once and displays it. AddGold later grants that same stored amount and starts the
 * particles, BoxOpenComplete hides them and plays "FreeGiftEnd", and AnimationComplete asks
 * UIManager to hide FREE_GIFT_UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeGiftUI : BaseUI
{
    [SerializeField] private ParticleSystem m_ParticleSystem;
    private float _mGetGold;

    private Animator _mAnimator;
    private GameObject _gameObject;

    void Awake()
    {
        CanShowOutGame = false;
    }

    public override void ShowUI(params object[] param)
    {
        if (_gameObject == null)
        {
            _gameObject = this.gameObject;
            _mAnimator = _gameObject.GetComponent<Animator>();
        }
        // The particles stay hidden until AddGold, so a reopened box does not start in the middle
        // of the effect.
        m_ParticleSystem.gameObject.SetActive(false);
        _mGetGold = AppConfig.RandomGiftGold();
        _gameObject.transform.Find("TextGold").GetComponent<Text>().text = _mGetGold.ToString();
        _gameObject.SetActive(true);
    }

    public override void HideUI(params object[] param)
    {
        _gameObject.SetActive(false);
    }

    public void BoxOpenComplete()
    {
        m_ParticleSystem.gameObject.SetActive(false);
        _mAnimator.Play("FreeGiftEnd");
    }

    public void AnimationComplete()
    {
        HESingleton<UIManager>.Instance.HideUI(EUIType.FREE_GIFT_UI);
    }

    public void AddGold()
    {
        HESingleton<SoundManager>.Instance.FreeGiftGoldSpray();
        m_ParticleSystem.gameObject.SetActive(true);
        LocalDataManager.Instance.AddGoldCount(_mGetGold);
    }
}
