/*
 * Looks up item-use entries by item id, where each entry's items string is the reward the item
 * gives. GetItemData throws for unknown ids. The reward getters go through it and return either
 * the raw string, the list parsed by GlobalUtils.ParseItem, or one comma-separated entry.
 */
using System.Collections.Generic;
using System.Linq;

public class DataItemUse
{
    private Dictionary<int, cfg_item_use> Data { get; set; }

    public void Init(Dictionary<int, cfg_item_use> data)
    {
        Data = data;
    }

    public cfg_item_use GetItemData(int itemId)
    {
        cfg_item_use data;
        Data.TryGetValue(itemId, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_item_use info, itemId = " + itemId);
        }

        return data;
    }

    public bool ContainsKey(int itemId)
    {
        return Data.ContainsKey(itemId);
    }

    public string GetItemReward(int itemId)
    {
        return GetItemData(itemId).items;
    }

    public List<P_Item> GetItemRewardList(int itemId)
    {
        return GlobalUtils.ParseItem(GetItemData(itemId).items).ToList();
    }

    /// <summary>
    /// selectIndex picks one comma-separated entry, so index 1 of "1|10,2|20" is "2|20"; an index
    /// past the last entry throws IndexOutOfRangeException.
    /// </summary>
    public string GetItemRewardStr(int itemId, int selectIndex)
    {
        var items = GetItemData(itemId).items;

        return items.Split(',')[selectIndex];
    }
}
