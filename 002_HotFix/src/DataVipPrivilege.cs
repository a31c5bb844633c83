/*
 * Holds VIP level config in a list where the index is used as the VIP level. GetDescById,
 * GetTiliById, GetAutoKillPirateCount, GetBuildingTs and GetBattleReturn return null or 0 for a
 * level past the end. GetVipCode, GetExp and the three boolean getters dereference the result
 * directly, so they throw NullReferenceException there. The GetNeedLvFor methods return the lowest
 * index meeting their condition, or -1 if none does.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// VIP特权配置
/// </summary>
public class DataVipPrivilege
{
    private List<cfg_lv_shop> _data;
    public void Init(List<cfg_lv_shop> data)
    {
        this._data = data;
    }

    public cfg_lv_shop GetVipById(int lv)
    {
        // A negative lv passes this check, and the list indexer then throws
        // ArgumentOutOfRangeException.
        if (lv < _data.Count)
        {
            return _data[lv];
        }
        return null;
    }

    public int GetVipCode(int lv)
    {
        return GetVipById(lv).vip_gift_code;
    }

    public int GetExp(int lv)
    {
        return GetVipById(lv).exp;
    }

    /// <summary>
    /// Returns the first index whose exp is above curExp. With exps [0, 100, 300], curExp 150 gives
    /// 2, and curExp 300 or more gives -1.
    /// </summary>
    public int GetNextLv(int curExp)
    {
        for (int i = 0, end = _data.Count; i < end; i++)
        {
            if (_data[i].exp > curExp)
            {
                return i;
            }
        }
        return -1;
    }

    public string GetDescById(int lv)
    {
        cfg_lv_shop cfgLv = GetVipById(lv);
        if (cfgLv != null)
        {
            return cfgLv.desc;
        }
        return null;
    }

    public int GetTiliById(int lv)
    {
        cfg_lv_shop cfgLv = GetVipById(lv);
        if (cfgLv != null)
        {
            return cfgLv.tili_buy;
        }
        return 0;
    }


    public int GetAutoKillPirateCount(int lv)
    {
        cfg_lv_shop cfgLv = GetVipById(lv);
        if (cfgLv != null)
        {
            return cfgLv.auto_kill_pirate_limit;
        }
        return 0;
    }

    public long GetBuildingTs(int lv)
    {
        cfg_lv_shop cfgLv = GetVipById(lv);
        if (cfgLv != null)
        {
            return cfgLv.building_ts;
        }
        return 0;
    }

    public long GetBattleReturn(int lv)
    {
        cfg_lv_shop cfgLv = GetVipById(lv);
        if (cfgLv != null)
        {
            return cfgLv.battle_return;
        }
        return 0;
    }

    public bool GetSkipFight(int lv)
    {
        return GetVipById(lv).skip_fight;
    }

    public bool GetSwapMisson(int lv)
    {
        return GetVipById(lv).swap_mission;
    }

    public bool GetTalk(int lv)
    {
        return GetVipById(lv).talk;
    }

    public int GetNeedLvForTalk()
    {
        for (int i = 0, end = _data.Count; i < end; i++)
        {
            if (_data[i].talk)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetNeedLvForSwap()
    {
        for (int i = 0, end = _data.Count; i < end; i++)
        {
            if (_data[i].swap_mission)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetNeedLvForSkip()
    {
        for (int i = 0, end = _data.Count; i < end; i++)
        {
            if (_data[i].skip_fight)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetNeedLvForAccel(int accelLevel)
    {
        for (int i = 0, end = _data.Count; i < end; i++)
        {
            // Compares with at least, so accelLevel 2 matches the first level whose accel_fight is
            // 2 or higher.
            if (_data[i].accel_fight >= accelLevel)
            {
                return i;
            }
        }
        return -1;
    }

    public int MaxVip()
    {
        // Returns -1 for an empty list.
        return _data.Count - 1;
    }

    public int GetSumExp()
    {
        return GetExp(MaxVip());
    }

    public int GetLv(int code)
    {
        int lv = -1;
        // Scans the whole list and keeps the last matching record's lv field, not its index, or -1
        // if nothing matches.
        _data.ForEach((data) =>
        {
            if (data.vip_gift_code == code)
            {
                lv = data.lv;

            }
        });
        return lv;
    }
}
