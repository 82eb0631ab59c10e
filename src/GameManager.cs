/*
 * Drives the round lifecycle: it picks the UI language at startup, sets up a new round by
 * resetting GameContext and asking the scene, mosquito, prop and UI singletons to rebuild, and
 * switches fever mode on and off. Fever entry waits until the hands are idle, then tears down
 * props, mosquitoes and energy drain; exit restores them. A hit counter started by StartCount lets
 * callers ask whether a swing hit nothing, and scores pass through GameDataManager so record
 * tracking happens there.
 */
using UnityEngine;

public class GameManager : HESingleton<GameManager>
{
    [SerializeField] 
    private GameObject m_Fever;

    [SerializeField]
    [Tooltip("手掌没有击中任何东西损失的体力值")]
    private float m_HitMissReduceEnergy = 20.0f;
    public float HitMissReduceEnergy { get { return this.m_HitMissReduceEnergy; } }

    [SerializeField]
    [Tooltip("手掌击中任何东西获得的体力值")]
    private float m_HitAnythingAddEnergy = 5.0f;
    public float HitAnythingAddEnergy { get { return this.m_HitAnythingAddEnergy; } }

    private int m_HitCount;

    private bool m_InCounting = false;

    void Awake()
    {
        // Both Chinese and ChineseSimplified map to zh-CN; every unlisted language falls back to
        // en-US.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.ChineseTraditional:
                HESingleton<Localizatron>.Instance.SetLanguage("zh-TW");
                break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                HESingleton<Localizatron>.Instance.SetLanguage("zh-CN");
                break;
            case SystemLanguage.Japanese:
                HESingleton<Localizatron>.Instance.SetLanguage("ja-JP");
                break;
            default:   // EN
                HESingleton<Localizatron>.Instance.SetLanguage("en-US");
                break;
        }
    }

    // Use this for initialization
    void Start()
    {
        HESingleton<UIManager>.Instance.ShowUI(EUIType.MAIN_UI);
    }

    public void Home(){
        HESingleton<UIManager>.Instance.ShowUI(EUIType.MAIN_UI);
        SceneManager.Instance.ClearScene();
    }

    public void StartGame(EGameMode mode = EGameMode.MODE_CHALLENGE)
    {
        // GameContext.Reset leaves gameMode alone, so the mode is assigned right after it.
        GameContext.Reset();
        GameContext.gameMode = mode;
        GameContext.inGame = true;

        SceneManager.Instance.ClearScene();

        // Goes through GameDataManager's Score setter, which also clears IsNewRecord for the new
        // round.
        GameDataManager.Instance.Score = 0f;

        HESingleton<UIManager>.Instance.ShowUI(EUIType.IN_GAME_UI);

        SceneManager.Instance.CreateScene();
        MosquitoGenerator.Instance.Generate();

        HESingleton<UIManager>.Instance.InGameUI.StartAutoReduceEnergy();

        PropGenerator.Instance.StartGenerateProp(true);

        // The count is read before AddPlayGameTimes, so the first-game tutorial shows only on the
        // very first round.
        if (LocalDataManager.Instance.GetPlayGameTimes() == 0){
            HESingleton<UIManager>.Instance.ShowUIWithNoHideCurrent(EUIType.TUTORIAL_UI, EToturialType.FIRST_ENTER_GAME);
        }
        LocalDataManager.Instance.AddPlayGameTimes();
    }

    public void EndGame(){
        HESingleton<UIManager>.Instance.ShowUI(EUIType.GAMEOVER_UI, true);
    }

    public void EnterFever(){
        // Polls EnterFeverMode every 0.01 s starting now; the poll cancels itself once the hands
        // reach IDLE, so fever never begins mid-swing.
        InvokeRepeating("EnterFeverMode", 0, 0.01f);
    }

    private void EnterFeverMode(){
        if (GameContext.handsStatus != EHandsStatus.IDLE){
            return;
        }

        CancelInvoke("EnterFeverMode");

        SoundManager.Instance.EnterFever();
        SoundManager.Instance.PlayFeverBackgroundMusic();

        SceneManager.Instance.StopPlayBackgroundMusic();
        
        GameContext.inFever = true;

        HESingleton<UIManager>.Instance.ShowUIWithNoHideCurrent(EUIType.FEVER_UI);

        PropGenerator.Instance.ClearProp();
        PropGenerator.Instance.StopGenerateProp();
        HESingleton<UIManager>.Instance.iceFrameUI.GameStop();

        // Prop timers are wiped so no effect carries into fever.
        GameContext.ClearPropEffect();

        MosquitoGenerator.Instance.ClearMosquito();
        SceneManager.Instance.HideHands();

        HESingleton<UIManager>.Instance.InGameUI.StopAutoReduceEnergy();

        this.m_Fever.SetActive(true);

        if (LocalDataManager.Instance.GetEnterFeverTimes() == 0){
            HESingleton<UIManager>.Instance.ShowUIWithNoHideCurrent(EUIType.TUTORIAL_UI, EToturialType.FIRST_ENTER_FEVER);
        }
        LocalDataManager.Instance.AddEnterFeverTimes();
    }

    public void ExitFeverMode()
    {
        m_Fever.SetActive(false);

        SceneManager.Instance.PlayBackgroundMusic();

        GameContext.inFever = false;

        // Forces the hands back to IDLE so a status left over from fever does not hold off the
        // next swing or the next fever entry, which waits for IDLE.
        GameContext.handsStatus = EHandsStatus.IDLE;

        HESingleton<UIManager>.Instance.HideUI(EUIType.FEVER_UI);

        PropGenerator.Instance.StartGenerateProp(false);

        MosquitoGenerator.Instance.Generate();
        SceneManager.Instance.ShowHands();

        HESingleton<UIManager>.Instance.InGameUI.ResetEnergyAndStartAutoRecude();
    }

    public void StartCount(){
        this.m_HitCount = 0;
        this.m_InCounting = true;
    }

    public void EndCount(){
        this.m_InCounting = false;
    }

    public bool CheckFailed(){
        // True when neither HitMosquito nor HitProp ran since the last StartCount; both add 1 to
        // the same counter.
        return this.m_HitCount == 0;
    }

    public void HitMosquito(){
        this.m_HitCount += 1;
    }

    public void HitProp(){
        this.m_HitCount += 1;
    }


    public void AddScore(int num){
        // Example: score 40, AddScore(5) writes 45 through the setter, which saves it as the best
        // score if it beats the stored best.
        GameDataManager.Instance.Score = GameDataManager.Instance.Score + num;
    }

    void OnApplicationQuit()
    {
        GameContext.inGame = false;
        GameContext.inFever = false;
    }
}
