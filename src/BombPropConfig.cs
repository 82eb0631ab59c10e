using System;
using UnityEngine;

/// <summary>
/// Bomb: the effect is the energy lost; upgrades lower it below BombDamage.
/// </summary>
[Serializable]
public class BombPropConfig : BasePropConfig
{
    [SerializeField]
    private float m_BombDamage;
    public float BombDamage { get { return m_BombDamage; } }
}
