using System;
using UnityEngine;

/// <summary>
/// The score tip prefab shown for one score.
/// </summary>
[Serializable]
public class ScoreTipConfig
{
    [SerializeField]
    private int m_Score;
    public int Score { get { return m_Score; } }

    [SerializeField]
    private GameObject m_Prefab;
    public GameObject Prefab { get { return m_Prefab; } }
}
