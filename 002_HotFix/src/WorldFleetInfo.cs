/*
 * Keeps the client's list of fleet actions (marches, collection, garrisons and battle lines) and
 * keeps it in sync through server pushes, full RPC refreshes and locally added lines. Pushes pass
 * through Instance_EventPush into AddStringInfo/AddFleetInfo or RemoveBattleByBid; these maintain
 * the static player counters, raise EventCenter events and bump _updateVer, so UI code can poll
 * CheckNeedUpdate instead of subscribing. Query methods filter _fleetList by owner, action type or
 * team, and resolve ship ids to team ids through the shipyard data. Static helpers start speed-up
 * and recall requests and pick a dialog and an RPC by battle type. InitListenerAfterRequest must
 * run before pushes reach this list; RefreshInfo clears and rebuilds it, including after a socket
 * reconnect.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

// 舰队信息
public class WorldFleetInfo : Singleton<WorldFleetInfo>
{
    #region Interface

    // 初始化监听网络推送事件。
    public void InitListenerAfterRequest()
    {
        // Starts the change counter from zero, so any version a caller stored earlier no longer
        // matches after the first change.
        _updateVer = 0;

        // Every server push goes through Instance_EventPush, which acts only on opcodes 2015, 2016
        // and 2051 and ignores the rest.
        EventCenter.Instance.Push.AddListener(Instance_EventPush);

        EventCenter.Instance.Logout.AddListener(ClearAll);
        // After a reconnect, pushes sent while offline may have been lost, so the whole list is
        // fetched again instead of patched.
        EventCenter.Instance.SocketReconnected.AddListener(() => {
            RefreshInfo();
        });
        // When activity 2108 ends, every action with parallel_universe > 0 is dropped through
        // RemoveCircleRuinsBattle.
        EventCenter.Instance.ActivityOverdue.AddListener((int aid) => {
            if (aid == 2108)
            {
                RemoveCircleRuinsBattle();
            }
        });
    }

    private void Instance_EventPush(int opcode, string data)
    {
        // Opcode 2015 carries one action as JSON and 2016 carries "bid,index". Only these two bump
        // the version; 2051 goes straight to WorldUtils and leaves the list untouched.
        if (opcode == 2015)
        {
            // 有个新的舰队行动
            AddStringInfo(data);
            SetUpdateVer();
        }
        else if (opcode == 2016)
        {
            // 删除舰队行动
            string[] strs = data.Split(',');
            // For data "123,4", bid is 123 and index is 4. int.Parse throws on a missing or
            // non-numeric field, and fewer than two fields makes strs[1] throw.
            int bid = int.Parse(strs[0]);
            int index = int.Parse(strs[1]);
            RemoveBattleByBid(bid, index);
            EventCenter.Instance.FleetBackBase.Broadcast(bid, index);
            // The version is bumped only after the removal and the FleetBackBase broadcast, so a
            // listener that polls CheckNeedUpdate sees the list already updated.
            SetUpdateVer();
        }
        else if (opcode == 2051)
        {
            WorldUtils.Inst.UpdateFleetBattleship(data);
        }
    }

    void ClearAll()
    {
        // Logout resets the action count, the version and the list. PLAYER_MINESHIP_COUNT, the
        // auto-heal settings and the healing team set are not touched here.
        PLAYER_ACTION_COUNT = 0;
        _updateVer = 0;
        _fleetList.Clear();
    }

    private void SetUpdateVer()
    {
        // Monotonic counter that every add or remove path increments. Callers compare it with a
        // value they stored earlier rather than reading it as a count.
        ++_updateVer;
    }

    public int GetFleetUpdVer()
    {
        return _updateVer;
    }

    public bool CheckNeedUpdate(int ver)
    {
        // A caller stores GetFleetUpdVer(), for example 3. A later push makes it 4, so
        // CheckNeedUpdate(3) returns true until the caller stores 4.
        return ver != GetFleetUpdVer();
    }

    // 获取可用舰队数据。
    public List<P_FleetAction_common> GetFleetsInfo()
    {
        // The list is pre-sized and filled with each entry's Clone() result instead of the stored
        // references held in _fleetList.
        int count = _fleetList.Count;
        var results = new List<P_FleetAction_common>(count);
        for (int i = 0; i < count; ++i)
        {
            results.Add(_fleetList[i].Clone());
        }
        return results;
    }

    // 判断是否还有空闲的可用舰队。
    public bool CheckFleetFree()
    {
        // Returns false as soon as any entry belongs to the current user, so "free" here means the
        // user has no fleet action at all.
        for (int i = _fleetList.Count, j = 0; j < i; ++j)
        {
            if (IsPlayerFleetAction(_fleetList[j]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Team overload: returns false only if teamId owns a ship in one of the user's actions. Ships
    /// are looked up in the whole shipyard, not only at the current base.
    /// </summary>
    public bool CheckFleetFree(int teamId)
    {
        for (int j = 0; j < _fleetList.Count; ++j)
        {
            var fleetInfo = _fleetList[j];
            if (IsPlayerFleetAction(fleetInfo))
            {
                // The pooled list is released on both the early-return path and the normal path.
                // Each action gets a fresh list from the pool.
                var ids = ListPool<int>.Get();
                GetActionTeamIds(fleetInfo, false, ids);

                for (int i = 0; i < ids.Count; i++)
                {
                    if (teamId == ids[i])
                    {
                        ListPool<int>.Release(ids);
                        return false;
                    }
                }
                ListPool<int>.Release(ids);
            }
        }

        return true;
    }

    /// <summary>
    /// Resolves the comma-separated ship_ids of an action into distinct team ids and appends them
    /// to the caller's list. When onlyCurtBase is true, lookup is limited to ships at the current
    /// base; otherwise the whole shipyard is searched. Unknown ship ids are skipped, and a null
    /// action, a null Uinfo or empty ship_ids leave the list unchanged.
    /// </summary>
    static void GetActionTeamIds(P_FleetAction_common actionData, bool onlyCurtBase, List<int> teamids)
    {
        if (actionData != null && Uinfo.Instance != null && !string.IsNullOrEmpty(actionData.ship_ids))
        {
            List<P_ShipInfo> ships = null;
            P_ShipInfo ship = null;
            if (onlyCurtBase)
                ships = Singleton<ShipYardInfo>.Instance.GetShipsByPos(_GameSceneManager.Instance.GetCurrentBasePos());

            var strIds = actionData.ship_ids.Split(',');
            foreach (string strId in strIds)
            {
                int shipId = int.Parse(strId);
                if (onlyCurtBase)
                {
                    ship = FindShip(ships, shipId);
                }
                else
                {
                    ship = Singleton<ShipYardInfo>.Instance.FindShip(shipId);
                }

                if (ship != null)
                {
                    if (false == teamids.Contains(ship.team_id))
                    {
                        teamids.Add(ship.team_id);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Linear search by ship_id; returns null when no ship matches. ships must not be null.
    /// </summary>
    static P_ShipInfo FindShip(List<P_ShipInfo> ships, int shipId)
    {
        for (int i = 0; i < ships.Count; ++i)
        {
            P_ShipInfo ship = ships[i];
            if (ship.ship_id == shipId)
                return ship;
        }
        return null;
    }

    /// <summary>
    /// Warns before an attack that would end the protection of the user's bases. It collects every
    /// base in baseTypeList whose protection timestamp is still in the future. If any are found and
    /// skipProtectCheck is false, the target's planet type chooses between calling callBackPositive
    /// at once and showing a yes/no dialog that calls it on confirm. Otherwise the callback runs
    /// directly.
    /// </summary>
    public void CheckFleet_Alert(List<int> baseTypeList, FLEET_ACTION_TYPE battleType, P_WorldUnitInfo targetInfo
        , Action callBackPositive, bool skipProtectCheck = false
        , bool firstAttack = true)
    {
        List<string> baseNameList = new List<string>();
        bool isDangerProtectTime = false;
        // BattleShip takes the player's protect_ts; the listed moon-type bases take their moon's
        // longProtectTime, or 0 when no moon detail exists; any other type counts as 0, which
        // never exceeds the server time.
        foreach (var type in baseTypeList)
        {
            long timestamp;
            switch ((BaseType)type)
            {
                case BaseType.BattleShip:
                    timestamp = Uinfo.Instance.Player.Info.protect_ts;
                    break;
                case BaseType.ArdorModeLink:
                case BaseType.Outpost:
                case BaseType.BlackHoleGrabBase:
                {
                    var playerMoon = Uinfo.Instance.Moon.GetMoonDetailInfo((BaseType)type);
                    timestamp = playerMoon != null ? playerMoon.longProtectTime : 0L;
                    break;
                }
                default:
                    timestamp = 0L;
                    break;
            }

            // Only bases still protected count. Two protected bases add both names, which are
            // later joined with commas into the {1} placeholder.
            if (timestamp > TimeManager.ServerTimestamp)
            {
                isDangerProtectTime = true;
                baseNameList.Add(GameText.GetBaseName(type));
            }
        }
        if (!skipProtectCheck && isDangerProtectTime)
        {
            string content = string.Empty;
            string _butNames = string.Join(",", baseNameList.ToArray());

            // Same-league NPC or user-space targets, same-state targets and ai_npc_type 5 skip the
            // dialog. firstAttack, or HasAttaked for user space, chooses between the wording for
            // declaring war and the wording for joining an attack.
            switch (PlanetTypeID.GetPlanetType(targetInfo.land_type))
            {
                case PlanetType.NPC:
                    if (targetInfo.league_id == Singleton<LeagueInfo>.Instance.Info.id)
                    {
                        callBackPositive.Invoke();
                        return;
                    }

                    if (firstAttack)
                        content = string.Format(Lang.Get("宣战{0}会使您的{1}失去保护。\n确定继续吗？"), targetInfo.planet_name2, _butNames);
                    else
                        content = string.Format(Lang.Get("加入进攻{0}会使您的{1}失去保护。\n确定继续吗？"), targetInfo.planet_name2, _butNames);
                    break;
                case PlanetType.LAND_TYPE_USER_SPACE:
                    if (targetInfo.league_id == Singleton<LeagueInfo>.Instance.Info.id)
                    {
                        callBackPositive.Invoke();
                        return;
                    }

                    if (!targetInfo.HasAttaked())
                        content = string.Format(Lang.Get("宣战{0}会使您的{1}失去保护。\n确定继续吗？"), targetInfo.planet_name2, _butNames);
                    else
                        content = string.Format(Lang.Get("加入进攻{0}会使您的{1}失去保护。\n确定继续吗？"), targetInfo.planet_name2, _butNames);
                    break;
                case PlanetType.Player:
                case PlanetType.Asteroid:
                case PlanetType.DeadStar:
                case PlanetType.Moon:
                case PlanetType.Act2108StarGate:
                case PlanetType.CircularRuins:
                case PlanetType.Act2108CopyBase:
                {
                    if (targetInfo.state == Uinfo.Instance.Player.Info.ustate || targetInfo.ai_npc_type == 5)
                    {
                        callBackPositive.Invoke();
                        return;
                    }
                    if (firstAttack)
                        content = string.Format(Lang.Get("宣战{0}会使您的{1}失去保护。\n确定继续吗？"), targetInfo.GetPlanetLvName(), _butNames);
                    else
                        content = string.Format(Lang.Get("加入进攻{0}会使您的{1}失去保护。\n确定继续吗？"), targetInfo.GetPlanetLvName(), _butNames);
                }
                    break;

                case PlanetType.Res:
                    // Resource points warn only when cqr_uid is above 10. Otherwise the callback
                    // runs without a dialog.
                    if (targetInfo.cqr_uid > 10)
                        content = string.Format(Lang.Get("进攻{0}会使您的{1}失去保护。\n确定继续吗？"), targetInfo.GetPlanetLvName(), _butNames);
                    else if (callBackPositive != null)
                    {
                        callBackPositive();
                        return;
                    }
                    break;
                case PlanetType.StellarPoint:
                case PlanetType.FocusPlanet://黑洞政治
                    content = string.Format(Lang.Get("参与黑洞争夺战会使您的{0}失去保护。\n确定继续吗？"), _butNames);
                    break;
                default:
                    callBackPositive.Invoke();
                    return;
            }

            // Reached only by the cases that break after setting content. The dialog closes before
            // the callback runs, and "no" leaves the callback uncalled.
            _AlertYesNo yesNoAlert = Alert.YesNo(content);

            yesNoAlert.SetYesCallback(() => {
                yesNoAlert.Close();
                if (null != callBackPositive)
                    callBackPositive.Invoke();

            });
        }
        else if (callBackPositive != null)
        {
            // No protected base, or the caller asked to skip the check: the callback runs with no
            // prompt.
            callBackPositive.Invoke();
        }
    }

    /// <summary>
    /// 获取舰队行动的所有舰队id列表
    /// </summary>
    /// <param name="actionData"></param>
    /// <returns></returns>
    public List<int> GetActionTeamIDs(P_FleetAction_common actionData)
    {
        // Unlike GetActionTeamID, this version counts only ships stationed at the current base. A
        // ship elsewhere adds no team, and each team appears once in first-seen order.
        List<int> teamids = new List<int>();
        if (actionData != null && Uinfo.Instance != null && !string.IsNullOrEmpty(actionData.ship_ids))
        {
            // The base ship list is fetched once and scanned for each id. For example, ship_ids
            // "7,9", with both ships in team 2, gives [2].
            List<P_ShipInfo> _All_ship = Singleton<ShipYardInfo>.Instance.GetShipsByPos(_GameSceneManager.Instance.GetCurrentBasePos());
            string[] strIds = actionData.ship_ids.Split(',');
            foreach (string strId in strIds)
            {
                int shipId = int.Parse(strId);
                for (int i = 0; i < _All_ship.Count; ++i)
                {
                    if (_All_ship[i].ship_id == shipId)
                    {
                        if (false == teamids.Contains(_All_ship[i].team_id))
                            teamids.Add(_All_ship[i].team_id);
                    }
                }
            }
        }
        return teamids;
    }

    public int GetUnitedFleetMainID(List<int> fleetIDs, bool useID_10=false)
    {
        // With useID_10 and two or more teams, 10 stands for the combined fleet. RemoveBattleByBid
        // depends on this when it names a returning multi-team fleet.
        if (useID_10 && fleetIDs.Count > 1)
        {
            return 10;
        }
        else 
        { 
            // 找出舰队id最小的作为主id
            int id = -1;
            // Picks the smallest id. [5,2,7] gives 2, and an empty list leaves -1.
            for (int i = 0; i < fleetIDs.Count; i++)
            {
                int teamId = fleetIDs[i];
                if (id < 0 || teamId < id)
                    id = teamId;
            }
            return id;
        }
    }

    public List<int> GetActionTeamID(P_FleetAction_common actionData) // 获取舰队id
    {
        // Resolves ships across the whole shipyard, so teams away from the current base are
        // included; ids that FindShip cannot resolve are skipped.
        var teamIds = new List<int>();
        if (actionData != null && Uinfo.Instance != null && !string.IsNullOrEmpty(actionData.ship_ids))
        {
            string[] shipIds = actionData.ship_ids.Split(',');
            foreach (string shipIdStr in shipIds)
            {
                int shipId = int.Parse(shipIdStr);
                P_ShipInfo ship = Singleton<ShipYardInfo>.Instance.FindShip(shipId);
                if (ship != null)
                {
                    int teamId = ship.team_id;
                    if (!teamIds.Contains(teamId))
                        teamIds.Add(teamId);
                }
            }
        }
        return teamIds;
    }

    public static bool IsInResFleetAction(P_FleetAction_common fleetAction)
    {
        return fleetAction.GetActionType() == FleetActionType.Res;
    }

    public List<P_FleetAction_common> FindAllResAction()
    {
        // Includes Res actions of every owner, not only the user's.
        return _fleetList.FindAll(IsInResFleetAction);
    }

    public string GetInResShipIds()
    {
        List<P_FleetAction_common> fleetActionList = FindAllResAction();
        string[] strs = new string[fleetActionList.Count];
        for (int i = 0; i < fleetActionList.Count; ++i)
        {
            strs[i] = fleetActionList[i].ship_ids;
        }

        // Each action's ship_ids string is joined as is. For example, "1,2" and "5" become
        // "1,2,5".
        return string.Join(",", strs);
    }

    public Dictionary<int, int> GetExploreShipAction() // key ship_id value ts_end
    {
        // The same dictionary instance is cleared and returned on each call, so a result kept by a
        // caller changes on the next call.
        _resultResAction.Clear();
        for (int i = 0; i < _fleetList.Count; ++i)
        {
            FleetActionType actionType = _fleetList[i].GetActionType();
            if (_fleetList[i].uid_atk == User.Uid
                && (actionType == FleetActionType.Res || 
                actionType == FleetActionType.GotoRes || 
                actionType == FleetActionType.GarrisonOrRepair || 
                actionType == FleetActionType.GarrisonOrRepair_onway))
            {
                    JDDebug.Dump(_fleetList[i], "fleetaction " + _fleetList[i].ship_ids);
                    // int.Parse needs ship_ids to hold exactly one number for these action types;
                    // a comma-separated value throws a FormatException. A repeated ship id keeps
                    // the later action's ts_end.
                    int ship_id = int.Parse(_fleetList[i].ship_ids);
                    if (_resultResAction.ContainsKey(ship_id))
                    {
                        _resultResAction[ship_id] = _fleetList[i].ts_end;
                    }
                    else
                    {
                        _resultResAction.Add(ship_id, _fleetList[i].ts_end);
                    }
                
            }
        }

        return _resultResAction;
    }

    public Dictionary<int, P_FleetAction_common> GetPlayerFleetActionS() // 获取玩家的舰队行动数据 //
    {
        var result = new Dictionary<int, P_FleetAction_common>();
        // Maps team id to the first of the user's non-parallel-universe actions that contains a
        // ship of that team. Ships not in AllShips contribute nothing.
        List<P_ShipInfo> _All_ship = Uinfo.Instance.ShipYard.AllShips;
        for (int i = 0; i < _fleetList.Count; ++i)
        {
            // parallel_universe <= 0 splits the main world from the 2108 activity, which
            // GetPlayerFleetActionIn2108 handles.
            if (_fleetList[i].parallel_universe <= 0 && _fleetList[i].uid_atk == User.Uid)
            {
                string[] shipIds = _fleetList[i].ship_ids.Split(',');
                foreach (string strId in shipIds)
                {
                    // Split leaves empty strings for cases such as a trailing comma ("3,");
                    // skipping them keeps int.Parse from throwing.
                    if (string.IsNullOrEmpty(strId))
                        continue;
                    int shipId = int.Parse(strId);
                    for (int j = 0; j < _All_ship.Count; ++j)
                    {
                        if (_All_ship[j].ship_id == shipId)
                        {
                            int teamId = _All_ship[j].team_id;
                            if (!result.ContainsKey(teamId))
                                result.Add(teamId, _fleetList[i]);
                        }
                    }
                }
            }
        }

        return result;
    }

    public int SortFleet(P_FleetAction_common a, P_FleetAction_common b)
    {
        // Comparison for List.Sort: non-resource actions come before resource ones, and resource
        // actions are ordered by ascending id.
        if (a.IsResType() || b.IsResType())
        {
            if (!a.IsResType()) return -1;
            if (!b.IsResType()) return 1;

            // Equal ids return 1 rather than 0, so two resource actions are never reported as
            // equal.
            if (a.id < b.id) return -1;
            else return 1;
        }

        List<int> aTeamList = GetActionTeamIDs(a);
        List<int> bTeamList = GetActionTeamIDs(b);

        // Among other actions, those spanning more teams come first. Equal counts are compared
        // element by element on the sorted team ids.
        if (aTeamList.Count > bTeamList.Count) return -1;
        if (aTeamList.Count < bTeamList.Count) return 1;

        if (aTeamList.Count > 0)
        {
            // Example: teams {3,1} against {2,4} sort to {1,3} and {2,4}; 1 < 2, so the first
            // action comes first. Both team lists come from GetActionTeamIDs, so only ships at the
            // current base count.
            aTeamList.Sort();
            bTeamList.Sort();
            for (int i = 0; i < aTeamList.Count; i++)
            {
                if (aTeamList[i] < bTeamList[i])
                    return -1;
                if (aTeamList[i] > bTeamList[i])
                    return 1;
            }
        }

        return 0;
    }

    // 获取玩家的舰队行动数据， 以id为key
    public Dictionary<int, P_FleetAction_common> GetPlayerFleetActionDictionary(bool _sort = false)
    {
        // Keyed by action id. With duplicate ids, the first in list order wins, so _sort can
        // change which entry is kept.
        var aList = GetPlayerFleetAction(_sort);
        var result = new Dictionary<int, P_FleetAction_common>(aList.Count);

        for (int i = 0; i < aList.Count; ++i)
        {
            // Dictionary.Add throws on a duplicate key, so duplicates are checked first.
            if (!result.ContainsKey(aList[i].id))
            {
                result.Add(aList[i].id, aList[i]);
            }
        }

        return result;
    }

    // 判断本人是否正在进攻别人某个基地
    public bool CheckIamAttackingThis(int planet_id)
    {
        // Matches any of the user's actions aimed at planet_id, regardless of action type or
        // whether the fleet is returning.
        for (int i = 0; i < _fleetList.Count; i++)
        {
            if (_fleetList[i].uid_atk == User.Uid && _fleetList[i].aim_pos == planet_id)
                return true;
        }
        return false;
    }

    
    // 获取玩家的舰队行动数据 (parallel_universe大于0的)，以id为key 
    public Dictionary<int, P_FleetAction_common> GetPlayerFleetActionIn2108(bool _sort = false)
    {
        var aList = GetPlayerFleetAction(_sort);
        var result = new Dictionary<int, P_FleetAction_common>(aList.Count);
        // Team ids come from the 2108 activity's base ship list, not the main shipyard, so the
        // keys of the result are team ids.
        var _base_ship_list = ActInfo_2108.Instance.BaseInfo.ship_list;
        for (int i = 0; i < aList.Count; ++i)
        {
            if (!result.ContainsKey(aList[i].id))
            {
                if (aList[i].uid_atk == User.Uid
                    && aList[i].parallel_universe > 0)
                {
                    string[] shipIds = aList[i].ship_ids.Split(',');
                    foreach (string strId in shipIds)
                    {
                        if (string.IsNullOrEmpty(strId))
                            continue;
                        int shipId = int.Parse(strId);
                        // Ship ids missing from the activity base list are skipped without adding
                        // a key.
                        var ship = FindShip(_base_ship_list, shipId);
                        if (null != ship)
                        {
                            var teamId = ship.team_id;
                            if (!result.ContainsKey(teamId))
                            {
                                result.Add(teamId, aList[i]);
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    public P_FleetAction_common GetFleetInfoByShipId(int shipId)
    {
        var aList = GetPlayerFleetAction();
        for (int i = 0; i < aList.Count; ++i)
        {
            var fleetInfo = aList[i];
            // Copy fleets and assist fleets from PlanetContendBattle are skipped, so a ship is
            // matched only in the user's own real actions.
            if (Singleton<PlanetContendBattle>.Instance.IsFleetCopyFleet(fleetInfo.id))
                continue;
            if (Singleton<PlanetContendBattle>.Instance.IsFleetAssistFleet(fleetInfo.GetUid()))
                continue;
            // Returns the first match in list order, or null when no counted action contains the
            // ship.
            var shipIds = fleetInfo.GetShipList();
            for (int j = 0; j < shipIds.Count; j++)
            {
                var shipIdInFleet = shipIds[j];
                if (shipId == shipIdInFleet)
                {
                    return fleetInfo;
                }
            }
        }
        return null;
    }

    public static bool IsPlayerFleetAction(P_FleetAction_common fleetAction)
    {
        return fleetAction.uid_atk == User.Uid;
    }

    public List<P_FleetAction_common> GetPlayerFleetAction(bool _sort = false)
    {
        // FindAll returns a new list, so sorting it leaves _fleetList in arrival order.
        var result = _fleetList.FindAll(IsPlayerFleetAction);
        if (_sort)
            result.Sort(SortFleet);

        return result;
    }

    // 获取玩家的舰队行动数据， 以id为key
    public Dictionary<int, P_FleetAction_common> GetPlayerFleetActionByActionType(FleetActionType actionType)
    {
        var result = new Dictionary<int, P_FleetAction_common>();
        for (int i = _fleetList.Count, index = 0; index < i; ++index)
        {
            var fleetActionData = _fleetList[index];
            if (IsPlayerFleetAction(fleetActionData))
            {
                if (fleetActionData.GetActionType() == actionType)
                {
                    // Keyed by GetShipId(); Add throws an ArgumentException if two matching
                    // actions report the same ship id.
                    result.Add(fleetActionData.GetShipId(), fleetActionData);
                }
            }
        }

        return result;
    }

    public List<P_FleetAction_common> GetHostileFleesInfo()
    {
        // Hostile means aimed at the user with b_type 98 or 124 and a state different from the
        // player's ustate (see IsHostileFleet).
        return _fleetList.FindAll(IsHostileFleet);
    }

    public List<P_FleetAction_common> GetHostileFleesInfo_NotRebel()
    {
        // Same filter with the extra ori_pos != 0 condition.
        return _fleetList.FindAll(IsHostileFleet_NotRebel);
    }

    public static int IsSameFleet(P_FleetAction_common f1, P_FleetAction_common f2)
    {
        // Three-way result: -1 when the id codes differ, 1 when they match and status and end time
        // also match (never for b_type 979), and 0 for the same id code with changed details.
        // RemoveSameAction treats 0 and 1 alike.
        if (f1.GetIdCode() == f2.GetIdCode())
        {
            if (f1.b_type != 979 && f1.GetStu() == f2.GetStu() && f1.GetEndTs() == f2.GetEndTs())
            {
                return 1;
            }
            else
                return 0;
        }
        return -1;
    }

    // 添加战斗连线 start end 可用以查找对应planet
    public void AddFeetLine(Vector2 start, Vector2 end, long start_ts, long end_ts, int type)
    {
        AddFeetLine(start.ToPlanetID(), end.ToPlanetID(), start_ts, end_ts, type);
    }

    // 添加战斗连线 start end 可用以查找对应planet
    public void AddFeetLine(int start, int end, long start_ts, long end_ts, int type)
    {
        P_FleetAction_common fleetAction = new P_FleetAction_common();
        // Timestamps are cast from long to int and the arrival time is set to the end time. state
        // takes the player's league_id and b_type is fixed at 1.
        fleetAction.ts_start = (int)start_ts;
        fleetAction.ts_end = (int)end_ts;
        fleetAction.ts_arrive = (int)end_ts;
        fleetAction.ori_pos = start;
        fleetAction.aim_pos = end;
        // The synthetic line goes through AddFleetInfo like a pushed action, so it can replace an
        // entry with the same id code.
        fleetAction.state = Uinfo.Instance.Player.Info.league_id;
        fleetAction.b_type = 1;
        AddFleetInfo(fleetAction);
        SetUpdateVer();
    }

    private bool RemoveSameAction(P_FleetAction_common fleet)
    {
        for (int i = 0; i < _fleetList.Count; ++i)
        {
            // Removes only the first entry with a matching id code and reports whether one was
            // found.
            if (IsSameFleet(_fleetList[i], fleet) >= 0)
            {
                _fleetList.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    // 添加舰队信息
    void AddFleetInfo(P_FleetAction_common fleetAction)
    {
        // A replaced entry is an update, not a new action: counters and FleetActionChange fire
        // only when nothing with the same id code was already stored.
        if (!RemoveSameAction(fleetAction))
        {
            if (IsPlayerFleetAction(fleetAction))
            {
                FleetActionType actionType = fleetAction.GetActionType();
                if (!Singleton<PlanetContendBattle>.Instance.IsFleetCopyFleet(fleetAction.id) 
                    && !Singleton<PlanetContendBattle>.Instance.IsFleetAssistFleet(fleetAction.GetUid()))
                {
                    // Copy and assist fleets are not counted. RemoveBattleByBid uses the same
                    // condition when it decrements.
                    ++PLAYER_ACTION_COUNT;
                }

                if (actionType == FleetActionType.Res
                    || actionType == FleetActionType.GotoRes 
                    || actionType == FleetActionType.GarrisonOrRepair 
                    || actionType == FleetActionType.GarrisonOrRepair_onway)
                {
                    // Res, GotoRes and the two garrison/repair types count as mining ships. Both
                    // removal paths decrement on the same four types.
                    ++PLAYER_MINESHIP_COUNT;
                }

                EventCenter.Instance.FleetActionChange.Broadcast(fleetAction);
            }
        }
        // Added on both paths, so an update ends up at the end of the list rather than in its old
        // position.
        _fleetList.Add(fleetAction);
        // onHostileAttack fires on every add of a hostile action, including replacements of an
        // already known one.
        if (IsHostileFleet(fleetAction))
        {
            // 播放警报
            if (onHostileAttack != null)
                onHostileAttack(fleetAction);
        }

        EventCenter.Instance.FleetActionStatusUpdate.Broadcast(fleetAction);
    }

    public static bool IsHostileFleet(P_FleetAction_common fleetInfo)
    {
        // The target uid must be the user, b_type must be 98 or 124, and the action's state must
        // differ from the player's ustate for the fleet to count as hostile.
        if ((User.Uid == fleetInfo.GetTgtUid()) && ((98 == fleetInfo.b_type) || (124 == fleetInfo.b_type)))
        {
            if (fleetInfo.GetState() != Uinfo.Instance.Player.Info.ustate)
                return true;
        }

        return false;
    }

    public static bool IsHostileFleet_NotRebel(P_FleetAction_common fleetInfo)
    {
        // ori_pos 0 is excluded here; otherwise the conditions match IsHostileFleet.
        if (fleetInfo.ori_pos != 0 && (User.Uid == fleetInfo.GetTgtUid()) && ((98 == fleetInfo.b_type) || (124 == fleetInfo.b_type)))
        {
            if (fleetInfo.GetState() != Uinfo.Instance.Player.Info.ustate)
                return true;
        }

        return false;
    }

    // 删除BATTLE信息
    public void RemoveBattleByBid(int bid, int btype)
    {
        // Scans from the end and removes at most one entry, the last one whose id and battle type
        // both match; later duplicates stay.
        for (int i = _fleetList.Count - 1; i >= 0; --i)
        {
            var fleetInfo = _fleetList[i];
            if (fleetInfo.GetId() == bid && fleetInfo.GetBattleType() == btype)
            {
                // 播放警报
                if (IsHostileFleet(fleetInfo))
                {
                    // Hostile and ownership checks run before RemoveAt, so listeners still find
                    // the entry in _fleetList.
                    if (null != onHostileDelete)
                        onHostileDelete(fleetInfo);
                }

                EventCenter.Instance.FleetActionChange_AtkDefUID.Broadcast(fleetInfo.uid_atk, fleetInfo.uid_def);
                if (IsPlayerFleetAction(fleetInfo))
                {
                    FleetActionType actionType = fleetInfo.GetActionType();
                    // The action count is decremented under the same condition AddFleetInfo uses
                    // to increment it (not copy or assist). RefreshInfo zeroes both counters
                    // before rebuilding.
                    if (!Singleton<PlanetContendBattle>.Instance.IsFleetCopyFleet(fleetInfo.id)
                        && !Singleton<PlanetContendBattle>.Instance.IsFleetAssistFleet(fleetInfo.GetUid()))
                    {
                        --PLAYER_ACTION_COUNT;
                    }
                    if (actionType == FleetActionType.Res
                        || actionType == FleetActionType.GarrisonOrRepair
                        || actionType == FleetActionType.GarrisonOrRepair_onway
                        || actionType == FleetActionType.GotoRes)
                    {
                        --PLAYER_MINESHIP_COUNT;
                    }

                    EventCenter.Instance.FleetActionChange.Broadcast(fleetInfo);

                    // Building 26 must be active before resource-fleet removals raise
                    // FleetActionChange_Resfarm.
                    if (Singleton<BuildingInfo>.Instance.IsBuildingActive(26))
                    {
                        if (actionType == FleetActionType.Res || actionType == FleetActionType.GotoRes) // 如果是资源船队
                        {
                            EventCenter.Instance.FleetActionChange_Resfarm.Broadcast();
                        }
                    }

                    // Status 1 marks a returning fleet: a sound plays and a "returned to port"
                    // message names the fleet.
                    if (fleetInfo.GetStu() == 1) // back
                    {
                        TO_Report.Inst.PlaySound(10004);
                        List<int> teamList = GetActionTeamID(fleetInfo);
                        // A single team [3] gives 3 and uses its custom name when it is a
                        // main-force fleet. Several teams give 10, which shows
                        // MultiFleetAction_TeamName unless 10 is itself a main-force id.
                        int teamId = GetUnitedFleetMainID(teamList, useID_10: true);

                        string msg;
                        if (FleetIds.IsMainForceFleet(teamId))
                        {
                            msg = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamId, Lang.Get("舰队"));
                        }
                        else
                        {
                            if (teamId == 10)                            
                                msg = GameRules.MultiFleetAction_TeamName;
                            else                            
                                msg = Lang.Get("舰队");
                        }
                        MessageManager.Show(Lang.Get("{0}已回港", msg));
                    }
                }
                else if (fleetInfo.uid_def == User.Uid)
                {
                    Uinfo.Instance.Soldier.Refresh();
                }
                // Removal comes last so that every broadcast above sees the entry. The break then
                // stops the scan after one removal.
                _fleetList.RemoveAt(i);

                break;
            }
        }
    }

    // 删除BATTLE信息
    public void RemoveBattleByBid(List<int> bidList)
    {
        for (int i = 0; i < bidList.Count; ++i)
        {
            // Every bid in the list is removed with battle type 1.
            RemoveBattleByBid(bidList[i], 1);
        }
    }

    // 刷新具体的舰队信息
    public void RefreshFleetActions(List<P_FleetAction_common> data)
    {
        // _fleetList is not cleared here. Entries with a matching id code are replaced and others
        // accumulate, so RefreshInfo clears the list before calling this.
        EventCenter.Instance.FleetAction_CleanAll.Broadcast();
        foreach (P_FleetAction_common fleetAction in data)
        {
            AddFleetInfo(fleetAction);
        }
        SetUpdateVer();
    }

    // 删除光环追逐舰队信息
    public void RemoveCircleRuinsBattle()
    {
        // Iterating backwards lets entries be removed without skipping the next one. Unlike
        // RemoveBattleByBid, every match is removed.
        for (int i = _fleetList.Count - 1; i >= 0; --i)
        {
            var fleetInfo = _fleetList[i];
            if (fleetInfo.parallel_universe > 0)
            {
                // Removal happens before the broadcasts, so listeners no longer see the entry in
                // the list.
                _fleetList.Remove(_fleetList[i]);
                EventCenter.Instance.FleetActionChange_AtkDefUID.Broadcast(fleetInfo.uid_atk, fleetInfo.uid_def);
                if (IsPlayerFleetAction(fleetInfo))
                {
                    FleetActionType type = fleetInfo.GetActionType();
                    // Here the action count is decremented for each of the user's actions, with no
                    // copy or assist check.
                    --PLAYER_ACTION_COUNT;
                    if (type == FleetActionType.Res || type == FleetActionType.GotoRes || type == FleetActionType.GarrisonOrRepair || type == FleetActionType.GarrisonOrRepair_onway)
                    {
                        --PLAYER_MINESHIP_COUNT;
                    }
                    EventCenter.Instance.FleetActionChange.Broadcast(fleetInfo);

                    if (Singleton<BuildingInfo>.Instance.IsBuildingActive(26))
                    {
                        if (type == FleetActionType.Res || type == FleetActionType.GotoRes) // 如果是资源船队
                        {
                            EventCenter.Instance.FleetActionChange_Resfarm.Broadcast();
                        }
                    }
                }

            }
        }

        SetUpdateVer();
    }

    private void CheckAttackPirate(P_FleetAction_common data)
    {
        // Applies to the user's own actions with status 1 only.
        if (IsPlayerFleetAction(data) && data.GetStu() == 1)
        {
            WorldInfo.Inst.RefreshPirateWinLv();
            // Re-broadcasts through Push with code 10001 and empty data. Instance_EventPush
            // ignores that code, so this does not loop back into the list.
            EventCenter.Instance.Push.Broadcast(10001, "");
        }
    }

    public void AddStringInfo(string data)
    {
        // LitJson maps the push JSON onto P_FleetAction_common. Malformed JSON throws before any
        // event is raised.
        P_FleetAction_common fleetAction = JsonMapper.ToObject<P_FleetAction_common>(data);
        EventCenter.Instance.FleetActionChange_AtkDefUID.Broadcast(fleetAction.uid_atk, fleetAction.uid_def);

        CheckAttackPirate(fleetAction);

        // The attacker/defender broadcast and the pirate check run before the entry is stored;
        // FleetActionChange_OnPush runs after it.
        AddFleetInfo(fleetAction);

        EventCenter.Instance.FleetActionChange_OnPush.Broadcast(fleetAction);
    }

    // 当数据不匹配时刷新数据
    public void RefreshInfo(Action callback = null)
    {
        // Requests the complete list with an empty argument. Nothing changes until the response
        // arrives, and then everything is rebuilt.
        Rpc.Send<List<P_FleetAction_common>>("getMyShipBattleInfo",  Json.ToJsonString(""), (List<P_FleetAction_common> data) =>
        {
            // Both counters and the list are reset, so RefreshFleetActions counts every action
            // again from zero.
            PLAYER_ACTION_COUNT = 0;
            PLAYER_MINESHIP_COUNT = 0;
            _fleetList.Clear();
            EventCenter.Instance.FleetAction_CleanAll.Broadcast();
            RefreshFleetActions(data);

            // Tells PlanetContendBattle it needs to add its fleet actions again after the rebuild.
            // The optional callback runs only after this.
            Singleton<PlanetContendBattle>.Instance.NeedAddFleetAction = true;

            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// 查看舰队所在位置
    /// </summary>
    /// <param name="_fleetInfo"></param>
    public static void GotoLocation(P_FleetAction_common _fleetInfo, Action a = null)
    {
        // The scene switches first, then the world view is told to centre on the fleet's end cell.
        _GameSceneManager.Instance.SwitchScene("World");
        WorldTrigger.Inst.SetNextTargetPos(_fleetInfo.GetEndCid());
        if (a != null)
            a();
    }

    /// <summary>
    /// 加速舰队
    /// </summary>
    /// <param name="_fleetInfo"></param>
    public static void SpeedUp(P_FleetAction_common _fleetInfo, Action a = null)
    {
        // Battle type 22 (castle repair) uses castle repair speed-up instead of items. It finds
        // the user's repair team whose start_ts equals the action's ts_start, and when nothing
        // matches it does nothing.
        if (22 == _fleetInfo.b_type)
        {
            WorldInfo.Inst.GetCastleInfoByPlanetId(_fleetInfo.aim_pos, (info) => {
                P_RepairTeamInfo repairTeam = null;
                for (int j=0; j < info.repair_team_list.Count; j++)
                {
                    // If several teams match, the last one wins. castle_lv is copied from the
                    // castle so the speed-up request has the level.
                    if (info.repair_team_list[j].uid == User.Uid && _fleetInfo.ts_start == info.repair_team_list[j].start_ts)
                    {
                        repairTeam = info.repair_team_list[j];
                        repairTeam.castle_lv = info.land_lv;
                    }
                }
                if (null == repairTeam)
                    return;
                Singleton<ExploreShipsInfo>.Instance.SpeedUpCastleRepair(repairTeam, null);
            });
            return;
        }


        // Other types open the item dialog; the chosen item and the choice between buying and
        // using from the bag decide the speed-up type sent to the server.
        DialogManager.Show<_D_BuyProp>().SetFleetAction(_fleetInfo).OnShow_2(PropType.FleetTransition,
        (P_Item useItem, SelectUseItem use_type, int price) =>
        {
            int speedupType;
            // Item 11003 gives 1, other items give 2, and 12002 forces 5. Otherwise buying adds 2:
            // buying 11003 sends 3, and using any other owned item sends 2.
            if (useItem.id == 11003)
                speedupType = 1;
            else
                speedupType = 2;

            if (useItem.id == 12002)
                speedupType = 5;
            else if(use_type == SelectUseItem.BUY)
                speedupType += 2;


            // Sends the action id and speedupType. Gold or items are deducted on the client only
            // after the server confirms.
            string argument = Json.ToJsonString(_fleetInfo.GetId(), speedupType);
            Rpc.SendWithTouchBlocking<P_None>("fastMarchTime", argument, (P_None data) =>
            {
                if (a != null)
                    a();

                if (use_type == SelectUseItem.BUY)
                {
                    Uinfo.Instance.Player.AddGold(-price);
                }
                else
                {
                    Uinfo.Instance.AddItem(useItem.id, -useItem.count);
                }
            });
        });
    }

    /// <summary>
    /// 召回舰队
    /// </summary>
    /// <param name="_fleetInfo"></param>

    public static void Return(P_FleetAction_common _fleetInfo, Action a = null)
    {
        // Recall checks run in order and the first matching branch returns. Garrisons in the
        // activity world and in the main world use different retreat calls.
        if (_fleetInfo.GetActionType() == FleetActionType.DefenseFriend)
        {
            if (_fleetInfo.parallel_universe > 0)
            {//哈洛
                ActInfo_2108.Instance.Act2108RevertDefenceByBattleType(_fleetInfo.id, _fleetInfo.aim_pos, _fleetInfo.b_type, null);
            }
            else
            {//宇宙
                Uinfo.Instance.ShipYard.RetreatTeam(_fleetInfo.id, _fleetInfo.uid_def, () => { });
            }

            return;
        }

        //争夺战舰队召回
        if (117 == _fleetInfo.GetBattleType())
        {
            // Battle type 117 with no contend entry is treated as reinforcement and returns
            // without a dialog.
            var contendInfo = Singleton<PlanetContendBattle>.Instance.GetContendFleetById(_fleetInfo.id);
            if (null == contendInfo)
            {//援军
                return;
            }

            var alert = Alert.YesNo(Lang.Get("确定撤回舰队？"));

            alert.SetYesCallback(()=>
            {
                // State 4 is sent with the fleet's target, origin and contend team id once the
                // user confirms.
                int state = 4;
                Singleton<PlanetContendBattle>.Instance.DoContendFleetCommand(_fleetInfo.aim_pos, _fleetInfo.ori_pos, state, 0, contendInfo.team_id.ToString());
                alert.Close();
            });
            return;
        }

        //资源矿召回
        if (4 == _fleetInfo.GetBattleType())
        {
            // Battle type 4 gives up the mine after confirmation, then marks the world view for an
            // update.
            var alert = Alert.YesNo(Lang.Get("是否放弃该资源矿，放弃后将立刻获得已开采的资源。"));
            alert.SetYesCallback(()=>
            {
                alert.Close();
                Singleton<ExploreShipsInfo>.Instance.GiveUpMine(_fleetInfo.GetEndCid(), () => { WorldTrigger.Inst.SetWorldUpdate(true); });
            });

            return;
        }

        if (22 == _fleetInfo.GetBattleType())
        {
            // For castle repairs, the repair entry is looked up the same way as in SpeedUp. A
            // completed repair (reward pending, or repair end reaching the garrison end) is
            // recalled with no dialog; otherwise the user is asked to confirm.
            WorldInfo.Inst.GetCastleInfoByPlanetId(_fleetInfo.aim_pos, (info) => {
                P_RepairTeamInfo repairFleet = null;
                for (int j = 0; j < info.repair_team_list.Count; j++)
                {
                    if (info.repair_team_list[j].uid == User.Uid && _fleetInfo.ts_start == info.repair_team_list[j].start_ts)
                        repairFleet = info.repair_team_list[j];
                }
                if (null == repairFleet)
                    return;

                if (repairFleet.IsInGarrison() && repairFleet.get_reward != 0)//全部已修理完成
                {
                    Singleton<ExploreShipsInfo>.Instance.RevertCastleRepairShip(repairFleet, null);
                    return;
                }
                else if (repairFleet.IsInGarrison() && repairFleet.end_repair_ts >= repairFleet.end_ts)
                {
                    Singleton<ExploreShipsInfo>.Instance.RevertCastleRepairShip(repairFleet, null);
                    return;
                }
                else
                {
                    // On this path the dialog is closed in the recall callback, not before the
                    // request is sent.
                    _AlertYesNo alert = Alert.YesNo(Lang.Get("修复未完成，召回舰队无法获得全部奖励，是否继续召回?"));
                    alert.SetYesCallback(()=>
                    {
                        Singleton<ExploreShipsInfo>.Instance.RevertCastleRepairShip(repairFleet, () => { alert.Close(); });
                    });
                }
            });

            return;
        }

        // A fleet past its arrival time (with arrival after start) is recalled for free using type
        // 5. Battle types above 90 send (0, type, id, create_ts); others send (id, type, 0, 0).
        if (TimeManager.ServerTimestamp > _fleetInfo.GetReachTs()
            && _fleetInfo.GetReachTs() > _fleetInfo.GetStartTs())
        {
            string pars = "";
            int callBackType = 5;

            if (_fleetInfo.GetBattleType() > 90)
            {
                pars = Json.ToJsonString(0, callBackType, _fleetInfo.GetId(), _fleetInfo.GetCreateTs());
            }
            else
            {
                pars = Json.ToJsonString(_fleetInfo.GetId(), callBackType, 0, 0);
            }

            var alert = Alert.YesNo(Lang.Get("舰队已抵达，本次撤回无需消耗任何资源，是否确定撤回舰队"));
            alert.SetYesCallback(() => {
                RequestCallMarchBack(pars, () => {
                    if (null != a)
                    {
                        a();
                    }
                }, (errorMsg) => { Alert.Ok(errorMsg); });
                alert.Close();
            });
            return;
        }

        if (_fleetInfo.GetBattleType() == 25)
        {
            var alert = Alert.YesNo(Lang.Get("是否放弃占领该星云"));
            alert.SetYesCallback(()=>
            {
                alert.Close();
                var _act = (ActInfo_2105)Singleton<ActivityManager>.Instance.GetActivityInfo(2105);
                if (_act != null)
                {
                    _act.GiveUpLimitTimeLocation(_fleetInfo.aim_pos, () => { WorldTrigger.Inst.SetWorldUpdate(true); });
                }
            });

            return;
        }

        if (_fleetInfo.GetBattleType() == 27)
        {
            var alert = Alert.YesNo(Lang.Get("是否放弃占领废弃基地"));
            alert.SetYesCallback(()=>
            {
                alert.Close();
                var _act = ActInfo_2108.Instance;
                if (_act != null)
                {
                    _act.GiveUpDropBase(_fleetInfo.aim_pos, () => { WorldTrigger.Inst.SetWorldUpdate(true); });
                }
            });
            return;
        }

        //防守 召回
        if (123 == _fleetInfo.GetBattleType())
        {
            var alert = Alert.YesNo(Lang.Get("是否放弃驻防"));
            alert.SetYesCallback(()=>
            {
                alert.Close();
                var _act = ActInfo_2108.Instance;
                if (_act != null)
                {
                    _act.Act2108RevertDefenceByBattleType(_fleetInfo.id, _fleetInfo.aim_pos, _fleetInfo.b_type,
                        () => { WorldTrigger.Inst.SetWorldUpdate(true); });
                }
            });
            return;
        }

        //集结战斗
        if (125 == _fleetInfo.GetBattleType())
        {
            // Battle type 125 uses the team of the first ship in the list, so the action needs at
            // least one ship.
            int teamId = ActInfo_2108.Instance.GetTeamIdByShipId(_fleetInfo.GetShipList()[0]);
            ActInfo_2108.Instance.RevertTeamFromCenter(teamId);
            return;
        }

        if (TimeManager.ServerTimestamp > _fleetInfo.GetReachTs()
            && _fleetInfo.GetReachTs() > _fleetInfo.GetStartTs())
        {
            string pars = "";
            int callBackType = 5;

            if (_fleetInfo.GetBattleType() > 90)
            {
                pars = Json.ToJsonString(0, callBackType, _fleetInfo.GetId(), _fleetInfo.GetCreateTs());
            }
            else
            {
                pars = Json.ToJsonString(_fleetInfo.GetId(), callBackType, 0, 0);
            }

            var alert = Alert.YesNo(Lang.Get("舰队已抵达，本次撤回无需消耗任何资源，是否确定撤回舰队"));
            alert.SetYesCallback(() => {
                RequestCallMarchBack(pars, () => {
                    if (null != a)
                    {
                        a();
                    }
                }, (errorMsg) => { Alert.Ok(errorMsg); });
                alert.Close();
            });
            return;
        }

        // Paid recall: the chosen item and purchase mode set callBackType, and gold or items are
        // deducted only after the server accepts.
        DialogManager.Show<_D_BuyProp>().SetFleetAction(_fleetInfo).OnShow_2(PropType.FleetRecall,
        (P_Item useItem, SelectUseItem use_type, int price) =>
        {
            string pars = "";
            int callBackType;
            // Item 12001 gives 6, 11005 gives 1, and others give 2; buying adds 2, so buying 11005
            // sends 3.
            if (useItem.id == 12001)
                callBackType = 6;
            else if (useItem.id == 11005)
                callBackType = 1;
            else
                callBackType = 2;

            if (use_type == SelectUseItem.BUY)
            {
                callBackType += 2;
            }

            // Unlike the free recall, battle type 122 uses the id-first parameter layout here even
            // though it is above 90.
            if (_fleetInfo.GetBattleType() > 90
                && _fleetInfo.GetBattleType() != 122)
            {
                pars = Json.ToJsonString(0, callBackType, _fleetInfo.GetId(), _fleetInfo.GetCreateTs());
            }
            else
            {
                pars = Json.ToJsonString(_fleetInfo.GetId(), callBackType, 0, 0);
            }

            RequestCallMarchBack(pars, () => {
                if (null != a)
                {
                    a();
                }
                if (use_type == SelectUseItem.BUY)
                {
                    Uinfo.Instance.Player.AddGold(-price);
                }
                else
                {
                    Uinfo.Instance.AddItem(useItem.id, -useItem.count);
                }
            }, (errorMsg) => { Alert.Ok(errorMsg); });
        });
    }

    // 召回舰队请求
    static void RequestCallMarchBack(string param, Action callback, Action<string> errCallback = null)
    {
        // Blocks touch input while the request is pending. Success and error go to the optional
        // callbacks, and a null callback is skipped.
        Rpc.SendWithTouchBlocking<P_None>("callMarchBack", param, (P_None data) =>
        {
            if (callback != null) callback();
        }, (string errStr) => {
            if (errCallback != null) errCallback(errStr);
        });
    }

    public string GetActionName(P_FleetAction_common actionInfo, P_WorldUnitInfo planet = null)
    {
        string sName = "";
        // Status 1 or above always gives "return to base" whatever the action type. Otherwise the
        // label comes from the action type, with the planet name added when a planet is given.
        if (actionInfo.GetStu() >= 1)
        {
            sName = Lang.Get( "返回基地");
        }
        else
        {
            if (planet == null)
            {
                switch (actionInfo.GetActionType())
                {
                    case FleetActionType.NpcPlanet:
                        sName = string.Format(Lang.Get("星球战"));
                        break;
                    case FleetActionType.PlayerBase:
                        sName = string.Format(Lang.Get("玩家战"));
                        break;
                    case FleetActionType.GotoRes:
                        sName = string.Format(Lang.Get("采集资源"));
                        break;
                    case FleetActionType.DefenseFriend_onway:
                        sName = string.Format(Lang.Get("前往驻防"));
                        break;
                    default:
                        sName = string.Format(Lang.Get("舰队行动"));
                        break;
                }

            }
            else
            {
                switch (actionInfo.GetActionType())
                {
                    case FleetActionType.NpcPlanet:
                        if (planet.league_id == Uinfo.Instance.Player.Info.league_id)
                            sName = string.Format(Lang.Get("防守{0}"), planet.planet_name2);
                        else
                            sName = string.Format(Lang.Get("进攻{0}"), planet.planet_name2);
                        break;
                    case FleetActionType.PlayerBase:
                        if (planet.league_id == Uinfo.Instance.Player.Info.league_id)
                            sName = string.Format(Lang.Get("防守{0}"), planet.planet_name2);
                        else
                            sName = string.Format(Lang.Get("进攻{0}"), planet.planet_name2);
                        break;
                    case FleetActionType.GotoRes:
                        sName = string.Format(Lang.Get("回收{0}"), planet.planet_name2); ;
                        break;
                    case FleetActionType.Res:
                        sName = string.Format(Lang.Get("回收{0}"), planet.planet_name2); ;
                        break;
                    case FleetActionType.DefenseFriend_onway:
                        sName = string.Format(Lang.Get("驻防{0}"), planet.planet_name2); ;
                        break;
                    case FleetActionType.DefenseFriend:
                        sName = string.Format(Lang.Get("驻防{0}"), planet.planet_name2); ;
                        break;
                    default:
                        sName = string.Format(Lang.Get("舰队行动"));
                        break;
                }

            }
        }

        return sName;
    }

    public static bool IsSameFleetAction(P_FleetAction_common fleetAction1, P_FleetAction_common fleetAction2)
    {
        // Compares the ship_ids strings exactly, so "1,2" and "2,1" count as different actions.
        return (fleetAction1 != null && fleetAction2 != null
            && fleetAction1.uid_atk == fleetAction2.uid_atk
            && fleetAction1.ship_ids == fleetAction2.ship_ids);
    }

    public bool IsInPlanetWar()
    {
        // Only the user's main-world actions with at least one ship resolved to a team are
        // checked, since the map is keyed by team.
        Dictionary<int, P_FleetAction_common> dic_player_ship_teamid = GetPlayerFleetActionS();

        foreach (var pair in dic_player_ship_teamid)
        {
            // b_type 99, 7, 102 or 103 on any of those actions makes this true.
            int pType = pair.Value.b_type;
            if (pType == 99 ||
                pType == 7 ||
                pType == 102 ||
                pType == 103)
                return true;
        }
        return false;
    }

    #endregion

    #region 自动兵员补给

    /// <summary>
    /// One auto-resupply switch per base type. _autoHealFleet holds at most one entry per type
    /// because SetAutoShipSoldier updates an existing entry before adding a new one.
    /// </summary>
    private class FleetAutoHealData
    {
        public BaseType Type;
        public bool IsAuto;
    }

    /// <summary>
    /// The single store of every known fleet action. All queries read it, and only the add, remove,
    /// refresh and clear methods change it.
    /// </summary>
    private readonly List<P_FleetAction_common> _fleetList = new List<P_FleetAction_common>();
    /// <summary>
    /// Reused as GetExploreShipAction's return value instead of a new dictionary on each call.
    /// </summary>
    private readonly Dictionary<int, int> _resultResAction = new Dictionary<int, int>();
    private readonly List<FleetAutoHealData> _autoHealFleet = new List<FleetAutoHealData>();
    private readonly HashSet<int> _healingTeamIds = new HashSet<int>();
    /// <summary>
    /// Incremented on each list change that goes through SetUpdateVer and compared by
    /// CheckNeedUpdate.
    /// </summary>
    private int _updateVer = 0;
    /// <summary>
    /// Raised by AddFleetInfo and RemoveBattleByBid for hostile actions; each is checked for null
    /// before being invoked.
    /// </summary>
    public Action<P_FleetAction_common> onHostileAttack;
    public Action<P_FleetAction_common> onHostileDelete;
    /// <summary>
    /// Static counters adjusted on add and remove and reset by RefreshInfo, so they reflect the
    /// list only when every change passes through those paths.
    /// </summary>
    public static int PLAYER_ACTION_COUNT;
    public static int PLAYER_MINESHIP_COUNT;

    // 自动舰队维护
    public bool AutoShipSoldier(BaseType type)
    {
        // A base type with no stored setting counts as off.
        FleetAutoHealData setting = FindAutoHealSetting(type);
        return setting != null && setting.IsAuto;
    }

    public bool IfAnyAutoHealFleetOpen()
    {
       return _autoHealFleet.Exists(setting => setting.IsAuto);
    }

    private FleetAutoHealData FindAutoHealSetting(BaseType type)
    {
        for (int i = _autoHealFleet.Count, j = 0; j < i; ++j)
        {
            if (_autoHealFleet[j].Type == type)
            {
                return _autoHealFleet[j];
            }
        }

        return null;
    }

    public void SetAutoShipSoldier(BaseType type, bool x)
    {
        // Updates the existing entry for the base type, or adds one when none exists.
        FleetAutoHealData setting = FindAutoHealSetting(type);
        if (setting != null)
        {
            setting.IsAuto = x;
        }
        else
        {
            AddAutoHealSetting(type, x);
        }
    }

    private void AddAutoHealSetting(BaseType type, bool isAuto)
    {
        _autoHealFleet.Add(new FleetAutoHealData() { Type = type, IsAuto = isAuto });
    }

    public void ResetAutoHeal()
    {
        // Turns every switch off but keeps the entries, so later lookups find them with IsAuto
        // false.
        _autoHealFleet.ForEach(setting => setting.IsAuto = false);
    }

    public void RefreshAutoShipSoldier(Action callback = null)
    {
        // Delegates to WorldNetwork; the optional callback is passed through unchanged.
        WorldNetwork.Inst.GetAutoGiveSoldier(callback);
    }

    #endregion
        
    #region 治疗队列

    public void AddTeamToHealing(int teamId)
    {
        // HashSet ignores a team that is already present, and removing an absent team does
        // nothing.
        _healingTeamIds.Add(teamId);
    }

    public void ClearHealingTeams()
    {
        _healingTeamIds.Clear();
    }

    public bool IsTeamHealing(int teamId)
    {
        return _healingTeamIds.Contains(teamId);
    }

    public void RemoveHealingTeam(int teamId)
    {
        _healingTeamIds.Remove(teamId);
    }

    #endregion

    #region Explore
    public static bool IsCollectingFleetAction(P_FleetAction_common fleetAction)
    {
        // Same test as IsInResFleetAction: Res actions of any owner.
        return fleetAction.GetActionType() == FleetActionType.Res;
    }

    public string GetCollectingShipIds()
    {
        List<P_FleetAction_common> fleetActionList = _fleetList.FindAll(IsCollectingFleetAction);
        string[] strs = new string[fleetActionList.Count];
        for (int i = 0; i < fleetActionList.Count; ++i)
        {
            strs[i] = fleetActionList[i].ship_ids;
        }

        // Builds the same joined string as GetInResShipIds.
        return string.Join(",", strs);
    }
    #endregion

    #region 维修

    public static bool IsInRepairFleetAction(P_FleetAction_common fleetAction)
    {
        return fleetAction.GetActionType() == FleetActionType.GarrisonOrRepair;
    }

    //维修中或在路上
    public static bool IsPlayerInOrGotoRepairFleetAction(P_FleetAction_common fleetAction)
    {
        // Counts only the user's actions, both already repairing and still on the way, unlike
        // IsInRepairFleetAction, which covers any owner.
        return fleetAction.GetUid() == User.Uid && (fleetAction.GetActionType() == FleetActionType.GarrisonOrRepair || fleetAction.GetActionType() == FleetActionType.GarrisonOrRepair_onway);
    }

    public string GetRepairingShipIds()
    {
        var fleetActionList = GetRepairingShips();
        var strs = new string[fleetActionList.Count];
        for (int i = 0; i < fleetActionList.Count; ++i)
        {
            strs[i] = fleetActionList[i].ship_ids;
        }

        return string.Join(",", strs);
    }

    public List<P_FleetAction_common> GetRepairingShips()
    {
        // Includes repairing actions of any owner; on-the-way repairs are not included.
        return _fleetList.FindAll(IsInRepairFleetAction);
    }

    public List<P_FleetAction_common> GetPlayerInOrGotoRepairShips()
    {
        return _fleetList.FindAll(IsPlayerInOrGotoRepairFleetAction);
    }

    #endregion
}
