/// <summary>
/// Challenge rounds drain energy and end when it runs out; Zen rounds have no energy bar.
/// </summary>
public enum EGameMode
{
    MODE_CHALLENGE,
    MODE_ZEN,
}
