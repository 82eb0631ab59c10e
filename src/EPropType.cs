/// <summary>
/// The power-ups; the int value is the N of the kPropName_N language keys.
/// </summary>
public enum EPropType
{
    HAND_BLOW_UP,
    DOUBLE_SCORE,
    DECELERATE,
    BOMB,
}
