/*
 * Wraps the throne-commander config keyed by level and adds helpers that read player state through
 * Uinfo and texts through Lang and Cfg.ThroneHall. Init must be called before any lookup. GetData
 * throws KeyNotFoundException for a missing level, and every level-based method goes through it.
 */
using System;
using System.Collections.Generic;
//王座指挥官配置数据
public class DataThroneCmd
{
    private Dictionary<int, cfg_throne_commander> _data;
    public void Init(Dictionary<int, cfg_throne_commander> data)
    {
        this._data = data;
    }

    public cfg_throne_commander GetData(int lv)
    {
        cfg_throne_commander _return;
        _data.TryGetValue(lv, out _return);

        if (_return == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_throne_commander data, tid = " + lv);
        }
        return _return;
    }

    public int GetCount()
    {
        return _data.Count;
    }
    //根据王座厅等级，type槽位类型，slot槽位序号
    public int GetNeedLv(int lv, int type, int slot)
    {
        // Type 0 returns radar_open whatever the slot. Types 1 and 2 accept slots 4 to 6, and type
        // 4 accepts only slot 6. Any other combination, including type 3, throws. For example
        // GetNeedLv(lv, 2, 5) returns wall_ship_nc_lv5.
        cfg_throne_commander data = GetData(lv);
        if (type == 0)
        {
            return data.radar_open;
        }
        else if (type == 1)//采集舰
        {
            if (slot == 4)
            {
                return data.gather_ship_nc_lv4;
            }
            else if (slot == 5)
            {
                return data.gather_ship_nc_lv5;
            }
            else if (slot == 6)
            {
                return data.gather_ship_nc_lv6;
            }
        }
        else if (type == 2)//噬帝舰
        {
            if (slot == 4)
            {
                return data.wall_ship_nc_lv4;
            }
            else if (slot == 5)
            {
                return data.wall_ship_nc_lv5;
            }
            else if (slot == 6)
            {
                return data.wall_ship_nc_lv6;
            }
        }
        else if (type == 4)//突击转运舰
        {
            if (slot == 6)
            {
                return data.ship_nc_lv6;
            }
        }
        throw new Exception("cfg_throne_commander can't find type" + type + "slot=" + slot);
    }

    //升级当前等级需要的经验
    public int GetExp(int lv)
    {
        return GetData(lv).exp;
    }

    public int GetSDTeamCount()
    {
        // Starts at 1, rises to 2 at ulevel 81 and to 3 at ulevel 84. From 84 it reads the config
        // row at the level returned by GetBuildingLv(26) and raises the count to 4, 5 or 6 as
        // ulevel reaches wall_ship_nc_lv4, lv5 and lv6. Example: ulevel 90 with thresholds 88, 92
        // and 95 gives 4. Later checks overwrite earlier ones.
        int _teamRunningCount = 1;
        int lv = Uinfo.Instance.Building.GetBuildingLv(26);
        int lv1 = Uinfo.Instance.Player.Info.ulevel;
        if (lv1 >= 81)
        {
            _teamRunningCount = 2;
        }

        if (lv1 >= 84)
        {
            _teamRunningCount = 3;
        }

        if (lv1 >= 84)
        {
            cfg_throne_commander throne = GetData(lv);
            if(lv1 >= throne.wall_ship_nc_lv4)
            {
                _teamRunningCount = 4;
            }
            if(lv1 >= throne.wall_ship_nc_lv5)
            {
                _teamRunningCount = 5;
            }
            if(lv1 >= throne.wall_ship_nc_lv6)
            {
                _teamRunningCount = 6;
            }
        }
        return _teamRunningCount;
    }

    //根据新增的船只槽位描述
    public string GetShipLockDesc(int i)
    {
        // Slots 2 and 3 use the fixed levels 81 and 84 that GetSDTeamCount also uses. Slots 4 to 6
        // name the throne hall mission of type 2 whose param equals the slot, and GetIdByType
        // throws if no such mission exists. Any other slot gives an empty string.
        switch (i)
        {
            case 2:
                return string.Format(Lang.Get("指挥官{0}级解锁"), 81);
            case 3:
                return string.Format(Lang.Get("指挥官{0}级解锁"), 84);
            case 4:
                return string.Format(Lang.Get("完成王座厅任务{0}解锁"), Cfg.ThroneHall.GetMissionName(Cfg.ThroneHall.GetIdByType(2, 4)));
            case 5:
                return string.Format(Lang.Get("完成王座厅任务{0}解锁"), Cfg.ThroneHall.GetMissionName(Cfg.ThroneHall.GetIdByType(2, 5)));
            case 6:
                return string.Format(Lang.Get("完成王座厅任务{0}解锁"), Cfg.ThroneHall.GetMissionName(Cfg.ThroneHall.GetIdByType(2, 6)));
            default:
                return string.Empty;
        }
    }
}
