/*
 * Client-side cache of world-map state, kept as one lazily created instance reached through Inst.
 * Values arrive two ways: RPC replies from Rpc.Send calls, and server pushes whose handlers are
 * registered by AddPushListener. Each path stores the value in a field or collection and often
 * broadcasts a JDEvent so views can redraw. The cached areas are map steps, pirate win level,
 * center star grade, compass land data, mini-map and galaxy units, and the star destroyer list.
 * Pushes are only handled after AddPushListener has run on the instance. The small classes at the
 * end describe reply payloads.
 */
using System;
using System.Collections.Generic;

public class WorldInfo
{
    /// <summary>
    /// Broadcast with no arguments after each RefreshPirateWinLv reply has been stored and the
    /// caller's callback has run.
    /// </summary>
    public JDEvent PirateWinLvUpdatedEvent = new JDEvent("");

    private static WorldInfo _inst;

    /// <summary>
    /// Built on first access. Built again on the next access after the Logout listener clears
    /// _inst, so post-logout state starts from default values.
    /// </summary>
    public static WorldInfo Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new WorldInfo();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Server-supplied values. Each stays 0 until its refresh reply or push arrives.
    /// </summary>
    private int _pirateWinLv = 0;
    private int _mapStep = 0;
    private int _mapStep2 = 0;
    private int _centerStarGradeLv = 0;

    /// <summary>
    /// Wires server pushes and EventCenter events to this instance. The lambdas capture this
    /// object.
    /// </summary>
    public void AddPushListener()
    {
        // Push 2035 carries the map step as decimal text; int.Parse throws on anything else.
        // Unlike RefreshMapStep, this handler broadcasts even when the step is unchanged or 0.
        EventCenter.Instance.AddPushListener(2035,
            (opcode, data) => {
                _mapStep = int.Parse(data);
                EventCenter.Instance.WorldStepChanged.Broadcast(_mapStep);
            });

        EventCenter.Instance.Logout.AddListener(delegate()
        {
            _inst = null;
        });

        // Push 2632 only triggers a refetch of the area's wild map, with no callback.
        EventCenter.Instance.AddPushListener(2632, delegate (int opcode, string data)
        {
            WorldNetwork.Inst.GetAreaMapWild(null);
        });

        //星系区域信息推送
        EventCenter.Instance.EntryGalaxyArea.AddListener(delegate (int area) 
        {
            // Entering a galaxy area asks the server for that area's star destroyers, keyed by the
            // area index the event supplies.
            WorldNetwork.Inst.GetAllStarDestroyer(area);
        });
        //星系下战舰状态推送（停留中，敌方出山,战斗中，撤离）
        EventCenter.Instance.AddPushListener(2126, OnPushStarDestroyerStatus);
        //战舰击破宇宙之心 推送
        EventCenter.Instance.AddPushListener(2124, OnPushStarDestroyerActive);
    }

    /// <summary>
    /// The callback runs before any broadcast. WorldStepChanged fires only when the step changed
    /// and the new value is non-zero. Examples: old 3 and reply 3 gives no event; old 3 and reply 0
    /// gives no event; old 0 and reply 4 broadcasts 4.
    /// </summary>
    public void RefreshMapStep(Action callback)
    {
        Rpc.Send<int>("getMapStep", null,
        step =>
        {
            int lastMapStep = _mapStep;
            _mapStep = step;
            if (callback != null) callback();
            if (lastMapStep != _mapStep && _mapStep != 0)
            {
                EventCenter.Instance.WorldStepChanged.Broadcast(_mapStep);        
            }
        }, null, true, false, 0);
    }

    /// <summary>
    /// Stores the second map step read by GetMapStepAfterSeason. Broadcasts no event.
    /// </summary>
    public void RefreshMapStep2(Action callback)
    {
        Rpc.Send<int>("getMapStep2", null,
        step =>
        {
            _mapStep2 = step;
            if (callback != null) callback();
        }, null, true, false, 0);
    }

