using UnityEngine;

public static class LanguageType
{
    /// <summary>
    /// The language the editor plays in, in place of the system's.
    /// </summary>
    public const SystemLanguage Editor = SystemLanguage.ChineseSimplified;
}
