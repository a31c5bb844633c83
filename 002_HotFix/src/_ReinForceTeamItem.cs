/*
 * Shows one garrison team row, either from a defense unit or from a 2108 activity defence unit.
 * The row shows team name, owner and soldier count. Only the local user's rows are tinted as their
 * own and show a button: the first overload retreats the team through the shipyard, and the second
 * asks for confirmation before reverting the defence.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _ReinForceTeamItem : ListItem
{
    Text _txtNum;
    Text _txtName;
    Text _txtRobot; 
    Button _btn;

    P_DefenseUnit _info;

    Color _colorMine = new Color(0, 255, 0);
    Color _colorOther = new Color(126, 229, 255);

    public override void OnCreate()
    {
        _txtNum = transform.Find<Text>("TeamMine/TextNum");
        _txtName = transform.Find<Text>("TeamMine/TextName");
        _txtRobot = transform.Find<Text>("TeamMine/TextRobot");

        _btn = transform.Find<Button>("TeamMine/Button");
    }

    public void OnShow(P_DefenseUnit info )
    {
        _info = info;
       
        // A row counts as its own when the unit's uid equals User.Uid; this drives both the
        // colours and the button's visibility.
        var mine = _info.defense_unit_uid == User.Uid;
        _txtNum.text = info.team_name;
        _txtName.text = _info.uname;
        _txtRobot.text = _info.soldier.ToString();

        _txtNum.color = mine ? _colorMine : _colorOther;
        _txtName.color = mine ? _colorMine : _colorOther;
        _txtRobot.color = mine ? _colorMine : _colorOther;
        _btn.gameObject.SetActive(mine);

        _btn.onClick.SetListener(() =>
        {
            // The retreat is sent with an empty completion callback.
            Uinfo.Instance.ShipYard.RetreatTeam(info.id, info.defense_unit_uid, () => {
            });
        });
    }

    public void OnShow(P_2108DefenceUnit info, Action returnCallback)
    {
        _info = info;

        var mine = info.def_uid == User.Uid;
        // This overload shows the fleet's default name from team_id instead of a team_name string.
        _txtNum.text = GameText.GetFleetCustomDefaultName(_info.team_id);
        _txtName.text = _info.uname;
        _txtRobot.text = _info.soldier.ToString();

        _txtNum.color = mine ? _colorMine : _colorOther;
        _txtName.color = mine ? _colorMine : _colorOther;
        _txtRobot.color = mine ? _colorMine : _colorOther;
        _btn.gameObject.SetActive(mine);

        _btn.onClick.SetListener(() =>
        {
            var alert = Alert.YesNo(Lang.Get("是否放弃驻防"));
            // Confirming closes the alert first, then asks for the revert and passes
            // returnCallback so the caller can react.
            alert.SetYesCallback(()=> {
                alert.Close();
                ActInfo_2108.Instance.Act2108RevertDefence(info.id, info.castle_id, info.land_type, returnCallback);
            });
        });
    }
}
