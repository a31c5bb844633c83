/*
 * Holds attacker and defender team lists, per-battle results, soldier totals and state fields.
 */
using System.Collections.Generic;

public class P_CircleRuinsBattleReportDetail
{
	public List<P_CircleRuinsReportTeam> atk;
	public List<P_CircleRuinsReportTeam> def;
	public List<P_CircleRuinsBattleReport> result;
	public long atk_soldier;
	public long def_soldier;
	public int state;
	public string atk_state;
}
