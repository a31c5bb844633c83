using System;

public static class DateTimeHelper
{
    /// <summary>
    /// Now as milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static long NowMS => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
}
