using UnityEngine;

/// <summary>
/// The client's version and languages.
/// </summary>
public class ClientConfig
{
    public class VersionData
    {
        public string Lang = LangManager.DefaultLang;
    }

    public static ClientConfig Instance { get; } = new ClientConfig();

    private readonly VersionData _major = new VersionData();
    private readonly VersionData _sub = new VersionData();

    public string Major = Application.version;
    public UpdateType UpdateType = UpdateType.HotUpdate;

    public VersionData MajorData() => _major;

    public VersionData SubData() => _sub;

    /// <summary>
    /// The start asks the server for updates only when a test switch of Config is on.
    /// </summary>
    public bool IsCheckUpdate() => Config.TestHotUpdate || Config.TestPackagetUpdate;
}
