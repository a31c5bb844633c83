/*
 * Planet page for an urgent-task monster. It fills a description with the planet's planet_name2,
 * sets the attack button state, and lets the player attack through the fleet-action dialog or
 * quit.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class _PlnDlg_UrgentTaskMonster : _PlanetPage
{
    Button _btnAtk;
    Button _btnQuit;
    Text _text_Def;
    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        _btnAtk = UI.Get<Button>("_btnAtk");
        _btnQuit = UI.Get<Button>("_btnQuit");
        _text_Def = UI.Get<Text>("_text_Def");
        _btnQuit.onClick.AddListener(() => {
            Close();
        });
    }
    public override void RefreshInfoUI()
    {
        base.RefreshInfoUI();
        _text_Def.text = Lang.Get("\u57fa\u5730\u60c5\u62a5\u8230\u5185\u7d27\u6025\u63a2\u67e5\u5230\u7684{0}", GetPlanetInfo().planet_name2);
    }
    public override void SetFunction()
    {
        ShowDetail(true);
        // The attack sprite is set active only when the fleet is free and longProtectTime is not
        // later than server time.
        WorldUtils.SetAtkButtonSprite(_btnAtk, Singleton<WorldFleetInfo>.Instance.CheckFleetFree() && !(GetPlanetInfo().longProtectTime > TimeManager.ServerTimestamp));
    }
    public override void SetButtonClick()
    {
        base.SetButtonClick();
        _btnAtk.onClick.AddListener(() => {
            DialogManager.Show<_D_FleetAction_base>().OnShowAttackUrgentTaskMonster(GetPlanetInfo());
            Close();
        });
    }
}
