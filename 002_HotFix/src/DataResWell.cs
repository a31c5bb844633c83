/*
 * Wraps two config maps, one keyed by level and one by id. GetFreeData returns null for a missing
 * level, while GetGoldData throws for a missing id, so callers of GetFreeData must handle null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataResWell
{
    private Dictionary<int, cfg_rebel_pursuit_resource_free> _dataFree;
    private Dictionary<int, cfg_rebel_pursuit_resource_gold> _dataGold;

    public void Init(Dictionary<int, cfg_rebel_pursuit_resource_free> free, Dictionary<int, cfg_rebel_pursuit_resource_gold> gold)
    {
        _dataFree = free;
        _dataGold = gold;
    }

    public cfg_rebel_pursuit_resource_free GetFreeData(int lv)
    {
        cfg_rebel_pursuit_resource_free data;
        _dataFree.TryGetValue(lv, out data);
        return data;
    }

    public cfg_rebel_pursuit_resource_gold GetGoldData(int id)
    {
        cfg_rebel_pursuit_resource_gold data;
        if (_dataGold.TryGetValue(id, out data))
        {
            return data;
        }
        throw new Exception(string.Format("mid not exist ,mid:{0}", id));
    }
}
