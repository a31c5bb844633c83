/// <summary>
/// 倒计时文字.
/// </summary>
public static class TimeParse
{
    /// <summary>
    /// Seconds as HH:mm:ss with the hours not capped, e.g. 90061 gives 25:01:01; with showDay a
    /// day or more shows as days first, e.g. 1天01:01:01.
    /// </summary>
    public static string Seconds2Countdown(long seconds, bool showDay = false)
    {
        long hours = seconds / 3600;
        if (showDay && hours >= 24)
        {
            return Lang.Get("{0}天{1:D2}:{2:D2}:{3:D2}", hours / 24, hours % 24, seconds / 60 % 60, seconds % 60);
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, seconds / 60 % 60, seconds % 60);
    }
}
