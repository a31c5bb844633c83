/*
 * Shows league settings with an OK button that closes the dialog and two buttons that open the
 * league language and flag-and-name dialogs. Both buttons check uchief == 1 on each click and show
 * a no-permission alert to anyone else.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_CountrySetting : Dialog
{
    private Button _btnChangeMainLang;
    private Button _btnChangeFlagAndName;
    private Button _btnOk;

    public override DialogDestroyPattern DestroyPattern {
		get {
			return DialogDestroyPattern.Delay;
		}
	}

    protected override void InitRef()
    {
        _btnChangeMainLang = transform.Find("Main/Main/BtnMainLang").GetUguiComponent< Button>();
        _btnChangeFlagAndName = transform.Find("Main/Main/BtnFlag").GetUguiComponent< Button>();

        _btnOk = transform.Find("Main/BtnCancel").GetUguiComponent< Button>();
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnOk.onClick.AddListener(Close);
        // On a league change the dialog closes itself only when the join-league list dialog is
        // showing.
        AddEvent(EventCenter.Instance.LeagueChange, () => {
            if (DialogManager.IsDialogShown<_D_JoinLeagueList>()) {
                this.Close();
            }
        });

        _btnChangeMainLang.onClick.AddListener(() => {
            if (Singleton<PlayerInfo>.Instance.Info.uchief != 1) {
                Alert.Ok(Lang.Get("您不是司令，无权变更"), "League");
                return;
            }

            DialogManager.Show<_D_Top_LeagueLanguage>().OnShow();
        });

        _btnChangeFlagAndName.onClick.AddListener(() => {
            if (Singleton<PlayerInfo>.Instance.Info.uchief != 1) {
                Alert.Ok(Lang.Get("您不是司令，无权变更"), "League");
                return;
            }

            DialogManager.Show<_D_Top_ChangeLeagueFlagName>().OnShow();
        });
    }
}
