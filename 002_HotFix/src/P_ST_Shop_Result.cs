using System.Collections.Generic;

/// <summary>
/// Purchase reply containing the new sell list and inventory.
/// </summary>
public class P_ST_Shop_Result
{
    /**
	 * 物品花费 
	 */
	public string cost_item;

    /**
	 * 出售物品 
	 */
	public string sell_items;

    /**
	 * 背包道具 
	 */
	public List<P_ST_Store_Info> armed_equip_list;
}
