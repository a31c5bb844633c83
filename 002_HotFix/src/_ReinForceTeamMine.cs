/*
 * Lists one of the player's own defense units with a caller-given index, its fleet name, owner and
 * soldier count. Its button asks the shipyard to return that unit and passes the caller's callback
 * through.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _ReinForceTeamMine : ListItem
{
    Text _txtIndex;
    Text _txtTeam;
    Text _txtName;
    Text _txtRobot; 
    Button _btn;

    P_DefenseUnit _info;
    public override void OnCreate()
    {
        _txtIndex = transform.Find<Text>("TextIndex");
        _txtTeam  = transform.Find<Text>("TextTeam");
        _txtName  = transform.Find<Text>("TextName");
        _txtRobot = transform.Find<Text>("TextRobot");
        
        _btn = transform.Find<Button>("Button");
    }
    public void OnShow(P_DefenseUnit info , int i, Action  callback)
    {
        _info = info;
        // The index is shown exactly as passed, so the caller decides whether numbering starts at
        // 0 or 1.
        _txtIndex.text = i.ToString();
        _txtTeam.text = GameText.GetFleetCustomDefaultName(info.team_id);
        _txtName.text = _info.uname;
        _txtRobot.text = _info.soldier.ToString();
        
        _btn.onClick.SetListener(() =>
        {
            Singleton<ShipYardInfo>.Instance.PleaseReturn(info.id, callback);
        });
    }

}
