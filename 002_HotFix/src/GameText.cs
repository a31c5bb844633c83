/*
 * Turns game IDs and enum values into player-facing text, passing every visible string through
 * Lang.Get for localization. Fleet labels come from team IDs or position and sequence pairs, and
 * building names and descriptions mix config lookups from Cfg with two lazily built caches.
 * _buildingName is keyed by building type and _buildingDesc by building position. Both are built
 * on first use and cleared together by SetDictionaryValue, so the next read rebuilds them from the
 * current Lang output.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 公用文字定义类，争取做到与游戏逻辑不相干，只与游戏界面直接相关的文字显示处理。
/// </summary>
public static class GameText
{
    /// <summary>
    /// 建筑名称的数据
    /// </summary>
    static Dictionary<int, string> _buildingName;
    /// <summary>
    /// Filled by GetDictionaryDes on the first GetBuildingDesc call. Unlike _buildingName, it is
    /// keyed by building position, such as 21 or 1021, not by building type.
    /// </summary>
    static Dictionary<int, string> _buildingDesc;

    /// <summary>
    /// 通过队ID  得到 默认队名
    /// </summary>
    public static string GetFleetCustomDefaultName(int teamId)
    {
        // Main base fleets 1–3 and dead star fleets 3001–3003 share one text, with the dead star
        // numbered on from 4 to 6. Asteroid and moon fleets use their own texts numbered 1–3.
        // Unlisted IDs return an empty string, never null.
        string name = null;
        switch (teamId)
        {
            case 1:
                name = Lang.Get("第{0}舰队", 1);
                break;
            case 2:
                name = Lang.Get("第{0}舰队", 2);
                break;
            case 3:
                name = Lang.Get("第{0}舰队", 3);
                break;
            case 1001:
                name = Lang.Get("行星{0}队", 1);
                break;
            case 1002:
                name = Lang.Get("行星{0}队", 2);
                break;
            case 1003:
                name = Lang.Get("行星{0}队", 3);
                break;
            case 2001:
                name = Lang.Get("月球{0}队", 1);
                break;
            case 2002:
                name = Lang.Get("月球{0}队", 2);
                break;
            case 2003:
                name = Lang.Get("月球{0}队", 3);
                break;
            case 3001:
                name = Lang.Get("第{0}舰队", 4);
                break;
            case 3002:
                name = Lang.Get("第{0}舰队", 5);
                break;
            case 3003:
                name = Lang.Get("第{0}舰队", 6);
                break;
        }
        return name ?? "";
    }
    /// <summary>
    /// 通过 teamID 得到 舰队的编号，如 A2、7、Guard、M1
    /// </summary>
    /// <param name="team_id"></param>
    /// <returns></returns>
    public static string GetFleetNameOfPosByTeamId(int team_id)
    {
        // seq starts as the last three digits and pos as 0; only IDs inside the four base ranges
        // change them. Example: 2002 sets pos 2000 and seq 2, and GetFleetNameOfPos then returns
        // "M2". An ID outside all ranges that is not a shield or mine fleet keeps pos 0 and comes
        // out as "0".
        int pos = 0;
        int seq = team_id % 1000;
        if (team_id >= 1 && team_id <= 3)
        {
            pos = 100;
            seq = team_id;
        }
        else if (team_id >= 1001 && team_id <= 1003)
        {
            pos = 1000;
            seq = team_id - 1000;
        }
        else if (team_id >= 2001 && team_id <= 2003)
        {
            pos = 2000;
            seq = team_id - 2000;
        }
        else if (team_id >= 3001 && team_id <= 3003)
        {
            pos = 3000;
            seq = team_id - 3000;
        }
        return GetFleetNameOfPos(pos, seq, team_id);
    }
    /// <summary>
    /// 通过 pos、seq 得到 舰队的编号，如 A2、7、Guard、M1
    /// </summary>
    public static string GetFleetNameOfPos(int pos, int seq, int teamid = 0)
    {
        // The shield and mine checks use teamid, not pos, and take priority over the position
        // mapping. The optional teamid defaults to 0 when callers pass only pos and seq.
        if (FleetIds.IsShieldFleet(teamid))
        {
            return "G";
        }
        else if (FleetIds.IsMineFleet(teamid))
        {
            return "R";
        }
        switch (pos)
        {
            // Main base fleets show the bare sequence number, such as "2", while the other bases
            // add a letter prefix. Any other pos is returned as its own number text.
            case 100:// FLEET_ID_IN_CITY
                return seq.ToString();
            case 1000:
                return "A" + seq.ToString();
            case 2000:
                return "M" + seq.ToString();
            case 3000:
                return "D" + seq.ToString();
        }
        return pos.ToString();
    }
    /// <summary>
    /// 舰队状态文字描述
    /// </summary>
    /// <param name="state">ShipAtkState</param>
    /// <returns>描述文字</returns>
    public static string GetShipAktStateName(ShipAtkState state)
    {
        // The default text covers any state not listed. Two different states, BattleInDefense and
        // MStationGarrision, share the same "驻防中" text.
        string name = Lang.Get("出征中");
        switch (state)
        {
            case ShipAtkState.Idle:
                name = Lang.Get("空闲中");
                break;
            case ShipAtkState.BattleNormal:
                name = Lang.Get("出征中");
                break;
            case ShipAtkState.BattleRes:
                name = Lang.Get("前往采集");
                break;
            case ShipAtkState.BattleInRes:
                name = Lang.Get("采集中");
                break;
            case ShipAtkState.BattleDefense:
                name = Lang.Get("前往驻防");
                break;
            case ShipAtkState.BattleInDefense:
                name = Lang.Get("驻防中");
                break;
            case ShipAtkState.BattleAutoAtkPirate:
                name = Lang.Get("海盗挂机中");
                break;
            case ShipAtkState.BattleBlackHole:
                name = Lang.Get("黑洞争夺战");
                break;
            case ShipAtkState.BattleSpaceTunnel:
                name = Lang.Get("调度中");
                break;
            case ShipAtkState.MStationGarrision:
                name = Lang.Get("驻防中");
                break;
        }
        return name;
    }
    /// <summary>
    /// 得到兵营名称
    /// </summary>
    /// <param name="buildingPos"></param>
    /// <returns></returns>
    public static string GetRobotFactoryName(int buildingPos)
    {
        string project = "";
        // Positions 21–23 are main base barracks, and 1021, 2021 and 3021–3023 belong to the other
        // bases. Any other position returns an empty string.
        switch (buildingPos)
        {
            case 21:
                project = Lang.Get("第一兵营");
                break;
            case 22:
                project = Lang.Get("第二兵营");
                break;
            case 23:
                project = Lang.Get("第三兵营");
                break;
            case 1021:
                project = Lang.Get("小行星第一兵营");
                break;
            case 2021:
                project = Lang.Get("月球第一兵营");
                break;
            case 3021:
                project = Lang.Get("死星第一兵营");
                break;
            case 3022:
                project = Lang.Get("赛季兵营");
                break;
            case 3023:
                project = Lang.Get("死星第二兵营");
                break;
        }
        return project;
    }
    /// <summary>
    /// 外城对应兵营的名称
    /// </summary>
    public static string GetRobotFactoryNameInCityOutline(int buildingPos)
    {
        string robotFactoryCityName = "";
        // The outer-city view reuses the main base labels for dead star barracks: 3021 shows as
        // the first barracks and 3023 as the second. 1021 and 2021 are not listed and return an
        // empty string.
        switch (buildingPos)
        {
            case 21:
            case 3021:
                robotFactoryCityName = Lang.Get("第一兵营");
                break;
            case 22:
            case 3023:
                robotFactoryCityName = Lang.Get("第二兵营");
                break;
            case 23:
                robotFactoryCityName = Lang.Get("第三兵营");
                break;
            case 3022:
                robotFactoryCityName = Lang.Get("赛季兵营");
                break;
        }
        return robotFactoryCityName;
    }
    /// <summary>
    /// 得到将领的名称
    /// </summary>
    public static string GetChiefName(int chief)
    {
        // Unlike most lookups here, an unknown chief throws instead of returning an empty string.
        Dictionary<int, string> chiefName = Constans.ChiefName;
        if (chiefName.ContainsKey(chief))
            return chiefName[chief];
        throw new Exception("Undefind chief name:" + chief);
    }

    /// <summary>
    /// 页面上显示的建筑名称
    /// </summary>
    static Dictionary<int, string> buildingName
    {
        get
        {
            // Built once and reused until SetDictionaryValue clears it. Keys are building types,
            // not positions, because GetBuildingName looks entries up by type. Entry 0 is the only
            // one not passed through Lang.Get. Since Dictionary.Add throws on a duplicate key,
            // every key added here must stay unique.
            if (_buildingName == null)
            {
                Dictionary<int, string> thisBuildingName = new Dictionary<int, string>();
                thisBuildingName.Add(0, "UnKnown Building");
                thisBuildingName.Add(21, string.Format(Lang.Get("第{0}兵营"), 1));
                thisBuildingName.Add(22, string.Format(Lang.Get("第{0}兵营"), 2));
                thisBuildingName.Add(23, string.Format(Lang.Get("第{0}兵营"), 3));
                thisBuildingName.Add(24, Lang.Get("兵营"));
                thisBuildingName.Add(6, Lang.Get("研究中心"));
                thisBuildingName.Add(28, Lang.Get("材料工厂"));
                thisBuildingName.Add(10, Lang.Get("指挥中心"));
                thisBuildingName.Add(8, Lang.Get("军港"));
                thisBuildingName.Add(9, Lang.Get("商城"));
                thisBuildingName.Add(30, Lang.Get("仓库"));
                thisBuildingName.Add(11, Lang.Get("雷达站"));
                thisBuildingName.Add(2, Lang.Get("晶体矿场"));
                thisBuildingName.Add(3, Lang.Get("能源矿场"));
                thisBuildingName.Add(1, Lang.Get("金属矿场"));
                thisBuildingName.Add(7, Lang.Get("战舰工厂"));
                thisBuildingName.Add(26, Lang.Get("星际议会"));
                thisBuildingName.Add(12, Lang.Get("战略科工所"));
                thisBuildingName.Add(17, Lang.Get("船坞"));
                thisBuildingName.Add(14, Lang.Get("大使馆"));
                thisBuildingName.Add(16, Lang.Get("警戒塔"));
                thisBuildingName.Add(20, Lang.Get("空间隧道"));
                thisBuildingName.Add(15, Lang.Get("裂变空间站"));
                thisBuildingName.Add(13, Lang.Get("军备实验室"));
                thisBuildingName.Add(45, Lang.Get("舰长之家"));
                thisBuildingName.Add(40, Lang.Get("地形改造器"));
                thisBuildingName.Add(50, Lang.Get("星狱"));
                thisBuildingName.Add(51, Lang.Get("星海奇观"));
                thisBuildingName.Add(46, Lang.Get("基地情报舰"));

                _buildingName = thisBuildingName;
            }
            return _buildingName;
        }
    }
    /// <summary>
    /// 得到建筑功能的描述
    /// </summary>
    public static string GetBuildingDesc(int buildingPos, int lv = 0)
    {
        // Checks run in a fixed order: warehouse position 30, then resource positions 101–399,
        // then building type 8, then the cached barracks text, then the raw config description.
        // The warehouse format gets storage, the word for resources, and the fight number for the
        // given level.
        if (_buildingDesc == null)
            GetDictionaryDes();
        if (buildingPos == 30)
        {
            return string.Format(Cfg.Building.GetBuildingDesc1(buildingPos), GLobal.NumFormat(Cfg.Warehouse.GetStorage(lv)), Lang.Get("资源"), GLobal.NumFormat(Cfg.Warehouse.GetFightNum(lv)));
        }
        // Dividing by 100 gives the resource digit used both as the ResType cast and in the
        // switch. Example: position 205 gives 2, which is shown as crystal with the output for
        // (ResType)2 at level lv. Because the range excludes 100 and 400, the quotient is always
        // 1, 2 or 3, so one of the cases always returns.
        if (buildingPos > 100 && buildingPos < 400)// 矿场需要显示产出量
        {
            ResType resType = (ResType)(buildingPos / 100);
            switch (buildingPos / 100)
            {
                case 1:
                    return string.Format(Cfg.Building.GetBuildingDesc1(buildingPos), Lang.Get("金属"), Cfg.ResBuilding.GetResOutput(resType, lv));
                case 2:
                    return string.Format(Cfg.Building.GetBuildingDesc1(buildingPos), Lang.Get("晶体"), Cfg.ResBuilding.GetResOutput(resType, lv));
                case 3:
                    return string.Format(Cfg.Building.GetBuildingDesc1(buildingPos), Lang.Get("能源"), Cfg.ResBuilding.GetResOutput(resType, lv));
            }
        }
        if (Cfg.Building.GetBuildingTypeByPos(buildingPos) == 8)
        {
            return GetShipYardDesc(buildingPos, lv);
        }
        // The cache holds only the barracks entries; every other position gets its first config
        // description without any formatting.
        if (!_buildingDesc.ContainsKey(buildingPos))
        {
            return Cfg.Building.GetBuildingDesc1(buildingPos);
        }
        return _buildingDesc[buildingPos];
    }
    /// <summary>
    /// 得到船坞的描述文字
    /// </summary>
    public static string GetShipYardDesc(int buildingPos, int buildingLv)
    {
        int value1, value2;

        // value1 is the shield maximum for this level. value2 is the defense unit count for the
        // building's base, chosen by its thousands digit. Example: 2008 / 1000 = 2 selects
        // defense_units_num_2, and main base position 8 gives 0, which takes the default field.
        cfg_lv_yard conf = Cfg.ShipYard.GetData2(buildingLv);
        value1 = Cfg.ShipYard.GetShieldData(buildingLv).shield_max;
        switch (buildingPos / 1000)
        {
            case 1:
                value2 = conf.defense_units_num_1;
                break;
            case 2:
                value2 = conf.defense_units_num_2;
                break;
            case 3:
                value2 = conf.defense_units_num_3;
                break;
            default:
                value2 = conf.defense_units_num;
                break;
        }

        // The formatted config text may carry a second row after '|'. firstRow is passed through
        // string.Format with value1 again below, so it must contain no stray braces.
        string[] arr = string.Format(Cfg.Building.GetBuildingDesc1(buildingPos), value1, value2).Split('|');
        string firstRow = string.Empty;
        string nextRow = string.Empty;

        firstRow = arr[0];
        if (arr.Length >= 2)
        {
            nextRow = arr[1];//如果有第二行描述，且已安装武器，才显示
        }

        // The second row is shown only when value2 is nonzero and the second segment is not empty;
        // otherwise only the first row is returned.
        if (value2 == 0 || string.IsNullOrEmpty(nextRow))
        {
            return string.Format(firstRow, value1);
        }
        else
        {
            return Lang.Get("{0}\n{1}", firstRow, nextRow);
        }
    }
    /// <summary>
    /// 获得资源建筑的名称
    /// </summary>
    /// <returns></returns>
    public static string GetResName(ResType type)
    {
        // Any resource type not listed returns an empty string.
        string ret = string.Empty;
        switch (type)
        {
            case ResType.Crystal:
                ret = Lang.Get("晶体");
                break;
            case ResType.Energy:
                ret = Lang.Get("能源");
                break;
            case ResType.Metal:
                ret = Lang.Get("金属");
                break;
            case ResType.HeavyHydrogen:
                ret = Lang.Get("重氢");
                break;
        }
        return ret;
    }
    /// <summary>
    /// 得到建筑名称
    /// </summary>
    public static string GetBuildingName(int buildingPos)
    {
        // Types above 3 are named from the type-keyed cache, and a missing entry throws. Types 1–3
        // are mines. Positions 1–3 get the plain mine name, while other positions append pos %
        // 100. Example: if position 1205 resolved to type 2, the result would be the crystal mine
        // name followed by "5".
        int buildingType = Cfg.Building.GetBuildingTypeByPos(buildingPos);
        if (buildingType > 3)
        {
            string buidName;
            buildingName.TryGetValue(buildingType, out buidName);
            if (buidName == null)
                throw new Exception("Can't find the building name, buildingPos = " + buildingPos);
            return buidName;
        }
        else if (buildingPos <= 3)//城市中的资源位置只有1、2、3
        {
            switch (buildingType)
            {
                case 1:
                    return Lang.Get("金属矿");
                case 2:
                    return Lang.Get("晶体矿");
                case 3:
                    return Lang.Get("能源矿");
                default:
                    throw new Exception("Can't find the building name, buildingPos = " + buildingPos);
            }
        }
        else
        {
            int index = buildingPos % 100;
            switch (buildingType)
            {
                case 1:
                    return Lang.Get("金属矿") + index;
                case 2:
                    return Lang.Get("晶体矿") + index;
                case 3:
                    return Lang.Get("能源矿") + index;
                default:
                    throw new Exception("Can't find the building name, buildingPos = " + buildingPos);
            }
        }

    }
    /// <summary>
    /// 基地名称
    /// </summary>
    public static string GetBaseName(int baseIndex)
    {
        // Indices 0–3 map directly to base types. Any other index is looked up as a stellar
        // building name, and if that comes back empty, baseType is still MainBase, so the main
        // base name is returned. Example: index 7 with no stellar name gives "主基地".
        BaseType baseType = BaseType.MainBase;
        switch (baseIndex)
        {
            case 0:
                baseType = BaseType.MainBase;
                break;
            case 1:
                baseType = BaseType.Moon1;
                break;
            case 2:
                baseType = BaseType.Moon2;
                break;
            case 3:
                baseType = BaseType.DeadStar;
                break;
            default:
                string bName = Singleton<PlanetContendBattle>.Instance.GetStellarName(baseIndex);
                if (!string.IsNullOrEmpty(bName))
                    return bName;
                break;
        }
        return GetBaseName(baseType);
    }
    /// <summary>
    /// 基地名称
    /// </summary>
    public static string GetBaseName(BaseType baseType)
    {
        // Undefined or any other unlisted type returns an empty string.
        switch (baseType)
        {
            case BaseType.MainBase:
                return Lang.Get("主基地");
            case BaseType.Moon1:
                return Lang.Get("小行星");
            case BaseType.Moon2:
                return Lang.Get("月球");
            case BaseType.DeadStar:
                return Lang.Get("死星");
        }
        return string.Empty;
    }
    /// <summary>
    /// 行星名称
    /// </summary>
    public static string GetPlanetName(int landType)
    {
        // The land type is first resolved to a PlanetType. A player planet shows the generic "基地"
        // rather than the "主基地" used by GetBaseName, and unlisted types return an empty string.
        switch (PlanetTypeID.GetPlanetType(landType))
        {
            case PlanetType.Player:
                return Lang.Get("基地");
            case PlanetType.Asteroid:
                return Lang.Get("小行星");
            case PlanetType.Moon:
                return Lang.Get("月球");
            case PlanetType.DeadStar:
                return Lang.Get("死星");
        }
        return string.Empty;
    }
    //重设本类字典的值
    public static void SetDictionaryValue()
    {
        // Clears both caches together; buildingName rebuilds on its next read and _buildingDesc on
        // the next GetBuildingDesc call.
        _buildingName = null;
        _buildingDesc = null;
    }

    static void GetDictionaryDes()
    {
        // Keys are building positions. Only the main base barracks 21–23 and barracks 1021, 2021,
        // 3021 and 3022 have entries, so 3023 and every other position fall back to the config
        // text in GetBuildingDesc.
        Dictionary<int, string> thisBuildingDes = new Dictionary<int, string>();
        thisBuildingDes.Add(0, "UnKnown Building");
        thisBuildingDes.Add(21, string.Format(Lang.Get("基地内建造的第{0}座兵营，用于征召后备士兵"), 1));
        thisBuildingDes.Add(22, string.Format(Lang.Get("基地内建造的第{0}座兵营，用于征召后备士兵"), 2));
        thisBuildingDes.Add(23, string.Format(Lang.Get("基地内建造的第{0}座兵营，用于征召后备士兵"), 3));
        thisBuildingDes.Add(1021, string.Format(Lang.Get("小行星基地内建造的第{0}座兵营，用于征召后备士兵"), 1));
        thisBuildingDes.Add(2021, string.Format(Lang.Get("月球基地内建造的第{0}座兵营，用于征召后备士兵"), 1));
        thisBuildingDes.Add(3021, string.Format(Lang.Get("死星基地内建造的第{0}座兵营，用于征召后备士兵"), 1));
        thisBuildingDes.Add(3022, string.Format(Lang.Get("死星基地内建造的第{0}座兵营，用于征召后备士兵"), 2));
        _buildingDesc = thisBuildingDes;
    }

}