    public int GetMapStep()
    {
        return _mapStep;
    }

    public int GetMapStepAfterSeason()
    {
        return _mapStep2;
    }
    
    

    /// <summary>
    /// Stores the highest pirate level won. The callback runs before PirateWinLvUpdatedEvent.
    /// </summary>
    public void RefreshPirateWinLv(Action callback)
    {
        Rpc.Send<int>("getWildBattleWinLv", null, 
        data => 
        {
            _pirateWinLv = data;

            if (callback != null) callback();
            PirateWinLvUpdatedEvent.Broadcast();
        }, null, true, false, 0);
    }

    /// <summary>
    /// One above the highest level won. With 5 won, level 6 is attackable; with none won (0), level
    /// 1 is.
    /// </summary>
    public int GetEnableAttackPritateLv()
    {
        return _pirateWinLv + 1;
    }

    public void RefreshPirateWinLv()
    {
        RefreshPirateWinLv(null);
    }

    public int GetWinPritateMaxLv()
    {
        return _pirateWinLv;
    }


    public int GetCenterStarGradeLv()
    {
        return _centerStarGradeLv;
    }


    /// <summary>
    /// Fetches the value from "getCastleUpgradeLv" and stores it as the value GetCenterStarGradeLv
    /// returns. The callback is optional and runs after the store.
    /// </summary>
    public void GetCastleUpgradeLv(Action callback = null)
    {
        Rpc.Send<int>("getCastleUpgradeLv", null, v =>
        {
            _centerStarGradeLv = v;
            if (callback != null) callback();
        }, null, true, false, 0);
    }

    
    private Dictionary<int, List<int>> _baseWildDict = new Dictionary<int, List<int>>();//key:设施类型  value:设施地貌类型列表
    /// <summary>
    /// Same shape as _baseWildDict, filled from castle_type 10004 entries.
    /// </summary>
    private Dictionary<int, List<int>> _starWildDict = new Dictionary<int, List<int>>();
    private List<int> _baseWildList = new List<int>();//设施类型列表
    private List<int> _starWildList = new List<int>();
    /// <summary>
    /// Rebuilds all compass lookups from scratch. castle_type 10001 feeds MainBase and 10004 feeds
    /// DeadStar; any other type is ignored. Two entries with the same castle_type in one batch make
    /// _landTypeDcit.Add throw ArgumentException. CompassUpdate fires once, after every entry is
    /// processed.
    /// </summary>
    public void ResetWildSeekInfo(List<P_WildSeekData> data)
    {
        _baseWildDict.Clear();
        _starWildDict.Clear();
        _baseWildList.Clear();
        _starWildList.Clear();
        _landTypeDcit.Clear();
        foreach (P_WildSeekData info in data)
        {
            if (info.castle_type == 10001)
            {
                _landTypeDcit.Add(BaseType.MainBase, info.land_info);
                ResetWildSeekData(info.land_info, ref _baseWildDict, ref _baseWildList);
            }
            else if (info.castle_type == 10004)
            {
                _landTypeDcit.Add(BaseType.DeadStar, info.land_info);
                ResetWildSeekData(info.land_info, ref _starWildDict, ref _starWildList);
            }
        }
        EventCenter.Instance.CompassUpdate.Broadcast();
    }

    /// <summary>
    /// Linear scan of the land list stored for the base type. Returns the first entry with a
    /// matching land_type, or null if the base type or land type is absent.
    /// </summary>
    public P_CompassLandTypeData GetLandInfo(BaseType baseType, int landtype)
    {
        if (!_landTypeDcit.ContainsKey(baseType))
        {
            return null;
        }
        List<P_CompassLandTypeData> list = _landTypeDcit[baseType];
        foreach (var item in list)
        {
            if (item.land_type == landtype)
            {
                return item;
            }
        }
        return null;
    }

