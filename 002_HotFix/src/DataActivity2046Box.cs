/*
 * Serves box rows filtered by level and step range from the dictionary set by Init. GetNeedExp
 * picks one row's need_exp. GetDataByStep collects every row whose min_step..max_step covers the
 * step, and GetMissionAllReward turns that set into titled reward entries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataActivity2046Box
{
	Dictionary<int, cfg_act_2046_box> _data;
	public void Init(Dictionary<int, cfg_act_2046_box> data)
	{
		_data = data;
	}

	public cfg_act_2046_box GetData(int id)
    {   
		cfg_act_2046_box data;
        _data.TryGetValue(id,out data);
        if (data == null)
        {
			throw new KeyNotFoundException("Can't find act2037 data, id = " + id);
        }
        return data;
    }

    public int GetNeedExp(int lv , int step)
    {
        if (lv <= 0)
        {
            return 0;
        }
        // Levels above 4 use the level 4 row. Example: lv 6 at step 3 returns the need_exp of the
        // level 4 row covering step 3, or 0 if no row covers it.
        lv = Mathf.Min(lv, 4);
        foreach(var item in _data)
        {
            if (item.Value.level == lv && item.Value.min_step <= step && step <= item.Value.max_step)
            {
                return item.Value.need_exp;
            }
        }
        return 0;
    }

    public List<P_Item5> GetMissionAllReward(int step)
    {
        var allData = GetDataByStep(step);
        List<P_Item5> missionRwd = new List<P_Item5>();
        foreach (var item in allData)
        {
            var missionData = new P_Item5();
            missionData.Title = string.Format(Lang.Get("Lv.{0}新春百宝箱"), item.Value.level);
            missionData.get_items = GlobalUtils.ParseItem3(item.Value.rewards);
            missionRwd.Add(missionData);
        }
        return missionRwd;
    }

    public Dictionary<int, cfg_act_2046_box> GetDataByStep(int step)
    {
        var dic = new Dictionary<int, cfg_act_2046_box>();
        foreach (var item in _data)
        {
            if (item.Value.min_step <= step && item.Value.max_step >= step)
            {
                // Results are keyed by the row's id field, so two matching rows with the same id
                // would make Add throw.
                dic.Add(item.Value.id, item.Value);
            }
        }
        return dic;
    }
}
