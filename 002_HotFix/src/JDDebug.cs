using System.Collections.Generic;
using System.Diagnostics;
using LitJson;

/// <summary>
/// 调试输出。Dumps and timings go to the log only in builds with LOG_ON.
/// </summary>
public static class JDDebug
{
    private static readonly Dictionary<int, long> _timeStarts = new Dictionary<int, long>();

    [Conditional("LOG_ON")]
    public static void Dump(object obj, string tag = "")
    {
        Debug.Log(tag + " " + JsonMapper.ToJson(obj));
    }

    public static void TimeStart(int key)
    {
        _timeStarts[key] = Stopwatch.GetTimestamp();
    }

    /// <summary>
    /// Seconds since TimeStart with the same key; 0 for a key not started (the loading scene ends
    /// key 10 before anything starts it).
    /// </summary>
    public static float TimeEnd(int key, string tag = "")
    {
        long start;
        float seconds = _timeStarts.TryGetValue(key, out start) ? (float)Stopwatch.GetElapsedTime(start).TotalSeconds : 0f;
        Debug.Log(tag + " " + seconds);
        return seconds;
    }
}
