/*
 * Loads the tech config table and builds lookups over it for the other getters. Init must run once
 * before any getter. It first deletes blocked ids from the dictionary it was given. It then lists
 * the ttype of each level-1 tech under the building position that the tech's tid range maps to.
 * Finally it groups tids by the tech-center level (blvneed2) needed to unlock them, for records
 * whose blvPos is 6 or 3006. Single-record getters all go through GetTechData, which throws for an
 * absent tid, so callers unsure of a tid should check IsTechExist first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataTech
{

    /// <summary>
    /// This is the same dictionary object passed to Init, so removing blocked ids there also
    /// changes the caller's dictionary.
    /// </summary>
    private Dictionary<int, cfg_tech> _data;
    /// <summary>
    /// The only keys are the four building positions preset in the constructor. Lists are appended
    /// to on every Init and never cleared, so calling Init twice adds each type a second time.
    /// </summary>
    private Dictionary<int, List<int>> _posToTypeList;

    /// <summary>
    /// The field is readonly but the list is handed out as-is by ShipAttTech, so callers can change
    /// its contents.
    /// </summary>
    private readonly List<int> _shipAttTech;

    public List<int> ShipAttTech
    {
        get
        {
            return _shipAttTech;
        }
    }

    /// <summary>
    /// Maps a main tech-center level (blvneed2) to the tids of techs whose blvPos is 6. Values are
    /// in the dictionary's enumeration order.
    /// </summary>
    private Dictionary<int, List<int>> _mainTechCenterLvToTechUnlock;
    /// <summary>
    /// Same grouping as the main-center map, for techs whose blvPos is 3006.
    /// </summary>
    private Dictionary<int, List<int>> _moon3TechCenterLvToTechUnlock;
    
    public DataTech()
    {
        // The capacity of 16 is only a starting size. GetBuildingPosByTid returns exactly these
        // four keys, so the indexer in Init always finds a list.
        _posToTypeList = new Dictionary<int, List<int>>()
        {
            {6, new List<int>(16)},
            {1006, new List<int>(16) },
            {2006, new List<int>(16) },
            {3006, new List<int>(16) }
        };
       
        _shipAttTech = new List<int>()
        {
            9000,
            22100,23100,24100,25100,26100,//舰船训练学院
            38000,//战术训练
            1010000,
            1003000,1011000,1013000,1014000,1015000,1016000,//1号VC
            2003000,2010000,2012000,2013000,2014000,2015000,2024000,//2号VC
            3010000,3011000,3012000,3013000,3015000,3016000,3003000,//3号VC
        };
        _mainTechCenterLvToTechUnlock = new Dictionary<int, List<int>>();
        _moon3TechCenterLvToTechUnlock = new Dictionary<int, List<int>>();
    }
    /// <summary>
    /// 根据科技ID获取其所属的建筑位置
    /// </summary>
    /// <param name="tid"></param>
    /// <returns></returns>
    private int GetBuildingPosByTid(int tid)
    {
        // Maps a tid to its position by range, for example 9000 gives 6, 1003000 gives 1006 and
        // 2003000 gives 2006. Any tid of 3000000 or more gives 3006, and negative tids fall into
        // the first branch and give 6.
        if (tid<1000000)
        {
            return 6;
        }else if (tid < 2000000)
        {
            return 1006;
        }
        else if (tid < 3000000)
        {
            return 2006;
        }
        else
        {
            return 3006;
        }
    }
    public void Init(Dictionary<int, cfg_tech> data)
    {
        // Blocked ids are removed before indexing, so they never reach the type or unlock lists,
        // and GetTechData later throws for them. Removing an id that is not present does nothing.
        this._data = data;
        //移除被屏蔽的科技
        for (int i = 0; i < GlobalUtils._blockTech.Count; i++)
        {
            int id = GlobalUtils._blockTech[i];
            _data.Remove(id);
        }
        foreach (var v in data.Values)
        {
            // Only level-1 records add their ttype, so each type is listed once per position
            // unless several level-1 records share a type.
            if(v.tlv == 1)
            {
                int buildingPos = GetBuildingPosByTid(v.tid);
                _posToTypeList[buildingPos].Add(v.ttype);
            }
            Dictionary<int, List<int>> centerUpToTechUnlock = null;
            // Any blvPos other than 6 or 3006 leaves the target map null, so those techs are not
            // indexed by center level.
            switch (v.blvPos)
            {
                case 6:
                    centerUpToTechUnlock = this._mainTechCenterLvToTechUnlock;
                    break;
                case 3006:
                    centerUpToTechUnlock = this._moon3TechCenterLvToTechUnlock;
                    break;
                default:
                    break;
            }
            if(centerUpToTechUnlock != null)
            {
                // For example, a tech with tid 22100, blvPos 6 and blvneed2 5 is appended to
                // _mainTechCenterLvToTechUnlock[5].
                int centerLv = v.blvneed2;
                if (!centerUpToTechUnlock.ContainsKey(centerLv))
                {
                    centerUpToTechUnlock.Add(centerLv, new List<int>());
                }
                centerUpToTechUnlock[centerLv].Add(v.tid);
            }
        }
    }

    /// <summary>
    /// Returns the internal list itself, not a copy. Any pos other than the four preset keys throws
    /// instead of returning null.
    /// </summary>
    public List<int> GetTypeListByPos(int pos)
    {
        List<int> list;
        _posToTypeList.TryGetValue(pos, out list);
        if (list == null)
        {
            throw new Exception("Can't find the ttype list data, pos = " + pos);
        }

        return list;
    }

    public int GetTechValue(int tid)
    {
        return GetTechData(tid).tvalue;
    }

    /// <summary>
    /// Parses the comma-separated is_building_related field, so "6,1006" gives [6, 1006]. A null or
    /// empty field gives null, and a non-numeric piece such as the empty one in "6,,7" makes
    /// int.Parse throw.
    /// </summary>
    public List<int> GetBuildingPos(int tid)
    {
        string str = GetTechData(tid).is_building_related;
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        List<int> li = new List<int>();
        string[] temp = str.Split(',');
        for (int i = 0; i < temp.Length; i++)
        {
            li.Add(int.Parse(temp[i]));
        }
        return li;
    }

    /// <summary>
    /// Throws for any tid not in the table, including ids removed as blocked in Init.
    /// </summary>
    public cfg_tech GetTechData(int tid)
    {
        cfg_tech _return;
        _data.TryGetValue(tid, out _return);

        if (_return == null)
        {
            throw new Exception("Can't find the tech cfg data, tid = " + tid);
        }
        return _return;
    }

    /// <summary>
    /// Non-throwing counterpart to GetTechData for callers that only need to know whether a tid
    /// exists.
    /// </summary>
    public bool IsTechExist(int tid)
    {
        cfg_tech _return;
        _data.TryGetValue(tid, out _return);

        return _return != null;
    }
    public string GetTechName(int tid)
    {
        return GetTechData(tid).tname;
    }

    public string GetTechDesc(int tid)
    {
        return GetTechData(tid).tdesc;
    }

    public int GetTechLv(int tid)
    {
        return GetTechData(tid).tlv;
    }

    public Sprite GetTechIcon(int tid)
    {
        string icon = GetTechData(tid).icon;
        // The icon path is the icon field under "Tech/", so an icon value "a" loads "Tech/a".
        return JDResources.Load<Sprite>("Tech/" + icon);
    }

    public int GetTechType(int tid)
    {
        return GetTechData(tid).ttype;
    }

    /// <summary>
    /// Derives the base tech id by adding one to the type, so ttype 12000 gives 12001.
    /// </summary>
    public int GetBaseTech(int ttype)
    {
        return ttype + 1;
    }

    /// <summary>
    /// Returns the stored list for a known level, otherwise a new empty list. Any position other
    /// than 6 and 3006 always gets an empty list.
    /// </summary>
    public List<int> GetUnlockTech(int buildingPos, int lv)
    {
        switch (buildingPos)
        {
            case 6:
                if (this._mainTechCenterLvToTechUnlock.ContainsKey(lv))
                {
                    return this._mainTechCenterLvToTechUnlock[lv];
                }
                break;
            case 3006:
                if(this._moon3TechCenterLvToTechUnlock.ContainsKey(lv))
                {
                    return this._moon3TechCenterLvToTechUnlock[lv];
                }
                break;
            default:
                break;
        }
        return new List<int>();
    }
}

/// <summary>
/// ttype values compared against cfg_tech records. The Moon-prefixed values lie in the 1000000,
/// 2000000 and 3000000 bands, the same bands GetBuildingPosByTid uses for tids.
/// </summary>
public class TechType
{
    //科技类型
    public const int CrystalProduceIncrease = 1000;
    public const int MetalProduceIncrease = 2000;
    public const int EnergyProduceIncrease = 3000;

    public const int StorageEnhance = 4000;
    public const int ConstructingSpeedup = 5000;
    public const int GatherEnhance = 6000;
    public const int MatProduceSpeedup = 7000;

    public const int ShipSpeedEnhance = 8000;
    public const int Scout = 10000;


    public const int SoldierProduceIncrease = 11000;
    public const int ShipAtkEnhance = 12000;
    public const int ShipDefEnhance = 13000;
    public const int ShipHpEnhance = 14000;
    public const int SoldierAutoFill = 15000;

    public const int Rebuild = 16000;
    public const int PrestigeEnhance = 17000;

    public const int EquipConfig = 18000;
    public const int CopyProcess = 19000;
    public const int OfflineBattle = 20000;//海盗离线作战

    public const int FleetSlotsIncrease = 21000;

    public const int AddSoldierNum = 38000;

    public const int CommanderTalentPage = 30000;

    public const int Moon1ConstructingSpeedup = 1001000;
    public const int Moon1BarracksEnhance = 1002000;
    public const int Moon1ShipSpeedEnhance = 1005000;
    public const int Moon1SoldierProduceIncrease = 1006000;
    public const int Moon1StarWarSpeed = 1017000;
    public const int Moon1AddSoldierNum = 1016000;

    public const int Moon2ConstructingSpeedup = 2001000;
    public const int Moon2BarracksEnhance = 2002000;
    public const int Moon2ShipSpeedEnhance = 2005000;
    public const int Moon2SoldierProduceIncrease = 2006000;
    public const int Moon2StarWarSpeed = 2017000;
    public const int Moon2AddSoldierNum = 2016000;

    public const int Moon3ConstructingSpeedup = 3001000;
    public const int Moon3BarracksEnhance = 3002000;
    public const int Moon3ShipSpeedEnhance = 3005000;
    public const int Moon3SoldierProduceIncrease = 3006000;
    public const int Moon3AddSoldierNum = 3016000;

    public const int MultiEngageLegendPirate = 33000;

    //舰队科技
    public const int FleetUnlock = 9000;
    public const int Moon1FleetUnlock = 1003000;
    public const int Moon2FleetUnlock = 2003000;
    public const int Moon3FleetUnlock = 3003000;

    //战舰科技类型
    //首都护盾
    public const int YardShieldMax = 28100;     //护盾值相关
    public const int YardShieldRecover = 35100;     //护盾回复相关
    public const int YardShieldResist = 36100;  //参战减值相关
    //三号vc
    public const int Moon3YardShieldMax = 3007000;      //护盾值相关
    public const int Moon3YardShieldRecover = 3008000;      //护盾回复相关
    public const int Moon3YardShieldResist = 3009000;   //参战减值相关
    //二号vc
    public const int Moon2YardShieldMax = 2007000;      //护盾值相关
    public const int Moon2YardShieldRecover = 2008000;      //护盾回复相关
    public const int Moon2YardShieldResist = 2009000;   //参战减值相关
    //一号vc
    public const int Moon1YardShieldMax = 1007000;      //护盾值相关
    public const int Moon1YardShieldRecover = 1008000;      //护盾回复相关
    public const int Moon1YardShieldResist = 1009000;   //参战减值相关

    /// <summary>
    /// True for exactly the four fleet-unlock types, false for every other value.
    /// </summary>
    public static bool IsFleetUnlockType(int ttype)
    {
        // 解锁舰队对应的科技类型
        switch (ttype)
        {
            case FleetUnlock:       // 首都解锁舰队科技
            case Moon1FleetUnlock:  // 1号VC解锁舰队科技
            case Moon2FleetUnlock:  // 2号VC解锁舰队科技
            case Moon3FleetUnlock:  // 3号VC解锁舰队科技
                return true;
            default: return false;
        }
    }
}
