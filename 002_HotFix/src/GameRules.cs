/*
 * Static lookup tables and conversion helpers tie together each base's family of numeric codes.
 * The main base uses fleet IDs 1–3 and fleet position 100, Moon1 uses 1001–1003 and 1000, Moon2
 * uses 2001–2003 and 2000, and DeadStar uses 3001–3003 and 3000. The conversion methods move
 * between these codes, scene names, planet types and tech IDs, either by switch statements or by
 * scanning the tables. Nothing in the class writes the tables after initialization. Item-string
 * parsing, buff item lookup and league comparison sit alongside as independent helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JetBrains.Annotations;

/// <summary>
/// 散落在各处的，一些游戏规则的方法整理
/// </summary>
public class GameRules
{
    #region team_id 和 舰队规则
    // 各个基地的 自动补给 舰队的map
    public static Dictionary<BaseType, int> AllAutoHealFleetTechID = new Dictionary<BaseType, int>
    {
        { BaseType.MainBase, 15001 },
        { BaseType.Moon1, 1004001 },
        { BaseType.Moon2, 2004001 },
        { BaseType.DeadStar, 3004001 },
        { BaseType.Undefined,-1 }
    };
    //每个基地传送科技ID 目前 MainBase 是无限制连通状态，其他的基地连通需要科技解锁
    public static Dictionary<BaseType, int> TechID_TeleportToMoonBase = new Dictionary<BaseType, int>
    {
        { BaseType.Moon1, 1020001 },
        { BaseType.Moon2, 2020001 },
        { BaseType.DeadStar, 3020001 },
        { BaseType.MainBase, -1 },
        { BaseType.Undefined,-1 }
    };
    //每个基地单独传送科技ID 使得玩家物资可以在各个月球间转移 
    public static Dictionary<BaseType, int> TechID_TeleportMoonToLv25 = new Dictionary<BaseType, int>
    {
        { BaseType.Moon1, -1 },
        { BaseType.Moon2, -1 },
        { BaseType.DeadStar, 3022001 },
        { BaseType.MainBase, -1 },
        { BaseType.Undefined,-1 }
    };
    //每个基地与主基地传送科技ID 使得玩家物资可以在主基地和其他月球基地之间转移 
    public static Dictionary<BaseType, int> TechID_TeleportWithMainBase = new Dictionary<BaseType, int>
    {
        { BaseType.Moon1, 1021001 },
        { BaseType.Moon2, 2021001 },
        { BaseType.DeadStar, 3021001 },
        { BaseType.MainBase, -1 },
        { BaseType.Undefined,-1 }
    };
    //每支舰队解锁科技ID 默认-1 无需解锁
    public static Dictionary<int, int> AllFleetUnlockTechID = new Dictionary<int, int>
    {
        { 1, -1 },
        { 2, 9001 },
        { 3, 9001 },
        { 1001, -1 },
        { 1002, 1003001 },
        { 1003, 1003001 },
        { 2001, -1 },
        { 2002, 2003001 },
        { 2003, 2003002 },
        { 3001, -1 },
        { 3002, 3003001 },
        { 3003, 3003002 }
    };
    //对应的科技类型
    public static Dictionary<BaseType, int> FleetUnlockTechType = new Dictionary<BaseType, int>
    {
        { BaseType.MainBase, 9000 },
        { BaseType.Moon1, 1003000 },
        { BaseType.Moon2, 2003000 },
        { BaseType.DeadStar, 3003000 }
    };
    //每个基地攻击跨区星球需要解锁的科技ID
    public static Dictionary<BaseType, int> StarBattleTechID = new Dictionary<BaseType, int>
    {
        { BaseType.Moon1, 1018001 },
        { BaseType.Moon2, 2018001 },
        { BaseType.DeadStar, -1 },
    };
    //每个基地攻击海盗传说需要解锁的科技ID
    public static Dictionary<BaseType, int> LegendPirateBattleTechID = new Dictionary<BaseType, int>
    {
        { BaseType.Moon1, 1019001 },
        { BaseType.Moon2, 2019001 },
        { BaseType.DeadStar, -1 },
    };
    //所有基地类型的列表
    public static List<BaseType> AllBaseType = new List<BaseType>
    {
        BaseType.MainBase,BaseType.Moon1,BaseType.Moon2,BaseType.DeadStar
    };
    // 舰队类型清单，兼容 ArmyType
    public static List<int> AllFleetPos = new List<int>
    {
        100,1000,2000,3000
    };
    //舰队清单，兼容 FleetID
    public static List<int> AllFleetIds = new List<int>
    {
        1,2,3,1001,1002,1003,2001,2002,2003,3001,3002,3003,
        -11,-12,-13,-14,-15,-16
    };
    //每个基地跟舰队ID的对应关系
    public static Dictionary<BaseType, int[]> AllBaseFleetIDs = new Dictionary<BaseType, int[]>{
        { BaseType.MainBase, new int[]{ 1,2, 3 } },
        { BaseType.DeadStar, new int[]{ 3001,3002, 3003 } },
        { BaseType.Moon2, new int[]{ 2001,2002, 2003 } },
        { BaseType.Moon1, new int[]{ 1001,1002, 1003 } },
    };
    //AllBaseFleetIDs 扁平化
    public static List<int> AllBaseFleetIDList = new List<int>
    {
        1,2, 3,
        1001,1002, 1003,
        2001,2002, 2003,
        3001, 3002,3003
    };
    // 每个基地兵营建造的舰队位置
    public static Dictionary<BaseType, int> AllBaseYardMonstFleetIDs = new Dictionary<BaseType, int>{
        {  BaseType.MainBase, 200 },
        {  BaseType.Moon1, 1100 },
        {  BaseType.Moon2, 2100 },
        {  BaseType.DeadStar, 3100 },
    };
    // buff状态栏上展示的道具
    public static List<int> BuffStatuItems = new List<int> { 13016, 13017, 13018 };
    // buff状态道具 对应的 消耗道具
    static Dictionary<int, int> BuffStatuToGetItem = new Dictionary<int, int> 
        { 
            { 13016, 13011 }, 
            { 13017, 13012 },
            { 13018, 13013 },
            { 13026, 13009 },
            { 70013, 70012 },
            { 13036, 13036 },
            { 13037, 13037 },
            { 13041, 13041 },
            { 13043, 13043 },
            { 13045, 13045 },
            { 13052, 13052 },
        };
    // 联合舰队名称，用于客户端展示
    public static string MultiFleetAction_TeamName { get { return Lang.Get("联合舰队"); } }
    public const int MultiFleetAction_TeamID = 10;
    #endregion
    #region 数据转换
    /// <summary>
    /// 舰队类型 转 基地类型
    /// </summary>
    /// <param name="teamID">舰队ID</param>
    /// <returns>基地类型</returns>
    public static BaseType TeamIDtoBaseType(int teamID)
    {
        // Scans every base's fleet ID array and returns the first base whose array contains the
        // ID; the arrays do not overlap, so dictionary enumeration order does not change the
        // result. Example: 2002 is found in Moon2's array and returns Moon2. IDs in AllFleetIds
        // that no base owns, such as -11, and positions such as 100 or 200 return Undefined.
        foreach (KeyValuePair<BaseType, int[]> item in AllBaseFleetIDs)
        {
            for (int i = 0; i < item.Value.Length; i++)
            {
                if (item.Value[i] == teamID)
                {
                    return item.Key;
                }
            }
        }
        return BaseType.Undefined;
    }
    /// <summary>
    /// 行星类型 转 战斗类型
    /// </summary>
    /// <param name="planetType">行星类型</param>
    /// <returns>战斗类型</returns>
    public static FLEET_ACTION_TYPE PlanetTypeToBattleType(PlanetType planetType)
    {
        // Main base, asteroid, moon and dead star planets all count as player targets. Any planet
        // type not named in a case, including values added to the enum later, falls to the default
        // and is treated as a pirate battle.
        switch (planetType)
        {
            case PlanetType.NPC:
                return FLEET_ACTION_TYPE.PLANET;
            case PlanetType.Player:
            case PlanetType.Asteroid:
            case PlanetType.DeadStar:
            case PlanetType.Moon:
                return FLEET_ACTION_TYPE.PLAYER;
            case PlanetType.Res:
                return FLEET_ACTION_TYPE.RES;
            case PlanetType.PirateLegend:
                return FLEET_ACTION_TYPE.PIRATE_LEGEND_JOIN;
            case PlanetType.StellarBuilding:
            case PlanetType.StellarPoint:
                return FLEET_ACTION_TYPE.PLANET_CONTEND;
            default:
                return FLEET_ACTION_TYPE.PIRATE;
        }
    }
    /// <summary>
    /// 得到基类下面攻击此区域目标是否需要解开的封锁科技
    /// </summary>
    /// <param name="baseType"></param>
    /// <param name="actionType"></param>
    /// <returns></returns>
    public static int GetCrossAreaUnlcokTech(BaseType baseType, FLEET_ACTION_TYPE actionType)
    {
        // Only Moon1, Moon2 and DeadStar reach the table lookups, so the tables need no MainBase
        // key; MainBase and Undefined return -1. DeadStar's entries are -1, so it also ends up
        // needing no tech. Example: Moon1 with PLANET returns StarBattleTechID[Moon1] = 1018001,
        // and Moon2 with PIRATE_LEGEND_JOIN returns 2019001; any other action type breaks out and
        // returns -1.
        switch (baseType)
        {
            case BaseType.Moon1:
            case BaseType.Moon2:
            case BaseType.DeadStar:
                switch (actionType)
                {
                    case FLEET_ACTION_TYPE.PIRATE_LEGEND:
                    case FLEET_ACTION_TYPE.PIRATE_LEGEND_JOIN:
                        return LegendPirateBattleTechID[baseType];
                    case FLEET_ACTION_TYPE.PLANET:
                        return StarBattleTechID[baseType];
                    default:
                        break;
                }
                break;
        }
        return -1;
    }

    /// <summary>
    /// 舰队位置 转 基地类型 
    /// </summary>
    public static BaseType BasePosToBaseType(int basePos)
    {
        // Inverse of BaseTypeToBasePos for the four positions in AllFleetPos; any other value
        // returns Undefined rather than throwing.
        switch (basePos)
        {
            case 100:
                return BaseType.MainBase;
            case 1000:
                return BaseType.Moon1;
            case 2000:
                return BaseType.Moon2;
            case 3000:
                return BaseType.DeadStar;
        }
        return BaseType.Undefined;
    }
    /// <summary>
    /// 基地类型 转 兵营建造的 舰队位置
    /// </summary>
    public static int BaseTypeToYardMonstPos(BaseType baseType)
    {
        // Returns the same values as AllBaseYardMonstFleetIDs, but any type not listed, including
        // Undefined, falls back to the main base's 200 instead of a sentinel.
        switch (baseType)
        {
            case BaseType.MainBase:
                return 200;
            case BaseType.Moon1:
                return 1100;
            case BaseType.Moon2:
                return 2100;
            case BaseType.DeadStar:
                return 3100;
            default:
                return 200;
        }
    }
    /// <summary>
    /// 基地类型 转 舰队位置 
    /// </summary>
    public static int BaseTypeToBasePos(BaseType type)
    {
        switch (type)
        {
            case BaseType.MainBase:
                return 100;
            case BaseType.Moon1:
                return 1000;
            case BaseType.Moon2:
                return 2000;
            case BaseType.DeadStar:
                return 3000;
            default:
                return -1;
        }
    }
    /// <summary>
    /// 兵营建造的 舰队位置 转 兵营位置
    /// </summary>
    public static int ShipYardMonstPosToBuildingPos(int pos)
    {
        // Each yard fleet position maps to its base's building position 8, offset by the base's
        // thousands: 1100 gives 1008. Unrecognized positions give -1.
        switch (pos)
        {
            case 200:
                return 8;
            case 1100:
                return 1008;
            case 2100:
                return 2008;
            case 3100:
                return 3008;
        }
        return -1;
    }
    /// <summary>
    /// 场景名 转 基础坐标
    /// </summary>
    public static int SceneNameToBasePos(string name)
    {
        // An unknown or null scene name returns 100, so a caller cannot tell a bad name from the
        // main base "City".
        switch (name)
        {
            case "City": return 100;
            case "Asteroid": return 1000;
            case "Moon": return 2000;
            case "DeadStar": return 3000;
        }
        return 100;
    }
    /// <summary>
    /// 场景名 转 基地类型 
    /// </summary>
    public static BaseType SceneNameToBaseType(string name)
    {
        // Like SceneNameToBasePos, an unrecognized name falls back to MainBase instead of
        // Undefined.
        switch (name)
        {
            case "City": return BaseType.MainBase;
            case "Asteroid": return BaseType.Moon1;
            case "Moon": return BaseType.Moon2;
            case "DeadStar": return BaseType.DeadStar;
        }
        return BaseType.MainBase;
    }
    /// <summary>
    /// 基地类型 转 场景名
    /// </summary>
    public static string BaseTypeToSceneName(BaseType type)
    {
        // Reverse of SceneNameToBaseType; MainBase and Undefined both produce "City".
        switch (type)
        {
            case BaseType.Moon1:
                return "Asteroid";
            case BaseType.Moon2:
                return "Moon";
            case BaseType.DeadStar:
                return "DeadStar";
            default:
                return "City";
        }
    }
    /// <summary>
    /// 建筑位置 转 基地类型
    /// </summary>
    public static BaseType BuildingTypeToBaseType(int buildingPos)
    {
        // Building positions are grouped by thousands: 8 gives MainBase, 1008 gives Moon1, 2021
        // gives Moon2, 3023 gives DeadStar. Negative values also pass the first test and count as
        // MainBase; anything at or above 4000 throws.
        if (buildingPos < 1000) return BaseType.MainBase;
        if (buildingPos < 2000) return BaseType.Moon1;
        if (buildingPos < 3000) return BaseType.Moon2;
        if (buildingPos < 4000) return BaseType.DeadStar;

        throw new Exception("Undefined buildingPos: " + buildingPos);
    }
    /// <summary>
    /// 星球类型 转 基地类型
    /// </summary>
    public static BaseType PlanetTypetoBaseType(PlanetType pType)
    {
        // Only the four base-bearing planet types map to a base; NPC, resource and other types
        // return Undefined.
        switch (pType)
        {
            case PlanetType.Asteroid:
                return BaseType.Moon1;
            case PlanetType.Moon:
                return BaseType.Moon2;
            case PlanetType.DeadStar:
                return BaseType.DeadStar;
            case PlanetType.Player:
                return BaseType.MainBase;
            default:
                return BaseType.Undefined;
        }
    }
    /// <summary>
    /// 舰队队ID 转 品质
    /// </summary>
    /// <param name="teamID"></param>
    /// <returns></returns>
    public static int TeamIdToQua(int teamID)
    {
        // Shield and mine fleets are checked first and get fixed values 3 and 7. Other teams use
        // their last three digits: sequence 1 gives 6, 2 gives 5, 3 gives 4. Example: 2003 % 1000
        // = 3, so the result is 4. Any other remainder keeps the starting value 1; negative IDs
        // keep their sign under %, so -11 % 1000 = -11 also falls through to 1.
        int qua = 1;
        if (FleetIds.IsShieldFleet(teamID))
        {
            qua = 3;
        }
        else if (FleetIds.IsMineFleet(teamID))
        {
            qua = 7;
        }
        else
        {
            switch (teamID % 1000)
            {
                case 1:
                    qua = 6;
                    break;
                case 2:
                    qua = 5;
                    break;
                case 3:
                    qua = 4;
                    break;
            }
        }
        return qua;
    }

    /// <summary>
    /// 道具字符串解析
    /// </summary>
    /// <param name="itemStr">道具字符串：id|count(,)</param>
    /// <returns>道具数组</returns>
    public static List<P_Item> ItemStrToData(string itemStr)
    {
        // Null or empty input returns null rather than an empty list, so callers must check for
        // null.
        if (string.IsNullOrEmpty(itemStr))
        {
            return null;
        }
        List<P_Item> dropItems = new List<P_Item>();
        // Entries are separated by commas and each entry is "id|count". Example: "101|5,102|3"
        // yields two items, (101,5) and (102,3). Entries with fewer than two fields are skipped,
        // and fields after the second are ignored. A non-numeric id or count makes int.Parse throw
        // a FormatException for the whole call.
        string[] tmpArr = itemStr.Split(new char[] { ',' });
    
        foreach (string v in tmpArr)
        {
            string[] tmp = v.Split(new char[] { '|' });
            if (tmp.Length >= 2)
            {
                dropItems.Add(new P_Item(int.Parse(tmp[0]), int.Parse(tmp[1])));
            }
        }
        return dropItems;
    }
    #endregion
    #region 游戏规则条件边界
    /// <summary>
    /// 某状态道具消耗道具ID
    /// </summary>
    /// <param name="buffItemID"></param>
    /// <returns></returns>
    public static int GetBuffStatuUseItem(int buffItemID) 
    {
        // Returns 0 when the buff item has no mapping. Several items map to themselves, meaning
        // the shown item and the consumed item are the same ID.
        if (BuffStatuToGetItem.ContainsKey(buffItemID)) 
        {
            return BuffStatuToGetItem[buffItemID];
        }
        return 0;
    }
    /// <summary>
    /// 是否是相同的联赛（league为0或1时不算联赛，两两只有相同联赛进行判断）
    /// </summary>
    /// <param name="league1"></param>
    /// <param name="league2"></param>
    /// <returns></returns>
    public static bool IsSameLeague(int league1, int league2)
    {
        // Only league1 is tested for 0 or 1; if league1 is 2 or more and equals league2, league2
        // is the same value, so both sides count as real leagues. Example: (5,5) is true, (1,1) is
        // false, and (5,6) is false.
        if (league1 == 0 || league1 == 1)
            return false;
        return league1 == league2;
    }
    #endregion
}
