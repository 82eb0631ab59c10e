/// <summary>
/// A racket state with one value, IDEA, whose underlying int is 0.
/// </summary>
public enum ERacketStatus
{
    IDEA,
}
