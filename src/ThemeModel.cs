/*
 * Sets up one theme card in one of three looks: unlocked, locked, or ready to unlock. Init stores
 * the scene id and picks the look. An unlocked theme shows its localized name and description. A
 * locked theme that is in SceneManager's can-unlock list gets the tap-to-unlock look, and any
 * other locked theme shows its kill progress. Tapping a ready card unlocks the scene, plays
 * "SceneList" and tells SceneUI, and UnlockAnimationComplete then switches the card to the
 * unlocked look.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeModel : MonoBehaviour
{
    private int _mSceneId;
    private bool _mLocked;
    private Transform _mTransform;

    public void Init(int sceneId, bool locked)
    {
        if (_mTransform == null)
        {
            // Cached on the first Init and reused by every later call and by the tap handler.
            _mTransform = gameObject.GetComponent<Transform>();
        }
        _mSceneId = sceneId;
        _mLocked = locked;

        if (_mLocked)
        {
            var currentCanUnlockTheme = HESingleton<SceneManager>.Instance.GetCurrentCanUnlockThemeId();
            if (currentCanUnlockTheme.Contains(_mSceneId))
            {
                ThemeCanUnlock();
            }
            else
            {
                ThemeLocked();
            }
        }
        else
        {
            ThemeUnlocked();
        }

    }

    public void ThemeUnlocked()
    {
        var window = _mTransform.Find("Window");

        window.Find("TextCondition").gameObject.SetActive(false);
        window.Find("TextConditionDesc").gameObject.SetActive(false);
        window.Find("TextTapToUnlock").gameObject.SetActive(false);
        window.Find("Mask").gameObject.SetActive(false);
        window.Find("Lock").gameObject.SetActive(false);

        window.Find("TextName").gameObject.SetActive(true);
        window.Find("TextName").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kThemeName_" + _mSceneId);
        window.Find("TextDesc").gameObject.SetActive(true);
        window.Find("TextDesc").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kThemeDesc_" + _mSceneId);

        // The window button is turned off, so an unlocked card takes no taps.
        window.GetComponent<Button>().enabled = false;
    }

    public void ThemeLocked()
    {
        // Requirement and progress; for example, 150 total kills against a threshold of 300 shows
        // "150/300".
        var unlockKillNum = HESingleton<SceneManager>.Instance.GetSceneConfig(_mSceneId).UnlockKillNum;
        var killNum = LocalDataManager.Instance.GetTotalKillNum();

        var window = _mTransform.Find("Window");

        window.Find("TextConditionDesc").gameObject.SetActive(true);
        window.Find("TextConditionDesc").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kKillMosquito", "num", unlockKillNum + "");
        window.Find("TextCondition").gameObject.SetActive(true);
        window.Find("TextCondition").GetComponent<Text>().text = killNum + "/" + unlockKillNum;

        window.Find("Mask").gameObject.SetActive(true);
        window.Find("Lock").gameObject.SetActive(true);

        window.Find("TextName").gameObject.SetActive(false);
        window.Find("TextDesc").gameObject.SetActive(false);
        window.Find("TextTapToUnlock").gameObject.SetActive(false);

        // The animator stays off while the card is locked, so the unlock animation cannot play
        // until a tap turns it on.
        _mTransform.GetComponent<Animator>().enabled = false;

        var btn = window.GetComponent<Button>();
        btn.enabled = false;
    }

    public void ThemeCanUnlock()
    {
        var window = _mTransform.Find("Window");

        window.Find("TextConditionDesc").gameObject.SetActive(false);
        window.Find("TextCondition").gameObject.SetActive(false);

        window.Find("Mask").gameObject.SetActive(true);
        window.Find("Lock").gameObject.SetActive(true);

        window.Find("TextName").gameObject.SetActive(true);
        window.Find("TextName").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kThemeName_" + _mSceneId);
        window.Find("TextDesc").gameObject.SetActive(false);

        window.Find("TextTapToUnlock").gameObject.SetActive(true);

        // Cancelled first, so a card that is set up again does not get a second repeating flash.
        CancelInvoke("TapToUnlockFlash");
        // Starts at once and toggles every half second, so one bright-dim cycle lasts one second.
        InvokeRepeating("TapToUnlockFlash", 0f, 0.5f);

        _mTransform.GetComponent<Animator>().enabled = false;

        var btn = window.GetComponent<Button>();
        btn.enabled = true;
        // The previous listener goes first, so a card initialised again still unlocks once per tap.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            HESingleton<SoundManager>.Instance.ThemeUnlock();
            LocalDataManager.Instance.UnlockScenery(_mSceneId);

            // Re-enabled here because ThemeCanUnlock turned the animator off.
            _mTransform.GetComponent<Animator>().enabled = true;
            _mTransform.GetComponent<Animator>().Play("SceneList");
            HESingleton<UIManager>.Instance.SceneUI.NewThemeUnlocked(_mSceneId);
            HESingleton<UIManager>.Instance.SceneUI.SetSelectedSceneId(_mSceneId);

            // The flash stops on the tap, leaving the text at whichever alpha it last had.
            CancelInvoke("TapToUnlockFlash");
        });
    }

    private void TapToUnlockFlash()
    {
        var go = _mTransform.Find("Window").Find("TextTapToUnlock").gameObject;
        var c = go.GetComponent<Text>().color;
        // Toggles alpha between 1 and 0.5: anything below 1 goes to full, and full goes to half.
        if (c.a < 1f)
        {
            go.GetComponent<Text>().color = new Color(c.r, c.g, c.b, 1f);
        }
        else
        {
            go.GetComponent<Text>().color = new Color(c.r, c.g, c.b, 0.5f);
        }
    }

    public void UnlockAnimationComplete()
    {
        // Switches the card to the unlocked look, which hides the tap-to-unlock text, the mask and
        // the lock.
        ThemeUnlocked();
    }
}
