/*
 * Wraps the goal gift table: GetData throws KeyNotFoundException for an unknown id, and the other
 * getters read or parse one field of that row.
 */
using System.Collections.Generic;

/// <summary>
/// 目标礼包
/// </summary>
public class DataGiftGoal
{
    // 缓存所有_tb_gift_goal的数据
    public Dictionary<int, cfg_gift_goal> Data { get; private set; }

    public void Init(Dictionary<int, cfg_gift_goal> data)
    {
        Data = data;
    }

    public cfg_gift_goal GetData(int id)
    {
        cfg_gift_goal tmpData;
        Data.TryGetValue(id, out tmpData);
        if (tmpData == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_gift_goal info, id = " + id);
        }
        return tmpData;
    }

    public int GetGoalOfGold(int id)
    {
        var condition = GetData(id).finish_condition;
        if (string.IsNullOrEmpty(condition))
            return 0;

        var conditions = condition.Split('|');
        // Only a condition of kind "5" carries a gold goal, e.g. "5|300" returns 300; any other
        // kind or an empty condition returns 0.
        if (conditions[0].Equals("5"))
            return int.Parse(conditions[1]);

        return 0;
    }

    /// <summary>
    /// 得到循环周期（秒）
    /// </summary>
    public long GetCycleTime1(int id)
    {
        // refresh_period is in days and is converted to seconds: 2 days gives 2*24*3600 = 172800.
        return GetData(id).refresh_period * 24 * 3600;
    }


    public string GetDesc(int id)
    {
        return GetData(id).desc;
    }

    /// <summary>
    /// 得到目标名字
    /// </summary>
    public string GetName(int id)
    {
        return GetData(id).name;
    }

    // <item id, count>
    public List<GiftItem> GetItemList(int id)
    {
        var data = GetData(id);
        if (string.IsNullOrEmpty(data.contents))
        {
            // Returns null rather than an empty list when contents is empty; unlike DataGift, "0"
            // is not treated as empty and is passed on to GiftItem.
            return null;
        }
        string[] items = data.contents.Split(',');
        List<GiftItem> list = new List<GiftItem>();
        foreach (var t in items)
        {
            GiftItem giftItem = new GiftItem(t);
            list.Add(giftItem);
        }
        return list;
    }

}
