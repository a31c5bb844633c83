/*
 * Looks up resolve entries by id, throwing KeyNotFoundException for unknown ids, and turns their
 * item lists into rich-text reward lines or a cost item.
 */
using System;
using System.Collections.Generic;


public class DataWorkShopResolve
{
	private Dictionary<int, cfg_work_shop_resolve> _data;

	public void Init(Dictionary<int, cfg_work_shop_resolve> data) {
		_data = data;
	}

	public cfg_work_shop_resolve GetData(int id) {
		cfg_work_shop_resolve item;
		_data.TryGetValue(id, out item);
		if (item == null) {
			throw new KeyNotFoundException("Can't find the cfg_work_shop_resolve  data, id = " + id);
		}
		return item;
	}
	public String GetRewardById(int id)
	{
		
		// resolve_item holds "id|min|max" entries separated by commas. Each becomes a coloured
		// name-and-count segment followed by "、", and the last separator is cut off. For example,
		// "1001|5|5,1002|1|3" gives an "x5" segment and an "x(1-3)" segment. An empty string
		// yields one empty entry, and int.Parse throws on it.
		var entries = GetData(id).resolve_item.Split(',');
		var str = "";
		foreach (string item in entries)
		{
            var fields = item.Split('|');
		    // The first field is the item id.
		    var itemId = int.Parse(fields[0]);
            var minCount = int.Parse(fields[1]);
            var maxCount = int.Parse(fields[2]);
            if (minCount == maxCount)
            {
                // A fixed count goes through NumFormat, while a range prints min and max
                // unformatted.
                str += string.Format("<Color=#ffcc00><Color={2}>{0}</Color>x{1}</Color>、", Cfg.Item.GetItemName(itemId), GLobal.NumFormat(minCount), _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(itemId)));
            }
            else
            {
                str += string.Format("<Color=#ffcc00><Color={3}>{0}</Color>x({1}-{2})</Color>、", Cfg.Item.GetItemName(itemId), minCount, maxCount, _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(itemId)));
            }
		}
		str = str.Substring(0, str.Length - 1);
		return str;
	}
    public String GetIncreaseById(int id)
    {

        // Uses the same parsing and formatting as GetRewardById, applied to resolve_increase.
        var entries = GetData(id).resolve_increase.Split(',');
        var str = "";
        foreach (string item in entries)
        {
            var fields = item.Split('|');
            var itemId = int.Parse(fields[0]);
            var minCount = int.Parse(fields[1]);
            var maxCount = int.Parse(fields[2]);
            if (minCount == maxCount)
            {
                str += string.Format("<Color=#ffcc00><Color={2}>{0}</Color>x{1}</Color>、", Cfg.Item.GetItemName(itemId), GLobal.NumFormat(minCount), _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(itemId)));
            }
            else
            {
                str += string.Format("<Color=#ffcc00><Color={3}>{0}</Color>x({1}-{2})</Color>、", Cfg.Item.GetItemName(itemId), minCount, maxCount, _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(itemId)));
            }
        }
        str = str.Substring(0, str.Length - 1);
        return str;
    }
    public P_Item GetCostById(int id)
	{
		// need_item is passed whole to the P_Item constructor.
		return new P_Item(GetData(id).need_item);
	}
}
