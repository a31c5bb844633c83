/*
 * Reads storage config keyed by building level; GetData throws for an undefined level and every
 * getter goes through it. GetFightNum scales store_max by fight_mod per 10000 and truncates, so
 * store_max 50000 with fight_mod 3 gives 15.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 仓库配置
/// </summary>
public class DataWarehouse
{
    private Dictionary<int, cfg_lv_store> _dic;
    public void Init(Dictionary<int, cfg_lv_store> data)
    {
        this._dic = data;
    }

    public cfg_lv_store GetData(int buildingLv)
    {
        if (!_dic.ContainsKey(buildingLv)) throw new Exception("Undefined storage buildingLv: " + buildingLv);
        return _dic[buildingLv];
    }

    public int GetStorage(int buildingLv)
    {
        return GetData(buildingLv).store_max;
    }

    public int GetFightMod(int buildingLv)
    {
        return GetData(buildingLv).fight_mod;
    }

    public int GetFightNum(int buildingLv)
    {
        return (int)(GetStorage(buildingLv) / 10000f * GetFightMod(buildingLv));
    }
}
