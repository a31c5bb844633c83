using System;
using System.Collections.Generic;

/// <summary>
/// Shop info; after deserializing, OnToObject expands items_ids into itemList.
/// </summary>
public class P_ST_Shop_Info : IProtocolPostprocess
{
    /**
	 * 商店物品 
	 */
	public string items_ids;

    /**
	 * 下次刷新时间 
	 */
	public int next_refresh_ts;

    /**
	 * 已刷新次数 
	 */
	public int refresh_count;

    public int coin_num;

	public List<P_ST_ShopItem> itemList = new List<P_ST_ShopItem>(4); 

    /// <summary>
    /// "4,5|6" gives two slots: {4,0} and {5,6}. A null items_ids throws.
    /// </summary>
    public void OnToObject()
    {
        itemList.Clear();
        string[] items = items_ids.Split(',');
        for (int i = 0; i < items.Length; i++)
        {
            P_ST_ShopItem itemValue = ParseItem(items[i]);
            itemList.Add(itemValue);
        }
    }

    /// <summary>
    /// An empty or non-numeric part throws. Anything after the second "|" is ignored.
    /// </summary>
    public P_ST_ShopItem ParseItem(string itemStr)
    {
        P_ST_ShopItem stItem = new P_ST_ShopItem();
        string[] itemSplit = itemStr.Split('|');
        if (!int.TryParse(itemSplit[0], out stItem.shop_id1)) {
			throw new Exception("items_ids format wrong items_ids=" + items_ids);
		}
        if (itemSplit.Length > 1 && !int.TryParse(itemSplit[1], out stItem.shop_id2))
        {
            throw new Exception("items_ids format wrong items_ids=" + items_ids);
        }
        return stItem;
    }

}
