/*
 * Client-side cache and rule checks for buildings placed on contested planets. Two server lists
 * are kept: installed buildings grouped by from_castle_id, and held castle ids grouped by state.
 * GetInstalledSupremacyBuilding and GetAllCastleSupremacyFortress rebuild these lists from
 * scratch, and the push listeners and Refresh re-run both fetches. The lookup and rule methods
 * read those dictionaries, so both fetches are expected to have completed first.
 * CanStellarBuildingSet checks the activity, then splits the configured condition string and
 * passes each part to JudgeBuildingCondition, which also reads the activity info that
 * CanStellarBuildingSet caches.
 */
using System.Collections.Generic;

using System;
using System.Linq;


public class P_SbCard
{
    public int id;
    public int num;
}

public class P_Stellar
{
    public int castle_id; //城堡id
    public int lv;        //城堡等级
    public List<P_StrengthenLv> details;
    public int state;  //占有状态
    public int last_update_ts;  //最后一次更新战力时间

}
public class P_StrengthenLv
{
    public int lv;      //强化等级
    public int type;    //类型
}


public class P_StellarBInfo
{
    public int id;
    public int from_castle_id;    //建筑设置的城堡
    public int state;             //阵营
    public int limit_ts;          //倒计时上限
    public int use_count;         //已设置的次数
    public string ext_info;       //扩展信息

    /// <summary>
    /// Parses ext_info as a count; null, empty or non-numeric text yields 0, e.g. "120" gives 120
    /// and "abc" gives 0.
    /// </summary>
    public long left_soldier_count
    {
        get
        {
            long soldierCount = 0;
            if (long.TryParse(ext_info, out soldierCount))
            {
                return soldierCount;
            }         
            return 0;
        }
    }
}

public class P_DonateSoldier
{
    public int building_castle_id;   //加兵
    public long building_ext_info;    //加兵后的剩余次数
    public long assistant_army_add_solider;   //可招募的兵
}


public class StellarBuildingInfo : Singleton<StellarBuildingInfo>
{
    public void GetCastleSupremacyBuilding(int planetId, Action<P_StellarBInfo> callback = null)
    {
        // The planet id is the only RPC argument, and the reply goes to the callback without being
        // stored in either cache.
        Rpc.SendWithTouchBlocking<P_StellarBInfo>("getCastleSupremacyBuilding", Json.ToJsonString(planetId), data =>
        {
            if (callback != null)
            {
                callback(data);
            }
        });
    }

    /// <summary>
    /// Each push only triggers a refetch of the matching list; the push payload itself is not read.
    /// </summary>
    public void AddPushListener()
    {
        //监听建筑被破坏，重新获取信息
        EventCenter.Instance.AddPushListener(2634, (opcode, data) =>
        {
            GetInstalledSupremacyBuilding();
        });

        EventCenter.Instance.AddPushListener(2636, (opcode, data) =>
        {
            GetAllCastleSupremacyFortress();
        });
    }

    /// <summary>
    /// Runs the two fetches one after the other, so the callback fires only after both caches have
    /// been rebuilt.
    /// </summary>
    public void Refresh(Action callback)
    {
        GetInstalledSupremacyBuilding(()=> {
            GetAllCastleSupremacyFortress((data)=> {
                if (callback != null) {
                    callback();
                }
            });
        });
    }

