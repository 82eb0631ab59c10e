/*
 * Drives the game-over panel. ShowUI fills in the score, the best score, the new-record tip, the
 * theme-unlock progress and the rewarded-video button, then slides the panel in. Every button
 * click is ignored until ShowComplete clears _mInAnimation, and ShowComplete may also show an
 * interstitial. All buttons share one OnClick handler that chooses its action from the button
 * GameObject's name. Update polls the free-gift cooldown every frame and keeps both _mFreeGiftTime
 * and the free-gift button's look current, and FreeGiftBtnClick checks that value.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class GameOverUI : BaseUI
{
    #region Private Field

    /// <summary>
    ///     最高分标题文本
    /// </summary>
    [SerializeField] private Text m_BestScoreTitleText;

    /// <summary>
    ///     最高分文本
    /// </summary>
    [SerializeField] private Text m_BestScoreText;

    /// <summary>
    ///     当前分值文本
    /// </summary>
    [SerializeField] private Text m_ScoreText;

    /// <summary>
    ///     Home按钮
    /// </summary>
    [SerializeField] private Button m_BtnHome;

    /// <summary>
    ///     Ranks按钮
    /// </summary>
    [SerializeField] private Button m_BtnRank;

    /// <summary>
    /// Share button
    /// </summary>
    [SerializeField] private Button m_BtnShare;


    /// <summary>
    /// Like button
    /// </summary>
    [SerializeField] private Button m_BtnLike;

    /// <summary>
    ///     Restart按钮
    /// </summary>
    [SerializeField] private Button m_BtnRestart;

    /// <summary>
    /// 享受免费礼物按钮
    /// </summary>
    [SerializeField]
    private Button m_BtnFreeGift;

    /// <summary>
    /// 开启看视频赚金币按钮
    /// </summary>
    [SerializeField]
    private Button m_BtnVideo;

    /// <summary>
    /// 开启奖杯解锁未开启主图显示
    /// </summary>
    [SerializeField]
    private GameObject m_LockObject;

    /// <summary>
    /// 开启奖杯解锁未开启主图显示
    /// </summary>
    [SerializeField]
    private GameObject m_UnlockObject;
    

    /// <summary>
    /// 开启奖杯解锁未开启主图显示
    /// </summary>
    [SerializeField]
    private GameObject m_AllUnlockObject;
    /// <summary>
    /// Shown only when the game mode is MODE_ZEN; see InitScoreInfoBlock.
    /// </summary>
    [SerializeField]
    /// <summary>
    /// Zen模式下图
    /// </summary>
    private GameObject m_Zen;

    /// <summary>
    /// new best score tip
    /// </summary>
    [SerializeField] private GameObject m_NewBestScore;
    /// <summary>
    /// 游戏得分
    /// </summary>
    private float _mScore;
    /// <summary>
    /// Remaining free-gift wait as of the last Update, read from LocalDataManager. Zero or less
    /// means the gift can be claimed.
    /// </summary>
    private long _mFreeGiftTime;

    /// <summary>
    /// Captured in Awake, before any tinting, so that FreeGiftBtnAvailable can restore it.
    /// </summary>
    private Color _mBtnFreeGiftOriginColor;
    private GameObject _mGameObject;
    /// <summary>
    /// The video button's color from the first ShowUI, kept to undo the tint that DisableBtnVideo
    /// applies.
    /// </summary>
    private Color _videoBtnColor;
    private bool _videoBtnColorSaved;
    /// <summary>
    /// True from ShowUI until ShowComplete; while it is set, OnClick ignores every button.
    /// </summary>
    private bool _mInAnimation;
    /// <summary>
    /// Whether this show came straight from a game, taken from the first ShowUI argument. It gates
    /// both the video button and interstitials.
    /// </summary>
    private bool _mFromGame;
    /// <summary>
    /// Resting position saved by ShowUI, so that Homing can return the panel after pushing it
    /// off-screen.
    /// </summary>
    private Vector3 _mPos;

    #endregion
    #region Monobehaviour Callback

    void Awake()
    {
        _mBtnFreeGiftOriginColor = m_BtnFreeGift.GetComponent<Image>().color;
    }

    void Start()
    {
        BindButtonEvent(m_BtnRestart);
        BindButtonEvent(m_BtnHome);
        BindButtonEvent(m_BtnRank);
        BindButtonEvent(m_BtnShare);
        BindButtonEvent(m_BtnLike);
        BindButtonEvent(m_BtnFreeGift);
        BindButtonEvent(m_BtnVideo);
    }

    void Update()
    {
        // Runs every frame, so the countdown text and the button state follow the cooldown as it
        // runs.
        FreeGiftBtnControl();
    }

    #endregion
    #region Button OnClick

    /// <summary>
    ///     绑定按钮点击事件
    /// </summary>
    /// <param name="button"></param>
    private void BindButtonEvent(Button button)
    {
        // The lambda captures the button, so one OnClick serves all seven buttons.
        button.onClick.AddListener(() => OnClick(button));
    }

    /// <summary>
    ///     按钮点击事件
    /// </summary>
    /// <param name="button"></param>
    private void OnClick(Button button)
    {
        if (_mInAnimation)
        {
            return;
        }

        // Dispatch is by GameObject name, so the scene's button names must equal these strings.
        // The video button must be named "BtnVideoAd", and any other name falls to default and
        // does nothing.
        switch (button.name)
        {
            case "BtnRestart":
                HESingleton<SoundManager>.Instance.ClickButton();
                // Restarts in the same mode that was just played, read from GameContext.
                HESingleton<GameManager>.Instance.StartGame(GameContext.gameMode);
                break;
            case "BtnHome":
                HESingleton<SoundManager>.Instance.ClickButton();
                HESingleton<GameManager>.Instance.Home();
                break;
            case "BtnRank":
                HESingleton<SoundManager>.Instance.ClickButton();
                HEGameKit.ShowLeaderboard();
                break;
            case "BtnLike":
                HESingleton<SoundManager>.Instance.ClickButton();
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.beltedor.MosquitoMustDie");
                HEGspKit.DC101("reviews", "hit_reviews", string.Empty);
                break;
            case "BtnShare":
                HESingleton<SoundManager>.Instance.ClickButton();
                HEPlatform.ShareWithScreenshot(HESingleton<Localizatron>.Instance.Translate("kScoreShareSNSText",
                        "score", _mScore.ToString()),
                        "https://play.google.com/store/apps/details?id=com.beltedor.MosquitoMustDie");
                HEGspKit.DC101("share", "hit_share", string.Empty);
                break;
            case "BtnFreeGift":
                // No click sound plays here; FreeGiftBtnClick plays its own gift sound, and only
                // once the cooldown is over.
                FreeGiftBtnClick();
                break;
            case "BtnVideoAd":
                HESingleton<SoundManager>.Instance.ClickButton();
                // Disabled before the ad starts, so the button stays off for the rest of this
                // showing. The next ShowUI decides its state again through VideoBtnControl.
                DisableBtnVideo();
                // HandleShowResult receives the outcome of the ad.
                AdManager.Instance.ShowAdVideo(new ShowOptions { resultCallback = HandleShowResult });
                HEGspKit.DC101("ads", "hit_video_ads", string.Empty);
                break;
            default:
                break;
        }
    }

    private void FreeGiftBtnClick()
    {
        // Refuses the claim while the last-read cooldown is above zero, whatever the button's
        // interactable state.
        if (_mFreeGiftTime > 0)
        {
            return;
        }
        HESingleton<SoundManager>.Instance.OpenFreeGift();
        LocalDataManager.Instance.GetFreeGift();
        HESingleton<UIManager>.Instance.ShowUIWithNoHideCurrent(EUIType.FREE_GIFT_UI);
    }
    #endregion
    #region Init UI

    public override void ShowUI(params object[] param)
    {
        if (_mGameObject == null)
        {
            _mGameObject = this.gameObject;
        }
        // A missing or empty argument list counts as not coming from a game. A first argument that
        // is not a bool makes the cast throw.
        if (param != null && param.Length > 0)
        {
            _mFromGame = (bool) param[0];
        }
        else
        {
            _mFromGame = false;
        }

        // Saved only once, on the first show, before DisableBtnVideo has ever tinted the button.
        // Saving on a later show could capture the tinted color instead.
        if (!_videoBtnColorSaved)
        {
            _videoBtnColor = m_BtnVideo.GetComponent<Image>().color;
            _videoBtnColorSaved = true;
        }

        InitScoreInfoBlock();
        InitBoundsInfoBlock();

        // Set before the panel becomes active, so no click gets through during the entrance.
        _mInAnimation = true;

        _mPos = transform.position;
        // Pushes the panel two screen widths to the right for 0.05 seconds before Homing brings it
        // back. For example, on a screen 1080 pixels wide it sits 2160 pixels right of its resting
        // spot.
        transform.position = new Vector3(_mPos.x + Screen.width * 2, _mPos.y, _mPos.z);
        Invoke("Homing", 0.05f);

        _mGameObject.SetActive(true);

        // Runs last, after the color capture above, so the saved color is never the tinted one.
        VideoBtnControl();
    }

    private void Homing()
    {
        transform.position = _mPos;
    }

    public void ShowComplete()
    {
        _mInAnimation = false;
        // The score is truncated to an int for the odds table; for example, 49.9 counts as 49 and
        // falls in the 40 tier.
        if (IsCanShowAdmobInterstitial((int)_mScore))
        {
            AdManager.Instance.ShowInterstitial();
            HEGspKit.DC101("ads", "display_banner_ads", string.Empty);
        }
    }
    /// <summary>
    /// 初始化得分面板
    /// </summary>
    private void InitScoreInfoBlock()
    {
        m_Zen.SetActive(GameContext.gameMode == EGameMode.MODE_ZEN);
        
        _mScore = GameDataManager.Instance.Score;
        m_ScoreText.text = _mScore.ToString();

        float bestScore = GameDataManager.Instance.BestScore;
        m_BestScoreText.text = bestScore.ToString();
        // Called after the best-score text is set, because the tip's position comes from that
        // text's measured width.
        NewRecordTipControl();

        HEGameKit.ReportScore((int)LocalDataManager.Instance.BestScore, "YOUR_LEADERBOARD_ID");

        HESingleton<GameAchievements>.Instance.SetKillMosquitoNum();
        HESingleton<GameAchievements>.Instance.SetSingleGameScore();
    }
    /// <summary>
    /// 打破最高记录提示
    /// </summary>
    void NewRecordTipControl()
    {
        // Hidden first, so a tip from an earlier show does not linger when there is no new record.
        m_NewBestScore.SetActive(false);
        if (!GameDataManager.Instance.IsNewRecord)
        {
            return;
        }
        var text = m_BestScoreText.GetComponent<Text>();
        var width = HEUtils.GetTextWidth(text.font, text.fontSize, text.fontStyle, text.text);
        var pos = m_NewBestScore.transform.localPosition;
        // Places the tip at half the best-score text's width plus 85 and tilts it by -18 degrees;
        // for example, text 120 wide puts the tip at x 145.
        m_NewBestScore.transform.localPosition = new Vector3(width / 2f + 85f, pos.y, pos.z);
        m_NewBestScore.transform.rotation = Quaternion.Euler(0, 0, -18);
        // The tip slides in after one second, and its 0.3-second move ends at 1.3 seconds, exactly
        // when the shake starts.
        Invoke("NewTipMoveIn", 1f);
        Invoke("NewTipShake", 1.3f);
    }

    void NewTipMoveIn()
    {
        m_NewBestScore.SetActive(true);
        var pos = m_NewBestScore.transform.position;
        // MoveFrom starts the tip two screen widths to the right and moves it linearly back to the
        // position set in NewRecordTipControl.
        iTween.MoveFrom(m_NewBestScore, iTween.Hash("easetype", iTween.EaseType.linear, "position", new Vector3(pos.x + Screen.width * 2, pos.y, pos.z), "time", 0.3f));
    }
    void NewTipShake()
    {
        // Ping-pong looping rocks the tip back and forth around z with no end, until iTween is
        // stopped in HideUI.
        iTween.RotateBy(m_NewBestScore, iTween.Hash("time", 0.2f, "easetype", iTween.EaseType.linear, "z", 0.1f, "looptype", iTween.LoopType.pingPong));
    }
    /// <summary>
    /// 初始化解锁面板
    /// </summary>
    private void InitBoundsInfoBlock()
    {
        // A threshold of zero or less skips both of the first two branches and shows
        // m_AllUnlockObject.
        var unlockNextThemeNum = HESingleton<SceneManager>.Instance.UnlockNextThemeNum();
        var killMosquitoNum = LocalDataManager.Instance.GetTotalKillNum();

        if (unlockNextThemeNum > 0 && killMosquitoNum >= unlockNextThemeNum)
        {
            m_LockObject.SetActive(false);
            m_AllUnlockObject.SetActive(false);
            m_UnlockObject.SetActive(true);
            // The last show's listener is replaced, so one tap runs once.
            m_UnlockObject.transform.Find("BtnBox").GetComponent<Button>().onClick.RemoveAllListeners();
            m_UnlockObject.transform.Find("BtnBox").GetComponent<Button>().onClick.AddListener(() =>
            {
                HESingleton<SoundManager>.Instance.ClickButton();
                HESingleton<UIManager>.Instance.ShowUI(EUIType.SCENE_UI);
            });
        }
        else if (unlockNextThemeNum > 0)
        {
            m_LockObject.SetActive(true);
            m_UnlockObject.SetActive(false);
            m_AllUnlockObject.SetActive(false);
            m_LockObject.transform.Find("TextProgress").gameObject.GetComponent<Text>().text = killMosquitoNum + "/" + unlockNextThemeNum;
            // The float cast keeps the division from being integer division; for example, 107 of
            // 214 kills gives 0.5 × 428 = 214 wide. In this branch kills are below the threshold,
            // so the bar stays narrower than 428.
            float f = (float)killMosquitoNum / unlockNextThemeNum * 428f;

            m_LockObject.transform.Find("ImageBar").Find("ImageInner").gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, f);
        }
        else
        {
            m_LockObject.SetActive(false);
            m_UnlockObject.SetActive(false);
            m_AllUnlockObject.SetActive(true);
        }
    }

    /// <summary>
    /// 视频广告按钮状态控制
    /// </summary>
    private void VideoBtnControl()
    {
        m_BtnVideo.gameObject.transform.Find("TextGold").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("kEarnGoldNum");

        // The video reward is offered only right after a game, and only when an ad video is ready.
        var available = _mFromGame && AdManager.Instance.IsVideoReady();
        if (!available)
        {
            DisableBtnVideo();
        }
        else
        {
            EnabledBtnVideo();
        }
    }

    private void DisableBtnVideo()
    {
        m_BtnVideo.interactable = false;
        MosquitoUtils.BtnDisable(m_BtnVideo.gameObject, Color.gray);

        var originalColor = m_BtnVideo.gameObject.GetComponent<Image>().color;
        // Keeps the current alpha while swapping in a fixed blue tint.
        m_BtnVideo.gameObject.GetComponent<Image>().color = new Color(0.35f, 0.5f, 0.75f, originalColor.a);
    }

    private void EnabledBtnVideo()
    {
        m_BtnVideo.interactable = true;
        MosquitoUtils.BtnAvailable(m_BtnVideo.gameObject, Color.white);
        m_BtnVideo.gameObject.GetComponent<Image>().color = _videoBtnColor;
        HEGspKit.DC101("ads", "display_video_ads", string.Empty);
    }

    /// <summary>
    /// 免费礼物按钮状态控制
    /// </summary>
    void FreeGiftBtnControl()
    {
        _mFreeGiftTime = LocalDataManager.Instance.GetFreeGiftTime();
        if (_mFreeGiftTime <= 0)
        {
            FreeGiftBtnAvailable();
        }
        else
        {
            FreeGiftBtnUnAvailable();
        }
    }

    void FreeGiftBtnAvailable()
    {
        MosquitoUtils.BtnAvailable(m_BtnFreeGift.gameObject, Color.white);
        m_BtnFreeGift.gameObject.GetComponent<Image>().color = _mBtnFreeGiftOriginColor;

        var titleTextObject = m_BtnFreeGift.transform.Find("TextTitle").gameObject;
        titleTextObject.SetActive(true);
        var timeTextObject = m_BtnFreeGift.transform.Find("TextTime").gameObject;
        timeTextObject.SetActive(false);

        m_BtnFreeGift.interactable = true;
    }

    void FreeGiftBtnUnAvailable()
    {
        m_BtnFreeGift.interactable = false;

        var titleTextObject = m_BtnFreeGift.transform.Find("TextTitle").gameObject;
        titleTextObject.SetActive(false);

        var timeString = DateTimeUtils.GetSecondString((int)_mFreeGiftTime);
        var timeTextObject = m_BtnFreeGift.transform.Find("TextTime").gameObject;
        timeTextObject.SetActive(true);
        timeTextObject.GetComponent<Text>().text = timeString;

        MosquitoUtils.BtnDisable(m_BtnFreeGift.gameObject, Color.gray);
        // A fixed dark red; FreeGiftBtnAvailable restores the color saved in Awake.
        m_BtnFreeGift.gameObject.GetComponent<Image>().color = new Color(0.5f, 0.2f, 0.2f);
    }
    #endregion
    public override void HideUI(params object[] param)
    {
        // Stops running tweens, including the endless shake on the new-record tip, before the
        // panel goes inactive.
        iTween.Stop();
        _mGameObject.SetActive(false);
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Only a finished video pays AppConfig.WatchADGold; skipped or failed results give
                // nothing.
                LocalDataManager.Instance.AddGoldCount(AppConfig.WatchADGold);
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    private bool IsCanShowAdmobInterstitial(int score)
    {
        // No interstitial is shown after a show that did not come from a game, or once IsPurchased
        // is true.
        if (!_mFromGame || LocalDataManager.Instance.IsPurchased)
        {
            return false;
        }
        var showInterstitial = false;
        // Odds rise with score. At 50 and up the interstitial always shows, the 40, 25, 15 and 5
        // tiers roll for it, and below 5 it never shows.
        if (score >= 50)
        {
            showInterstitial = true;
        }
        else if (score >= 40)
        {
            // Random.Range with int arguments excludes the upper bound, so it rolls 1 to 99. For
            // example, score 30 takes the 25 tier, where 40 of the 99 values pass.
            showInterstitial = Random.Range(1, 100) <= 50;
        }
        else if (score >= 25)
        {
            showInterstitial = Random.Range(1,100) <= 40;
        }
        else if (score >= 15)
        {
            showInterstitial = Random.Range(1,100) <= 30;
        }
        else if (score >= 5)
        {
            showInterstitial = Random.Range(1,100) <= 10;
        }
        return showInterstitial;
    }

}
