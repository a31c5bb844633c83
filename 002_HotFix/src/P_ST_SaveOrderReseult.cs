using System.Collections.Generic;

/// <summary>
/// Save-order reply; ship_order is a comma-separated list of team ids.
/// </summary>
public class P_ST_SaveOrderReseult
{
	public List<P_ST_ShipInfo> armed_rebel_ship_detail;

	public List<P_ST_Armed_rebel_detail> armed_rebel_detail;

    /**
	 * 序列字符串 
	 */
	public string ship_order;

    /**
	 * 分队出战的起始位置(中转下服) 
	 */
	public int ship_fight_base;
}