    #region --- 人口 ---
    public void GetUserCastleBuildInfo(int planetId, Action<P_getUserCastleBuildInfo> callback)
    {
        // The server expects arguments as a JSON array, here holding just the planet id.
        Rpc.Send<P_getUserCastleBuildInfo>("getUserCastleBuildInfo", Json.ToJsonString(new object[] { planetId }),
        v =>
        {
            if (callback != null)
                callback(v);
        }, null, true, false, 0);
    }

    /// <summary>
    /// Blocks touch while the request is pending. The reply's gained items are shown and its cost
    /// items applied. Build info is then refetched, and the caller's callback runs only after that
    /// second reply. The fetched info itself is not used here.
    /// </summary>
    public void UpgradeCastleLevel(int planetId, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_UpgradeCastleLv>("upgradeCastleLv", Json.ToJsonString(new object[] { planetId }),
        (P_UpgradeCastleLv data) =>
        {
            Uinfo.Instance.AddItemAndShow(data.get_item);
            Uinfo.Instance.AddAndReduceItem("", data.cost_item, false);
            GetUserCastleBuildInfo(planetId, delegate (P_getUserCastleBuildInfo d)
            {
                if (callback != null)
                    callback();
            });
        }, null);
    }
    #endregion

    /// <summary>
    /// 根据结点地图的类型获取指南针该分类下的地貌静态表类型  中心主星(10001) 对应指南针中心星  宇宙之心(10004) 对应指南针行星
    /// </summary>
    public List<int> GetAreaWildType(BaseType baseType)
    {
        // Returns the live internal list, not a copy. Base types other than MainBase and DeadStar
        // get null.
        switch (baseType)
        {
            case BaseType.MainBase:
                return _baseWildList;
            case BaseType.DeadStar:
                return _starWildList;
        }
        return null;
    }

    /// <summary>
    /// 获取结点地图的区域类型列表
    /// </summary>
    public List<int> GetAreaLandTypeList(BaseType baseType, int type)
    {
        // The indexer throws KeyNotFoundException when type is not a key. Values taken from
        // GetAreaWildType for the same base type are always keys.
        switch (baseType)
        {
            case BaseType.MainBase:
                return _baseWildDict[type];
            case BaseType.DeadStar:
                return _starWildDict[type];
        }
        return null;
    }

    /// <summary>
    /// Groups land types by the compass config type that Cfg.WorldCompass.GetType returns. typeList
    /// keeps the config types in first-seen order without duplicates, and dict lists the land types
    /// under each. Example: land types 101 and 102 both mapping to 5 give typeList [5] and dict {5:
    /// [101, 102]}.
    /// </summary>
    private void ResetWildSeekData(List<P_CompassLandTypeData> typedata, ref Dictionary<int,List<int>> dict, ref List<int> typeList)
    {
        for (int i = 0; i < typedata.Count; i++)
        {
            var landConfig = Cfg.WorldCompass.GetType(typedata[i].land_type);//根据地貌表 GetType 方法获取该地貌静态表配置
            if (!typeList.Contains(landConfig))//设施列表去重
            {
                typeList.Add(landConfig);
            }
            if (dict.ContainsKey(landConfig))
            {
                dict[landConfig].Add(typedata[i].land_type);
            }
            else
            {
                List<int> temp = new List<int>();
                temp.Add(typedata[i].land_type);
                dict.Add(landConfig, temp);
            }
        }
    }

    /// <summary>
    /// Last compass record per compass type. _mtype starts at 1 until SetCompassTypeRecord changes
    /// it.
    /// </summary>
    private Dictionary<int, P_WorldUnitInfo> _recordDict = new Dictionary<int, P_WorldUnitInfo>();
    private int _mtype = 1;

