/// <summary>
/// Network logs.
/// </summary>
public static class HMSG
{
    public static void Log(string msg)
    {
        Debugger.Log(msg);
    }

    /// <summary>
    /// A log with the time since startup, to trace the order of network steps.
    /// </summary>
    public static void LogEx(string msg)
    {
        Debugger.Log(UnityEngine.Time.realtimeSinceStartup + " " + msg);
    }
}
