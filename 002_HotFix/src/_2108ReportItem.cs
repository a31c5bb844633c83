/*
 * Fills one battle-result row with each side's player name, team name and losses. OnCreate caches
 * the text widgets by path, and Refresh copies the fields of one report into them.
 */
using UnityEngine;
using UnityEngine.UI;

public class _2108ReportItem : ListItem
{
    Text _textAtkPlayer;
    Text _textDefPlayer;
    Text _textAtkTeam;
    Text _textDefTeam;
    Text _textAtkLoss;
    Text _textDefLoss;
    GameObject _objAtk;
    GameObject _objDef;
    
    public override void OnCreate()
    {
        _textAtkPlayer = transform.Find<Text>("Atk/TextAtkPlayer");
        _textDefPlayer = transform.Find<Text>("Def/TextDefPlayer");
        _textAtkTeam = transform.Find<Text>("Atk/TextAtkTeam");
        _textDefTeam = transform.Find<Text>("Def/TextDefTeam");
        _textAtkLoss = transform.Find<Text>("Atk/TextAtkLoss");
        _textDefLoss = transform.Find<Text>("Def/TextDefLoss");
        _objAtk = transform.Find<GameObject>("Atk");
        _objDef = transform.Find<GameObject>("Def");
    }

    public void Refresh(P_CircleRuinsBattleReport report)
    {
        _textAtkPlayer.text = report.atk_name;
        _textAtkTeam.text = report.atk_team_name;
        // Losses are shown as a negative figure. An atk_loss of 1500 becomes "-" followed by
        // GLobal.NumFormat's text for 1500.
        _textAtkLoss.text = $"-{GLobal.NumFormat(report.atk_loss)}";
        // Defender names and team names are localised through Lang.Get, while the attacker's are
        // shown exactly as received.
        _textDefPlayer.text = Lang.Get(report.def_name);
        _textDefTeam.text = Lang.Get(report.def_team_name);
        _textDefLoss.text = $"-{GLobal.NumFormat(report.def_loss)}";
    }
}
