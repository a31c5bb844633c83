/*
 * Client-side singleton holding the player's contend fleets, the war situation of each planet, the
 * latest battle reports and team cooling times. Server data arrives in two ways: RPC refreshes
 * that replace a whole cache, and push opcodes, handled in OnLoadingFinish, that patch single
 * entries. Fleet data moves from _originFleetList (server records) to FleetList (copies), and
 * UpdateContendFleetDic then groups FleetList by BaseId into _fleetDict. That method also adds
 * records for shipyard teams the server did not list. Every change ends with an EventCenter
 * broadcast so the UI can redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

    public class PlanetContendBattle : Singleton<PlanetContendBattle>
    {
        /// <summary>
        /// Each key is a team's BaseId: a base type number for teams at the player's own moons, a
        /// planet id otherwise.
        /// </summary>
        private Dictionary<int, List<P_PlanetContendTeam>> _fleetDict = new Dictionary<int, List<P_PlanetContendTeam>>();  //key:baseType, value:list of teams
        private Dictionary<int, P_ContendWarSituation> _situationDic = new Dictionary<int, P_ContendWarSituation>();    //key:planetId, value:situation
        private Dictionary<int, P_StellarInfo> _stellarInfos = new Dictionary<int, P_StellarInfo>();   //key:castleId, value:stellarInfo
        private Dictionary<int, P_Contend_BattleReport> _dicContendReport = new Dictionary<int, P_Contend_BattleReport>();   //key:planetId, value:P_Contend_BattleReport
        /// <summary>
        /// Ids of pushed teams whose team_id is 999; IsFleetCopyFleet checks membership here.
        /// </summary>
        private List<int> _copyFleetIds = new List<int>();
    /// <summary>
    /// Replaced as a whole by RefreshContendFleets and patched one entry at a time by push 2618.
    /// P_PlanetContendTeam.cooling_ts reads from it.
    /// </summary>
    public Dictionary<int, int> DicTeamCoolingTs { get; private set; } = new Dictionary<int, int>();  // key:队伍id，value:冷却时间
    /// <summary>
    /// Null until the first refresh or 2614 push. CheckActivityBattleStart treats a non-null value
    /// as "fleets already loaded".
    /// </summary>
    public List<P_PlanetContendTeam> FleetList { get; private set; }
        /// <summary>
        /// Server records as received, without the records UpdateContendFleetDic adds, so only
        /// server teams turn into map fleet actions.
        /// </summary>
        private List<P_PlanetContendTeam> _originFleetList;
        private bool _needAddFleetAction;
        /// <summary>
        /// Setting true while the flag is clear raises it. If fleet data already exists, it also
        /// starts AddContendFleetAction, which clears the flag when done; otherwise
        /// CheckActivityBattleStart picks the flag up later. Any other assignment, including true
        /// while the flag is already set, clears it.
        /// </summary>
        public bool NeedAddFleetAction
        {
            get
            {
                return _needAddFleetAction;
            }
            set
            {
                //因进入地图时获取联盟据点状态有未刷新到的情况，故使用标记
                if (value && !_needAddFleetAction)
                {
                    _needAddFleetAction = true;
                    if (_originFleetList != null)
                    {
                        AddContendFleetAction(() => { _needAddFleetAction = false; });
                    }
                }
                else
                {
                    _needAddFleetAction = false;
                }
            }
        }

        public Dictionary<int, List<P_PlanetContendTeam>> FleetDic
        {
            get
            {
                return _fleetDict;
            }
        }

        /// <summary>
        /// Page size used by GetContendFleets when a button sequence number is given.
        /// </summary>
        public int MaxFleetCountInStronghold
        {
            get { return 3; }
        }

        /// <summary>
        /// Checks once now and again whenever this activity raises a reminder. Each call registers
        /// the listeners again.
        /// </summary>
        public override void OnLoadingFinish()
        {
            CheckActivityBattleStart();
            EventCenter.Instance.RemindActivity.AddListener((aid, remind) =>
            {
                if (aid == ActivityID.PlanetContend)
                {
                    CheckActivityBattleStart();
                }
            });
            EventCenter.Instance.Push.AddListener((opcode, data) =>
            {
                switch (opcode)
                {
                    // These two opcodes only trigger a full fleet reload while the activity is
                    // running and in step 2.
                    case 2015:
                    case 2016:
                        ActInfo_2087 actInfo = (ActInfo_2087)Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend);
                        if (actInfo == null || !actInfo.IsDuration())
                        {
                            return;
                        }
                        if (actInfo.Step != 2)
                        {
                            return;
                        }
                        RefreshContendFleets(null);
                        break;

                    case 2613:      //星区战况
                        {
                            // Keyed by castle_id with the newest report replacing the old one.
                            // GetLastReport reads this dictionary by planet id.
                            P_Contend_BattleReport report = LitJson.JsonMapper.ToObject<P_Contend_BattleReport>(data);
                            if (_dicContendReport.ContainsKey(report.castle_id))
                            {
                                _dicContendReport[report.castle_id] = report;
                            }
                            else
                            {
                                _dicContendReport.Add(report.castle_id, report);
                            }
                            EventCenter.Instance.PlanetContendBattleReport.Broadcast(report);
                            break;
                        }
                    case 2614:
                        {
                            P_PlanetContendTeam _team = LitJson.JsonMapper.ToObject<P_PlanetContendTeam>(data);
                            if (_originFleetList == null) _originFleetList = new List<P_PlanetContendTeam>();
                            // A team_id of 999 only records the id. Such a team never enters the
                            // fleet lists or the base dictionary.
                            if (_team.team_id == 999)
                            {
                                _copyFleetIds.Add(_team.id);
                                break;
                            }
                            bool is_exist = false;
                            // Entries are matched by team_id, so a push either replaces that
                            // team's record or appends a new one.
                            for (int i = 0; i < _originFleetList.Count; i++)
                            {
                                if (_originFleetList[i].team_id == _team.team_id)
                                {
                                    is_exist = true;
                                    _originFleetList[i] = _team;
                                    break;
                                }
                            }
                            if (!is_exist)
                            {
                                _originFleetList.Add(_team);
                            }
                            // Both the copies and the dictionary are rebuilt from the server
                            // records, which also regenerates the added shipyard records.
                            FleetList = GetTeamListCopy(_originFleetList);
                            UpdateContendFleetDic();
                            // The broadcast waits until the ship info for that team has been
                            // refreshed.
                            Singleton<ShipYardInfo>.Instance.RefreshShipInfoList(_team.team_id.ToString(), () =>
                            {
                                EventCenter.Instance.PlanetContendTeamRefresh.Broadcast();
                            }, false);
                            break;
                        }
                    case 2615:  //星战态势
                        // The payload is "planetId|state|def|atk". For example, "1001|1|500|300"
                        // sets planet 1001 to state 1 with 500 defending and 300 attacking
                        // soldiers. A shorter payload makes the index or parse throw.
                        var temps = data.Split('|');
                        int planetId = int.Parse(temps[0]);
                        if (_situationDic.ContainsKey(planetId))
                        {
                            var situation = _situationDic[planetId];
                            situation.state = int.Parse(temps[1]);
                            situation.def_soldier = long.Parse(temps[2]);
                            situation.atk_soldier = long.Parse(temps[3]);
                        }
                        else
                        {
                            var situation = new P_ContendWarSituation
                            {
                                planet_id = planetId,
                                state = int.Parse(temps[1]),
                                def_soldier = long.Parse(temps[2]),
                                atk_soldier = long.Parse(temps[3]),
                            };
                            _situationDic.Add(planetId, situation);
                        }
                        EventCenter.Instance.PlanetContendWarSituationUpdate.Broadcast(planetId);
                        break;
                    case 2618:  //主将冷却中
                        {
                            // The payload is "teamId|coolingTs", both integers; the team's entry
                            // is inserted or overwritten.
                            var tsl = data.Split('|').Select(int.Parse).ToArray();
                            var team_id2 = tsl[0];
                            var cool_ts = tsl[1];
                            if (!DicTeamCoolingTs.ContainsKey(team_id2))
                            {
                                DicTeamCoolingTs.Add(team_id2, cool_ts);
                            }
                            else
                            {
                                DicTeamCoolingTs[team_id2] = cool_ts;
                            }
                            EventCenter.Instance.PlanetContendTeamRefresh.Broadcast();
                        }
                        break;
                }
            });
        }

        private void CheckActivityBattleStart()
        {
            // Once fleets are loaded, later reminders skip both the fleet and the war-situation
            // fetch.
            if (FleetList != null)
            {
                return;
            }
            ActInfo_2087 actInfo = (ActInfo_2087)Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend);
            if (actInfo == null || !actInfo.IsDuration())
            {
                return;
            }
            //只有战斗阶段才需要获取
            if (actInfo.Step != 2)
            {
                return;
            }
            //获取联盟战斗准备舰队
            if (_needAddFleetAction)
            {
                AddContendFleetAction( () => { _needAddFleetAction = false; });
            }
            else
            {
                RefreshContendFleets(null);
            }
            RefreshContendWarSituation(null);
        }

        /// <summary>
        /// With btnSeq below 0, the stored list itself is returned, so changes made by the caller
        /// alter the dictionary. Otherwise the stored list is sorted in place and a page of up to 3
        /// teams is returned. For example, with 7 teams, btnSeq 1 gives start 3 and count 3, and
        /// btnSeq 2 gives start 6 and count 7-6=1. A start past the end gives a negative count,
        /// which GetRange rejects with ArgumentOutOfRangeException.
        /// </summary>
        public List<P_PlanetContendTeam> GetContendFleets(int baseId,int btnSeq = -1)
        {
            if (_fleetDict != null && _fleetDict.ContainsKey(baseId))
            {
                if (btnSeq < 0)
                {
                    return _fleetDict[baseId];
                }
                var totalList = _fleetDict[baseId];
                totalList.Sort((a, b) => { return a.BaseId.CompareTo(b.BaseId); });   //对传回来的队伍排个序
                var startPs = btnSeq * MaxFleetCountInStronghold;
                var retList = totalList.GetRange(startPs, totalList.Count > (startPs + MaxFleetCountInStronghold) ? MaxFleetCountInStronghold : totalList.Count - startPs);
                return retList;
            }
            else
            {
                return new List<P_PlanetContendTeam>();
            }
        }

        /// <summary>
        /// Searches FleetList, which also holds the records added from the shipyard, so teams the
        /// server did not list are found here too.
        /// </summary>
        public P_PlanetContendTeam GetContendFleetByTeamId(int teamId)
        {
            if (FleetList == null)
            {
                return null;
            }
            for (int i = 0; i < FleetList.Count; i++)
            {
                P_PlanetContendTeam team = FleetList[i];
                if (team.team_id == teamId)
                {
                    return team;
                }
            }
            return null;
        }

        /// <summary>
        /// Records added from the shipyard have id 0.
        /// </summary>
        public P_PlanetContendTeam GetContendFleetById(int id)
        {
            if (FleetList == null)
            {
                return null;
            }

            for (int i = 0; i < FleetList.Count; i++)
            {
                P_PlanetContendTeam team = FleetList[i];
                if (team.id == id)
                {
                    return team;
                }
            }

            return null;
        }

        /// <summary>
        /// Missing lists in the reply are treated as empty. The method then replaces the server
        /// records, the copies and the whole cooling map, and rebuilds the base dictionary. The
        /// callback runs before the refresh broadcast.
        /// </summary>
        public void RefreshContendFleets(Action callback)
        {
            Rpc.Send<P_ContendTeamsInfo>("getSupremacyBattleTeam", null, (data) =>
            {
                if (data.team_list == null)
                {
                    data.team_list = new List<P_PlanetContendTeam>();
                }
                if (data.cooling == null)
                {
                    data.cooling = new List<P_COntendTeamCooling>();
                }
                _originFleetList = data.team_list;
                FleetList = GetTeamListCopy(_originFleetList);

                DicTeamCoolingTs.Clear();
                for (int i = 0; i < data.cooling.Count; i++)
                {
                    var item = data.cooling[i];
                    if (!DicTeamCoolingTs.ContainsKey(item.team_id))
                    {
                        DicTeamCoolingTs.Add(item.team_id, item.cooling_ts);
                    }
                    else
                    {
                        DicTeamCoolingTs[item.team_id] = item.cooling_ts;
                    }
                }
                UpdateContendFleetDic();

                if (callback != null)
                {
                    callback();
                }
                EventCenter.Instance.PlanetContendTeamRefresh.Broadcast();
            });
        }

        /// <summary>
        /// FleetList must already be rebuilt from _originFleetList, because this method appends to
        /// it. The first pass groups the server teams by BaseId. The second pass adds a record for
        /// each shipyard team missing from FleetList, under the base type derived from the team's
        /// pos. These records get id 0, a free (0) or moving (1) status, and the moon's planet id
        /// as both ori and castle_id.
        /// </summary>
        private void UpdateContendFleetDic()
            {
                _fleetDict.Clear();
                for (int i = 0; i < FleetList.Count; i++)
                {
                    P_PlanetContendTeam team = FleetList[i];
                    int baseId = team.BaseId;
                    if (!_fleetDict.ContainsKey(baseId))
                    {
                        _fleetDict.Add(baseId, new List<P_PlanetContendTeam>());
                    }
                    _fleetDict[baseId].Add(team);
                }
                var teams = Singleton<ShipYardInfo>.Instance.GetAllTeamInfos();
                for (int i = 0; i < teams.Count; i++)
                {
                    var team = teams[i];
                    var b = false;
                    // FleetList grows inside this loop, so a team_id repeated in the shipyard list
                    // is added only once.
                    for (int j = 0; j < FleetList.Count; j++)
                    {
                        if (FleetList[j].team_id == team.team_id)
                        {
                            b = true;
                            break;
                        }
                    }
                    if (!b)
                    {
                        var type = (int)GameRules.BasePosToBaseType(team.pos);
                        if (!_fleetDict.ContainsKey(type))
                        {
                            _fleetDict.Add(type, new List<P_PlanetContendTeam>());
                        }
                        var state = WorldUtils.GetFleetStatu(Singleton<ShipYardInfo>.Instance.GetShipsByTeam(team.team_id));
                        P_PlanetContendTeam item = new P_PlanetContendTeam()
                        {
                            team_id = team.team_id,
                            soldier = (int)Singleton<ShipYardInfo>.Instance.GetFleetCurrentHp(team.team_id),
                            hp_max = (int)Singleton<ShipYardInfo>.Instance.GetFleetMaxHp(team.team_id),
                            state = Singleton<PlayerInfo>.Instance.Info.ustate,
                            b_status = Singleton<WorldFleetInfo>.Instance.CheckFleetFree(team.team_id) ? 0 : 1,
                            arrive_ts = state > 0 ? 100 : 0,
                            castle_id = Singleton<MoonsInSpace>.Instance.GetMoonPlanetID((BaseType)type),
                            ori = Singleton<MoonsInSpace>.Instance.GetMoonPlanetID((BaseType)type)
                        };
                        _fleetDict[type].Add(item);
                        FleetList.Add(item);
                    }
                }
            }

        public P_ContendWarSituation GetWarSituation(int planetId)
        {
            if (_situationDic.ContainsKey(planetId))
            {
                return _situationDic[planetId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The cache is cleared first, so planets missing from the reply are dropped. Each entry is
        /// a "planetId|state|def|atk" string. A repeated planet id in one reply overwrites the
        /// earlier values, and a broadcast is sent for every entry.
        /// </summary>
        public void RefreshContendWarSituation(Action callback)
        {
            Rpc.SendWithTouchBlocking<List<string>>("getSupremacyBattle", null, (data) =>
            {
                _situationDic.Clear();
                for (int i = 0; i < data.Count; i++)
                {
                    string[] temp = data[i].Split('|');
                    int planetId = int.Parse(temp[0]);
                    if (_situationDic.ContainsKey(planetId))
                    {
                        var situation = _situationDic[planetId];
                        situation.state = int.Parse(temp[1]);
                        situation.def_soldier = long.Parse(temp[2]);
                        situation.atk_soldier = long.Parse(temp[3]);
                    }
                    else
                    {
                        var situation = new P_ContendWarSituation
                        {
                            planet_id = planetId, 
                            state = int.Parse(temp[1]),
                            def_soldier = long.Parse(temp[2]),
                            atk_soldier = long.Parse(temp[3])
                        };
                        _situationDic.Add(planetId, situation);
                    }
                    EventCenter.Instance.PlanetContendWarSituationUpdate.Broadcast(planetId);
                }

                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// The arguments are serialized in the order given. A non-empty reply is a comma-separated
        /// list of team ids that failed; for example, "12,15" shows two failure messages. The
        /// callback runs whether or not any team failed.
        /// </summary>
        public void DoContendFleetCommand(int targetId, int originId, int commandType, int targetLandType,
            string teamIds, Action callback = null)
        {
            Rpc.SendWithTouchBlocking<string>(
                "doSupremacyBattle",
                Json.ToJsonString(targetId, originId, commandType, targetLandType, teamIds),
                (data) =>
                {
                    // 舰队调遣失败
                    if (!string.IsNullOrEmpty(data))
                    {
                        var teamIdList = data.Split(',').Select(int.Parse).ToList();
                        for (int i = 0; i < teamIdList.Count; i++)
                        {
                            var teamName = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamIdList[i]);
                            MessageManager.Show(Lang.Get("舰队{0}调遣失败", teamName));
                        }
                    }

                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// The callback runs only on success; an error string is shown in an alert instead.
        /// </summary>
        public void AttackWanderRobot(int planetId, string fleetList, Action callback)
        {
            Rpc.SendWithTouchBlocking<P_None>(
                "attackSupremacyWanderMonster",
                Json.ToJsonString(planetId, fleetList),
                (data) =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                },
                (string error) =>
                {
                    Alert.Ok(error);
                });
        }

        /// <summary>
        /// Ids 0 to 3 are base types mapped to their moon planet id, and larger ids are already
        /// planet positions. A negative id throws.
        /// </summary>
        public int GetBasePos(int baseId)
        {
            if (baseId <= 3)
            {
                if (baseId >= 0)
                {
                    return Uinfo.Instance.Moon.GetMoonPlanetID((BaseType)baseId);
                }
                throw new System.Exception("can't find pos of base id = " + baseId);
            }
            else
            {
                return baseId;
            }
        }

        /// <summary>
        /// Uses the base id under which the team is grouped in FleetDic, so it throws when the team
        /// is absent.
        /// </summary>
        public int GetBasePosByTeamId(int teamId)
        {
            var baseId = GetBaseIdByTeamId(teamId);
            if (baseId <= 3)
            {
                return Singleton<MoonsInSpace>.Instance.GetMoonPlanetID((BaseType)baseId);
            }
            else
            {
                return baseId;
            }
        }

        /// <summary>
        /// Throws instead of returning a default, including when the dictionary is still empty.
        /// </summary>
        public int GetBaseIdByTeamId(int teamId)
        {
            foreach (var item in FleetDic)
            {
                for (int i = 0; i < item.Value.Count; ++i)
                {
                    if (item.Value[i].team_id == teamId)
                    {
                        return item.Key;
                    }
                }
            }
            throw new System.Exception("cannot find teamId = " + teamId);
        }

        /// <summary>
        /// Adds the key once per team, so keys repeat. For example, key 1 with two teams and key
        /// 5001 with one team give [1,1,5001].
        /// </summary>
        public List<int> GetBaseIds()
        {
            var ids = new List<int>();
            foreach (var item in FleetDic)
            {
                for(int i = 0; i < item.Value.Count; ++i)
                {
                    ids.Add(item.Key);
                }
            }
            return ids;
        }

        /// <summary>
        /// Inserts or overwrites the entry; GetStellarName reads the same dictionary, using a
        /// castle id as the key.
        /// </summary>
        public void RecordStellarInfo(int baseId, P_WorldUnitInfo planetInfo)
        {
            if (!_stellarInfos.ContainsKey(baseId))
            {
                _stellarInfos.Add(baseId, new P_StellarInfo());
            }
            var planet = _stellarInfos[baseId];
            planet.base_id = baseId;
            planet.name = planetInfo.planet_name;
            planet.lvName = planetInfo.GetPlanetLvName();
        }

        public string GetStellarName(int castleId)
        {
            if (_stellarInfos.ContainsKey(castleId))
            {
                return Lang.Get(_stellarInfos[castleId].name);
            }
            // An unknown id falls back to a fixed localized label.
            return Lang.Get("补给据点");
        }

        public int GetFocusPlanetId()
        {
            var actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend);
            if(actInfo == null)
            {
                return 0;
            }
            return (actInfo as ActInfo_2087).FocusPos;
        }

        /// <summary>
        /// A position matches if it lies within 2 units on both axes (a 5x5 square) of the focus
        /// planet or of any listed point. For example, with the focus at (100,100), (102,99)
        /// matches but (103,100) does not.
        /// </summary>
        public bool IsInContendStarArea(Vector2 pos)
        {
            var actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend);
            if(actInfo == null)
            {
                return false;
            }
            var realInfo = actInfo as ActInfo_2087;
            var vec = WorldPosition.PlanetId_to_WorldPos_V2(realInfo.FocusPos);
            if(Math.Abs(vec.x - pos.x) <= 2 && Math.Abs(vec.y - pos.y) <= 2)
            {
                return true;
            }
            var list = realInfo.PointPosList;
            for(int i = 0; i < list.Count; ++i)
            {
                var v = WorldPosition.PlanetId_to_WorldPos_V2(list[i]);
                if (Math.Abs(v.x - pos.x) <= 2 && Math.Abs(v.y - pos.y) <= 2)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsInFocusArea(Vector2 pos)
        {
            // The centre is a fixed planet id, with a 15-unit square around it on both axes.
            var p = WorldPosition.PlanetId_to_WorldPos_V2(1250250);
            return Math.Abs(p.x - pos.x) <= 15 && Math.Abs(p.y - pos.y) <= 15;
        }

        public bool IsPlanetContendActive()
        {
            var actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend);
            if (actInfo == null)
            {
                return false;
            }
            return actInfo.IsDuration();
        }

        public bool IsInBattleStep()
        {
            if (!IsPlanetContendActive())
            {
                return false;
            }
            var realInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend) as ActInfo_2087;
            // Step 2 is the battle step that CheckActivityBattleStart and push 2015/2016 also
            // require.
            return realInfo.Step == 2;
        }

        public int GetFleetCoolingTs(int team_id)
        {
            if (!DicTeamCoolingTs.ContainsKey(team_id))
            {
                return 0;
            }
            else
            {
                return DicTeamCoolingTs[team_id];
            }
        }

        /// <summary>
        /// Fleets are reloaded first, and the map actions are built from the fresh server records.
        /// A team gets an action if it is moving (1), stationed (3), in status 5, or in status 4
        /// with an arrival still in the future. For example, status 4 with arrive_ts at or before
        /// now is skipped. The list is handed over even when empty.
        /// </summary>
        public void AddContendFleetAction(Action callback = null)
        {
            RefreshContendFleets(() =>
            {
                var actionList = new List<P_FleetAction_common>();
                if (_originFleetList != null)
                {
                    long ts = TimeManager.ServerTimestamp;
                    for (int i = 0; i < _originFleetList.Count; i++)
                    {
                        var team = _originFleetList[i];
                        if (team.b_status == 1
                            || (team.b_status == 4 && team.arrive_ts > ts)
                            || team.b_status == 3
                            || team.b_status == 5)
                        {
                            actionList.Add(new P_FleetAction_common
                            {
                                ts_arrive = team.arrive_ts,
                                ts_end = team.end_ts,
                                ori_pos = team.ori,
                                aim_pos = team.castle_id,
                                id = team.id,
                                b_type = 117,
                                uid_atk = User.Uid,
                                ship_ids = Singleton<ShipYardInfo>.Instance.GetShipIdsByTeam(team.team_id)
                            });
                        }
                    }
                }
                Singleton<WorldFleetInfo>.Instance.RefreshFleetActions(actionList);
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void GetContendBattleReport(int planetId, Action<P_ContendBattleReportDetail> callback)
        {
            Rpc.SendWithTouchBlocking<P_ContendBattleReportDetail>("getSupremacyFightTeamInfo",
                Json.ToJsonString(planetId), (data) =>
                {
                    if (callback != null)
                    {
                        callback(data);
                    }
                });
        }

        public void ClearCooling(int teamId, Action callback)
        {
            Rpc.SendWithTouchBlocking<P_CoolingCost>("costGoldDelAtkCD",
                Json.ToJsonString(teamId), (data) =>
                {
            // The server reports the gold cost, which is deducted locally. A full fleet reload
            // then replaces the cooling map and runs the callback.
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost, false, false);
                        RefreshContendFleets(callback);
                });
        }

        public void ContendSpeedUp(Action callback)
        {
            Rpc.SendWithTouchBlocking<P_BlackHoleSpeedUp>("act2087BattleSpeedUp", null, data =>
            {
                // Only the reported item cost is applied; fleets are not reloaded here.
                Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item, false, false);
                callback?.Invoke();
            });
        }

        /// <summary>
        /// 获取联盟战的复制舰队
        /// </summary>
        public bool IsFleetCopyFleet(int id)
        {
            return _copyFleetIds.Contains(id);
        }

        public P_PlanetContendTeam GetContendTeamById(int id)
        {
            // Unlike GetContendFleetById, there is no check that fleets are loaded; when no team
            // matches, null is returned.
            for (int i = 0; i < FleetList.Count; i++)
            {
                if (FleetList[i].id == id)
                {
                    return FleetList[i];
                }
            }
            return default(P_PlanetContendTeam);
        }

        /// <summary>
        /// 获取联盟战的援助舰队
        /// </summary>
        public bool IsFleetAssistFleet(int uid)
        {
            // Only uids 1 to 3 count.
            return uid >= 1 && uid <= 3;
        }

        /// <summary>
        /// 获取当前岗位最后一次发生交战丢失回复
        /// 如果该岗位还没发生交战就返回null
        /// </summary>
        public P_Contend_BattleReport GetLastReport(int planetId)
        {
            // Filled only by push 2613; there is no RPC refresh for reports.
            if (_dicContendReport.ContainsKey(planetId))
            {
                return _dicContendReport[planetId];
            }
            return null;
        }

        /// <summary>
        /// Each record is copied, so appending to FleetList and caching BaseId on the copies leave
        /// _originFleetList unchanged.
        /// </summary>
        private List<P_PlanetContendTeam> GetTeamListCopy(List<P_PlanetContendTeam> list)
        {
            List<P_PlanetContendTeam> ret = new List<P_PlanetContendTeam>();
            for (int i = 0; i < list.Count; i++)
            {
                ret.Add(list[i].Copy());
            }
            return ret;
        }
    }
