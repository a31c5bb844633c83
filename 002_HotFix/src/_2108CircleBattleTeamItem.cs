/*
 * Shows one attacking team beside one defending team in a battle-report list row. OnCreate looks
 * up the child widgets by path once. Refresh must come after it, and it fills each side on its
 * own. When a side's info is null, that side's content is hidden and its empty placeholder is
 * shown instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class _2108CircleBattleTeamItem : ListItem
{
    Text _textAtkPlayer;
    Text _textDefPlayer;
    Text _textAtkTeam;
    Text _textDefTeam;
    GameObject _objAtk;
    GameObject _objDef;
    GameObject _objAtkEmpty;
    GameObject _objDefEmpty;
    
    public override void OnCreate()
    {
        _textAtkPlayer = transform.Find<Text>("Atk/TextAtkPlayer");
        _textDefPlayer = transform.Find<Text>("Def/TextDefPlayer");
        _textAtkTeam = transform.Find<Text>("Atk/TextAtkTeam");
        _textDefTeam = transform.Find<Text>("Def/TextDefTeam");
        _objAtk = transform.Find<GameObject>("Atk");
        _objDef = transform.Find<GameObject>("Def");
        _objAtkEmpty = transform.Find<GameObject>("AtkEmpty");
        _objDefEmpty = transform.Find<GameObject>("DefEmpty");
    }

    public void Refresh(P_CircleRuinsReportTeam atkInfo, P_CircleRuinsReportTeam defInfo)
    {
        if (atkInfo != null)
        {
            _objAtk.SetActive(true);
            _objAtkEmpty.SetActive(false);
            _textAtkPlayer.text = atkInfo.uname;
            // When pos or seq is non-zero, the label is the fleet's default custom name for
            // team_id. Otherwise it is the bare number; for example pos 0, seq 0 and team_id 3
            // show "3".
            _textAtkTeam.text = (atkInfo.pos != 0 || atkInfo.seq != 0) ? GameText.GetFleetCustomDefaultName(atkInfo.team_id) : $"{atkInfo.team_id}";
        }
        else
        {
            _objAtk.SetActive(false);
            _objAtkEmpty.SetActive(true);
        }
        
        if (defInfo != null)
        {
            _objDef.SetActive(true);
            _objDefEmpty.SetActive(false);
            // Unlike the attacker's name, the defender's name goes through Lang.Get before
            // display.
            _textDefPlayer.text = Lang.Get(defInfo.uname);
            _textDefTeam.text = (defInfo.pos != 0 || defInfo.seq != 0) ? GameText.GetFleetCustomDefaultName(defInfo.team_id) : $"{defInfo.team_id}";
        }
        else
        {
            _objDef.SetActive(false);
            _objDefEmpty.SetActive(true);
        }
    }
}
