/*
 * Caches supremacy building rows by id and fortress level rows by type and level, and resolves
 * building names, icon paths and sprites from them. Init must run first: it keeps the building
 * dictionary as given and files each level row under its type. Lookups throw on missing data
 * unless a nullable variant is used, and IsTypeFullLv is built on the nullable next-level lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// UI 和 Map
/// </summary>
public class DataStellar 
{
    private Dictionary<int, cfg_supremacy_building> _sBuildingData = new Dictionary<int, cfg_supremacy_building>();
    /// <summary>
    /// Maps type to lv to row; the capacities 3 and 5 are only initial sizes.
    /// </summary>
    private Dictionary<int, Dictionary<int, cfg_supremacy_fortress_lv>> _sLvData = new Dictionary<int, Dictionary<int, cfg_supremacy_fortress_lv>>(3);
    public void Init(Dictionary<int, cfg_supremacy_building> sbData, List<cfg_supremacy_fortress_lv> sLvData)
    {
        _sBuildingData = sbData;
        // Rows are added to the existing nested dictionaries without clearing them, so a repeated
        // type and lv pair, even across two Init calls, makes dic.Add throw ArgumentException.
        for (var i = 0; i < sLvData.Count; i++)
        {
            var cfg = sLvData[i];
            Dictionary<int, cfg_supremacy_fortress_lv> dic;
            _sLvData.TryGetValue(cfg.type, out dic);
            if (dic == null)
            {
                dic = new Dictionary<int, cfg_supremacy_fortress_lv>(5);
                _sLvData.Add(cfg.type, dic);
            }
            dic.Add(cfg.lv, cfg);
        }
    }

    public cfg_supremacy_building GetSBuildingData(int id)
    {
        cfg_supremacy_building res;
        _sBuildingData.TryGetValue(id, out res);
        // A missing id throws instead of returning null, so the name, desc, icon and cost getters
        // below throw too.
        if (res == null)
        {
            throw new Exception("cfg_supremacy_building can't find id " + id);
        }
        return res;
    }
    public string GetSBuildingName(int id)
    {
        return GetSBuildingData(id).name;
    }
    public string GetSBuildingDesc(int id)
    {
        return GetSBuildingData(id).description;
    }
    public string GetSBuildingIconPath(int id, int state = 1)//state 1自己 2 同盟 3敌人
    {
        const string PRE_PATH = "World/PlanetIcon/";
        var icon = GetSBuildingData(id).icon;
        // The icon field is a format string: {0} becomes 2 when PlayerInfo.IsMyLeague(state,
        // false) is true, and 1 otherwise.
        var res = string.Format(PRE_PATH + icon,
            (Singleton<PlayerInfo>.Instance.IsMyLeague(state, false) ? 2 : 1));
        return res;
    }
    public Sprite GetBuildSprite(int id, int state = 1)
    {
        var res = JDResources.Load<Sprite>(GetSBuildingIconPath(id, state));
        // A failed load falls back to the item table's default sprite.
        if (res == null)
        {
            res = Cfg.Item.GetDefaultSprite();
        }
        return res;
    }
    public List<int> GetAllBuildingIdList()
    {
        return _sBuildingData.Keys.ToList();
    }
    public int GetSBuildingCostPoint(int id)
    {
        return GetSBuildingData(id).need_point;
    }
    /// <summary>
    /// With canBeNull false, a missing type or lv throws; with true, either case returns null.
    /// </summary>
    public cfg_supremacy_fortress_lv TryGetTypeAndLv(int type, int lv, bool canBeNull = false)
    {
        cfg_supremacy_fortress_lv res = null;
        Dictionary<int, cfg_supremacy_fortress_lv> dic;
        _sLvData.TryGetValue(type, out dic);
        if (dic == null)
        {
            if (canBeNull)
            {
                return res;
            }
            throw new Exception("cfg_supremacy_fortress_lv find no type =" + type);
        }
        dic.TryGetValue(lv, out res);
        if (res == null)
        {
            if (canBeNull)
            {
                return res;
            }
            throw new Exception("cfg_supremacy_fortress_lv find no lv =" + lv);
        }
        return res;
    }
    public cfg_supremacy_fortress_lv TryGetTypeNextLv(int type, int nowLv)
    {
        return TryGetTypeAndLv(type, nowLv + 1, true);
    }

    /// <summary>
    /// 是否满等级
    /// </summary>
    public bool IsTypeFullLv(int type, int nowLv)
    {
        // Full when no row exists for nowLv + 1; e.g. rows lv 1..5 with nowLv 5 give true, and an
        // unknown type also gives true.
        return TryGetTypeNextLv(type, nowLv) == null;
    }
}

/// <summary>
/// 指挥部id
/// </summary>
public class StellarBuildingId
{
    /// <summary>
    /// 防御营地
    /// </summary>
    public const int DefenseBarracks = 2002;
    /// <summary>
    /// 士兵强化卫星
    /// </summary>
    public const int SoldierEnhancedSatellite = 2003;
    /// <summary>
    /// 战略防御模块
    /// </summary>
    public const int StrategicDefenseModule = 2012;
}
