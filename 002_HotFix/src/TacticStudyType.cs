/*
 * Ids of tactic study types; numbered names take consecutive ids, like 20012–20014.
 */
using UnityEngine;

public class TacticStudyType {
	public const int Mass = 20003;
	public const int Reinforce = 20004;
	public const int GreatCredit1 = 20008;
	public const int GreatCredit2 = 20009;
	public const int ImproveDelivery1 = 20012;
	public const int ImproveDelivery2 = 20013;
	public const int ImproveDelivery3 = 20014;
}
