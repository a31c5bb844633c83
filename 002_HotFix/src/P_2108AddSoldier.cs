/*
 * Data holder with a single ship_list of P_ShipInfo entries and nothing else.
 */
using System.Collections.Generic;

public class P_2108AddSoldier
{
	public List<P_ShipInfo> ship_list;
}