    /// <summary>
    /// 记录指南针数据
    /// </summary>
    public void SetCompassRecord(int mtype, P_WorldUnitInfo info)
    {
        // Upsert: an existing key is overwritten, including with null.
        if (_recordDict.ContainsKey(mtype))
        {
            _recordDict[mtype] = info;
            return;
        }
        _recordDict.Add(mtype, info);
    }

    /// <summary>
    /// 获取指南针数据
    /// </summary>
    public P_WorldUnitInfo GetCompassRecord(int mtype)
    {
        // Returns null for unknown types, so callers cannot tell a missing record from a stored
        // null.
        if (_recordDict.ContainsKey(mtype))
        {
            return _recordDict[mtype];
        }
        return null;
    }

    /// <summary>
    /// 记录指南针类型
    /// </summary>
    public void SetCompassTypeRecord(int mtype)
    {
        _mtype = mtype;
    }

    /// <summary>
    /// 获取指南针类型
    /// </summary>
    public int GetCompassTypeRecord()
    {
        return _mtype;
    }

    /// <summary>
    /// _landTypeDcit is refilled by ResetWildSeekInfo. _landLvDict holds levels set by
    /// SetLandLvRecord and is never cleared by this class.
    /// </summary>
    private Dictionary<BaseType, List<P_CompassLandTypeData>> _landTypeDcit = new Dictionary<BaseType, List<P_CompassLandTypeData>>();
    private Dictionary<int, int> _landLvDict = new Dictionary<int, int>();
    public void SetLandLvRecord(int landtype, int lv)
    {
        if (_landLvDict.ContainsKey(landtype))
        {
            _landLvDict[landtype] = lv;
            return;
        }
        _landLvDict.Add(landtype, lv);
    }

    /// <summary>
    /// Unknown land types read as level 0.
    /// </summary>
    public int GetLvByLandType(int landtype)
    {
        if (_landLvDict.ContainsKey(landtype))
        {
            return _landLvDict[landtype];
        }
        return 0;
    }

    #region ---- 星云 & 小地图 ----

    /// <summary>
    /// Broadcasts the id of each NPC mini-map unit whose league or level changed in
    /// UpdateMiniMapUnits.
    /// </summary>
    public JDEvent<int> MiniMapNPCUpateEvent = new JDEvent<int>("");
    
    /// <summary>
    /// Both collections are keyed by castle_id and created with initial capacity 32.
    /// </summary>
    private readonly DictionaryList<int, P_MiniMapUnit> _playerMiniUnits = new DictionaryList<int, P_MiniMapUnit>(32);
    private readonly DictionaryList<int, P_MiniMapUnit> _NPCMiniUnits = new DictionaryList<int, P_MiniMapUnit>(32);
    
    public void ResetPlayerMiniMapUnits(List<P_MiniMapUnit> players)
    {
        _playerMiniUnits.Clear();

        players.ForEach(unit => _playerMiniUnits.Add(unit.castle_id,unit));
    }

    public void ResetNPCMiniMapUnits(List<P_MiniMapUnit> NPCs)
    {
        for (int i = 0; i < NPCs.Count; i++)
        {
            // Negative league ids are raised to 0 in the caller's own objects before storing.
            // Example: -1 becomes 0, while 3 stays 3.
            NPCs[i].league_id = UnityEngine.Mathf.Max(0, NPCs[i].league_id);
        }
        _NPCMiniUnits.Clear();

        NPCs.ForEach(unit => _NPCMiniUnits.Add(unit.castle_id, unit));
    }
    
    public DictionaryList<int, P_MiniMapUnit> GetPlayerMiniMapUnits()
    {
        return _playerMiniUnits;
    }

    public DictionaryList<int, P_MiniMapUnit> GetNPCMiniMapUnits()
    {
        return _NPCMiniUnits;
    }

    /// <summary>
    /// Yields null when the id is absent, since TryGetValue leaves the out value at its default.
    /// </summary>
    public P_MiniMapUnit GetNPCMiniUnit(int castle_id)
    {
        _NPCMiniUnits.TryGetValue(castle_id, out var miniUnit);

        return miniUnit;
    }

