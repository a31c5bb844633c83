/*
 * Splits cfg_act_20001_shop rows into two lists keyed by activity id: type 1 rows go under 20002
 * and type 2 rows under 20001, and rows of other types are dropped.
 */
using System.Collections.Generic;

public class DataAct20001Shop
{
    public Dictionary<int, List<cfg_act_20001_shop>> _shopItems;
	public void Init(List<cfg_act_20001_shop> data)
	{	
        _shopItems = new Dictionary<int, List<cfg_act_20001_shop>>() {
            {20001, new List<cfg_act_20001_shop>() },
            {20002, new List<cfg_act_20001_shop>() }
        };
        for (var i = 0; i < data.Count; i ++)
        {
            var type = data[i].type;
            switch (type)
            {
                case 1:
                    _shopItems[20002].Add(data[i]);
                    break;
                case 2:
                    _shopItems[20001].Add(data[i]);
                    break;
            }
        }
	}
    public List<cfg_act_20001_shop> GetShopItems(int actId)
    {
        List<cfg_act_20001_shop> items = new List<cfg_act_20001_shop>();
        // For any actId other than 20001 or 20002, TryGetValue sets items to null, so null is
        // returned.
        _shopItems.TryGetValue(actId, out items);
        return items;
    }
}
