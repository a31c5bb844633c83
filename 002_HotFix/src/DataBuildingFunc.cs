/*
 * Reads building function config per level. Single-level lookups go through the dictionary and
 * return 0 for a level at or below 0 or not present. Capture values scan the place table for a
 * matching level and place, and throw when none matches. Init must run before any lookup.
 */
using System.Collections.Generic;

public class DataBuildingFunc
{
    private Dictionary<int, cfg_lv_building_func> _data;
    private List<cfg_lv_building_func_place> _data2;

    public void Init(Dictionary<int, cfg_lv_building_func> data, List<cfg_lv_building_func_place> data2)
    {
        _data = data;
        _data2 = data2;
    }

    public Dictionary<int, cfg_lv_building_func> GetData()
    {
        return _data;
    }

    public int GetSpeedUpHelpCount(int lv)
    {
        if (lv <= 0 || !_data.ContainsKey(lv))
        {
            return 0;
        }

        return GetData()[lv].help_num;
    }

    public int GetStationMaxCount(int lv)
    {
        if (lv <= 0 || !_data.ContainsKey(lv))
        {
            return 0;
        }

        return _data[lv].team_fleet_count;
    }

    /// <summary>
    /// 获得战舰初始等级限制
    /// </summary>
    public int GetShipOriginLv(int commandCenterLv)
    {
        // Three per command center level below 40, then a flat 120: 25 gives 75, 39 gives 117, and
        // 40 or more give 120.
        if (commandCenterLv < 40)
        {
            return commandCenterLv * 3;
        }
        else
        {
            return 120;
        }
    }

    public int GetSpeedBuff(int lv)
    {
        if (lv <= 0 || !_data.ContainsKey(lv))
        {
            return 0;
        }

        return GetData()[lv].ship_move_rate;
    }
    
    public int GetEquipSpeedRate(int lv)
    {
        if (lv <= 0 || !_data.ContainsKey(lv))
        {
            return 0;
        }

        return GetData()[lv].commander_equip_speed_rate;
    }

    public int GetCaptureRate(int lv, int place)
    {
        // Linear scan returning the first row that matches both level and place.
        for (int i = 0; i < _data2.Count; i++)
        {
            if (_data2[i].lv == lv && _data2[i].place == place)
            {
                return _data2[i].capture_rate;
            }
        }

        throw new System.Exception("cfg_lv_building_func_place find no capture_rate lv=" + lv + " place=" + place);
    }

    public int GetCaptureNum(int lv, int place)
    {
        for (int i = 0; i < _data2.Count; i++)
        {
            if (_data2[i].lv == lv && _data2[i].place == place)
            {
                return _data2[i].capture_num_limit;
            }
        }

        throw new System.Exception("cfg_lv_building_func_place find no capture_num_limit lv=" + lv + " place=" + place);
    }

    public int GetMoonBuildingSpeedRate(int lv)
    {
        if (lv <= 0 || !_data.ContainsKey(lv))
        {
            return 0;
        }

        return GetData()[lv].moon_building_speed_rate;
    }

    public int GetMoonTechSpeedRate(int lv)
    {
        if (lv <= 0 || !_data.ContainsKey(lv))
        {
            return 0;
        }

        return GetData()[lv].moon_tech_speed_rate;
    }
}
