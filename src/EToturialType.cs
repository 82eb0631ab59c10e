/// <summary>
/// Three tutorial triggers, numbered 0 to 2 in declaration order.
/// </summary>
public enum EToturialType
{
    FIRST_ENTER_GAME,
    FIRST_APPEAR_PROP,
    FIRST_ENTER_FEVER,
}
