using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Double score: the effect is the score multiplier. Also holds the score tips and the perfect and
/// awesome signs.
/// </summary>
[Serializable]
public class DoubleScorePropConfig : BasePropConfig
{
    [SerializeField]
    private List<ScoreTipConfig> m_ScoreTips;

    [SerializeField]
    private Sprite m_AwesomeSprite;
    public Sprite AwesomeSprite { get { return m_AwesomeSprite; } }

    [SerializeField]
    private Sprite m_PerfectSprite;
    public Sprite PerfectSprite { get { return m_PerfectSprite; } }

    /// <summary>
    /// The score tip prefab for that score, or null when there is none.
    /// </summary>
    public GameObject GetScorePrefab(int score)
    {
        foreach (ScoreTipConfig tip in m_ScoreTips)
        {
            if (tip.Score == score)
            {
                return tip.Prefab;
            }
        }
        return null;
    }
}
