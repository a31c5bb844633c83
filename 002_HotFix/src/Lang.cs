using System.Collections.Generic;
using System.IO;
using LitJson;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// 多语言文字。The Chinese source text is the key; the config database's cfg_lang_text gives its
/// translation into the current language (LangManager's code). A text without a row, and every
/// text in the source language, shows as itself.
/// </summary>
public static class Lang
{
    private const string SourceLang = "zh";

    private static readonly object _lock = new object();
    private static string _langCode;
    private static Dictionary<string, string> _texts;

    /// <summary>
    /// With args the text is the format, e.g. Get("第{0}舰队", 2) gives "第2舰队"; without args it
    /// is returned as it is, placeholders included.
    /// </summary>
    public static string Get(string key, params object[] args)
    {
        string text = Translate(key);
        return args.Length == 0 ? text : string.Format(text, args);
    }

    /// <summary>
    /// The current language's rows are read the first time a text is asked in it, through a
    /// connection of their own (the config load runs on another thread); before the config
    /// database is made (the first start's earliest texts) the key shows as itself.
    /// </summary>
    private static string Translate(string key)
    {
        string code = LangManager.GetCurrentLangCode();
        if (key == null || code == SourceLang)
            return key;
        lock (_lock)
        {
            if (code != _langCode)
            {
                string path = Path.Combine(Application.persistentDataPath, Config.DatabaseName);
                if (!File.Exists(path))
                    return key;
                _texts = new Dictionary<string, string>();
                using (var connection = new SqliteConnection("Data Source=" + path + ";Mode=ReadOnly"))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "SELECT source, text FROM cfg_lang_text WHERE lang_code = $code";
                    command.Parameters.AddWithValue("$code", code);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            _texts[reader.GetString(0)] = reader.GetString(1);
                    }
                }
                _langCode = code;
            }
            return _texts.TryGetValue(key, out var text) ? text : key;
        }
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
