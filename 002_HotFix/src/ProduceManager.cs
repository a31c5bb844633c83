/*
 * Singleton that owns the production team objects: eight robot factories, the workshop at position
 * 13, the material workshop at 28 and four tech teams. Building positions carry the base in the
 * thousands digit, so 1021 is type 21 in base 1. GetProduceTeam maps a position back to its team
 * object, and most methods route through it. RefreshSoldier and RefreshTech filter server replies
 * to each team's own position before OnRefresh. Once Begin has run, a socket reconnect re-fetches
 * every team, and UpdatePerSceond ticks only teams whose Inited flag is set.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ProduceManager : Singleton<ProduceManager>
{
    public const int MinSoldierProduceTime = 60;
    public const int SoldierProduceTimeInter = 60;
    /// <summary>
    /// Order matters: index i is what Soldier(i+1) returns and what GetProduceTeam picks for that
    /// position. For example, index 3 is position 1021 and index 7 is 3023.
    /// </summary>
    public List<SoldierProduceInfo> SoldierList = new List<SoldierProduceInfo>(7)
    {
        new SoldierProduceInfo(21),
        new SoldierProduceInfo(22),
        new SoldierProduceInfo(23),
        new SoldierProduceInfo(1021),
        new SoldierProduceInfo(2021),
        new SoldierProduceInfo(3021),
        new SoldierProduceInfo(3022),
        new SoldierProduceInfo(3023)
    };

    public SoldierProduceInfo Soldier1
    {
        set { SoldierList[0] = value; }
        get { return SoldierList[0]; }
    }
    public SoldierProduceInfo Soldier2
    {
        set { SoldierList[1] = value; }
        get { return SoldierList[1]; }
    }
    public SoldierProduceInfo Soldier3
    {
        set { SoldierList[2] = value; }
        get { return SoldierList[2]; }
    }

    public SoldierProduceInfo Soldier4
    {
        set { SoldierList[3] = value; }
        get { return SoldierList[3]; }
    }

    public SoldierProduceInfo Soldier5
    {
        set { SoldierList[4] = value; }
        get { return SoldierList[4]; }
    }

    public SoldierProduceInfo Soldier6
    {
        set { SoldierList[5] = value; }
        get { return SoldierList[5]; }
    }

    public SoldierProduceInfo Soldier7
    {
        set { SoldierList[6] = value; }
        get { return SoldierList[6]; }
    }

    public SoldierProduceInfo Soldier8
    {
        set { SoldierList[7] = value; }
        get { return SoldierList[7]; }
    }

    public CaptEquipProduceInfo CaptEquip = new CaptEquipProduceInfo(13);
    public MatProduceInfo Mat = new MatProduceInfo(28);

    public List<TechProduceInfo> TechList = new List<TechProduceInfo>(4)
    {
        new TechProduceInfo(6),
        new TechProduceInfo(1006),
        new TechProduceInfo(2006),
        new TechProduceInfo(3006)
    };

    public TechProduceInfo Tech1
    {
        get { return TechList[0]; }
        set { TechList[0] = value; }
    }

    public TechProduceInfo Tech2
    {
        get { return TechList[1]; }
        set { TechList[1] = value; }
    }
    public TechProduceInfo Tech3
    {
        get { return TechList[2]; }
        set { TechList[2] = value; }
    }
    public TechProduceInfo Tech4
    {
        get { return TechList[3]; }
        set { TechList[3] = value; }
    }

    /// <summary>
    /// Registers the reconnect listener. It refreshes every soldier and tech team, then the
    /// workshops at positions 13 and 28, passing no completion callbacks.
    /// </summary>
    public override void Begin()
    {
        EventCenter.Instance.SocketReconnected.AddListener(delegate ()
        {
            for (int i = 0, n = SoldierList.Count; i < n; i++)
            {
                SoldierList[i].Refresh(null);
            }

            for (int i = 0, n= TechList.Count; i < n; i++)
            {
                TechList[i].Refresh(null);
            }

            CaptEquip.Refresh(null);
            Mat.Refresh(null);
        });
    }

    public void RefreshSoldier(Action callback)
    {
        // Fetches all robot factories in one request. Each reply entry is matched to the
        // SoldierList item with the same position; entries with no match are ignored.
        Rpc.SendWithTouchBlocking<P_ProdeuceTeamInfos>("getSoldierFactoryInfo", Json.ToJsonString(),
            delegate (P_ProdeuceTeamInfos data)
        {
            JDDebug.Dump(data, "getSoldierFactoryInfo");
            for (int i = 0; i < data.factories.Count; i++)
            {
                P_ProduceTeam factory = data.factories[i];
                foreach (SoldierProduceInfo item in SoldierList)
                {
                    if (item.BuildingPos == factory.building_pos)
                    {
                        item.AddedProduceListNum = factory.promote_lv;
                        item.barr_time_lv = factory.barr_time_lv;

                        List<P_ProduceItem> team = factory.produce_team;

                        // Walks backward so that removing an entry does not shift the ones still
                        // to visit. Entries for another position are dropped, and the rest have
                        // __isFinishing__ cleared before OnRefresh takes the list.
                        for (int j = team.Count - 1; j >= 0; j--)
                        {
                            P_ProduceItem teamItem = team[j];
                            if (teamItem.building_pos != item.BuildingPos)
                            {
                                team.Remove(teamItem);
                                continue;
                            }

                            teamItem.__isFinishing__ = false;
                        }

                        item.OnRefresh(factory.produce_team);
                        // Broadcast once per matched factory, after its team state is updated.
                        EventCenter.Instance.CampListCountUpdate.Broadcast(item);

                    }
                }
            }

            if (callback != null)
                callback();
        });
    }

    public void RefreshTech(Action callback)
    {
        // Mirrors RefreshSoldier for tech teams, except that barr_time_lv is not copied and no
        // per-team event is broadcast.
        Rpc.SendWithTouchBlocking<P_ProdeuceTeamInfos>("getTechFactoryInfo", Json.ToJsonString(),
            delegate (P_ProdeuceTeamInfos data)
        {
            JDDebug.Dump(data, "getTechFactoryInfo");
            for (int i = 0; i < data.factories.Count; i++)
            {
                P_ProduceTeam factory = data.factories[i];
                foreach (TechProduceInfo item in TechList)
                {
                    if (item.BuildingPos == factory.building_pos)
                    {
                        item.AddedProduceListNum = factory.promote_lv;
                        List<P_ProduceItem> team = factory.produce_team;

                        for (int j = team.Count - 1; j >= 0; j--)
                        {
                            P_ProduceItem teamItem = team[j];
                            if (teamItem.building_pos != item.BuildingPos)
                            {
                                team.Remove(teamItem);
                                continue;
                            }

                            teamItem.__isFinishing__ = false;
                        }

                        item.OnRefresh(factory.produce_team);
                    }
                }
            }

            if (callback != null)
                callback();
        });
    }

    public ProduceTeamInfo GetProduceTeam(int buildingPos)
    {
        // Switches on the building type of the position, then picks by exact position; for
        // example, 3022 has type 22 and returns SoldierList[6]. An unknown soldier position of a
        // known type throws. A type-6 position outside the four listed falls back to Tech1. Any
        // unlisted type throws.
        switch (Cfg.Building.GetBuildingTypeByPos(buildingPos))
        {
            case 21:
                if(buildingPos == 21)
                {
                    return SoldierList[0];
                }
                else if (buildingPos == 1021)
                {
                    return SoldierList[3];
                }
                else if (buildingPos == 2021)
                {
                    return SoldierList[4];
                }
                else if (buildingPos == 3021)
                {
                    return SoldierList[5];
                }

                throw new Exception("can't RobotFactorytype find buildingPos" + buildingPos);

            case 22:

                if (buildingPos == 22)
                {
                    return SoldierList[1];
                }
                else if (buildingPos == 3022)
                {
                    return SoldierList[6];
                }

                throw new Exception("can't RobotFactorytype find buildingPos" + buildingPos);

            case 23:
                if (buildingPos == 23)
                {
                    return SoldierList[2];
                }
                else if (buildingPos == 3023)
                {
                    return SoldierList[7];
                }

                throw new Exception("can't RobotFactorytype find buildingPos" + buildingPos);

            case 28:
                return Mat;

            case 6:
                if (buildingPos == 6)
                {
                    return Tech1;
                }
                else if (buildingPos == 1006)
                {
                    return Tech2;
                }
                else if (buildingPos == 2006)
                {
                    return Tech3;
                }
                else if (buildingPos == 3006)
                {
                    return Tech4;
                }
                return Tech1;

            case 13:
                return CaptEquip;
        }
        throw new Exception("Undefined produce buildingPos: " + buildingPos);
    }

    public void ProduceSpeedUpFree(int buildingPos, Action<int> callback)
    {
        // Looks for a team item eligible for a free speed-up. If there is none, the method returns
        // without calling the callback.
        ProduceTeamInfo team = GetProduceTeam(buildingPos);
        P_ProduceItem produceItem = team.GetOtherSpeedUpTeam();
        if (produceItem == null)
            
            return;
        // Type 6 and type 13 use their own requests, and the type 13 request sends no argument.
        // Every other type uses the soldier request, whose reply carries the whole team list. The
        // callback receives other_free from the item read before the request, not from the reply.
        switch (Cfg.Building.GetBuildingTypeByPos(buildingPos))
        {
            case 6:
                Rpc.SendWithTouchBlocking<P_ProduceItem>("techFreeTimeAcc", Json.ToJsonString(produceItem.id), delegate(P_ProduceItem data)
                {
                    team.OnRefresh(new List<P_ProduceItem>() {data});
                    EventCenter.Instance.ProduceFreeSpeedUp.Broadcast(buildingPos);
                    if (callback != null)
                        callback(produceItem.other_free);
                });
                break;
            case 13:
                Rpc.SendWithTouchBlocking<P_ProduceItem>("cdrEquipFreeTimeAcc", null, delegate (P_ProduceItem data)
                {
                    team.OnRefresh(new List<P_ProduceItem>() { data });
                    EventCenter.Instance.ProduceFreeSpeedUp.Broadcast(buildingPos);
                    if (callback != null)
                        callback(produceItem.other_free);
                });
                break;
            default:
                Rpc.SendWithTouchBlocking<P_ProduceTeamSpeedUp>("soliderTeamFree", Json.ToJsonString(produceItem.id), delegate(P_ProduceTeamSpeedUp data)
                {
                    team.OnRefresh(data.soldier_team);
                    EventCenter.Instance.ProduceFreeSpeedUp.Broadcast(buildingPos);
                    if (callback != null)
                        callback(produceItem.other_free);
                });
                break;
        }
    }

    public void TechSpeedUpTalentFree(int teamId, Action<P_ProduceItem> callback)
    {
        // The reply's team_info carries its building position, which selects the team to refresh.
        // Talent info is updated from the same reply before UseRobot is broadcast.
        Rpc.SendWithTouchBlocking<P_TechSpeedUpResult>("techTalentAcc", Json.ToJsonString(teamId), data =>
        {
            GetProduceTeam(data.team_info.building_pos).OnRefresh(new List<P_ProduceItem>() { data.team_info });
            TalentInfo.Instance.SetTalentInfo(data.talent_info);
            EventCenter.Instance.UseRobot.Broadcast();
            if (callback != null)
                callback(data.team_info);
        });
    }

    /// <summary>
    /// dt is passed unchanged to each team whose Inited flag is set; the others are skipped.
    /// </summary>
    public void UpdatePerSceond(int dt)
    {
        for (int i = 0; i < SoldierList.Count; i++)
        {
            if(SoldierList[i].Inited)
            {
                SoldierList[i].UpdatePerSecond(dt);
            }
        }

        if (CaptEquip.Inited)
        {
            CaptEquip.UpdatePerSecond(dt);
        }

        if (Mat.Inited)
        {
            Mat.UpdatePerSecond(dt);
        }

        for (int i = 0; i < TechList.Count; i++)
        {
            TechProduceInfo tech = TechList[i];
            if (tech.Inited)
            {
                tech.UpdatePerSecond(dt);
            }
        }
    }

    /// <summary>
    /// Ticks every initialized team with zero elapsed seconds.
    /// </summary>
    public void ExtraUpdateTime()
    {
        UpdatePerSceond(0);
    }

    /// <summary>
    /// Single-team variant. GetProduceTeam throws for positions it cannot map, so callers must pass
    /// a known production building.
    /// </summary>
    public void ExtraUpdateTime(int buildingPos)
    {
        ProduceTeamInfo teamInfo = GetProduceTeam(buildingPos);
        if (teamInfo.Inited)
            teamInfo.ExtraUpdateTime();
    }

    /// <summary>
    /// Returns the first factory, in SoldierList order, whose base (position / 1000) equals
    /// baseType and that is active and not full. For example, baseType 3 checks 3021, 3022 and 3023
    /// in turn. If none qualifies, it returns 21 regardless of the base.
    /// </summary>
    public int GetFreeRobotFactory(int baseType)
    {
        for (int i = 0; i < SoldierList.Count; i++)
        {
            int pos = SoldierList[i].BuildingPos;
            if (pos / 1000 == baseType)
            {
                if (Uinfo.Instance.Building.IsBuildingActive(pos) && !SoldierList[i].IsFull())
                    return pos;
            }
        }
        
        return 21;
    }

    public int GetRecommendRobotFactory()
    {
        // Starts with 21 and speed 0, so 21 is returned when no factory is both active and not
        // full.
        int buildingPos = 21;
        float speed = 0;

        for(int i = 0;i < SoldierList.Count;i++)
        {
            SoldierProduceInfo produceInfo = SoldierList[i];
            if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(produceInfo.BuildingPos) || produceInfo.IsFull())
                continue;

            int level = Singleton<BuildingInfo>.Instance.GetBuildingLv(produceInfo.BuildingPos);

            BaseType type = GameRules.BuildingTypeToBaseType(produceInfo.BuildingPos);

            int speed2 = Cfg.RobotFactory.GetData(level, produceInfo.BuildingPos).barr_speed;

            float speedBuff = Singleton<BuffInfo>.Instance.GetSoldierProduceSpeedBuff(type);

            // Effective speed is the config barr_speed for the building's level times the base's
            // produce speed buff. The strict comparison keeps the earlier factory on ties: 100 *
            // 1.2 = 120 at 21 beats an equal 120 at 1021.
            float newSpeed = speed2 * speedBuff;

            if (newSpeed > speed)
            {
                speed = newSpeed;
                buildingPos = produceInfo.BuildingPos;
            }
           
        }

        return buildingPos;
    }

    public ProduceTeamInfo GetCurrntBaseTeam(int buildingType)
    {
        // Combines the current scene's base type with a building type: base 2 and type 21 give
        // position 2021.
        int pos = (int) _GameSceneManager.Instance.GetCurrentBaseType() * 1000 + buildingType;
        return GetProduceTeam(pos);
    }

    public List<P_ProduceItem> GetTeamList(List<P_ProduceItem> data, int buildingPos)
    {
        // For types 6, 21, 22 and 23, the items are copied into a new list holding only those at
        // buildingPos. Every other type returns the same list instance, unfiltered.
        int bType = Cfg.Building.GetBuildingTypeByPos(buildingPos);
        if (bType == 6 || bType == 21
            || bType == 22 || bType == 23)
        {
            List<P_ProduceItem> list = new List<P_ProduceItem>();
            for (int j = 0, n2 = data.Count; j < n2; j++)
            {
                if (buildingPos == data[j].building_pos)
                    list.Add(data[j]);
            }

            return list;
        }

        return data;

    }

    private readonly int[] NumSoldiers = new int[6];
    private readonly bool[] BoolsSoilder = new bool[6];
    private readonly bool[] SoliderBuildUnlock = new bool[6];
    private readonly bool[] factoryFull = new bool[6];

    /// <summary>
    /// Holds one pending callback per building position, stored after a harvest team is added.
    /// Popping removes the entry, so each registration is handed out at most once.
    /// </summary>
    private readonly Dictionary<int, Action> _harvestActionAfterEffect = new Dictionary<int, Action>();

    /// <summary>
    /// 添加采集生产队伍后回调
    /// </summary>
    /// <param name="buildingPos"></param>
    /// <param name="callback"></param>
    public void AddHarvestCallback(int buildingPos, Action callback)
    {
        // A null callback is ignored, leaving any earlier one in place; a non-null one replaces
        // the existing entry for the position.
        if(callback == null)
        {
            return;
        }

        if(!_harvestActionAfterEffect.ContainsKey(buildingPos))
        {
            _harvestActionAfterEffect.Add(buildingPos, callback);
        }
        else
        {
            _harvestActionAfterEffect[buildingPos] = callback;
        }
    }

    /// <summary>
    /// 弹出采集生产队伍后回调
    /// </summary>
    /// <param name="buildingPos"></param>
    public Action PopHarvestCallback(int buildingPos)
    {
        // Returns null when nothing is stored. Otherwise it removes the entry, so a second pop for
        // the same position returns null.
        if(!_harvestActionAfterEffect.ContainsKey(buildingPos))
        {
            return null;
        }

        Action callback = _harvestActionAfterEffect[buildingPos];
        _harvestActionAfterEffect.Remove(buildingPos);
        return callback;
    }
}
