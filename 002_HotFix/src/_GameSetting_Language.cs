/*
 * Builds the language picker in settings: a map from language code to display name, narrowed to
 * the default language when switching is restricted and handed to _SelectOneFromOthers. Picking an
 * entry asks for confirmation; on Yes the code is saved, and in the city the session restarts.
 */
using UnityEngine;
using System.Collections.Generic;

public class _GameSetting_Language
{
    private _SelectOneFromOthers _selections;

    private Transform transform;

    private Dictionary<string, string> _languages;

    /// <summary>
    /// The prompt shows the picked name from _languages; the code comes from the selector, which
    /// was built from that same map.
    /// </summary>
    private void OnSelectLanguage(int index, string code)
    {
        Alert.YesNo(string.Format(Lang.Get("确定要将语言更改为{0}吗？该功能会重启您的游戏。"), _languages[code])).SetYesCallback(() =>
        {
            // Confirming the language that is already current does nothing.
            if (LangManager.GetCurrentLangCode() != code)
            {
                LocalizationManager.CurrentLanguageCode = code;
                // Saved under the lang key in PlayerPrefs, so the choice persists across restarts.
                PlayerPrefs.SetString("lang", code);
                // While the game is running, the caches are cleared and the player is logged out
                // with auto re-entry. Outside the city only the code and the saved preference
                // change.
                if (Game.Instance.CurrentGameState == GameState.InCity)
                {
                    GameText.SetDictionaryValue();
                    Constans.ClearCache();
                    MapActConfig.ClearCache();
                    User.AutoEntryGame = true;
                    Game.Instance.Logout();
                }
            }
        });
        // Runs right after the alert opens, not after Yes, so the selector snaps back to the
        // language LangManager reports as current.
        _selections.InitSelections(_languages, LangManager.GetCurrentLangCode());
    }

    public _GameSetting_Language(Transform trs)
    {
        // Eighteen code-to-name entries, each name written in its own language.
        _languages = new Dictionary<string, string>{
               { "zh", "简体中文" },
               { "en", "English" } ,
               { "vi", "Tiếng Việt" },
               { "id", "Indonesia" },
               { "ko", "한국어" },
               { "ja", "日本語" },
               { "zh-TW", "繁體中文" } ,
               { "th", "ภาษาไทย" },
               { "ms", "Malaysia" },
               { "ru", "Русский" },
               { "de", "Deutsch" },
               { "fr", "Français" },
               { "es", "Español" },
               { "pt-BR", "Português"},
               { "it", "Italiano"},
               { "ar", "العربية"},
               { "tr", "Türkçe"},
               { "pl", "Polski"},
           };

        switch (LangManager.LangMode)
        {
            case LangSwitchMode.Enable:
                break;
            case LangSwitchMode.OnlyDefault:
                // OnlyDefault keeps a single entry for LangManager.DefaultLang; the indexer throws
                // if that code is not among the keys above. Enable keeps all eighteen.
                _languages = new Dictionary<string, string>{
                    { LangManager.DefaultLang, _languages[LangManager.DefaultLang]}
                };
                break;
        }

        transform = trs;

        // Built after the map is final, so the picker lists only the allowed languages.
        _selections = new _SelectOneFromOthers(transform);
        _selections.InitSelections(_languages, LangManager.GetCurrentLangCode());
        _selections.OnSelect(OnSelectLanguage);
    }
}
