/*
 * Wraps the radar upgrade config keyed by upgrade level. GetData returns a separate default entry
 * for level 0 without reading the table and throws for any other missing level; the getters each
 * read one field of that entry.
 */
using System;
using System.Collections.Generic;

public class DataRadarLvUp
{
    private cfg_radar_upgrade _lv0Data = new cfg_radar_upgrade();

    public Dictionary<Int32, cfg_radar_upgrade> Data { get; private set; }

    public void Init(Dictionary<Int32, cfg_radar_upgrade> data)
    {
        Data = data;
    }

    public cfg_radar_upgrade GetData(int upgradeLv)
    {
        if(upgradeLv == 0)
        {
            return _lv0Data;
        }
        cfg_radar_upgrade data;
        Data.TryGetValue(upgradeLv, out data);
        if(data == null)
        {
            throw new Exception("can't find cfg_radar_upgrade upgradeLv=" + upgradeLv);
        }
        return data;
    }

    public int GetNeedWire(int upgradeLv)
    {
        return GetData(upgradeLv).need_wire;
    }

    public bool GetExtraUp(int upgradeLv)
    {
        return GetData(upgradeLv).extra_upgrade;
    }

    public int GetReturnWire(int upgradeLv)
    {
        return GetData(upgradeLv).return_wire;
    }

    /// <summary>
    /// Returns a multiplier: a value_add_rate of 0.2 gives 1.2, which GetMainDescByLv applies to
    /// the main params.
    /// </summary>
    public float GetValueAddRate(int upgradeLv)
    {
        return 1 + GetData(upgradeLv).value_add_rate;
    }
}
