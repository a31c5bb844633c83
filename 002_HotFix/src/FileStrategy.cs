using UnityEngine;

/// <summary>
/// Where the game may write its own files.
/// </summary>
public static class FileStrategy
{
    public static string WritableDir
    {
        get { return Application.persistentDataPath; }
    }
}
