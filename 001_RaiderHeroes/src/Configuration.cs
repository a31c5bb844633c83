using System.Collections.Generic;

/// <summary>
/// The frame's default config values, used where the server's system config has no entry.
/// </summary>
public static class Configuration
{
    private static readonly Dictionary<string, Dictionary<string, object>> Defaults = new Dictionary<string, Dictionary<string, object>>
    {
        { Constant.FrameConfig_LightSpot, new Dictionary<string, object> { { "Speed", 100 } } },
    };

    public static object GetConfig(string frame, string key)
    {
        return Defaults[frame][key];
    }
}
