using System.Collections.Generic;

/// <summary>
/// System config values by table and key.
/// </summary>
public class JDConfigHelper
{
    public static JDConfigHelper Instance { get; } = new JDConfigHelper();

    public readonly Dictionary<string, Dictionary<string, object>> Config = new Dictionary<string, Dictionary<string, object>>();

    public bool HasConfig(string table, string key)
    {
        return Config.TryGetValue(table, out var values) && values.ContainsKey(key);
    }

    /// <summary>
    /// The value under key in the table, where the table is found by its condition column (e.g.
    /// "K").
    /// </summary>
    public object GetValueByCondition(string table, string condition, string key)
    {
        return Config[table][key];
    }
}
