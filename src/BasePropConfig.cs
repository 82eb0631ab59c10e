using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A power-up's prefab, icon, hit sound, random weight and per-level values, from level 0 (not
/// upgraded) to the max.
/// </summary>
[Serializable]
public class BasePropConfig : RandomObject
{
    [SerializeField]
    private GameObject m_Prefab;
    public GameObject Prefab { get { return m_Prefab; } }

    [SerializeField]
    private Sprite m_Icon;
    public Sprite Icon { get { return m_Icon; } }

    [SerializeField]
    private AudioClip m_HitEffect;
    public AudioClip HitEffect { get { return m_HitEffect; } }

    [SerializeField]
    private List<PropLevelConfig> m_Levels;

    private Dictionary<int, PropLevelConfig> m_LevelConfig;

    /// <summary>
    /// Builds the level lookup from the serialized list.
    /// </summary>
    public void AfterStart()
    {
        m_LevelConfig = new Dictionary<int, PropLevelConfig>();
        foreach (PropLevelConfig config in m_Levels)
        {
            m_LevelConfig[config.Level] = config;
        }
    }

    public float DurationTime(int level)
    {
        return m_LevelConfig[level].DurationTime;
    }

    public float PropEffect(int level)
    {
        return m_LevelConfig[level].PropEffect;
    }

    /// <summary>
    /// The price of that level.
    /// </summary>
    public int UpgradeCost(int level)
    {
        return m_LevelConfig[level].UpgradeCost;
    }

    public int MaxLevel()
    {
        int max = 0;
        foreach (int level in m_LevelConfig.Keys)
        {
            max = Math.Max(max, level);
        }
        return max;
    }
}
