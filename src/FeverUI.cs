/*
 * Runs the on-screen side of fever mode as a timed chain. Once EnterFeverAnimationComplete is
 * called, fever mosquitoes are generated and FeverEnd is scheduled 7 seconds later. FeverEnd stops
 * the fever music and fades the spray, half a second later the fever mosquitoes are cleared and
 * the "FeverEnd" state plays, and FeverEndAnimationComplete asks GameManager to leave fever mode.
 */
using UnityEngine;

public class FeverUI : BaseUI
{
    private Animator _mAnimator;
    private GameObject _mGameObject;

    void Awake()
    {
        CanShowOutGame = false;
    }

    public override void ShowUI(params object[] param)
    {
        if (_mGameObject == null)
        {
            _mGameObject = this.gameObject;
            _mAnimator = _mGameObject.GetComponent<Animator>();
        }
        this.gameObject.SetActive(true);
    }

    public override void HideUI(params object[] param)
    {
        this.gameObject.SetActive(false);
    }

    public void EnterFeverAnimationComplete()
    {
        HESingleton<MosquitoGenerator>.Instance.GenerateForFever();
        // Invoke finds the method by its name, so renaming FeverEnd breaks the timer without any
        // compile error.
        Invoke("FeverEnd", 7f);
    }

    void FeverEnd()
    {
        HESingleton<SoundManager>.Instance.StopPlayFeverBackgroundMusic();
        FadeOutSpray();
        Invoke("ClearAllFeverMosquito", 0.5f);
    }

    private void ClearAllFeverMosquito()
    {
        HESingleton<MosquitoGenerator>.Instance.ClearAllFeverMosquito();
        _mAnimator.Play("FeverEnd");
    }

    void FadeOutSpray()
    {
        GameObject.FindGameObjectWithTag("Spray").GetComponent<SprayController>().FeverEnd();
    }

    public void FeverEndAnimationComplete()
    {
        HESingleton<GameManager>.Instance.ExitFeverMode();
    }
}
