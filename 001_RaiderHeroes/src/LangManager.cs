using System.Globalization;
using UnityEngine;

public enum LangSwitchMode
{
    /// <summary>
    /// The player may pick any language.
    /// </summary>
    Enable,
    /// <summary>
    /// Only the default language is offered.
    /// </summary>
    OnlyDefault
}

/// <summary>
/// The language the player chose (saved under "lang") and the default one.
/// </summary>
public static class LangManager
{
    public const string DefaultLang = "en";
    public static LangSwitchMode LangMode = LangSwitchMode.Enable;

    public static string GetCurrentLangCode()
    {
        return PlayerPrefs.GetString("lang", DefaultLang);
    }

    /// <summary>
    /// The language code with the device's region, e.g. "en-US"; a code with a region ("zh-TW")
    /// stays as it is.
    /// </summary>
    public static string GetLangAndArea()
    {
        var code = GetCurrentLangCode();
        return code.Contains("-") ? code : code + "-" + RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }
}
