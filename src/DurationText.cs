using System;

public static class DurationText
{
    /// <summary>
    /// Seconds as hours, minutes and seconds, for example 3725 gives "01:02:05".
    /// </summary>
    public static string FromDurationToText(float duration)
    {
        return TimeSpan.FromSeconds(Math.Max(0, (int)duration)).ToString(@"hh\:mm\:ss");
    }
}
