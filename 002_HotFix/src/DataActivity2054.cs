/*
 * Wraps the cfg_act_2054 dictionary set by Init. Every getter goes through GetData, which throws
 * KeyNotFoundException on a missing id.
 */
using System.Collections.Generic;

public class DataActivity2054
{
    Dictionary<int, cfg_act_2054> _data;
    public void Init(Dictionary<int, cfg_act_2054> data)
    {
        _data = data;
    }

    public cfg_act_2054 GetData(int id)
    {
        cfg_act_2054 data;
        _data.TryGetValue(id, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find act2046 data, id = " + id);
        }
        return data;
    }

    public int GetNeedCount(int id)
    {
        return GetData(id).need_count;
    }

    public string GetDesc(int id)
    {
        return GetData(id).mission_name;
    }

    public P_Item GetReward(int id)
    {
        var data = GetData(id);
        // An empty reward returns null; otherwise the whole string builds a single P_Item.
        if (string.IsNullOrEmpty(data.reward))
        {
            return null;
        }

        return new P_Item(data.reward);
    }
}
