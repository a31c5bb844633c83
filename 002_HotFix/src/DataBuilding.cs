/*
 * Indexes building level config and answers building questions by position code. A position stores
 * a place as place * 1000 plus a building type, and codes just above 100 stand for slots whose
 * type is the hundreds digit. The helpers decode these codes before reading Data, MaxLvData or
 * DescData, which Init builds and must fill first. Level-limit checks lazily fill requirement
 * arrays on the config rows and also read other config and the player's building state through Cfg
 * and Singleton<BuildingInfo>.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataBuilding
{
    /// <summary>
    /// Small sprite name per building type, with several types sharing one sprite; GetBuildingIcon
    /// reads it after BuildingPosToBuildingType.
    /// </summary>
    private static Dictionary<int, string> _buildingIconsMap = new Dictionary<int, string>()
    {
        { 10, "building_01" },
        { 6, "building_02" },
        { 28, "building_03" },
        { 21, "building_04" },
        { 22, "building_04" },
        { 23, "building_04" },
        { 24, "building_04" },
        { 30, "building_05" },
        { 9, "building_08" },
        { 8, "building_09" },
        { 3, "building_10" },
        { 2, "building_11" },
        { 1, "building_12" },
        { 26, "building_13" },
        { 11, "building_14" },
        { 12, "building_15" },
        { 17, "building_16" },
        { 14, "building_17" },
        { 16, "building_18" },
        { 15, "building_19" },
        { 20, "building_20" },
        { 13, "building_21" },
        { 40, "building_22" },
        { 45, "building_23" },
        { 7, "building_24" },
        { 50, "building_25" },
        { 51, "building_25" },
    };

    /// <summary>
    /// Large sprite names per type, read by GetClearBgBuildingIcon; the keys mirror the small map.
    /// </summary>
    private static Dictionary<int, string> _buildingBigIconsMap = new Dictionary<int, string>()
    {
        { 10, "building_101" },
        { 6, "building_102" },
        { 28, "building_103" },
        { 21, "building_104" },
        { 22, "building_104" },
        { 23, "building_104" },
        { 24, "building_104" },
        { 30, "building_105" },
        { 9, "building_108" },
        { 8, "building_109" },
        { 3, "building_110" },
        { 2, "building_111" },
        { 1, "building_112" },
        { 26, "building_113" },
        { 11, "building_114" },
        { 12, "building_115" },
        { 17, "building_116" },
        { 14, "building_117" },
        { 16, "building_114" },
        { 15, "building_119" },
        { 20, "building_120" },
        { 13, "building_121" },
        { 40, "building_122" },
        { 45, "building_123" },
        { 7, "building_124" },
        { 50, "building_125" },
        { 51, "building_125" },
    };

    /// <summary>
    /// Key1 = building_type (+ place * 1000)
    /// Key2 = building_lv
    /// Value = 表
    /// </summary>
    public Dictionary<int, Dictionary<int, cfg_lv_building>> Data = new Dictionary<int, Dictionary<int, cfg_lv_building>>(32);

    /// <summary>
    /// Description rows keyed the same way as Data; Init keeps the last row for a repeated key.
    /// </summary>
    public Dictionary<int, cfg_lv_building_desc> DescData = new Dictionary<int, cfg_lv_building_desc>(32);

    public Dictionary<int, cfg_building_unlock> UnlockData = new Dictionary<int, cfg_building_unlock>();

    /// <summary>
    /// Highest configured level per Data key, filled in Init.
    /// </summary>
    public Dictionary<int, int> MaxLvData = new Dictionary<int, int>();

    /// <summary>
    /// BuildingLimitMissionId and BuildingLimitLv are plain lists; the methods here never read
    /// them.
    /// </summary>
    public readonly List<int> BuildingLimitMissionId = new List<int>() { 20130, 20230, -1 };
    public readonly List<int> BuildingLimitLv = new List<int>() { 20, 30, 40, 50 };

    /// <summary>
    /// Types 1 to 3 ignore place in the key, while higher types add place * 1000, so type 21 at
    /// place 2 is stored under 2021. Dictionary.Add throws if two rows share both key and level.
    /// </summary>
    public void Init(List<cfg_lv_building> data, List<cfg_lv_building_desc> descData, Dictionary<int, cfg_building_unlock> unlockData)
    {
        for (int i = 0; i < data.Count; i++)
        {
            var tempData = data[i];
            var key = tempData.building_type + (tempData.building_type > 3 ? tempData.place * 1000 : 0);

            if (!Data.ContainsKey(key))
            {
                Data.Add(key, new Dictionary<int, cfg_lv_building>(32));
            }
            if (!MaxLvData.ContainsKey(key))
            {
                MaxLvData.Add(key, tempData.building_level);
            }
            else
            {
                if (tempData.building_level > MaxLvData[key])
                {
                    MaxLvData[key] = tempData.building_level;
                }
            }

            Data[key].Add(tempData.building_level, tempData);
        }

        for (int i = 0; i < descData.Count; i++)
        {
            var tempData = descData[i];
            var key = tempData.building_type + (tempData.building_type > 3 ? tempData.place * 1000 : 0);

            DescData[key] = tempData;
        }

        UnlockData = unlockData;
    }

    /// <summary>
    /// 获得建筑最大等级（不用随联盟变化）
    /// </summary>
    /// <param name="buildingType"></param>
    /// <returns></returns>
    public int GetMaxBuildingLv(int buildingType, int place)
    {
        // 如果是资源建筑，都是固定的，不用随联盟变化
        if (buildingType == 1 || buildingType == 2 || buildingType == 3 || buildingType == 4)
        {
            // Types 1 to 4 use the bare type key; for type 4 that is its place-0 entry, because
            // Init adds place to the key for type 4.
            return MaxLvData[buildingType];
        }

        // Type 21 is capped by Cfg.RobotFactory.CapRealMaxLv for the place; a configured max of 30
        // with a cap of 25 returns 25.
        if (buildingType == 21)
        {
            var maxLv = MaxLvData[buildingType + place * 1000];
            var realMaxLv = Cfg.RobotFactory.CapRealMaxLv[place];

            return maxLv > realMaxLv ? realMaxLv : maxLv;
        }

        return MaxLvData[buildingType + place * 1000];
    }

    /// <summary>
    /// Position-based variant: the type comes from GetBuildingTypeByPos and the position itself is
    /// the MaxLvData key, so 3021 decodes to type 21 at place 3.
    /// </summary>
    public int GetMaxBuildingLv(int buildingPos)
    {
        var buildingType = this.GetBuildingTypeByPos(buildingPos);

        // 如果是资源建筑，都是固定的，不用随联盟变化
        if (buildingType == 1 || buildingType == 2 || buildingType == 3 || buildingType == 4)
        {
            return MaxLvData[buildingType];
        }

        if (buildingType == 21)
        {
            var maxLv = MaxLvData[buildingPos];
            var realMaxLv = Cfg.RobotFactory.CapRealMaxLv[this.GetBuildingPlaceByPos(buildingPos)];

            return maxLv > realMaxLv ? realMaxLv : maxLv;
        }

        return MaxLvData[buildingPos];
    }

    /// <summary>
    /// 建筑是否达到限制的 等级
    /// </summary>
    public bool ReachLimitLv(int buildingPos, int lv, int commandCenterPos, int commandCenterLv)
    {
        // Returns true at max level, or when the next level's first requirement names
        // commandCenterPos and the command center level is below what it needs. Level 0 is never
        // limited, and only the first requirement is checked.
        if (this.ReachMaxLv(buildingPos, lv))
        {
            return true;
        }

        if (lv == 0)
        {
            return false;
        }

        var data = GetData(buildingPos, lv);
        // The requirement arrays are parsed once from the next level's need_building_limit and
        // cached on the current level's row, so later calls reuse them. This needs a row for lv +
        // 1 and at least one parsed item for the index read below.
        if (data.need_building_pos == null)
        {
            var needItems = GlobalUtils.ParseItem(Cfg.Building.GetData(buildingPos, lv + 1).need_building_limit);
            data.need_building_pos = new int[needItems.Length];
            data.need_building_lv = new int[needItems.Length];
            for (int i = 0, iMax = needItems.Length; i < iMax; i++)
            {
                data.need_building_pos[i] = needItems[i].id;
                data.need_building_lv[i] = needItems[i].count;
            }
        }

        if (data.need_building_pos[0] == commandCenterPos)
        {
            if (data.need_building_lv[0] > commandCenterLv)
            {
                return true;
            }
        }

        return false;
    }

    public cfg_lv_building GetData(int buildingPos, int buildingLv)
    {
        // Slots 101 to 399 share their type's rows, so 305 reads type 3. Returns null when the key
        // or the level is missing.
        if (buildingPos > 100 && buildingPos < 400)
        {
            buildingPos /= 100;
        }

        cfg_lv_building res;
        if (Data.TryGetValue(buildingPos, out var buildingDatas))
        {
            if (buildingDatas.TryGetValue(buildingLv, out res))
            {
                return res;
            }
        }

        return null;
    }

    public string GetBuildingName(int buildingPos)
    {
        // 机甲工厂特殊
        if (IsRobotFactory(buildingPos))
        {
            return GameText.GetRobotFactoryName(buildingPos);
        }
        return GameText.GetBuildingName(buildingPos);
    }

    public string GetCityOutLineRobotFactoryName(int buildingPos)
    {
        return GameText.GetRobotFactoryNameInCityOutline(buildingPos);
    }

    public string GetBuildingDesc(int buildingPos, int lv)
    {
        return GameText.GetBuildingDesc(buildingPos, lv);
    }

    public string GetBuildingDesc3(int buildingPos, int lv)
    {
        var data = GetData(buildingPos, lv);
        return data.desc3;
    }

    public string GetBuildingDesc1(int buildingPos)
    {
        var buildingType = buildingPos;
        // Codes 100 to 400 map to their hundreds digit. Codes 3401 to 3499 drop the thousands and
        // use the hundreds digit, so 3420 reads DescData[4]. The indexer throws for an unknown
        // key.
        if (buildingPos >= 100 && buildingPos <= 400)
        {
            buildingType = buildingPos / 100;
        }

        // 超级基地其他类型建筑的图标 和原方案类型一致 避免求加少于配置
        if (buildingPos > 3400 && buildingPos < 3500)
        {
            buildingType = buildingPos % 1000 / 100;
        }

        var data = DescData[buildingType];
        return data.desc;
    }

    public string GetBuildingDesc2(int buildingPos)
    {
        var buildingType = buildingPos;
        if (buildingPos >= 100 && buildingPos <= 400)
        {
            buildingType = buildingPos / 100;
        }

        // 超级基地其他类型建筑的图标 和原方案类型一致 避免求加少于配置
        if (buildingPos > 3400 && buildingPos < 3500)
        {
            buildingType = buildingPos % 1000 / 100;
        }

        var data = DescData[buildingType];
        return data.desc2;
    }


    /// <summary>
    /// 清除outline的
    /// </summary>
    public Sprite GetClearBgBuildingIcon(int buildingType)
    {
        string icon;
        // TryGetValue leaves icon null for an unmapped type, which throws below; a path that loads
        // no sprite also throws.
        _buildingBigIconsMap.TryGetValue(BuildingPosToBuildingType(buildingType), out icon);
        if (icon == null)
        {
            throw new System.Exception("Can't find the building icon file, buildingPos = " + buildingType);
        }

        icon = "Item/" + icon;
        var sprite = JDResources.Load<Sprite>(icon);
        if (sprite == null)
        {
            throw new System.Exception("Can't find the building icon sprite, path = " + icon);
        }

        return sprite;
    }

    /// <summary>
    /// Same lookup as GetClearBgBuildingIcon, using the small icon map.
    /// </summary>
    public Sprite GetBuildingIcon(int buildingType)
    {
        string iconName;
        _buildingIconsMap.TryGetValue(BuildingPosToBuildingType(buildingType), out iconName); // 注意卡实验室特殊
        if (iconName == null)
        {
            throw new System.Exception("Can't find the building icon file, buildingPos = " + buildingType);
        }

        iconName = "Item/" + iconName;
        var sprite = JDResources.Load<Sprite>(iconName);
        if (sprite == null)
        {
            throw new System.Exception("Can't find the building icon sprite, path = " + iconName);
        }

        return sprite;
    }

    /// <summary>
    /// Slot range 101 to 399, matching the remap in GetData.
    /// </summary>
    public bool IsResField(int buildingPos)
    {
        return buildingPos > 100 && buildingPos < 400;
    }

    /// <summary>
    /// Examples: 1205 becomes 205 and then type 2; 3021 becomes 21.
    /// </summary>
    public static int BuildingPosToBuildingType(int buildingPos)
    {
        buildingPos %= 1000;// 0 - 99 开始的建筑都不用进行转换
        if (buildingPos > 100)
        {
            return buildingPos / 100;// 100 开始除以100拿到数据表对应的buildingType
        }

        return buildingPos; // 0 ~ 99 返回pos本身
    }

    /// <summary>
    /// 建筑是否有升级功能
    /// </summary>
    public bool HaveLvUpFunction(int buildingPos)
    {
        var buildingType = GetBuildingTypeByPos(buildingPos);

        // 如果是资源建筑，都是固定的，不用随联盟变化
        if (buildingType == 1 || buildingType == 2 || buildingType == 3 || buildingType == 4)
        {
            // A maximum level above 1 means the building can be upgraded; types 1 to 4 read the
            // bare type key.
            return MaxLvData[buildingType] > 1;
        }

        return MaxLvData[buildingPos] > 1;
    }

    /// <summary>
    /// 是否有显示图标的入口（科技馆：7）
    /// </summary>
    public bool HasBuildingEntry(int buildingPos)
    {
        return GetBuildingTypeByPos(buildingPos) != 7;
    }

    /// <summary>
    /// 是否达最大等级
    /// </summary>
    /// <param name="buildingPos"></param>
    public bool ReachMaxLv(int buildingPos, int lv)
    {
        var buildingType = GetBuildingTypeByPos(buildingPos);
        // Place is the thousands part of the position and is passed with the decoded type to
        // GetMaxBuildingLv.
        var place = buildingPos / 1000;
        if (lv >= GetMaxBuildingLv(buildingType, place))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 建筑改为 二位数
    /// </summary>
    /// <returns></returns>
    public int GetBuildingTypeByPos(int buildingPos)
    {
        // 格子内和战略建筑 原先的 1 - 4
        if (buildingPos > 100 && buildingPos < 500)
        {
            // Codes 101 to 499 give their hundreds digit, so 205 gives 2; all others keep the last
            // three digits, so 3021 gives 21.
            return buildingPos / 100;
        }

        // 137 + 1000 = 137 % 1000, 其他的取余, 测试机的 半成品 需要特殊处理下
        return buildingPos % 1000;
    }

    /// <summary>
    /// 基地中某建筑的pos
    /// </summary>
    /// <returns></returns>
    public int GetBuildingPosByBaseTBuildT(int place, int buildingType)
    {
        // Place 2 and type 21 give 2021; throws if Data has no such key.
        var buildingPos = place * 1000 + buildingType;
        if (!Data.ContainsKey(buildingPos))
        {
            throw new System.Exception("find no pos = " + buildingPos + " place" + place + " buildingType" + buildingType);
        }

        return buildingPos;
    }

    public int GetBuildingPlaceByPos(int buildingPos)
    {
        return buildingPos / 1000;
    }

    public BaseType GetBaseTypeByPos(int buildingPos)
    {
        return (BaseType)(buildingPos / 1000);
    }

    public bool IsRobotFactory(int buildingPos)
    {
        // Matches exactly types 21 to 23 at place 0, type 21 at places 1 to 3, and types 22 and 23
        // at place 3.
        return buildingPos == 21 || buildingPos == 22
              || buildingPos == 23
              || buildingPos == 21 + 1 * 1000
              || buildingPos == 21 + 2 * 1000
              || buildingPos == 21 + 3 * 1000
              || buildingPos == 22 + 3 * 1000
              || buildingPos == 23 + 3 * 1000;
    }

    /// <summary>
    /// 功能开放所需的建筑限制有没有被满足
    /// </summary>
    /// <param name="buildingPos">被开启的功能所需的设施</param>
    /// <param name="lv">被开启的功能所需的设施所需的指挥中心等级</param>
    public bool IsBuildingLimitEnough(int buildingPos, int lv)
    {
        var data = GetData(buildingPos, lv);

        // Shares the lazy requirement cache with ReachLimitLv, filling it from the lv + 1 row on
        // first use.
        if (data.need_building_pos == null)
        {
            var needItems = GlobalUtils.ParseItem(Cfg.Building.GetData(buildingPos, lv + 1).need_building_limit);
            data.need_building_pos = new int[needItems.Length];
            data.need_building_lv = new int[needItems.Length];
            for (int i = 0, iMax = needItems.Length; i < iMax; i++)
            {
                data.need_building_pos[i] = needItems[i].id;
                data.need_building_lv[i] = needItems[i].count;
            }
        }

        // Every listed building must be at or above its required level in BuildingInfo; an empty
        // requirement list returns true.
        for (int i = 0, iMax = data.need_building_pos.Length; i < iMax; i++)
        {
            var pos = data.need_building_pos[i];
            var reqLv = data.need_building_lv[i];

            if (Singleton<BuildingInfo>.Instance.GetBuildingTypeCurrentLv(pos, 0) < reqLv)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 获得基础等级 没有加服装属性的玩家等级限制
    /// </summary>
    public int GetOriginPlayerLvLimit(int buildingPos)
    {
        // 换位战斗考虑
        if (buildingPos <= 0)
        {
            return 0;
        }

        //当前建筑等级数据
        var buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        int next;
        //获取最大玩家等级
        if (buildingLv >= MaxLvData[IsResField(buildingPos) ? buildingPos / 100 : buildingPos])
        {
            next = GetData(buildingPos, buildingLv).need_user_lv;
        }
        else
        {
            next = GetData(buildingPos, buildingLv + 1).need_user_lv;
        }

        return next;
    }
}