    /// <summary>
    /// Only NPC units are checked, looked up by the incoming unit's planet_id. CheckInfoUpdate
    /// changes the stored unit in place, and MiniMapNPCUpateEvent fires once per changed unit.
    /// </summary>
    public void UpdateMiniMapUnits(List<P_WorldUnitInfo> units)
    {
        units.ForEach(unit =>
        {
            var miniUnit = default(P_MiniMapUnit);
            if (_NPCMiniUnits.TryGetValue(unit.planet_id, out miniUnit) && miniUnit.CheckInfoUpdate(unit))
            {
                MiniMapNPCUpateEvent.Broadcast(unit.planet_id);
            }
        });
    }

    #endregion

    #region ---- 星系 ----
    private readonly DictionaryList<int, P_getAreaMap> _playerGalaxyUnits = new DictionaryList<int, P_getAreaMap>(32);
    private readonly DictionaryList<int, P_getAreaMap> _NPCGalaxyUnits = new DictionaryList<int, P_getAreaMap>(32);

    /// <summary>
    /// Carries the area index and planet type passed to SetGalaxyInfos.
    /// </summary>
    public JDEvent<int, PlanetType> GetGalaxyInfosEvent = new JDEvent<int, PlanetType>("");
    
    /// <summary>
    /// Replaces only the collection matching planetType and leaves the other intact. The event
    /// still fires for any other planetType, with neither collection changed.
    /// </summary>
    public void SetGalaxyInfos(List<P_getAreaMap> infos, int areaIndex, PlanetType planetType)
    {
        if (planetType == PlanetType.NPC)
        {
            _NPCGalaxyUnits.Clear();
            infos.ForEach(info => _NPCGalaxyUnits.Add(info.planet_id, info));
        }
        else if (planetType == PlanetType.Player)
        {
            _playerGalaxyUnits.Clear();
            infos.ForEach(info => _playerGalaxyUnits.Add(info.planet_id, info));
        }

        GetGalaxyInfosEvent.Broadcast(areaIndex, planetType);
    }

    public DictionaryList<int, P_getAreaMap> GetPlayerGalaxyUnits()
    {
        return _playerGalaxyUnits;
    }

    public DictionaryList<int, P_getAreaMap> GetNPCGalaxyUnits()
    {
        return _NPCGalaxyUnits;
    }

    public JDEvent<int> GalaxyNPCUpdateEvent = new JDEvent<int>("");

    /// <summary>
    /// Applies every known unit whose data changed, and one GalaxyNPCUpdateEvent fires for each
    /// such unit in the batch.
    /// </summary>
    public void UpdateGalaxyUnits(List<P_WorldUnitInfo> units)
    {
        // With no NPC galaxy units cached, there is nothing to match, so the batch is skipped.
        if (_NPCGalaxyUnits.Count == 0)
            return;
        var poolCap = units.Count;
        for (int i = 0; i < poolCap; i++)
        {
            var unit = units[i];
            if (_NPCGalaxyUnits.TryGetValue(unit.planet_id, out var galaxyUnit)
                && galaxyUnit.CheckInfoUpdate(unit))
            {
                GalaxyNPCUpdateEvent.Broadcast(galaxyUnit.planet_id);
                continue;
            }
        }
    }
    public P_getAreaMap GetNPCGalaxyUnit(int planetId)
    {
        _NPCGalaxyUnits.TryGetValue(planetId, out var unitInfo);

        return unitInfo;
    }

    /// <summary>
    /// Clears both galaxy collections without broadcasting any event.
    /// </summary>
    public void ClearGalaxyInfos()
    {
        _NPCGalaxyUnits.Clear();
        _playerGalaxyUnits.Clear();
    }

    #endregion

