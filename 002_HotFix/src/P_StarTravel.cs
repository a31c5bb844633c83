using System.Collections.Generic;

/// <summary>
/// Full voyage snapshot returned by getArmedRebelInfo.
/// </summary>
public class P_StarTravel
{
	public List<P_ST_Armed_rebel_detail> armed_rebel_detail;

	public List<P_ST_Buff> buff_list;

    /**
	 * 太空远航 信息 
	 */
	public P_ST_Armed_rebel_info armed_rebel_info;

	public List<P_ST_ShipInfo> armed_rebel_ship_detail;
}
