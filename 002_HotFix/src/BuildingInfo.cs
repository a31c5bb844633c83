/*
 * Keeps the client's cached list of the player's buildings, indexed by building pos, and answers
 * level, unlock and upgrade-eligibility queries from it. Refresh fetches the list over RPC.
 * InitBuildInfos then rebuilds Infos, InfoDict and BuildingPosInfos from it, and
 * RefreshMainBuildingLimit fetches the commander-center player-level caps. Most lookups assume
 * this chain has run at least once. Begin hooks construction-finished and season-end events so
 * that data is fetched again. A pos carries its base in the thousands digit (pos / 1000), which
 * several methods rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class BuildingInfo : Singleton<BuildingInfo>
{
    /// <summary>
    /// Set only by GetLegendRefreshCount from the server reply.
    /// </summary>
    public int LegendPirateRefreshCount;
    /// <summary>
    /// Built in InitBuildInfos with one list per GameRules.AllBaseType entry, so every listed base
    /// type has a key even when it has no buildings; OnPushBuildingUnlock does not add to it.
    /// </summary>
    public Dictionary<BaseType, List<P_BuildingInfo>> InfoDict { get; private set; }
    /// <summary>
    /// The list passed to InitBuildInfos is stored as is, and OnPushBuildingUnlock appends to it.
    /// </summary>
    public List<P_BuildingInfo> Infos { get; private set; }
    /// <summary>
    /// Null until the first InitBuildInfos, so the pos queries throw NullReferenceException before
    /// then.
    /// </summary>
    public Dictionary<int, P_BuildingInfo> BuildingPosInfos { get; private set; }
    /// <summary>
    /// Player-level caps per base, read by GetCommanderCenterPlayerLvLimit; null until the first
    /// getMainBaseBuildLimit reply.
    /// </summary>
    public P_MainBuildingLimit MianBuildingLimitPlayerLv { get; private set; }

    public override void Begin()
    {
        //监听领取领取下一等级建造
        EventCenter.Instance.ConstructingFinish.AddListener(teamInfo =>
        {
            // Only a finished commander-center construction fetches the limits again; other
            // buildings finishing leave them as they are.
            if (DataBuilding.BuildingPosToBuildingType(teamInfo.building_pos) == (int)BuildingType.MainBaseCommanderCenter)
                RefreshMainBuildingLimit(null);
        });
        //赛季结束重置建筑和出兵信息
        EventCenter.Instance.AddPushListener(2620,(opcode,data)=>
        {
            // Season-end push 2620: building data is fetched again and the scene buildings are
            // rebuilt only after the reply, while the team and soldier refreshes start at once
            // without waiting for it.
            Refresh(()=> { _BuildingManager.Instance.RefreshBuildings(); });
            Singleton<BuildingTeamInfo>.Instance.RefreshWhenSeasonEnd(null);
            Singleton<ProduceManager>.Instance.RefreshSoldier(null);
        });
    }

    /// <summary>
    /// With mustFind true a missing pos throws; passing false returns null instead, as the
    /// IsAllBuildingsLvUpToLimit loops do.
    /// </summary>
    public P_BuildingInfo GetBuildingInfo(int buildingPos, bool mustFind = true)
    {
        if (BuildingPosInfos.ContainsKey(buildingPos))
        {
            return BuildingPosInfos[buildingPos];
        }
        else
        {
            if (mustFind)
                throw new Exception("Can't find buildingInfo, buildingPos = " + buildingPos);
            return null;
        }
    }

    public int GetBuildingLv(int buildingPos)
    {
        // A pos that is not in the dictionary gives 0, so 0 also means "not unlocked".
        if (BuildingPosInfos.ContainsKey(buildingPos))
            return GetBuildingInfo(buildingPos).building_level;
        else
            return 0;
    }

    public void Refresh(Action onFinish = null)
    {
        // onFinish runs only after two replies in sequence: the building list, then the main
        // building limit.
        Rpc.Send<List<P_BuildingInfo>>("getBuildingInfo", null, (data) =>
        {
            JDDebug.Dump(data);
            InitBuildInfos(data, ()=> {
                // The limits are fetched after the dictionaries are rebuilt, so
                // MainBuildingLimitUpdate listeners see the new building data.
                RefreshMainBuildingLimit(onFinish);
            });
        });
    }

    //暂时解决 船厂 赛季开始时拉取数据不全的问题
    public void FakePushFissionStationInfo()
    {
        if (BuildingPosInfos.ContainsKey((int)BuildingType.FissionStation))
        {
            return;
        }
        Rpc.Send<List<P_BuildingInfo>>("getBuildingInfo", null, (data) =>
        {
            for (int i = 0, max = data.Count; i < max; i++)
            {
                var item = data[i];
                // The dictionary is checked again inside the callback because it may have been
                // filled while the request was pending. A match is broadcast locally as push 2027
                // with a one-element JSON array, the same path a server push takes.
                if (item.building_pos == (int)BuildingType.FissionStation && !BuildingPosInfos.ContainsKey((int)BuildingType.FissionStation))
                {
                    EventCenter.Instance.Push.Broadcast(2027, Json.ToJsonString(new[] { item }));
                }
            }
        });
    }

    public void RefreshMainBuildingLimit(Action onFinish)
    {
        Rpc.Send<P_MainBuildingLimit>("getMainBaseBuildLimit", null, (limit) =>
        {
            // Stored before the broadcast so that listeners calling
            // GetCommanderCenterPlayerLvLimit read the new values.
            MianBuildingLimitPlayerLv = limit;
            EventCenter.Instance.MainBuildingLimitUpdate.Broadcast();
            if (onFinish != null)
                onFinish();
        });
    }

    public void InitBuildInfos(List<P_BuildingInfo> data, Action onFinish)
    {
        Infos = data;
        InfoDict = new Dictionary<BaseType, List<P_BuildingInfo>>();
        foreach (var type in GameRules.AllBaseType)
        {
            InfoDict.Add(type, new List<P_BuildingInfo>());
        }

        foreach (var item in data)
        {
            // The key must be one of the AllBaseType entries created above, or the indexer throws
            // KeyNotFoundException.
            InfoDict[GameRules.BuildingTypeToBaseType(item.building_pos)].Add(item);
        }
        JDDebug.Dump(InfoDict, "InitBuildInfos");

        if (BuildingPosInfos == null)
            BuildingPosInfos = new Dictionary<int, P_BuildingInfo>();
        // The existing dictionary is cleared and reused, so other references to it see the new
        // contents. A duplicate building_pos in data makes Add throw.
        BuildingPosInfos.Clear();
        foreach (P_BuildingInfo info in Infos)
        {
            BuildingPosInfos.Add(info.building_pos, info);
        }
        if (onFinish != null)
            onFinish();
    }


    public void OnPushBuildingUnlock(List<P_BuildingInfo> unlockBuildings)
    {
        // A null list is ignored. InfoDict is not updated here, and a pos that is already present
        // makes Add throw and skips the entries after it.
        if (unlockBuildings == null)
            return;
        for (int i = 0; i < unlockBuildings.Count; i++)
        {
            var update = unlockBuildings[i];
            BuildingPosInfos.Add(update.building_pos, update);
            Infos.Add(update);
        }
    }

    public void SetBuildingLv(int buildingPos, int lv)
    {
        var p = GetBuildingInfo(buildingPos);
        // Changes the cached object in place; GetBuildingInfo throws for an unknown pos.
        p.building_level = lv;
        // Clearing the flag makes IsBuildingLvUpLimitEnough run the config building-limit check
        // again for the new level.
        p.reachBuildingLimit = false;
    }

    public void OnFirstConstruction(int buildingPos)
    {
        SetBuildingLv(buildingPos, 1);
    }

    public bool IsBuildingUnlock(int buildingPos)
    {
        // Unlocked means present in the dictionary, whatever its level or IsActive.
        return BuildingPosInfos.ContainsKey(buildingPos);
    }
    public bool IsBuildingActive(int buildingPos)
    {
        if (!BuildingPosInfos.ContainsKey(buildingPos))
            return false;
        else
        {
            return BuildingPosInfos[buildingPos].IsActive;
        }
    }



    public void GetFirstOrderBuildingPos(int team, Action<int> callback)
    {
        var baseType = _GameSceneManager.Instance.GetCurrentBaseType();
        // When glory info exists and every building in the current base is at its limit, the
        // tactic-point dialog opens and callback is never called. Its argument is the team for the
        // main base, otherwise the base number times 100 (base 2 gives 200).
        if (Singleton<LeagueInfo>.Instance.GloryInfo != null && Singleton<BuildingInfo>.Instance.IsAllBuildingsLvUpToLimit(baseType))
        {
            DialogManager.Show<_D_Top_GetTacticPoint>().OnShow(ProduceType.TacticByBuild, baseType == BaseType.Main ? team : (int)baseType * 100);
        }
        else
        {
            Rpc.SendWithTouchBlocking<int>("getRecommendBuildingList", Json.ToJsonString(new object[] { (int)_GameSceneManager.Instance.GetCurrentBaseType() }), (pos) =>
            {
                if (callback != null)
                    callback(pos);
            }, null);
        }
    }

    public void BuildSpeedUpVipFree(P_BuildingTeamInfo teamInfo, Action<List<P_BuildingTeamInfo>> callback = null, Action errorCallback = null)
    {
        // The second request argument is 2 here and 1 in BuildSpeedUpOtherFree. Team data is
        // refreshed before the event so listeners see the updated teams.
        Rpc.SendWithTouchBlocking<List<P_BuildingTeamInfo>>("BuildingLvUpNowFree",
             Json.ToJsonString(new object[] { teamInfo.team_id, 2 }), (data) =>
        {
            Uinfo.Instance.BuildingTeam.OnRefresh(data);
            EventCenter.Instance.BuildVipSpeedUp.Broadcast(teamInfo.building_pos);

            if (callback != null)
                callback(data);
        }, (errMsg) =>
        {
            if (errorCallback != null)
                errorCallback();
        });
    }

    public void BuildSpeedUpOtherFree(P_BuildingTeamInfo btninfo, Action callback, Action errorCallback = null)
    {
        // Same request as BuildSpeedUpVipFree with argument 1 and a different event; callback
        // receives no data.
        Rpc.SendWithTouchBlocking<List<P_BuildingTeamInfo>>("BuildingLvUpNowFree",
             Json.ToJsonString(new object[] { btninfo.team_id, 1 }), (data) =>
        {
            Uinfo.Instance.BuildingTeam.OnRefresh(data);
            EventCenter.Instance.BuildOtherSpeedUp.Broadcast(btninfo.building_pos);

            if (callback != null)
                callback();
        }, (errMsg) =>
        {
            if (errorCallback != null)
                errorCallback();
        });
    }

    //获取该功能当前等级
    public int GetBuildingTypeCurrentLv(int buildingType, int place = 0)
    {
        int buildingPos;
        // For place 0 and types up to CrystalMine, the level comes from the highest-level building
        // of that type across Infos. If there is none, pos 0 is passed and normally gives level 0.
        if (place == 0 && buildingType <= (int)BuildingType.CrystalMine)//资源星球的buildtype和主资源建筑pos一样对应
        {
            buildingPos = GetMaxLvResField(buildingType);

            return GetBuildingLv(buildingPos);
        }
        else if (place == 0 && buildingType == 24)
        {
            // Type 24 at place 0 takes the highest of the three robot factories; a result of 0
            // means none was found.
            int temMax = GetMaxLvRobotFactory(place);
            if (temMax != 0)
            {
                return GetBuildingLv(temMax);
            }
            else
            {
                return 0;
            }
        }
        else
        {
            // Other cases compose the pos directly, for example type 15 at place 2 gives 2015.
            buildingPos = buildingType + place * 1000;
            if (!BuildingPosInfos.ContainsKey(buildingPos))
            {
                return 0;
            }
            return BuildingPosInfos[buildingPos].building_level;
        }
    }

    //获取当前建筑pos的等级
    public int GetBuildingPosCurrentLv(int buildingPos)
    {
        // For example, pos 3015 gives place 3, and the type comes from config.
        int place = buildingPos / 1000;
        int buildingType = Cfg.Building.GetBuildingTypeByPos(buildingPos);

        return GetBuildingTypeCurrentLv(buildingType, place);
    }

    //三个机器人工厂中等级最高的那个的pos
    public int GetMaxLvRobotFactory(int place)
    {
        int temMaxLv = 0;
        int temPos = 0;
        // Types 21 to 23 are mapped to positions for the place through config. A strict comparison
        // means the first factory wins a tie, and level-0 entries never win.
        for (int i = 21; i <= 23; i++)
        {
            int pos = Cfg.Building.GetBuildingPosByBaseTBuildT(place, i);
            if (BuildingPosInfos.ContainsKey(pos))
            {
                var temInfo = BuildingPosInfos[pos];
                if (temInfo.building_level > temMaxLv)
                {
                    temMaxLv = temInfo.building_level;
                    temPos = temInfo.building_pos;
                }
            }
        }

        return temPos;
    }

    //获取指定资源类型建筑中最高等级的pos
    public int GetMaxLvResField(int resId)
    {
        int mLv = 0;
        int tPos = 0;
        // Scans Infos rather than one base, so every base counts; the first of equal levels wins,
        // and 0 is returned when nothing matches above level 0.
        for (int i = 0, max = Infos.Count; i < max; i++)
        {
            P_BuildingInfo info = Infos[i];
            if (info.building_type == resId)
            {
                if (info.building_level > mLv)
                {
                    mLv = info.building_level;
                    tPos = info.building_pos;
                }
            }
        }

        return tPos;
    }

    public bool IsBuildingLvUpLimitEnough(int buildingPos)
    {
        // The indexer throws KeyNotFoundException for an unknown pos. Checks run in order: config
        // max level, config building limit, commander-center player level, gold item, limit
        // mission, season match count.
        P_BuildingInfo info = BuildingPosInfos[buildingPos];
        if (Cfg.Building.ReachMaxLv(info.building_pos, info.building_level))
        {
            return false;
        }
        if (!info.reachBuildingLimit && !Cfg.Building.IsBuildingLimitEnough(buildingPos, info.building_level))
        {
            return false;
        }
        if (DataBuilding.BuildingPosToBuildingType(buildingPos) == (int)BuildingType.MainBaseCommanderCenter
           && GetCommanderCenterPlayerLvLimit(buildingPos) > Singleton<PlayerInfo>.Instance.Info.ulevel)
        {
            return false;
        }

        // Set once the first three checks pass, so later calls skip IsBuildingLimitEnough until
        // SetBuildingLv clears the flag. It stays set even when a later check returns false.
        info.reachBuildingLimit = true;
        // Reads config for the next level, for example level 7 reads the level-8 row.
        int needItemId = Cfg.Building.GetData(buildingPos, info.building_level + 1).need_golditem;
        if (needItemId > 0 && needItemId > Singleton<BagInfo>.Instance.GetItemCount(14017))
        {
            return false;
        }
        int lvLimitMissionId;
        lvLimitMissionId = GetBuildingLvLimitMission(buildingPos);
        if (lvLimitMissionId > 0)
        {
            return false;
        }

        // A negative mission id blocks the upgrade until the season has 5 or more matches.
        if (lvLimitMissionId < 0 && Singleton<ServerStateList>.Instance.SeasonInfo.season_match_count < 5)
        {
            return false;
        }

        return true;    //可升  
    }

    //某建筑是否存在于某基地
    public bool IsBuildingExistInBase(int buildingPos, int baseId)
    {
        // For example, 2015 / 1000 = 2, so the building belongs to base 2.
        return buildingPos / 1000 == baseId;
    }

    public int GetBuildingLvLimitMission(int buildingPos)
    {
        // Only the commander center is gated. The first unfinished mission and the level at the
        // same index set the gate. When every mission is finished, the defaults stay: level 20 and
        // the first mission. An empty mission list throws at missions[0].
        if (Cfg.Building.GetBuildingTypeByPos(buildingPos) == (int)BuildingType.MainBaseCommanderCenter)
        {
            var levels = Cfg.Building.BuildingLimitLv;
            var missions = Cfg.Building.BuildingLimitMissionId;
            int lv = 20;
            int mission = missions[0];
            for (int i = 0; i < missions.Count; i++)
            {
                var m = missions[i];
                if (!Singleton<MissionInfo>.Instance.IsMissionFinished(m))
                {
                    lv = levels[i];
                    mission = m;
                    break;
                }
            }

            // Example: missions [a, b], levels [10, 20], a finished: the gate is level 20 with b,
            // so a building at level 20 returns b and one at level 19 returns 0.
            if (lv > 0 && GetBuildingLv(buildingPos) >= lv)
            {
                return mission; //如果目前等级已经大于任务等级限制，就直接返回相应missionid
            }
        }
        return 0;
    }

    public void GetLegendRefreshCount(Action callback)
    {
        Rpc.SendWithTouchBlocking<int>("getLegRefreshCount", null, (count) =>
        {
            LegendPirateRefreshCount = count;
            if (callback != null)
                callback();
        }, null);
    }

    public int GetCommanderCenterPlayerLvLimit(int buildingPos)
    {
        // Main, Res1 and Res3 have their own fields, and every other base reads lv_limit2. This
        // throws if the limits have not been fetched yet.
        switch (buildingPos / 1000)
        {
            case (int)BaseType.Main:
                return MianBuildingLimitPlayerLv.lv_limit0;
            case (int)BaseType.Res1:
                return MianBuildingLimitPlayerLv.lv_limit1;
            case (int)BaseType.Res3:
                return MianBuildingLimitPlayerLv.lv_limit3;
            default:
                return MianBuildingLimitPlayerLv.lv_limit2;
        }
    }

    public bool IsHaveOutPut(ResType type)
    {
        int res = 0;
        // Sums the output of active resource fields whose building_type equals the ResType value;
        // any nonzero total counts as output.
        for (int i = 0; i < Infos.Count; i++)
        {
            P_BuildingInfo info = Infos[i];
            if ((int)type == info.building_type && info.IsActive)
            {
                if (Cfg.Building.IsResField(info.building_pos))
                {
                    res += Cfg.ResBuilding.GetResOutput(type, info.building_level);
                }
            }
        }

        return res != 0;
    }

    public bool IsAllBuildingsLvUpToLimit(BaseType baseType)
    {
        var keyList = Cfg.Building.Data.Keys.ToList<int>();

        int basePlace = (int)baseType;
        // For any base other than Main, the commander center sits at pos 10 within that base, for example 3010 for base 3.
        int commanderCenterPos = baseType == BaseType.Main ? (int)BuildingType.MainBaseCommanderCenter : basePlace * 1000 + 10;
        int commanderCenterLv = GetBuildingInfo(commanderCenterPos).building_level;
        // Unless the commander center has reached its mission-gated level (a nonzero mission), the
        // base is not at its limit. GetBuildingInfo above throws if the commander center is
        // missing.
        if (GetBuildingLvLimitMission(commanderCenterPos) == 0)
        {
            return false;
        }
        for (int i = 0; i < keyList.Count; i++)
        {
            int key = keyList[i];
            //否则遍历资源建筑
            if (key != commanderCenterPos && key / 1000 == basePlace && (key % 1000) > 4)
            {
                var data = GetBuildingInfo(key, false);
                // A building that is not unlocked counts as below the limit.
                if (data == null || !Cfg.Building.ReachLimitLv(key, data.building_level, commanderCenterPos, commanderCenterLv))
                {
                    return false;
                }
            }
        }


        //然后遍历矿井
        //如果为主基地
        if (baseType == BaseType.Main)
        {
            // Main base only: mines take consecutive positions from MetalMine1, EnergyMine1 and
            // CrystalMine1, up to the manager's max counts, and every one must exist and be at its
            // limit.
            for (int i = 0; i < _BuildingManager.Instance.MetalMineMaxCount; i++)
            {
                int key = (int)BuildingType.MetalMine1 + i;
                var data = GetBuildingInfo(key, false);
                if (data == null || !Cfg.Building.ReachLimitLv(key, data.building_level, commanderCenterPos, commanderCenterLv))
                {
                    return false;
                }
            }
            for (int i = 0; i < _BuildingManager.Instance.EnergyMineMaxCount; i++)
            {
                int key = (int)BuildingType.EnergyMine1 + i;
                var data = GetBuildingInfo(key, false);
                if (data == null || !Cfg.Building.ReachLimitLv(key, data.building_level, commanderCenterPos, commanderCenterLv))
                {
                    return false;
                }
            }
            for (int i = 0; i < _BuildingManager.Instance.CrystalMineMaxCount; i++)
            {
                int key = (int)BuildingType.CrystalMine1 + i;
                var data = GetBuildingInfo(key, false);
                if (data == null || !Cfg.Building.ReachLimitLv(key, data.building_level, commanderCenterPos, commanderCenterLv))
                {
                    return false;
                }
            }
        }

        return true;
    }

    //要求为主城拆建筑添加： 指挥中心必须满级
    public bool IsBuildingLvUpToTop(int buildingPos)
    {
        P_BuildingInfo info = GetBuildingInfo(buildingPos, false);
        // A missing pos returns false instead of throwing, so this works for buildings that are
        // not unlocked.
        if (info == null || !Cfg.Building.ReachMaxLv(buildingPos, info.building_level))
        {
            return false;
        }
        return true;
    }
}

public class P_MainBuildingLimit
{
    /// <summary>
    /// Each field caps one base in GetCommanderCenterPlayerLvLimit; lv_limit2 also serves any base
    /// without its own field.
    /// </summary>
    public int lv_limit0;
    public int lv_limit1;
    public int lv_limit2;
    public int lv_limit3;
}
