using System.Collections.Generic;

/// <summary>
/// Reply after fitting or removing equipment.
/// </summary>
public class P_ST_StoreResult
{
	public List<P_ST_ShipInfo> armed_rebel_ship_detail;

	public List<P_ST_Store_Info> armed_equip_list;
}