    /// <summary>
    /// Installed buildings keyed by from_castle_id; an id with no buildings has no key. Created
    /// lazily in the first fetch reply.
    /// </summary>
    private Dictionary<int, List<P_StellarBInfo>> _dicInstalledBuildings;
    /// <summary>
    /// 获取玩家所有建造的防御建筑
    /// </summary>
    public void GetInstalledSupremacyBuilding(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<List<P_StellarBInfo>>("getCastleSupremacyAllBuilding", null, data =>
        {
            // Cleared before refilling, so buildings missing from the latest reply disappear from
            // the cache instead of lingering.
            if (_dicInstalledBuildings == null) _dicInstalledBuildings = new Dictionary<int, List<P_StellarBInfo>>();
            _dicInstalledBuildings.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                P_StellarBInfo info = data[i];
                if (!_dicInstalledBuildings.ContainsKey(info.from_castle_id))
                {
                    _dicInstalledBuildings.Add(info.from_castle_id, new List<P_StellarBInfo>());
                }

                _dicInstalledBuildings[info.from_castle_id].Add(info);
            }
            // Broadcast only after the rebuild so listeners read the new contents.
            EventCenter.Instance.UpdateStellarBuilding.Broadcast();

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 获取星球的建筑
    /// </summary>
    /// <param name="planetId"></param>
    /// <returns></returns>
    public List<P_StellarBInfo> GetStellarBuildingByCastleId(int planetId)
    {
        // Reads the dictionary directly, so GetInstalledSupremacyBuilding must have completed,
        // since its reply is where the dictionary is created. A missing key returns a new empty
        // list that callers can iterate but that is not stored.
        if (_dicInstalledBuildings.ContainsKey(planetId))
        {
            return _dicInstalledBuildings[planetId];
        }

        return new List<P_StellarBInfo>();
    }

    /// <summary>
    /// 建筑是否已安装
    /// </summary>
    /// <param name="planetId"></param>
    /// <param name="buildingId"></param>
    /// <returns></returns>
    public bool IsBuildingSetByPos(int planetId,int buildingId)
    {
        // Matches on the building's config id, so any single instance of that id on the planet
        // counts as set.
        var list = GetStellarBuildingByCastleId(planetId);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == buildingId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取中转站可拿的兵数量
    /// </summary>
    /// <param name="planetId"></param>
    /// <returns></returns>
    public long GetLeftSoldierCountByPos(int planetId)
    {
        // Returns the first building whose ext_info parses to a positive count; counts of later
        // buildings are not added.
        var list = GetStellarBuildingByCastleId(planetId);
        for (int i = 0; i < list.Count; i++)
        {
            var count = list[i].left_soldier_count;
            if (count > 0)
            {
                return count;
            }
        }

        return 0;
    }

    public void CastleSupremacyBuild(int planetId,int belongTo, int landType, int cardId, Action callback = null)
    {
        // The reply is P_None, so the cached building lists stay as they are and only the
        // broadcast goes out.
        Rpc.SendWithTouchBlocking<P_None>("castleSupremacyBuild", Json.ToJsonString(planetId, belongTo, landType, cardId), data =>
        {
            EventCenter.Instance.UpdateStellarBuilding.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Castle ids grouped by the state of each held castle; case 2 of JudgeBuildingCondition looks
    /// up the player's ustate here.
    /// </summary>
    private Dictionary<int,List<int>> _dicStellarBelong;
    /// <summary>
    /// 获取已经占领的星球
    /// </summary>
    /// <param name="callback"></param>
    public void GetAllCastleSupremacyFortress(Action<P_Stellar> callback = null)
    {
        Rpc.SendWithTouchBlocking<List<P_Stellar>>("getAllCastleSupremacyFortress", null, data =>
        {
            if (_dicStellarBelong == null) _dicStellarBelong = new Dictionary<int, List<int>>();
            _dicStellarBelong.Clear();
            // result is never assigned, so the callback always receives null; callers can only use it
            // as a completion signal.
            P_Stellar result = null;
            for (int i = 0; i < data.Count; i++)
            {
                P_Stellar s = data[i];
                if (!_dicStellarBelong.ContainsKey(s.state))
                {
                    _dicStellarBelong.Add(s.state, new List<int>());
                }
                // A castle id is appended once per entry in the reply, so duplicate entries in the
                // reply become duplicate ids in the list.
                _dicStellarBelong[s.state].Add(s.castle_id);
            }

            if (callback != null)
            {
                callback(result);
            }
        });
    }

    public void DonateSoldier(int planetId, long donateCount, Action callback = null)
    {
        // Arguments are serialized in the order donateCount, then planetId.
        Rpc.SendWithTouchBlocking<P_DonateSoldier>("addSoliderToAssistantArmy", Json.ToJsonString(donateCount, planetId), data =>
        {
            var list = GetStellarBuildingByCastleId(planetId);
            for (int i = 0; i < list.Count; i++)
            {
                var info = list[i];
                // Only the first building with a non-empty ext_info takes the remaining count from
                // the reply; this is the same field that left_soldier_count parses.
                if (!string.IsNullOrEmpty(info.ext_info))
                {
                    info.ext_info = data.building_ext_info.ToString();
                    break;
                }
            }

            // Stores the server's recruitable count on the activity info and reloads soldier data
            // so other views see the change.
            ActInfo_2087 act = Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend) as ActInfo_2087;
            act.DonateSoldierCount = data.assistant_army_add_solider;
            Singleton<SoldierInfo>.Instance.Refresh(null);
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 据点攻防是否已经布防
    /// </summary>
    /// <param name="planetId"></param>
    /// <returns></returns>
    public bool IsSetDefenseBarracks(int planetId)
    {
        // A planet counts as defended only when one of its buildings has config id 2002 and
        // belongs to the player's own ustate.
        if (!_dicInstalledBuildings.ContainsKey(planetId))
        {
            return false;
        }

        var list = _dicInstalledBuildings[planetId];
        for (int i = 0; i < list.Count; i++)
        {
            var info = list[i];
            if (info.id == 2002 &&
                info.state == Singleton<PlayerInfo>.Instance.Info.ustate)
            {
                return true;
            }
        }

        return false;

    }
    
    /// <summary>
    /// 是否可以设置该建筑
    /// </summary>
    /// <param name="stellarPoint"></param>
    /// <returns></returns>
    public bool CanStellarBuildingSet(P_WorldUnitInfo stellarPoint,int id)
    {
        var data = Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend);
        // No building can be set while the activity is missing or outside its duration.
        if (data == null || !data.IsDuration())
        {
            return false;
        }
        // Cached for case 2 of JudgeBuildingCondition, which reads FocusPos from it, so that case
        // depends on this assignment having run.
        _actInfo = data as ActInfo_2087;

        // On a planet owned by another league (league_id 0 excluded), an existing building with
        // config id 2012 blocks every placement.
        if (stellarPoint.league_id != Singleton<LeagueInfo>.Instance.Info.id && stellarPoint.league_id != 0)
        {
            var list = GetStellarBuildingByCastleId(stellarPoint.planet_id);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].id == 2012)
                {
                    return false;
                }
            }
        }

        var cfgData = Cfg.Stellar.GetSBuildingData(id);
        // The config condition holds ';'-separated rules. All of them must pass, and the first one
        // that fails stops the scan.
        var condition = cfgData.condition.Split(';');
        for (int i = 0; i < condition.Length; i++)
        {
            if (!JudgeBuildingCondition(stellarPoint, id, condition[i]))
            {
                return false;
            }
        }
        
        return true;
    }

    ActInfo_2087 _actInfo;

    private bool JudgeBuildingCondition(P_WorldUnitInfo stellarPoint, int buildingId, string cond)
    {
        if (string.IsNullOrEmpty(cond))
        {
            return true;
        }
        // Each rule is a list of '|'-separated integers: the type first, then its parameters. For
        // example, "1|1|5" is type 1, sub-case 1, required building id 5.
        var condition = cond.Split('|').Select(int.Parse).ToList();
        
        switch (condition[0])
        {
            // Sub-case 1 requires the planet to belong to the player's league, and sub-case 2
            // requires a different, non-zero league; any other sub-case fails. If a third value is
            // present, that building id must already be set on the planet.
            case 1:
                //判断是否为自己联盟的
                if (condition[1] == 1)
                {
                    if (stellarPoint.league_id != Singleton<LeagueInfo>.Instance.Info.id)
                    {
                        return false;
                    }
                    else
                    {
                        if (condition.Count >= 3)
                        {
                            var req_id = condition[2];
                            if (!IsBuildingSetByPos(stellarPoint.planet_id, req_id))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
                else if (condition[1] == 2)
                {
                    if (stellarPoint.league_id == Singleton<LeagueInfo>.Instance.Info.id || stellarPoint.league_id == 0)
                    {
                        return false;
                    }
                    else
                    {
                        if (condition.Count >= 3)
                        {
                            var req_id = condition[2];
                            if (!IsBuildingSetByPos(stellarPoint.planet_id, req_id))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
                else
                {
                    return false;
                }

            case 2:
                // Counts castles held by the player's ustate in the fortress cache. Sub-case 0
                // counts castles other than FocusPos and sub-case 1 counts FocusPos entries; the
                // rule fails once the count exceeds the third value. For example, "2|0|2" with
                // three non-focus castles fails on the third. If the ustate has no entry, the rule
                // passes.
                var focus_pos = _actInfo.FocusPos;
                if (condition[1] == 0)
                {
                    var limitNum = condition[2];
                    List<int> list;
                    if (_dicStellarBelong.TryGetValue(Singleton<PlayerInfo>.Instance.Info.ustate, out list))
                    {
                        int heldCount = 0;
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] != focus_pos)
                            {
                                heldCount += 1;
                            }

                            if (heldCount > limitNum)
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (condition[1] == 1)
                {
                    var limitNum = condition[2];
                    List<int> list;
                    if (_dicStellarBelong.TryGetValue(Singleton<PlayerInfo>.Instance.Info.ustate, out list))
                    {
                        int focusCount = 0;
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] == focus_pos)
                            {
                                focusCount += 1;
                            }

                            if (focusCount > limitNum)
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }


                return true;
            // Counts buildings on the planet with the same config id and fails as soon as the
            // count reaches the limit. For example, "3|2" fails once two already exist, because
            // the new one would be the third.
            case 3:
                //同类建筑的数量限制
                var sameTypeLimit = condition[1];
                //获取星球的建筑
                var buildsings = GetStellarBuildingByCastleId(stellarPoint.planet_id);

                var count = 0;
                for (int i = 0; i < buildsings.Count; i++)
                {
                    if (buildsings[i].id == buildingId)
                    {
                        count += 1;
                    }

                    if (count >= sameTypeLimit)
                    {
                        return false;
                    }
                }

                return true;
           // Works like case 3, but counts only buildings whose from_castle_id equals the planet
           // id.
           case 4:
                //该据点建造的特定建筑数量
                var ownLimit = condition[1];
                var castleBuildings = GetStellarBuildingByCastleId(stellarPoint.planet_id);

                var ownCount = 0;
                for (int i = 0; i < castleBuildings.Count; i++)
                {
                    var building = castleBuildings[i];
                    if (building.id == buildingId && building.from_castle_id == stellarPoint.planet_id)
                    {
                        ownCount += 1;
                    }

                    if (ownCount >= ownLimit)
                    {
                        return false;
                    }
                }

                return true;
        }

        // Rule types other than 1 to 4 fail.
        return false;
    }
}
