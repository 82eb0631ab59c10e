/*
 * Drives the in-game HUD: the score, the energy bar and the icons of active props, and owns the
 * energy drain that ends a run. Update redraws them each frame; in Zen mode only the score is
 * updated, and in fever the bar and icons are hidden. Energy changes come through AddEnergy,
 * ReduceEnergy and a repeating AutoReduceEnergy timer, each of which does nothing in fever or Zen
 * mode; hitting the maximum enters fever and reaching zero calls GameOver.
 */
using HE;
using UnityEngine;
using UnityEngine.UI;

public class InGameUI : BaseUI
{
    [SerializeField]
    private RectTransform m_AngleSlot;

    [SerializeField]
    private Button m_BtnPause;

    [SerializeField]
    private Text m_ScoreTxt;

    [SerializeField]
    private EnergyModel m_energyModel;

    private Transform m_PropEffectContainer;

    private Transform m_SlotInner;

    private Color m_SlotInnerOriginColor;

    /// <summary>
    /// Colour swapped in on the next EnergyWarning tick; reset to white whenever energy rises above
    /// the warning level.
    /// </summary>
    private Color m_NextColor = Color.white;

    private void Awake()
    {
        CanShowOutGame = false;
    }

    private void Start()
    {
        m_BtnPause.onClick.AddListener(delegate
        {
            OnClick(m_BtnPause.gameObject);
        });
        m_PropEffectContainer = transform.Find("PropList");
        m_SlotInner = m_AngleSlot.Find("Inner");
        // Saved so the bar can be restored once the low-energy blink stops.
        m_SlotInnerOriginColor = m_SlotInner.GetComponent<Image>().color;
    }

    private void Update()
    {
        m_ScoreTxt.text = GameDataManager.Instance.Score.ToString();
        if (GameContext.gameMode == EGameMode.MODE_ZEN)
        {
            return;
        }
        if (GameContext.inFever)
        {
            m_AngleSlot.gameObject.SetActive(false);
            MosquitoUtils.ClearChild(m_PropEffectContainer);
            return;
        }
        // 436 is the bar's full width in UI units; e.g. 25 of 100 energy gives a width of 109.
        float width = m_energyModel.CurrentEnergy / m_energyModel.MaxEnergy * 436f;
        m_SlotInner.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        m_AngleSlot.gameObject.SetActive(true);
        // At 10 or less the bar blinks every 0.2 s; the IsInvoking check keeps per-frame calls
        // from stacking timers.
        if (m_energyModel.CurrentEnergy <= 10f)
        {
            if (!IsInvoking("EnergyWarning"))
            {
                InvokeRepeating("EnergyWarning", 0.2f, 0.2f);
            }
        }
        else
        {
            CancelInvoke("EnergyWarning");
            m_SlotInner.GetComponent<Image>().color = m_SlotInnerOriginColor;
            m_NextColor = Color.white;
        }
        int iconCount = 0;
        // Icons are destroyed and rebuilt every frame, one per prop type GameContext reports as
        // active, spaced 50 units apart from x = -195.
        MosquitoUtils.ClearChild(m_PropEffectContainer);
        foreach (EPropType propType in System.Enum.GetValues(typeof(EPropType)))
        {
            if (!GameContext.PropEffect(propType))
            {
                continue;
            }
            Sprite propIcon = HESingleton<PropGenerator>.Instance.GetPropIcon(propType);
            GameObject icon = new GameObject();
            icon.name = propType.ToString();
            icon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            icon.transform.position = new Vector3(-195f + iconCount * 50f, 0f, 0f);
            Image image = icon.AddComponent<Image>();
            image.sprite = propIcon;
            // With worldPositionStays false, the position and scale set above are kept as local
            // values under the container.
            icon.transform.SetParent(m_PropEffectContainer, false);
            iconCount++;
        }
    }

    /// <summary>
    /// Swaps the bar colour with m_NextColor, so successive ticks alternate between the two
    /// colours.
    /// </summary>
    private void EnergyWarning()
    {
        Color color = m_SlotInner.GetComponent<Image>().color;
        m_SlotInner.GetComponent<Image>().color = m_NextColor;
        m_NextColor = color;
    }

