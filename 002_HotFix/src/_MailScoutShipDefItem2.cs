/*
 * Displays one assisting defender row with its team name, owner name and troop count; Refresh
 * fills it after OnCreate finds the three texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class _MailScoutShipDefItem2 : ListItem
{
    private Text _team;
    private Text _name;
    private Text _soldier;

    public override void OnCreate()
    {
        _team = transform.Find<Text>("Text_team");
        _name = transform.Find<Text>("Text_name");
        _soldier = transform.Find<Text>("Text_soldier");
    }

    public void Refresh(P_DefenseUnit info)
    {
        _team.text = info.team_name;
        _name.text = info.uname;
        _soldier.text = info.soldier.ToString();
    }
}
