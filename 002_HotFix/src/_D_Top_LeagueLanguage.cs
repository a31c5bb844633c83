/*
 * Lets the league choose its main language from Cfg.State.LanguageNames. _currentLang holds the
 * pending choice. OnShow resets it to the league's saved language, and each selection stores the
 * code and rebuilds the list so the new code is marked.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_LeagueLanguage : Dialog
{
    private Transform _listContent;
    private _SelectOneFromOthers _selections;
    private string _currentLang = null;
    private Button _btnSave;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    protected override void InitRef()
    {
        _listContent = transform.Find("Main/Main/Scroll View/Viewport/Content");
        _btnSave = transform.Find<Button>("Main/BtnSave");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // The list is built once on create from the league's language, and OnShow rebuilds it for
        // each showing.
        _selections = new _SelectOneFromOthers(_listContent);
        _selections.InitSelections(Cfg.State.LanguageNames, Singleton<LeagueInfo>.Instance.Info.language);
        _selections.OnSelect(OnSelectLanguage);
        _btnSave.onClick.AddListener(OnSaveLang);
    }

    private void OnSelectLanguage(int index, string code)
    {
        _currentLang = code;
        _selections.InitSelections(Cfg.State.LanguageNames, _currentLang);
    }

    private void OnSaveLang()
    {
        // Saving an unchanged language just closes. Otherwise a yes/no alert asks first, and both
        // the alert and the dialog close only after ModifyLeagueLanguage reports back.
        if (Singleton<LeagueInfo>.Instance.Info.language == _currentLang)
        {
            Close();
            return;
        }

        _AlertYesNo alert = Alert.YesNo(Lang.Get("确定修改{0}为联盟主语言吗？", Cfg.State.GetLangName(_currentLang)), "League");
        alert.SetYesCallback(() =>
        {
            Singleton<LeagueInfo>.Instance.ModifyLeagueLanguage(_currentLang, () =>
            {
                alert.Close();
                Close();
            });
        });
    }

    public void OnShow()
    {
        _currentLang = Singleton<LeagueInfo>.Instance.Info.language;
        _selections.InitSelections(Cfg.State.LanguageNames, _currentLang);
    }
}
