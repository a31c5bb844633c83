using LitJson;

/// <summary>
/// 多语言文字。The Chinese source text is the key. The project ships no translation table (the
/// config database lists the languages only), so every key shows as itself.
/// </summary>
public static class Lang
{
    /// <summary>
    /// With args the text is the format, e.g. Get("第{0}舰队", 2) gives "第2舰队"; without args it
    /// is returned as it is, placeholders included.
    /// </summary>
    public static string Get(string key, params object[] args)
    {
        return args.Length == 0 ? key : string.Format(key, args);
    }

    /// <summary>
    /// Text columns of the config database hold source text, translated like code text.
    /// </summary>
    public static string TranslateFromDb(string text)
    {
        return Get(text);
    }

    /// <summary>
    /// Server text is either plain text or a JSON object {"key":format,"args":[...]}: the format
    /// is translated and filled with the args, each translated the same way. Plain text is
    /// translated only when translateText is set (names), else shown as sent (error messages).
    /// </summary>
    public static string TranslateJsonString(string str, bool translateText = true)
    {
        if (string.IsNullOrEmpty(str) || str[0] != '{')
        {
            return translateText ? Get(str) : str;
        }
        JsonData json = JsonMapper.ToObject(str);
        if (!json.ContainsKey("args"))
        {
            return str;
        }
        JsonData args = json["args"];
        object[] parts = new object[args.Count];
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = TranslateJsonString(args[i].IsString ? (string)args[i] : args[i].ToJson());
        }
        return Get((string)json["key"], parts);
    }
}
