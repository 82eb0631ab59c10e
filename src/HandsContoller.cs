using UnityEngine;

/// <summary>
/// The two hands of a theme. A tap closes them on the tapped point: each hand starts beside the point
/// and sweeps its inner edge, the line from its top to its bottom point, over it; mosquitoes and
/// power-ups under the sweep are hit. When the hands meet the clap is scored and they go back to rest.
/// </summary>
public class HandsContoller : MonoBehaviour
{
    [SerializeField]
    private Transform m_LeftHand;
    [SerializeField]
    private Transform m_RightHand;
    //左手顶部顶点
    [SerializeField]
    private Transform m_LeftHandTopPoint;
    //左手底部顶点
    [SerializeField]
    private Transform m_LeftHandBottomPoint;
    //右手顶部顶点
    [SerializeField]
    private Transform m_RightHandTopPoint;
    //右手底部顶点
    [SerializeField]
    private Transform m_RightHandBottomPoint;

    [SerializeField]
    [Tooltip("拍手开始时手掌内缘与点击位置的距离")]
    private float m_OpenDistance = 1.5f;

    [SerializeField]
    [Tooltip("手掌合拢所用的时间")]
    private float m_CloseTime = 0.15f;

    private Transform m_Transform;
    private Vector3 m_RestPosition;
    private Vector3 m_LeftRestPosition;
    private Vector3 m_RightRestPosition;
    private Vector3 m_ClapPoint;
    private float m_CloseElapsed;
    private bool m_Closed;

    public Transform LeftHandTopPoint { get { return m_LeftHandTopPoint; } }
    public Transform LeftHandBottomPoint { get { return m_LeftHandBottomPoint; } }
    public Transform RightHandTopPoint { get { return m_RightHandTopPoint; } }
    public Transform RightHandBottomPoint { get { return m_RightHandBottomPoint; } }

    void Awake()
    {
        m_Transform = gameObject.GetComponent<Transform>();
        m_RestPosition = m_Transform.position;
        m_LeftRestPosition = m_LeftHand.localPosition;
        m_RightRestPosition = m_RightHand.localPosition;
    }

    void Update()
    {
        // The hand blow-up effect makes the hands and their sweep bigger.
        m_Transform.localScale = Vector3.one * (1f + GameContext.GetPropEffect(EPropType.HAND_BLOW_UP));

        if (GameContext.handsStatus == EHandsStatus.IN_CLOSE)
        {
            Close();
            return;
        }

        // With no energy left the hands rest; SceneController waits for this before the game over.
        if (HESingleton<UIManager>.Instance.InGameUI.CurrentEnergy() <= 0)
        {
            if (GameContext.handsStatus != EHandsStatus.NORMAL)
            {
                Rest();
                GameContext.handsStatus = EHandsStatus.NORMAL;
            }
            return;
        }
        if (GameContext.handsStatus == EHandsStatus.NORMAL)
        {
            GameContext.handsStatus = EHandsStatus.IDLE;
        }

        if (Input.GetButtonDown("Fire1") && !MosquitoUtils.IsPointerOverGameObject() && CanClap())
        {
            StartClap(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
    }

    private bool CanClap()
    {
        return GameContext.inGame && !GameContext.inFever && !GameContext.waitRevive && !GameContext.waitGameOver
            && Time.timeScale > 0f && GameContext.handsStatus == EHandsStatus.IDLE;
    }

    private void StartClap(Vector3 point)
    {
        GameContext.handsCloseFlag = System.Guid.NewGuid().ToString();
        GameContext.handsStatus = EHandsStatus.IN_CLOSE;
        HESingleton<GameManager>.Instance.StartCount();
        m_ClapPoint = new Vector3(point.x, point.y, m_RestPosition.z);
        m_CloseElapsed = 0f;
        m_Closed = false;
        PlaceHands(m_OpenDistance);
    }

    /// <summary>
    /// One step of the sweep a frame; the frame after the hands meet (so that the hit checks saw them
    /// closed) the clap is scored.
    /// </summary>
    private void Close()
    {
        if (!m_Closed)
        {
            m_CloseElapsed += Time.deltaTime;
            float t = Mathf.Min(m_CloseElapsed / m_CloseTime, 1f);
            PlaceHands(m_OpenDistance * (1f - t));
            if (t >= 1f)
            {
                m_Closed = true;
                HESingleton<SoundManager>.Instance.ClapHands();
            }
            return;
        }

        GameManager gameManager = HESingleton<GameManager>.Instance;
        InGameUI inGameUI = HESingleton<UIManager>.Instance.InGameUI;
        gameManager.EndCount();
        if (gameManager.CheckFailed())
        {
            inGameUI.ReduceEnergy(gameManager.HitMissReduceEnergy);
            HESingleton<SoundManager>.Instance.HitMiss();
        }
        else
        {
            inGameUI.AddEnergy(gameManager.HitAnythingAddEnergy);
        }
        Rest();
        GameContext.handsStatus = EHandsStatus.IDLE;
    }

    /// <summary>
    /// Each hand's inner edge at gap from the clap point, on either side.
    /// </summary>
    private void PlaceHands(float gap)
    {
        m_Transform.position = m_ClapPoint;
        m_LeftHand.localPosition = new Vector3(-gap, 0f, m_LeftRestPosition.z);
        m_RightHand.localPosition = new Vector3(gap, 0f, m_RightRestPosition.z);
    }

    private void Rest()
    {
        m_Transform.position = m_RestPosition;
        m_LeftHand.localPosition = m_LeftRestPosition;
        m_RightHand.localPosition = m_RightRestPosition;
    }

    /// <summary>
    /// Hands at rest, normal size, ready to clap.
    /// </summary>
    public void Reset()
    {
        Rest();
        m_Closed = false;
        m_Transform.localScale = Vector3.one;
        GameContext.handsStatus = EHandsStatus.IDLE;
    }
}
