/// <summary>
/// IDLE: ready to clap; IN_CLOSE: a clap is under way; NORMAL: resting, energy used up.
/// </summary>
public enum EHandsStatus
{
    IDLE,
    IN_CLOSE,
    NORMAL,
}
