/*
 * Keeps the server's world buff list sorted and current. Begin creates the list and subscribes to
 * push 2107. Refresh fetches "getBuffInfo", sorts the result and schedules another refresh just
 * after each active buff ends, then broadcasts WorldBuffUpdate. The query methods read the cached
 * list, so Begin must run before them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 世界地图上世界buff信息
/// </summary>
public class WorldBuffInfo : Singleton<WorldBuffInfo>
{
    public List<ResultItem> BuffList;

    public override void Begin()
    {
        base.Begin();
        BuffList = new List<ResultItem>();
        EventCenter.Instance.AddPushListener(2107, (id, data) => { Refresh(); });
    }

    public void Refresh(Action callback)
    {
        Rpc.Send<List<ResultItem>>("getBuffInfo", null, _resultData =>
        {
            BuffList = _resultData;
            // Buffs sort in three groups: permanent (end_ts -1), then active, then expired. Inside
            // a group the later end_ts comes first, so active buffs ending at 500 and 300 sort as
            // 500, 300.
            BuffList.Sort((s1, s2) =>
            {
                int order1 = GetOrder(s1);
                int order2 = GetOrder(s2);
                if (order1 != order2)
                {
                    return order1 - order2;
                }
                else
                {
                    return s2.end_ts - s1.end_ts;
                }
            });
            for (int i = 0; i < BuffList.Count; i++)
            {
                BuffEndRefresh(BuffList[i]);
            }

            EventCenter.Instance.WorldBuffUpdate.Broadcast();
            if (callback != null)
                callback();
        });
    }

    private int GetOrder(ResultItem info)
    {
        if (info.end_ts == -1)
        {
            return 1;
        }
        else if (info.end_ts > TimeManager.ServerTimestamp)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }

    private void Refresh()
    {
        Refresh(null);
    }

    private void BuffEndRefresh(ResultItem buff)
    {
        int end_ts = buff.end_ts;
        if (end_ts > TimeManager.ServerTimestamp)
        {
            // Buffs with the same end_ts share one scheduled refresh, which is why the check
            // avoids adding a duplicate. The +1 makes the refresh fire after the buff has expired,
            // so it then sorts as expired.
            if (!UpdateManager.Instance.ContainEvent(end_ts + 1, Refresh))
            {
                UpdateManager.Instance.AddEvent(end_ts + 1, Refresh);
            }
        }
    }
    /// <summary>
    /// 通过兵书Id 获得buff加成系数
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public float GetBuffValueById(int itemId)
    {
        for (int i = 0; i < BuffList.Count; i++)
        {
            ResultItem item = BuffList[i];
            if (item.itemid == itemId && item.end_ts >= TimeManager.ServerTimestamp)
            {
                if (Cfg.ItemBuff.GetBuff(itemId)==null)
                {
                    return 0;
                }
                // The value is the second '|' field of the first ',' entry of the config, divided
                // by 10000, so "a|1500,..." gives 0.15. Permanent buffs (end_ts -1) never pass the
                // time test above.
                return int.Parse(Cfg.ItemBuff.GetBuff(itemId).Split(',')[0].Split('|')[1]) / 10000f;
            }
        }

        return 0;
    }
    
    /// <summary>
    /// 显示按钮的红点
    /// </summary>
    /// <returns></returns>
    public int GetBuffOnShow()
    {
        // Counts permanent buffs plus buffs not yet expired, including one that ends exactly at
        // the current server time.
        int count = 0;
        for (int i = 0; i < BuffList.Count; i++)
        {
            if(BuffList[i].end_ts == -1)
            {
                count++;
            }
            else if (BuffList[i].end_ts >= TimeManager.ServerTimestamp)
            {
                count++;
            }
        }
        return count;
    }
}

public class ResultItem
{
    public int itemid;
    public int end_ts;
}