    #region ---- BJ 战舰 ----
    public JDEvent StarDestroyersUpdateEvent = new JDEvent("");
    public JDEvent<P_StarDestroyerStatus> StarDestroyerStatusEvent = new JDEvent<P_StarDestroyerStatus>("");
    public JDEvent<P_checkStarDestroyer> StarDestroyerActiveEvent = new JDEvent<P_checkStarDestroyer>("");

    /// <summary>
    /// Public, and may be swapped for the caller's list by ResetAreaStarDestroyers. Holding a
    /// reference across a reset can leave a caller with a stale list.
    /// </summary>
    public List<P_checkStarDestroyer> StarDestroyers = new List<P_checkStarDestroyer>();

    /// <summary>
    /// Status 2 removes the entry by id; every other status upserts it. Status 1 also refreshes
    /// shipyard data when the defender is one of the player's planets. The status event always
    /// fires, after the list is updated.
    /// </summary>
    private void OnPushStarDestroyerStatus(int opcode, string data)
    {
        var destroyerStatus = LitJson.JsonMapper.ToObject<P_StarDestroyerStatus>(data);
        if (destroyerStatus.status != 2)
        {
            AddStarDestroyer(destroyerStatus);
        }
        else
        {
            RemoveStarDestroyer(destroyerStatus);
        }
        if (destroyerStatus.status == 1)
        {
            CheckRefreshShipYardByStarDestroyer(destroyerStatus.def_castle_id);
        }

        StarDestroyerStatusEvent.Broadcast(destroyerStatus);
    }

    /// <summary>
    /// Upsert by id that replaces the whole stored object, unlike AddStarDestroyer, which copies
    /// fields into the existing one.
    /// </summary>
    private void UpdateStarDestroyer(P_checkStarDestroyer info)
    {
        var poolCap = StarDestroyers.Count;
        var uniqueCheck = true;
        for (int i = 0; i < poolCap; i++)
        {
            if (StarDestroyers[i].id == info.id)
            {
                StarDestroyers[i] = info;
                uniqueCheck = false;
                break;
            }
        }
        if (uniqueCheck)
        {
            StarDestroyers.Add(info);
        }
    }

    // 击破宇宙之心
    private void OnPushStarDestroyerActive(int opcode, string data)
    {
        // The push payload is a destroyer id as decimal text. The fetched status is stored and
        // broadcast only when end_ts is positive.
        WorldNetwork.Inst.GetStarDestroyerStatus(int.Parse(data), info =>
        {
            if (info.end_ts > 0)
            {
                UpdateStarDestroyer(info);
                StarDestroyerActiveEvent.Broadcast(info);
            }
        });
    }

    /// <summary>
    /// Like the other lookups, skips entries whose end_ts is 0 or below. Returns a new list of
    /// every destroyer where targetId is the attacker or the defender.
    /// </summary>
    public List<P_checkStarDestroyer> LookupStarDestroyers(int targetId)
    {
        var list = new List<P_checkStarDestroyer>();
        var poolCap = StarDestroyers.Count;
        for (int i = 0; i < poolCap; i++)
        {
            var destroyer = StarDestroyers[i];
            if (destroyer.end_ts <= 0)
                continue;
            if (destroyer.atk_castle_id == targetId
                || destroyer.def_castle_id == targetId)
            {
                list.Add(destroyer);
            }
        }
        return list;
    }

