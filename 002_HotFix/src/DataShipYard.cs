/*
 * Serves yard shield rows and yard upgrade rows, both keyed by level. Most methods read the
 * building level at a position from the BuildingInfo singleton and then fetch that level's row
 * with GetData2. GetData2 and GetShieldData throw on a missing level instead of returning null, so
 * the null checks after them never take effect. The building position also selects the
 * defense-count column. The max level comes from Cfg.Building with building type 8 and buildingPos
 * / 1000.
 */
using System;
using System.Collections.Generic;
public class DataShipYard
{
    /// <summary>
    /// Yard upgrade rows by level.
    /// </summary>
    private Dictionary<int, cfg_lv_yard> _data2;
    /// <summary>
    /// Shield rows by level.
    /// </summary>
    private Dictionary<int, cfg_lv_yard_shield> _data;
    public void Init(Dictionary<int, cfg_lv_yard> data2, Dictionary<int, cfg_lv_yard_shield> data)
    {
        _data = data;
        _data2 = data2;
    }

    /// <summary>
    /// 军港防御罩
    /// </summary>
    public cfg_lv_yard_shield GetShieldData(int lv)
    {
        _data.TryGetValue(lv, out cfg_lv_yard_shield data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find cfg_lv_yard_shield data, lv = " + lv);
        }

        return data;
    }
    /// <summary>
    /// 本部军港升级
    /// </summary>
    public cfg_lv_yard GetData2(int lv)
    {
        _data2.TryGetValue(lv, out cfg_lv_yard data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find yard data, lv = " + lv);
        }

        return data;
    }

    public int GetShipMonstMax(int buildingPos)
    {
        int lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        cfg_lv_yard data = GetData2(lv);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find yard data, lv = " + lv);
        }

        return data.ship_num;
    }

    public bool CanGetMoreMonst(int buildingPos)
    {
        int lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        // Checks the max level first so that GetData2 is never asked for a level past the cap,
        // where it would throw. Example: position 2008 uses 2008 / 1000 = 2.
        if (lv + 1 > Cfg.Building.GetMaxBuildingLv(8, buildingPos / 1000))
        {
            return false;
        }
        var data = GetData2(lv + 1);
        if (data == null)
        {
            return false;
        }
       
        return true;
    }

    /// <summary>
    /// 下一次增加舰船解锁军港等级
    /// </summary>
    public int GetNextMonstUnlockLv(int buildingPos)
    {
        int lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        cfg_lv_yard data = GetData2(lv);
        // The loop runs up to max - lv, so the max level itself is checked. Returns 0 when
        // there is no later gain.
        for (int i = 1; i <= Cfg.Building.GetMaxBuildingLv(8, buildingPos / 1000) - lv; i++)
        {
            cfg_lv_yard data2 = GetData2(lv + i);
            // Example: at lv 5 with ship_num 3, if lv 6 also has 3 and lv 7 has 4, the method
            // returns 7.
            if (data2.ship_num - data.ship_num > 0)
            {
                return data2.lv;
            }
        }

        return 0;
    }

    public bool ShipMonstCanUpgrade(int lv, int qua, int buildingPos)
    {
        int buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        cfg_lv_yard data = GetData2(buildingLv);
        // Returns false only when both level and quality have reached their caps. Example: with
        // caps lv 10 and qua 3, lv 10 with qua 2 still returns true.
        if (lv >= data.ship_lv_max && qua >= data.ship_qua_max)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 军港升级所需科技点数
    /// </summary>
    public int GetLvUpCost(int buildingPos)
    {
        int lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        cfg_lv_yard data = GetData2(lv);
        if (data == null)
        {
            return -1;
        }

        // upgrade_cost must be one integer; any other text makes int.Parse throw.
        return int.Parse(data.upgrade_cost);
    }

    public P_Item GetRepairCost(int buildingPos)
    {
        P_Item p = new P_Item();
        int lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        cfg_lv_yard data = GetData2(lv);

        // repair_cost has the form "id|count". Example: "1001|50" gives id 1001 and count 50.
        p.id = int.Parse(data.repair_cost.Split('|')[0]);
        p.count = int.Parse(data.repair_cost.Split('|')[1]);
        return p;
    }

    public int GetMaxDefenceUnits(int buildingPos)
    {
        int lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        cfg_lv_yard data = GetData2(lv);
       
        if (data == null)
        {
            return 0;
        }

        // Positions 8, 1008, 2008 and 3008 each read their own column; any other position falls
        // back to defense_units_num.
        if (buildingPos == 8)
        {
            return data.defense_units_num;
        }
        else if (buildingPos == 1008)
        {
            return data.defense_units_num_1;
        }
        else if (buildingPos == 2008)
        {
            return data.defense_units_num_2;
        }
        else if (buildingPos == 3008)
        {
            return data.defense_units_num_3;
        }

        return data.defense_units_num;
    }

    public string GetEmbassySub(int buildingPos)
    {
        string str = "";
        // Takes the first row, in the dictionary's enumeration order, whose count for this
        // position is above zero. Returns an empty string when there is none or the position is
        // not one of the four.
        foreach (var item in _data2)
        {
            int count = 0;
            if (buildingPos == 8)
            {
                count = item.Value.defense_units_num;
            }
            if (buildingPos == 1008)
            {
                count = item.Value.defense_units_num_1;
            }
            if (buildingPos == 2008)
            {
                count = item.Value.defense_units_num_2;
            }
            if (buildingPos == 3008)
            {
                count = item.Value.defense_units_num_3;
            }
            if (count > 0)
            {
                str = string.Format(Lang.Get("军港{0}级\n可获得{1}个驻防舰队空位"), item.Key, count);
                break;
            }
        }

        return str;
    }
}
