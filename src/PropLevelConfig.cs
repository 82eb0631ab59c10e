using System;
using UnityEngine;

/// <summary>
/// One level of a power-up: how long it lasts, its effect, and the price of buying this level.
/// </summary>
[Serializable]
public class PropLevelConfig
{
    [SerializeField]
    private int m_Level;
    public int Level { get { return m_Level; } }

    [SerializeField]
    private float m_DurationTime;
    public float DurationTime { get { return m_DurationTime; } }

    [SerializeField]
    private float m_PropEffect;
    public float PropEffect { get { return m_PropEffect; } }

    [SerializeField]
    private int m_UpgradeCost;
    public int UpgradeCost { get { return m_UpgradeCost; } }
}
