using System;
using System.Collections.Generic;

/// <summary>
/// 观星回响
/// </summary>
public class DataSeaStarCollection
{
    private List<cfg_star_pick> _data1;
    private Dictionary<int, cfg_star_pick_room> _data2;

    public void Init(List<cfg_star_pick> data1, Dictionary<int,cfg_star_pick_room> data2)
    {
        this._data1 = data1;
        this._data2 = data2;
    }

    /// <summary>
    /// 根据房间id 获取相关数据
    /// </summary>
    public cfg_star_pick_room GetPoolInfoByrid(int rid)
    {
        cfg_star_pick_room poolData;
        if (this._data2.TryGetValue(rid, out poolData))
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
        for (int i = 0; i < this._data1.Count; i++)
        {
            // Keeps the last matching row in list order whose unlock level the player meets.
            if (id == this._data1[i].id&& lv >= this._data1[i].u_lv)
            {
                point = this._data1[i];
            }
        }
        return point;
    }

    public int GetSelectFreeCount(int day)
    {
        // Room ids double as day numbers here.
        return _data2[day].today_free_num;
    }

    // 获得可以选中的一行的个数
    public int GetSelectSectNum()
    {
        // Row pick count is read from room 7 only; throws if room 7 is absent.
        return this._data2[7].pick_num;
    }
}
