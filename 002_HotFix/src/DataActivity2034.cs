/*
 * Wraps the cfg_act_2034 dictionary set by Init. GetData throws on a missing id, and
 * GetRewardShipId and GetNeedCount parse string columns of the rows, throwing when the data is
 * empty or malformed.
 */
using System;
using System.Collections.Generic;

public class DataActivity2034
{
	Dictionary<int, cfg_act_2034> _data;
	public void Init(Dictionary<int, cfg_act_2034> data)
	{
		_data = data;
	}
	public cfg_act_2034 GetData(int id)
    {   
		cfg_act_2034 data;
        _data.TryGetValue(id,out data);
        if (data == null)
        {
			throw new KeyNotFoundException("Can't find cfg_act_2034 data, id = " + id);
        }
        return data;
    }
    /// <summary>
    /// Scans rows in dictionary enumeration order and returns the id of the first parsed item from
    /// the first row with a non-empty reward_total. It throws if no row has one.
    /// </summary>
    public int GetRewardShipId()
    {
        foreach(var item in _data)
        {
            if (!string.IsNullOrEmpty(item.Value.reward_total))
            {
                var dataSplit = GlobalUtils.ParseItem(item.Value.reward_total);
                if (dataSplit.Length < 1)
                {
                    throw new System.Exception("cfg_act_2034 reward_total format wrong tid=" + item.Key);
                }
                return dataSplit[0].id;
            }
        }
        throw new System.Exception("cfg_act_2034 find no reward_total");
    }
    /// <summary>
    /// 任务完成条件配置可能为[{0},1001]或者[daimen_yes|{0},1001,1]
    /// 这里只取后一位数字
    /// </summary>
    public int GetNeedCount(int tid)
    {
        var missionfinish = GetData(tid).mission_finish;
        if (string.IsNullOrEmpty(missionfinish))
        {
            throw new System.Exception("cfg_act_2034 mission_finish can't be null tid=" + tid);
        }
        // Only the part after the last '|' is used, and its last comma-separated value is parsed.
        // Example: "a|{0},1001" parses "1001".
        var splitAll = missionfinish.Split('|');
        var splitNums = splitAll[splitAll.Length - 1].Split(',');
        int ret = 0;
        // Surrounding spaces are trimmed, and a value that is not an integer throws rather than
        // giving 0.
        if (!int.TryParse(splitNums[splitNums.Length - 1].Trim(), out ret))
        {
            throw new System.Exception("cfg_act_2034 mission_finish splited should be int tid=" + tid);
        }
        return ret;
    }
}
