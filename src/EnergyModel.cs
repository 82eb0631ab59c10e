/*
 * Tracks a stamina value between zero and an inspector-set maximum, plus a consumption rate
 * multiplier capped at m_MaxDecreaseRate. Reset restores the starting stamina and sets the rate
 * back to 1. AddEnergy and ReduceEnergy treat negative input as zero, clamp the result and return
 * the new value.
 */
using System;
using UnityEngine;

[Serializable]
public class EnergyModel
{
    [Tooltip("最大体力值")]
    [SerializeField]
    float m_MaxEnergy;

    [Tooltip("初始体力值")]
    [SerializeField]
    float m_OriginEnergy;

    /// <summary>
    /// 最大体力值
    /// </summary>
    public float MaxEnergy
    {
        get
        {
            return m_MaxEnergy;
        }
    }

    /// <summary>
    /// 初始体力值
    /// </summary>
    public float OriginEnergy
    {
        get
        {
            return m_OriginEnergy;
        }
    }

    /// <summary>
    /// 当前体力值
    /// </summary>
    float m_CurrentEnergy;
    public float CurrentEnergy
    {
        get
        {
            return m_CurrentEnergy;
        }

        set
        {
            m_CurrentEnergy = value;
        }
    }

    /// <summary>
    /// 消耗体力的减少系数
    /// </summary>
    float m_DecreaseRate = 1f;
    public float DecreaseRate
    {
        get
        {
            // The exposed rate is floored and never reads below 1. For example, an internal 1.9
            // reads as 1 and 2.3 reads as 2.
            return m_DecreaseRate < 1f ? 1f : Mathf.Floor(m_DecreaseRate);
        }
    }

    /// <summary>
    /// 消耗体力的减少系数上限
    /// </summary>
    float m_MaxDecreaseRate = 3f;

    public void Reset()
    {
        m_CurrentEnergy = m_OriginEnergy;
        m_DecreaseRate = 1f;
    }

    /// <summary>
    /// 添加体力
    /// </summary>
    public float AddEnergy(float num)
    {
        if (num < 0)
        {
            num = 0;
        }

        m_CurrentEnergy += num;

        // Clamp to the maximum, e.g. current 8, max 10, add 5 gives 13, stored as 10.
        m_CurrentEnergy = m_CurrentEnergy > m_MaxEnergy ? m_MaxEnergy : m_CurrentEnergy;

        return m_CurrentEnergy;
    }

    /// <summary>
    /// 消耗体力
    /// </summary>
    public float ReduceEnergy(float num)
    {
        if (num < 0)
        {
            num = 0;
        }

        m_CurrentEnergy -= num;

        // Stamina cannot go negative, e.g. current 3 minus 5 is stored as 0.
        m_CurrentEnergy = m_CurrentEnergy < 0f ? 0f : m_CurrentEnergy;

        return m_CurrentEnergy;
    }

    public float IncDecreaseRate(float num)
    {
        m_DecreaseRate += num;

        // Caps the internal rate, e.g. 2.95 + 0.1 = 3.05 is stored as 3 with the default cap. The
        // raw, unfloored value is returned, unlike the DecreaseRate getter.
        m_DecreaseRate = m_DecreaseRate > m_MaxDecreaseRate ? m_MaxDecreaseRate : m_DecreaseRate;

        return m_DecreaseRate;
    }
}
