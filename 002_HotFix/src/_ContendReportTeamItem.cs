/*
 * Shows one row of a contend report with an attacker side and a defender side; each side is filled
 * from its own team record or hidden when that record is null.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _ContendReportTeamItem : ListItem
{
    JDText _textAtkPlayer;
    JDText _textDefPlayer;
    JDText _textAtkTeam;
    JDText _textDefTeam;
    GameObject _objAtk;
    GameObject _objDef;

    public override void OnCreate()
    {
        _textAtkPlayer = transform.Find<JDText>("Atk/TextAtkPlayer");
        _textDefPlayer = transform.Find<JDText>("Def/TextDefPlayer");
        _textAtkTeam = transform.Find<JDText>("Atk/TextAtkTeam");
        _textDefTeam = transform.Find<JDText>("Def/TextDefTeam");
        _objAtk = transform.Find<GameObject>("Atk");
        _objDef = transform.Find<GameObject>("Def");
    }

    public void Refresh(P_ContendReportTeam atkInfo, P_ContendReportTeam defInfo)
    {
        if (atkInfo != null)
        {
            _objAtk.SetActive(true);
            _textAtkPlayer.text = Lang.Get(atkInfo.uname);
            // A non-zero pos or seq gets the fleet's default custom name; when both are zero the
            // raw team_id is shown, so team_id 3 displays as "3".
            _textAtkTeam.text = atkInfo.pos != 0 || atkInfo.seq != 0 ? GameText.GetFleetCustomDefaultName(atkInfo.team_id) : atkInfo.team_id.ToString();

        }
        else
        {
            _objAtk.SetActive(false);
        }

        if (defInfo != null)
        {
            _objDef.SetActive(true);
            _textDefPlayer.text = Lang.Get(defInfo.uname);
            // Same rule as the attacker side.
            _textDefTeam.text = defInfo.pos != 0 || defInfo.seq != 0 ? GameText.GetFleetCustomDefaultName(defInfo.team_id) : defInfo.team_id.ToString();
        }
        else
        {
            _objDef.SetActive(false);
        }
    }
}
