/*
 * Wraps the cfg_act_2046 dictionary set by Init. The description, click and reward getters all go
 * through GetData, which throws on a missing id.
 */
using System;
using System.Collections.Generic;

public class DataActivity2046
{
	Dictionary<int, cfg_act_2046> _data;
    private const int boxExpItemId = 41;//活动中奖励宝箱物品id，这个是固定的
	public void Init(Dictionary<int, cfg_act_2046> data)
	{
		_data = data;
	}

	public cfg_act_2046 GetData(int id)
    {   
		cfg_act_2046 data;
        _data.TryGetValue(id,out data);
        if (data == null)
        {
			throw new KeyNotFoundException("Can't find act2046 data, id = " + id);
        }
        return data;
    }

    public string GetDesc(int id)
    {
        return GetData(id).mission_desc;
    }

    public string GetClick(int id)
    {
        return GetData(id).click;
    }

    /// <summary>
    /// Builds one P_Item per comma-separated entry, then appends box_exp of the fixed box item. An
    /// empty rewards string returns null without that extra item.
    /// </summary>
    public List<P_Item> GetRewards(int id)
    {
        var data = GetData(id);
        if (string.IsNullOrEmpty(data.rewards))
        {
            return null;
        }
        var splitted = data.rewards.Split(',');
        var items = new List<P_Item>();
        for(var i = 0; i < splitted.Length; ++i)
        {
            var item = new P_Item(splitted[i]);
            items.Add(item);
        }
        items.Add(new P_Item(boxExpItemId, data.box_exp));
        return items;
    }

}
