using System;

/// <summary>
/// Decelerate: the effect is the fraction of the mosquitoes' speed taken away.
/// </summary>
[Serializable]
public class DeceleratePropConfig : BasePropConfig
{
}