    private void OnClick(GameObject sender)
    {
        switch (sender.name)
        {
            case "BtnPause":
                // Invoke timers run on scaled time, so a zero time scale also halts the energy
                // drain until PauseUI restores it.
                Time.timeScale = 0f;
                AudioListener.pause = true;
                HESingleton<UIManager>.Instance.ShowUIWithNoHideCurrent(EUIType.PAUSE_UI);
                break;
            default:
                Debug.LogError("unknown button......");
                break;
        }
    }

    public float CurrentEnergy()
    {
        return m_energyModel.CurrentEnergy;
    }

    public void AddEnergy(float num)
    {
        if (GameContext.inFever || GameContext.gameMode == EGameMode.MODE_ZEN)
        {
            return;
        }
        float energy = m_energyModel.AddEnergy(num);
        // Fever starts only when the returned value equals MaxEnergy, and the drain is then not
        // restarted.
        if (energy == m_energyModel.MaxEnergy)
        {
            HESingleton<GameManager>.Instance.EnterFever();
            return;
        }
        // Otherwise each gain restarts the drain with a 2 s grace delay before it ticks every 0.1
        // s.
        CancelInvoke("AutoReduceEnergy");
        InvokeRepeating("AutoReduceEnergy", 2f, 0.1f);
    }

    public void ReduceEnergy(float num)
    {
        if (!GameContext.inFever && GameContext.gameMode != EGameMode.MODE_ZEN)
        {
            float energy = m_energyModel.ReduceEnergy(num);
            if (energy <= 0f)
            {
                CancelInvoke("AutoReduceEnergy");
                HESingleton<SceneManager>.Instance.GameOver();
            }
        }
    }

    public void IncDecreaseRate(float step)
    {
        if (!GameContext.inFever && GameContext.gameMode != EGameMode.MODE_ZEN)
        {
            m_energyModel.IncDecreaseRate(step);
        }
    }

    private void AutoReduceEnergy()
    {
        if (!GameContext.inFever && GameContext.gameMode != EGameMode.MODE_ZEN)
        {
            // Each 0.1 s tick removes a tenth of DecreaseRate, so the rate is energy per second;
            // e.g. rate 5 drains 0.5 per tick.
            float energy = m_energyModel.ReduceEnergy(m_energyModel.DecreaseRate * 0.1f);
            if (energy <= 0f)
            {
                CancelInvoke("AutoReduceEnergy");
                HESingleton<SceneManager>.Instance.GameOver();
            }
        }
    }

    public override void ShowUI(params object[] param)
    {
        // Energy is reset in both modes: with none left, a Zen clap could not kill.
        m_energyModel.Reset();
        if (GameContext.gameMode == EGameMode.MODE_ZEN)
        {
            m_AngleSlot.gameObject.SetActive(false);
        }
        else
        {
            m_AngleSlot.gameObject.SetActive(true);
        }
        gameObject.SetActive(true);
    }

    public override void HideUI(params object[] param)
    {
        // Stopping the drain on hide keeps GameOver from firing after the HUD has closed.
        CancelInvoke("AutoReduceEnergy");
        gameObject.SetActive(false);
    }

    public void StartAutoReduceEnergy()
    {
        if (!GameContext.inFever && GameContext.gameMode != EGameMode.MODE_ZEN)
        {
            // The drain starts after only 0.1 s, with none of the 2 s grace delay AddEnergy uses.
            InvokeRepeating("AutoReduceEnergy", 0.1f, 0.1f);
        }
    }

    public void StopAutoReduceEnergy()
    {
        CancelInvoke("AutoReduceEnergy");
    }

    public void ResetEnergyAndStartAutoRecude()
    {
        // Refills to OriginEnergy and restarts the drain with no fever or Zen check here;
        // AutoReduceEnergy still skips its ticks in those states.
        m_energyModel.CurrentEnergy = m_energyModel.OriginEnergy;
        InvokeRepeating("AutoReduceEnergy", 0.1f, 0.1f);
    }
}
