using System.Collections.Generic;

/// <summary>
/// Reply after choosing a buff, giving the new position and inventory.
/// </summary>
public class P_ST_SelectBuffResult
{
	public List<P_ST_ShipInfo> armed_rebel_ship_detail;

	public List<P_ST_Store_Info> armed_equip_list;

    /**
	 * 飞船位置 
	 */
	public int pos;
}
