using System.Collections.Generic;

/// <summary>
/// Attack reply; only battle or random is read, depending on the node type.
/// </summary>
public class P_AtkArmedResult 
{
	public P_AtkArmedBattleResult battle;

	public P_AtkArmedRandomResult random;

	public List<P_ST_Buff> buff_list;

	public List<P_ST_Store_Info> armed_equip_list;

	public List<P_ST_ShipInfo> armed_rebel_ship_detail;

	public int pos;
}
