using UnityEngine;

/// <summary>
/// Log switches and logs of the game's own code.
/// </summary>
public static class Debugger
{
    public static bool LogEnable = true;
    public static readonly bool isMobile = Application.isMobilePlatform;

    public static void Log(object message)
    {
        if (LogEnable)
        {
            UnityEngine.Debug.Log(message);
        }
    }

    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    /// <summary>
    /// A log about the hot-fix code.
    /// </summary>
    public static void LogHotfix(object message)
    {
        Log("[hotfix] " + message);
    }
}
