/*
 * Holds star-pick point rows as a list and room rows keyed by room id. Rooms are read by id, by a
 * day value in GetSelectFreeCount and at the fixed key 7 for the pick count. GetSelectFreeCount
 * and GetSelectSectNum use the indexer, so a missing key throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 观星回响
/// </summary>
public class DataSeaStarCollection
{
    private List<cfg_star_pick> _points;
    private Dictionary<int, cfg_star_pick_room> _rooms;

    public void Init(List<cfg_star_pick> points, Dictionary<int,cfg_star_pick_room> rooms)
    {
        this._points = points;
        this._rooms = rooms;
    }

    /// <summary>
    /// 根据房间id 获取相关数据
    /// </summary>
    public cfg_star_pick_room GetPoolInfoByrid(int rid)
    {
        cfg_star_pick_room poolData;
        if (this._rooms.TryGetValue(rid, out poolData))
        {
            return poolData;
        }
        throw new Exception("cant find PoolInfo did:" + rid);
    }

    /// <summary>
    /// 座位号 解锁等级
    /// </summary>
    public cfg_star_pick GetPointInfoByPointIdAnLv(int id,int lv)
    {
        cfg_star_pick point = null;
        // Scans the whole list and keeps the last row with this id whose u_lv is at most lv, so
        // the later row in list order wins. Returns null when none qualifies.
        for (int i = 0; i < this._points.Count; i++)
        {
            if (id == this._points[i].id&& lv >= this._points[i].u_lv)
            {
                point = this._points[i];
            }
        }
        return point;
    }

    public int GetSelectFreeCount(int day)
    {
        return _rooms[day].today_free_num;
    }

    // 获得可以选中的一行的个数
    public int GetSelectSectNum()
    {
        return this._rooms[7].pick_num;
    }
}
