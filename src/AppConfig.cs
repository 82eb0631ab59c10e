using UnityEngine;

public class AppConfig
{
    /// <summary>
    /// Gold paid for a finished video; the kEarnGoldNum texts show the same amount.
    /// </summary>
    public const float WatchADGold = 50f;

    /// <summary>
    /// The free gift: 20 to 100 gold, in steps of 10.
    /// </summary>
    public static float RandomGiftGold()
    {
        return Random.Range(2, 11) * 10f;
    }
}
