/*
 * Holds item price rows keyed by item id. GetShopItemData and GetItemGoldPrice throw
 * KeyNotFoundException for an unknown id. CheckIsForSale does the same lookup but returns a bool,
 * so call it first when the id may be absent.
 */
using System.Collections.Generic;

public class DataShopItem
{
    public Dictionary<int, cfg_item_price> Data { get; set; }
    public void Init(Dictionary<int, cfg_item_price> data)
    {
        Data = data;
    }

    public cfg_item_price GetShopItemData(int itemId)
    {
        Data.TryGetValue(itemId, out cfg_item_price data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_shop_item info, itemId = " + itemId);
        }

        return data;
    }

    /// <summary>
    /// 道具市场中该道具钢（以物易物中的物）价格
    /// </summary>
    public int GetItemGoldPrice(int itemId)
    {
        return GetShopItemData(itemId).price;
    }

    /// <summary>
    /// 该道具是否是以物易物中的所要之物
    /// </summary>
    public bool CheckIsForSale(int itemId)
    {
        Data.TryGetValue(itemId, out cfg_item_price data);
        if (data == null)
        {
            return false;
        }

        return true;
    }
}