    // 通过被攻击者id检索舰队
    public List<P_checkStarDestroyer> LookupStarDestroyersAimed(int targetId)
    {
        var list = new List<P_checkStarDestroyer>();
        var poolCap = StarDestroyers.Count;
        for (int i = 0; i < poolCap; i++)
        {
            var destroyer = StarDestroyers[i];
            if (destroyer.end_ts <= 0)
                continue;
            if (destroyer.def_castle_id == targetId)
            {
                list.Add(destroyer);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns only the first active match on either side, in list order, or null.
    /// </summary>
    public P_checkStarDestroyer LookupStarDestroyerByTarget(int targetId)
    {
        var poolCap = StarDestroyers.Count;
        for (int i = 0; i < poolCap; i++)
        {
            var destroyer = StarDestroyers[i];
            if (destroyer.end_ts <= 0)
                continue;
            if (destroyer.atk_castle_id == targetId
                || destroyer.def_castle_id == targetId)
            {
                return destroyer;
            }
        }
        return null;
    }

    public P_checkStarDestroyer LookupStarDestroyerByAttacker(int attackerId)
    {
        var poolCap = StarDestroyers.Count;
        for (int i = 0; i < poolCap; i++)
        {
            var destroyer = StarDestroyers[i];
            if (destroyer.end_ts <= 0)
                continue;
            if (destroyer.atk_castle_id == attackerId)
            {
                return destroyer;
            }
        }
        return null;
    }

    public P_checkStarDestroyer LookupStarDestroyerByDefender(int defenderId)
    {
        var poolCap = StarDestroyers.Count;
        for (int i = 0; i < poolCap; i++)
        {
            var destroyer = StarDestroyers[i];
            if (destroyer.end_ts <= 0)
                continue;
            if (destroyer.def_castle_id == defenderId)
            {
                return destroyer;
            }
        }
        return null;
    }

    /// <summary>
    /// A non-null list is adopted as the same reference, so later Add and Remove calls also change
    /// the caller's list. Null clears the current list. The update event fires either way.
    /// </summary>
    public void ResetAreaStarDestroyers(List<P_checkStarDestroyer> starDestroyers)
    {

        if (starDestroyers != null)
        {
            StarDestroyers = starDestroyers;
        }
        else
        {
            StarDestroyers.Clear();
        }
        StarDestroyersUpdateEvent.Broadcast();
    }

    /// <summary>
    /// An existing entry with the same id keeps its object and receives the new fields through
    /// CopyTo. Otherwise a converted copy is appended.
    /// </summary>
    public void AddStarDestroyer(P_StarDestroyerStatus destroyerStatus)
    {
        var poolCap = StarDestroyers.Count;
        var isNew = true;
        for (int i = 0; i < poolCap; i++)
        {
            var sd = StarDestroyers[i];
            if (sd.id == destroyerStatus.id)
            {
                destroyerStatus.CopyTo(sd);
                isNew = false;
                break;
            }
        }
        if (isNew)
        {
            StarDestroyers.Add(destroyerStatus.ToStarDestroyerInfo());
        }
    }

    public void RemoveStarDestroyer(P_StarDestroyerStatus destroyerStatus)
    {
        // Scans from the end and removes only the first match it meets, the highest-index one.
        for (int i = StarDestroyers.Count - 1; i >= 0; i--)
        {
            if (StarDestroyers[i].id == destroyerStatus.id)
            {
                StarDestroyers.RemoveAt(i);
                break;
            }
        }
    }

    private void CheckRefreshShipYardByStarDestroyer(int def_castle_id)
    {
        // Refreshes both shipyard info and the yard shield only when the defending planet belongs
        // to the player.
        if (MoonsInSpace.Instance.IsMyPlanet(def_castle_id))
        {
            ShipYardInfo.Instance.Refresh();
            ShipYardShieldInfo.Instance.RefreshYardShield();
        }
    }
    #endregion


    #region --- 星域殖民地的接口 ---

    public void GetCastleInfoByPlanetId(int planetId, Action<P_NpcPlanetParams> callback)
    {
        Rpc.Send<P_NpcPlanetParams>("getCastleInfo", Json.ToJsonString(new object[] { planetId }),
        (P_NpcPlanetParams data) => {
            if (callback != null)
            {
                callback(data);
            }
        }, null, true, false, 0);  
    }

    /// <summary>
    /// Same request as GetCastleInfoByPlanetId, but also writes home_planet into the caller's
    /// planetInfo before the callback runs.
    /// </summary>
    public void GetCastleInfo(P_WorldUnitInfo planetInfo, Action<P_NpcPlanetParams> callback)
    {
        Rpc.Send<P_NpcPlanetParams>("getCastleInfo", Json.ToJsonString(new object[] { planetInfo.planet_id }),
        (P_NpcPlanetParams data) => {
            planetInfo.is_home = data.home_planet;
            if (callback != null)
            {
                callback(data);
            }
        }, null, true, false, 0);
    }

    public void ExchangePlanetShopReward(int castleId, int landLv, int buildLv, P_Item2 item, Action callback = null)
    {
        // Packs the item as "id|count|Extra". For example, id 7, count 3, Extra 0 gives "7|3|0".
        var extraValue = item.id.ToString() + "|" + item.count.ToString() + "|" + item.Extra.ToString();
        Rpc.SendWithTouchBlocking<P_ExchangePlanetShopReward>("exchangeGainShopReward",
        Json.ToJsonString(new object[] { castleId, landLv, buildLv, extraValue }), (
            P_ExchangePlanetShopReward data) =>
        {
            // The reply's cost is applied first, then the gained items are shown, and the optional
            // callback runs last.
            Uinfo.Instance.AddAndReduceItem("", data.cost);
            Uinfo.Instance.AddItemAndShow(data.get_item);
            callback?.Invoke();
        }, null);
    }
    #endregion

}


//进入星域交易站商店返回协议
public class P_ExchangePlanetShopReward
{
    public string cost;//消耗道具组 类型|ID|数量;类型|ID
    public string get_item;//道具
}

//小地图上的数据信息
public class P_MiniMapUnit
{
    public int castle_id;
    /// <summary>
    /// Defaults to 2 until a reset or update supplies a value.
    /// </summary>
    public int league_id = 2;
    public int land_type;
    public int land_lv;

    /// <summary>
    /// Only league_id and land_lv are compared. A land_type change by itself is not detected,
    /// though land_type is copied whenever either compared field differs. Example: stored league 1
    /// and level 2, incoming league 1 and level 3, gives an update and true.
    /// </summary>
    public bool CheckInfoUpdate(P_WorldUnitInfo unitInfo)
    {
        if (unitInfo.league_id != league_id || unitInfo.land_lv != land_lv)
        {
            UpdateInfo(unitInfo);
            return true;
        }
        return false;
    }

    public void UpdateInfo(P_WorldUnitInfo unitInfo)
    {
        league_id = unitInfo.league_id;
        land_lv = unitInfo.land_lv;
        land_type = unitInfo.land_type;
    }
}

/// <summary>
/// Reply of "getUserCastleBuildInfo", handed unchanged to GetUserCastleBuildInfo's callback.
/// </summary>
public class P_getUserCastleBuildInfo
{
    public int uid;//uid
    public int castle_id;//planet_id
    public int level;//阶级等级id
    public int max_level;//阶级等级最大等级id
    public float exp;//经验值
    public float need_exp;//需要经验值
    public int count;//被占领时间
    public int each_castle_free_count;//每轮中非中心主星广义占领次数
    public string cost_item;//升级消耗道具 格式：物品类型|物品ID|物品数量;物品类型|物品ID|物品数量
    public string reward;//等级奖励
    public int add_crystal_num;//额外增加的晶体矿全球产量
    public string current_items; //格式：key,value;key,value
    public string next_produce; //格式：key,value;key,value
    public string next_produce_desc; //消耗增加描述
    public string max_items; //格式：key,value;key,value
}

/// <summary>
/// Reply of "upgradeCastleLv". UpgradeCastleLevel applies cost_item and shows get_item.
/// </summary>
public class P_UpgradeCastleLv
{
    public string cost_item;//消耗的道具 格式：物品类型|物品ID|物品数量;物品类型|物品ID|物品数量
    public string get_item;//客户端判定特效用
}
