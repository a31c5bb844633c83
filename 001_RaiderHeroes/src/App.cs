using UnityEngine;

/// <summary>
/// The app's package version and its update.
/// </summary>
public static class App
{
    /// <summary>
    /// The version the server last reported, saved under "ServerVersion"; this build's version
    /// until then.
    /// </summary>
    public static string GetServerVersion()
    {
        return PlayerPrefs.GetString("ServerVersion", Application.version);
    }

    /// <summary>
    /// Downloads the package of that version through the platform.
    /// </summary>
    public static void UpdatePackage(string version)
    {
        PlatformSdk.GetInstance().DoPackageUpdate(Config.GetServerUpdateUrl() + "?ver=" + version, (int)PackageUpdateMode.DOWNLOAD, 1, null);
    }
}
