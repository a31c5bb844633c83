using LitJson;
using UnityEngine;

/// <summary>
/// The installed (origin) version and the running version, which a hot update raises; both are
/// kept in PlayerPrefs. Also asks the update service for a newer one.
/// </summary>
public static class VersionManager
{
    private const string KeyVersion = "Version";
    private const string KeyOriginVersion = "OriginVersion";

    /// <summary>
    /// The package's version, until SetZeroOriginVersion marks the installed resources as broken.
    /// </summary>
    public static string GetOriginVersion()
    {
        return PlayerPrefs.GetString(KeyOriginVersion, Application.version);
    }

    /// <summary>
    /// The last hot update's version; without one, the origin version.
    /// </summary>
    public static string GetVersion()
    {
        return PlayerPrefs.GetString(KeyVersion, GetOriginVersion());
    }

    /// <summary>
    /// Forgets the hot update, so the next check starts from the origin version.
    /// </summary>
    public static void ResetVersion()
    {
        PlayerPrefs.DeleteKey(KeyVersion);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Version "0" matches no package, so the next start repairs the resources.
    /// </summary>
    public static void SetZeroOriginVersion()
    {
        PlayerPrefs.SetString(KeyOriginVersion, "0");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Sends both versions (and the debug panel's test flags) to the update service and starts the
    /// package or hot update that it answers; a finished hot update becomes the running version.
    /// </summary>
    public static void CheckUpdate()
    {
        string url = string.Format("{0}?ver={1}&installedVersion={2}&platform={3}&testpackage={4}&testhotupdate={5}",
            Config.GetServerUpdateUrl(), GetVersion(), GetOriginVersion(), PlatformWrap.GetPlatformName(),
            Config.TestPackagetUpdate ? 1 : 0, Config.TestHotUpdate ? 1 : 0);
        _JDHttp.Instance.Send(string.Empty, url, (response, errorMsg) =>
        {
            if (!string.IsNullOrEmpty(errorMsg))
            {
                Alert.Ok(errorMsg);
                return;
            }

            var data = JsonMapper.ToObject<P_UpdateData>(response);
            if (data.type == UpdateType.Package)
            {
                PlatformSdk.GetInstance().DoPackageUpdate(data.url, (int)data.mode, data.force, null);
            }
            else if (data.type == UpdateType.HotUpdate)
            {
                HotUpdateManager.Instance.HotUpdate(data, (error, isForce) =>
                {
                    if (!string.IsNullOrEmpty(error))
                    {
                        Alert.Ok(error);
                        return;
                    }
                    PlayerPrefs.SetString(KeyVersion, data.newver);
                    PlayerPrefs.Save();
                    Alert.Ok(Lang.Get("游戏更新成功,需要重新启动游戏以使更新生效!")).SetCallback(Application.Quit);
                });
            }
        });
    }
}
