using System;

/// <summary>
/// Hand blow-up: the effect is the fraction of size added to the hands.
/// </summary>
[Serializable]
public class HandBiggerPropConfig : BasePropConfig
{
}
