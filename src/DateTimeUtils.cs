using System;

public class DateTimeUtils
{
    /// <summary>
    /// Unix time now, in seconds.
    /// </summary>
    public static long GetTimeStamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// Unix time of today at that hour, local time; the free gift's day turns at that hour.
    /// </summary>
    public static long GetTodayZeroTimestamp(int hour)
    {
        DateTime today = DateTime.Today.AddHours(hour);
        return new DateTimeOffset(today).ToUnixTimeSeconds();
    }

    /// <summary>
    /// "hh:mm:ss", e.g. 3725 gives 01:02:05.
    /// </summary>
    public static string GetSecondString(int seconds)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
}
