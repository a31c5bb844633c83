/*
 * Looks up cfg_act_2048 rows by day and step from the dictionary set by Init. GetData throws on a
 * missing id. The day queries scan all rows and return 0 or an empty list when nothing matches.
 */
using System;
using System.Collections.Generic;

public class DataActivity2048
{
	Dictionary<int, cfg_act_2048> _data;
	public void Init(Dictionary<int, cfg_act_2048> data)
	{
		_data = data;
	}

	public cfg_act_2048 GetData(int id)
    {   
		cfg_act_2048 data;
        _data.TryGetValue(id,out data);
        if (data == null)
        {
			throw new KeyNotFoundException("Can't find act2048 data, id = " + id);
        }
        return data;
    }

    public int GetCaptainIdByDay(int day, int step)
    {
        foreach (var item in _data)
        {
            // Only an exact min_step match counts here, unlike the min_step..max_step range used
            // by GetRewardByDay.
            if (item.Value.min_step == step && item.Value.day == day)
            {
                return item.Value.captain_id;
            }
        }
        return 0;
    }

    public List<P_Item> GetRewardByDay(int day, int step)
    {
        List<P_Item> rewards = new List<P_Item>();
        foreach (var item in _data)
        {
            if (item.Value.day == day && item.Value.min_step <= step && step <= item.Value.max_step)
            {
                var items = item.Value.contents.Split(',');
                foreach(var p3 in items)
                {
                    // Skips empty pieces, such as the one after a trailing comma.
                    if (!string.IsNullOrEmpty(p3))
                    {
                        P_Item eachReward = new P_Item(p3);
                        rewards.Add(eachReward);
                    }                   
                }
                // Only the first matching row contributes rewards.
                break;
            }
        }
        return rewards;
    }
}
