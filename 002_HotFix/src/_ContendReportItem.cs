/*
 * Fills one row of a contend battle report list with the attacker's and defender's names, teams
 * and losses.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ContendReportItem : ListItem
{
	private JDText _textAtkPlayer;

	private JDText _textDefPlayer;

	private JDText _textAtkTeam;

	private JDText _textDefTeam;

	private JDText _textAtkLoss;

	private JDText _textDefLoss;

	private GameObject _objAtk;

	private GameObject _objDef;

	/// <summary>
	/// Caches the child text fields once when the list item is created; Refresh relies on this
	/// having run.
	/// </summary>
	public override void OnCreate()
	{
		_textAtkPlayer = transform.Find<JDText>("Atk/TextAtkPlayer");
		_textDefPlayer = transform.Find<JDText>("Def/TextDefPlayer");
		_textAtkTeam = transform.Find<JDText>("Atk/TextAtkTeam");
		_textDefTeam = transform.Find<JDText>("Def/TextDefTeam");
		_textAtkLoss = transform.Find<JDText>("Atk/TextAtkLoss");
		_textDefLoss = transform.Find<JDText>("Def/TextDefLoss");
		_objAtk = transform.Find<GameObject>("Atk");
		_objDef = transform.Find<GameObject>("Def");
	}

	/// <summary>
	/// Player names pass through Lang.Get, team names are shown as given, and each loss is
	/// formatted by NumFormat and prefixed with a minus sign.
	/// </summary>
	public void Refresh(P_Contend_BattleReport report)
	{
		_textAtkPlayer.text = Lang.Get(report.atk_name);
		_textAtkTeam.text = report.atk_team_name;
		_textAtkLoss.text = $"-{GLobal.NumFormat(report.atk_loss)}";
		_textDefPlayer.text = Lang.Get(report.def_name);
		_textDefTeam.text = report.def_team_name;
		_textDefLoss.text = $"-{GLobal.NumFormat(report.def_loss)}";
	}
}
