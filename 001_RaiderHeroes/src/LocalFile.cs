using System.IO;
using UnityEngine;

/// <summary>
/// Files the game writes on the device.
/// </summary>
public static class LocalFile
{
    /// <summary>
    /// Where the login logos downloaded before login are kept.
    /// </summary>
    public static string PathPreload_Logo => Application.persistentDataPath + "/Preload/Logo";

    public static bool Exists(string path)
    {
        return File.Exists(path);
    }

    public static byte[] ReadAllBytes(string path)
    {
        return File.ReadAllBytes(path);
    }
}
