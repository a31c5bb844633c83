/*
 * Plain data: ship list, shield figures, castle id, protect timestamp, free repair count and
 * auto_give_soldier mode.
 */
using System.Collections.Generic;

public class P_2108BaseInfo
{
	public List<P_ShipInfo> ship_list;

	public int shield;

	public int shield_max;

	public int shield_add;

	public int castle_id;

	public int protect_ts;

	public int shield_mass;

	public int free_repair_count;

	/// <summary>
	/// 1-50%
	/// 2-100%
	/// 3-免费线路
	/// </summary>
	public int auto_give_soldier;
}
