/*
 * Looks up ship dock rows by level and place, with place defaulting to 0, by scanning the list
 * given to Init. CanExpansion, GetRoomCount and GetData answer questions about one level.
 * GetStartLv returns the level of the first place-0 row that has any training rooms.
 */
using System.Collections.Generic;

public class DataShipDock
{
    /// <summary>
    /// 驻防船坞（军港，本部爆米舰矿）
    /// </summary>
    private List<cfg_ship_dock> _data;
    public void Init(List<cfg_ship_dock> data)
    {
        _data = data;
    }

    /// <summary>
    /// 此等级有没有扩建按钮
    /// </summary>
    public bool CanExpansion(int lv, int place = 0)
    {
        // The first matching row decides the answer; no match means no expansion.
        for (int i = 0; i < _data.Count; i++)
        {
            cfg_ship_dock data = _data[i];
            if (data.lv == lv && data.place == place)
            {
                return data.show_expansion == 1;
            }
        }

        return false;
    }

    public int GetRoomCount(int lv, int place = 0)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            cfg_ship_dock data = _data[i];
            if (data.lv == lv && data.place == place)
            {
                return data.training_room_num;
            }
        }

        return 0;
    }

    public int GetStartLv()
    {
        var lv = 0;
        for (var i = 0; i < _data.Count; ++i)
        {
            // Depends on list order: returns the lv of the first qualifying row, or 0 when there
            // is none.
            if (_data[i].place == 0 && _data[i].training_room_num > 0)
            {
                lv = _data[i].lv;
                break;
            }
        }

        return lv;
    }

    public cfg_ship_dock GetData(int lv, int place = 0)
    {
        cfg_ship_dock data = null;
        // Unlike the other lookups this one keeps scanning, so the last matching row wins.
        for (int i = 0; i < _data.Count; i++)
        {
            if (_data[i].lv == lv && _data[i].place == place)
            {
                data = _data[i];
            }
        }

        return data;
    }

    private int GetPlaceByPos(int buildingPos)
    {
        int place = Cfg.Building.GetBuildingPlaceByPos(buildingPos);

        // Position 3022 adds 100 to the place reported for the building.
        if (buildingPos == 3022)
        {
            place += 100;
        }

        return place;
    }
}
