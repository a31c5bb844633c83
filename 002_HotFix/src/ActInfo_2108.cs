/*
 * Holds the client's state for activity 2108 and wraps every server request it makes. InitUnique
 * turns the activity payload into properties and lookup dictionaries. OnInited wires server
 * pushes, the loading-finished event and a first round of fetches, which replace the base, star
 * gate, war and centre-ring data. Each request method sends through Rpc; in its reply callback it
 * overwrites the matching cached data, broadcasts an EventCenter event and only then calls the
 * caller's callback. Module and mission updates end in UpdateRemind, which recomputes IsAvaliable
 * from those caches, so the reminder only means something once they are loaded.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Single per-account object for this activity. The derived indexes DicStarGateLink,
/// DicShowMissions, _teamShipsInfo and _dicDayTidToPoint are each cleared and rebuilt from the list
/// they index, never patched entry by entry.
/// </summary>
public class ActInfo_2108 : ActivityInfo
{
    //=============活动静态内容开始=============
    static ActInfo_2108 _inst;

    public const string RpcMoveToStarGateAndLink = "useStargateMove";
    public const string RpcMoveToStarGate = "useStargateMoveNotLink";
    public const string RpcMoveWhenActEnd = "moveOutAct2108Map";

    /// <summary>
    /// Returns null when a cached instance's activity is no longer in its duration. When nothing is
    /// cached it asks ActivityManager for activity 2108, and the as-cast yields null if that entry
    /// is not this type.
    /// </summary>
    public static ActInfo_2108 Instance
    {
        get
        {
            int id = 2108;
            if (_inst != null && !ActivityManager.Instance.IsActDuration(id))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = ActivityManager.Instance.GetActivityInfo(id) as ActInfo_2108;
            }
            return _inst;
        }
    }
    
    /// <summary>
    /// 当前可拥有的最大传奇里程碑拥有数量
    /// </summary>
    public readonly int MaxLegendRewardGetCount = 3;
    //=============活动静态内容结束=============
    
    
    
    //=============活动账号相关内容开始=============
    
    /// <summary>
    /// 当前地图下标
    /// </summary>
    public int MapStep { get; private set; }
    
    /// <summary>
    /// 当前活动阶段
    /// </summary>
    public int ActStep { get; private set; }
    
    /// <summary>
    /// 当前阶段结束时间
    /// </summary>
    public long ActStepEndTs { get; private set; }

    /// <summary>
    /// 活动分数
    /// </summary>
    public int ActScore { get; private set; }
    
    /// <summary>
    /// 当前已获取传奇阶段里程碑奖励次数
    /// </summary>
    public int LegendRewardGetCount { get; private set; }
    
    /// <summary>
    /// 当天获取活动分的任务列表
    /// </summary>
    private List<P_2108DayMissionPoint> _dayGetPointList;

    /// <summary>
    /// Rebuilds _dicDayTidToPoint, declared further down, from _dayGetPointList as task id to
    /// today's points. A null list is replaced by an empty one, which leaves the map empty. When a
    /// tid repeats the first entry wins, so for (tid 3, 10) then (tid 3, 25), GetDayMissionPoint(3)
    /// returns 10.
    /// </summary>
    void UpdateDayMissionPoint()
    {
        if (_dayGetPointList == null)
        {
            _dayGetPointList = new List<P_2108DayMissionPoint>();
        }
        if (_dicDayTidToPoint == null)
        {
            _dicDayTidToPoint = new Dictionary<int, int>();
        }
        _dicDayTidToPoint.Clear();
        for (int i = 0; i < _dayGetPointList.Count; i++)
        {
            P_2108DayMissionPoint item = _dayGetPointList[i];
            if (!_dicDayTidToPoint.ContainsKey(item.tid))
            {
                _dicDayTidToPoint.Add(item.tid, item.day_point);
            }
        }
    }

    /// <summary>
    /// 获取当前任务下当天的分数
    /// </summary>
    /// <param name="tid"></param>
    /// <returns></returns>
    public int GetDayMissionPoint(int tid)
    {
        // Unknown task ids, and any call made before InitUnique has built the map, yield 0 rather
        // than throwing.
        if (_dicDayTidToPoint != null && _dicDayTidToPoint.ContainsKey(tid))
        {
            return _dicDayTidToPoint[tid];
        }
        return 0;
    }
    
    /// <summary>
    /// 记录的海盗伤害，用于传递给服务器，做成就
    /// </summary>
    public int KillHpPoint { get; private set; }

    /// <summary>
    /// 是否进入决战阶段
    /// </summary>
    public bool IsInEndStep
    {
        get
        {
            // Only stage 5 counts; ActStep comes from the server payload read in InitUnique.
            return ActStep == 5;
        }
    }

    /// <summary>
    /// 0传奇舰船生产蓝图；1传奇舰船强化蓝图；2传奇海盗开启系数
    /// </summary>
    public List<P_2108ModuleInfo> ModuleInfo { get; private set; }
    /// <summary>
    /// Mission list exactly as last received. UpdateMissionInfo replaces it and derives
    /// DicShowMissions from it.
    /// </summary>
    public List<P_2108MissionInfo> MissionList { get; private set; }

    /// <summary>
    /// 提供给界面显示的任务数据
    /// 显示完结之后的任务，未完结的优先显示
    /// </summary>
    public Dictionary<int, P_2108MissionInfo> DicShowMissions { get; private set; }

    /// <summary>
    /// Replaced wholesale by GetStateWarList. IsWarExist treats a null or empty list as no war.
    /// </summary>
    public List<P_War> WarListInfo { get; private set; }
    /// <summary>
    /// Set by GetWarDetail after conversion through StateWarInfo, with its user list put in
    /// join-time order.
    /// </summary>
    public P_WarDetailForShow WarDetail { get; private set; }

    /// <summary>
    /// Last centre-ring report from Get2108CenterBattleReport, fetched again on push 2654 and after
    /// loading finishes.
    /// </summary>
    public P_CircleRuinsBattleReportDetail CircleRuinsBattleReport { get; private set; }
    
    /// <summary>
    /// 当前选中的编队
    /// </summary>
    public List<int> SelectTeamIds { get; private set; }

    /// <summary>
    /// 玩家基地数据
    /// </summary>
    public P_2108BaseInfo BaseInfo { get; private set; }
    
    /// <summary>
    /// 已建立的星门
    /// </summary>
    public List<P_2108StarGateLink> StarGateLink { get; private set; }

    /// <summary>
    /// Maps a star gate castle id to the user castle ids linked to it. RefreshDicStarGateLink
    /// rebuilds it after every fetch or removal.
    /// </summary>
    public Dictionary<int, List<int>> DicStarGateLink { get; private set; }

    /// <summary>
    /// boss的信息，状态
    /// </summary>
    public P_2108BossInfo BossInfo { get; private set; }

    /// <summary>
    /// Created in InitUnique from the payload. Open2108BlackBox overwrites its box and key counts
    /// in place, so it must exist before a box is opened.
    /// </summary>
    public P_2108BlackBoxInfo BlackBoxInfo { get; private set; }

    /// <summary>
    /// 最终奖结果选择
    /// </summary>
    public int FinalResult { get; private set; }
    
    /// <summary>
    /// 最终奖结果是否已经领取
    /// </summary>
    public bool GotFinalReward { get; private set; }
    
    /// <summary>
    /// 处于星门传送中的星系
    /// </summary>
    public HashSet<int> StarGateInTranslate { get; private set; } = new HashSet<int>();
    //=============活动账号相关内容结束=============

    public override bool OnInited()
    {
        // The end dialog is shown only for this activity's id and only when the player has a base
        // on the map. Without a base the handler returns and nothing is shown, so the 0 default
        // never reaches the dialog.
        EventCenter.Instance.ActivityOverdue.AddListener(s =>
        {
            if (s == _aid)
            {
                int castleId = 0;
                if (HaveCreatedCopyBase())
                {
                    castleId = BaseInfo.castle_id;
                }
                else
                {
                    return;
                }
                DialogManager.Show<_D_Top_2108ActEnd>().OnShow(castleId);
            }
        });
        
        // The push handlers below share one guard: each looks up the activity afresh from
        // ActivityManager and stops if it is missing or out of duration, yet the refresh itself
        // runs on this object. Push 2651 reloads the star gate links.
        EventCenter.Instance.AddPushListener(2651, (opcode, data) =>
        {
            ActInfo_2108 inst = ActivityManager.Instance.GetActivityInfo(2108) as ActInfo_2108;
            if (inst == null || !inst.IsDuration())
            {
                return;
            }
            GetAllStarGateLink(null);
        });
        
        // Push 2654 reloads the centre-ring battle report.
        EventCenter.Instance.AddPushListener(2654, (opcode, data) =>
        {
            ActInfo_2108 inst = ActivityManager.Instance.GetActivityInfo(2108) as ActInfo_2108;
            if (inst == null || !inst.IsDuration())
            {
                return;
            }
            Get2108CenterBattleReport(null);
        });
        
        // Either push 2652 or push 2653 reloads the war list.
        EventCenter.Instance.AddPushListener(new int[]{2652, 2653}, (opcode, data) =>
        {
            ActInfo_2108 inst = ActivityManager.Instance.GetActivityInfo(2108) as ActInfo_2108;
            if (inst == null || !inst.IsDuration())
            {
                return;
            }
            GetStateWarList(null);
        });

        // Push 2656 carries a planet id as text, and int.Parse throws on anything else. The planet
        // is marked as in transit and redrawn at once.
        EventCenter.Instance.AddPushListener(2656, (opcode, data) =>
        {
            //添加移动中星系的绘制状态
            ActInfo_2108 inst = ActivityManager.Instance.GetActivityInfo(2108) as ActInfo_2108;
            if (inst == null || !inst.IsDuration())
            {
                return;
            }
            int planetId = int.Parse(data);
            if (!StarGateInTranslate.Contains(planetId))
            {
                StarGateInTranslate.Add(planetId);
            }
            WorldConfig.WorldController.RefreshOnePlanet(planetId);
            // The unmark-and-redraw timer is scheduled only when five seconds from now is still
            // before the activity end. For example, with server time 1000 and end 1003 no timer is
            // set, and the planet stays in StarGateInTranslate.
            int delaySeconds = 5;
            if (TimeManager.ServerTimestamp + delaySeconds < _data.endts)
            {
                _Scheduler.Instance.PerformWithDelay(delaySeconds, () =>
                {
                    //结束移动中星系的绘制状态
                    StarGateInTranslate.Remove(planetId);
                    WorldConfig.WorldController.RefreshOnePlanet(planetId);
                });
            }
        });

        // Pushes 2655, 2016 and 2657 all simply reload base info.
        EventCenter.Instance.AddPushListener(2655, (opcode, data) =>
        {
            ActInfo_2108 inst = ActivityManager.Instance.GetActivityInfo(2108) as ActInfo_2108;
            if (inst == null || !inst.IsDuration())
            {
                return;
            }
            GetCopyBaseInfo(null);
        });

        // Push 2015 describes a fleet action. Base info is reloaded only when the current user is
        // the attacker.
        EventCenter.Instance.AddPushListener(2015, (opcode, data) =>
        {
            ActInfo_2108 inst = ActivityManager.Instance.GetActivityInfo(2108) as ActInfo_2108;
            if (inst == null || !inst.IsDuration())
            {
                return;
            }
            P_FleetAction_common item = JsonMapper.ToObject<P_FleetAction_common>(data);
            if (item.uid_atk == User.Uid)
            {
                GetCopyBaseInfo(null);
            }
        });

        EventCenter.Instance.AddPushListener(2016, (opcode, data) =>
        {
            ActInfo_2108 inst = ActivityManager.Instance.GetActivityInfo(2108) as ActInfo_2108;
            if (inst == null || !inst.IsDuration())
            {
                return;
            }
            GetCopyBaseInfo(null);
        });

        EventCenter.Instance.AddPushListener(2657, (opcode, data) =>
        {
            ActInfo_2108 inst = ActivityManager.Instance.GetActivityInfo(2108) as ActInfo_2108;
            if (inst == null || !inst.IsDuration())
            {
                return;
            }
            GetCopyBaseInfo(null);
        });

        // After a loading screen finishes, the same four datasets as at init are fetched again.
        EventCenter.Instance.LoadingFinish.AddListener(() =>
        {
            ActInfo_2108 inst = ActivityManager.Instance.GetActivityInfo(2108) as ActInfo_2108;
            if (inst == null || !inst.IsDuration())
            {
                return;
            }
            GetCopyBaseInfo(null);
            GetAllStarGateLink(null);
            GetStateWarList(null);
            Get2108CenterBattleReport(null);
        });
        
        // First fetches, sent before base.OnInited is called. They are not awaited, so each cache
        // stays null until its reply arrives; FindShip, GetTeamIdByShipId and GetTeamShipsByTeamId
        // throw if called earlier.
        GetCopyBaseInfo(null);
        GetAllStarGateLink(null);
        GetStateWarList(null);
        Get2108CenterBattleReport(null);
        return base.OnInited();
    }

    public override void InitUnique()
    {
        // Outside the duration nothing is parsed, and every account property keeps its previous
        // value, which is null for lists on first load.
        if (!_data.IsDuration())
        {
            return;
        }

        _inst = ActivityManager.Instance.GetActivityInfo(_aid) as ActInfo_2108;
        // The activity value holds a nested JSON string under "data", which is parsed into the
        // full account snapshot.
        P_Act2108Info info = JsonMapper.ToObject<P_Act2108Info>(_data.avalue["data"].ToString());
        this.MapStep = info.map_step;
        this.ActStep = info.act_step;
        ActStepEndTs = info.next_act_step_ts;
        ActScore = info.act_point;
        LegendRewardGetCount = info.get_legendary_pirate_reward_count;
        _dayGetPointList = info.today_get_point_list;
        FinalResult = info.final_win;
        GotFinalReward = info.get_final_reward == 1;
        KillHpPoint = info.kill_hp_point;
        UpdateDayMissionPoint();
        // choose_team is a comma-separated list of team ids, so "2,5" becomes [2, 5]. A null or
        // empty string gives an empty list.
        if (string.IsNullOrEmpty(info.choose_team))
        {
            SelectTeamIds = new List<int>();
        }
        else
        {
            SelectTeamIds = info.choose_team.Split(',').Select(int.Parse).ToList();
        }
        // Modules are processed before missions, and both end in UpdateRemind. The reminder is
        // therefore broadcast twice, and only the second broadcast also reflects the new missions.
        UpdateModuleInfo(info.equip_info);
        UpdateMissionInfo(info.mission_info);
        // Boss and black box fields arrive flat in the payload. They are regrouped into their own
        // objects, which are replaced on every InitUnique.
        BossInfo = new P_2108BossInfo()
        {
            boss_castle_id = info.boss_castle_id,
            boss_lv = info.boss_lv,
            boss_create_ts = info.boss_create_ts,
            boss_end_ts = info.boss_end_ts,
            boss_next_create_ts = info.boss_next_create_ts,
            attack_boss_num = info.attack_boss_num
        };
        BlackBoxInfo = new P_2108BlackBoxInfo()
        {
            blind_box_num = info.blind_box_num,
            blind_box_key_num = info.blind_box_key_num,
            get_personal_reward = info.get_personal_reward
        };
        EventCenter.Instance.Update2108Module.Broadcast();
        EventCenter.Instance.Update2108Mission.Broadcast();
    }

    /// <summary>
    /// 获取个人舰队以及副本信息
    /// </summary>
    public void GetCopyBaseInfo(System.Action callback)
    {
        // Replaces BaseInfo and regroups its ships by team, which broadcasts Update2108Teams
        // before the caller's callback runs. Many other requests chain into this method to refresh
        // the base after they succeed.
        Rpc.SendWithTouchBlocking<P_2108BaseInfo>("getAct2108BattleTeamShip", null, dt =>
        {
            BaseInfo = dt;
            RefreshCopyTeam(dt.ship_list);
            callback?.Invoke();
        });
    }

    public void RepairCopyBaseShield(Action<P_2108BaseInfo> callback)
    {
        // Only the shield and free repair count from the reply are written onto the existing
        // BaseInfo, so a base must already have been fetched.
        Rpc.SendWithTouchBlocking<P_2108RepairShield>("repairAct2108YardShield", null, dt =>
        {
            BaseInfo.shield = dt.cur_shield;
            BaseInfo.free_repair_count = dt.free_repair_count;
            callback?.Invoke(BaseInfo);
        });
    }

    /// <summary>
    /// 初次加入没有基地时在选择结束后调用
    /// </summary>
    public void SelectCopyBase(string selectTeam, System.Action callback)
    {
        // The reply's choose_team is parsed the same way as in InitUnique. Base info is then
        // reloaded, and the caller's callback runs after that reload.
        Rpc.SendWithTouchBlocking<P_2108ChooseBase>("joinAct2108RuinsWorld", Json.ToJsonString(selectTeam), dt =>
        {
            SelectTeamIds = dt.choose_team.Split(',').Select(int.Parse).ToList();
            GetCopyBaseInfo(callback);
        });
    }

    /// <summary>
    /// 填充编队舰队
    /// </summary>
    public void AddSolider(int teamId, Action callback, Action<string> errCallback = null)
    {
        // On success base info is refreshed before calling back; a server error string goes only
        // to errCallback.
        Rpc.SendWithTouchBlocking<P_None>("autoGiveSoliderFromAct2108Team", Json.ToJsonString(teamId), _=>
        {
            GetCopyBaseInfo(callback);
        }, str =>
        {
            errCallback?.Invoke(str);
        });
    }

    /// <summary>
    /// 获取星门连接列表，用于更新活动内地图画线
    /// </summary>
    public void GetAllStarGateLink(System.Action callback)
    {
        // The whole link list is replaced, the castle index rebuilt, and Update2108StarGateLink
        // broadcast with 0. RemoveStarGateLink broadcasts the affected castle id instead.
        Rpc.SendWithTouchBlocking<List<P_2108StarGateLink>>("getAllStarGateLink", null, dt =>
        {
            StarGateLink = dt;
            RefreshDicStarGateLink();
            EventCenter.Instance.Update2108StarGateLink.Broadcast(0);
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 移除星门
    /// </summary>
    public void RemoveStarGateLink(int castle_id, int uid, System.Action callback = null)
    {
        // The server answers a removal with the full remaining link list, which is handled exactly
        // like a full fetch.
        Rpc.SendWithTouchBlocking<List<P_2108StarGateLink>>("removeStarGateLink", Json.ToJsonString(castle_id, uid), dt =>
        {
            StarGateLink = dt;
            RefreshDicStarGateLink();
            EventCenter.Instance.Update2108StarGateLink.Broadcast(castle_id);
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Groups links by star gate castle and keeps duplicate pairs. For example, links (10, 501),
    /// (10, 502) and (11, 503) give {10: [501, 502], 11: [503]}. StarGateLink must already have
    /// been set by a reply.
    /// </summary>
    void RefreshDicStarGateLink()
    {
        if (DicStarGateLink == null)
        {
            DicStarGateLink = new Dictionary<int, List<int>>();
        }
        DicStarGateLink.Clear();
        for (int i = 0; i < StarGateLink.Count; i++)
        {
            P_2108StarGateLink item = StarGateLink[i];
            if (!DicStarGateLink.ContainsKey(item.castle_id))
            {
                DicStarGateLink.Add(item.castle_id, new List<int>());
            }
            DicStarGateLink[item.castle_id].Add(item.user_castle_id);
        }
    }

    /// <summary>
    /// 攻击副本
    /// </summary>
    public void AttackCopyBase(int castle_id, string selectTeam, int atkType, int landType, System.Action callback)
    {
        //atkType 1主被动，2主主动，3被动
        Rpc.SendWithTouchBlocking<P_None>("createRuinsPlayerAtkGroup", Json.ToJsonString(castle_id, selectTeam, atkType, landType), _=>
        {
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 追加守护编队
    /// </summary>
    public void DefenceCopyBase(int castle_id, string selectTeam, int landType, System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("moveShipToDefensePlayer", Json.ToJsonString(castle_id, selectTeam, landType), _=>
        {
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 废弃空间站 守护 信息
    /// </summary>
    public void GetCopyBaseDefenceInfo(int planetId, int landType, System.Action<P_2108StarDefence> callback)
    {
        Rpc.SendWithTouchBlocking<P_2108StarDefence>("getGvgCastleDefInfo", Json.ToJsonString(planetId, landType), dt =>
        {
            // Each defence entry is stamped with the requested planet and land type, so every
            // entry carries the values it was requested for.
            for (int i = 0; i < dt.all_def_info.Count; i++)
            {
                dt.all_def_info[i].castle_id = planetId;
                dt.all_def_info[i].land_type = landType;
            }
            callback?.Invoke(dt);
        });
    }

    /// <summary>
    /// 获取废弃空间站信息
    /// </summary>
    public void GetObsoleteBaseInfo(int planetId, Action<ObsoleteBaseInfo> callback)
    {
        Rpc.SendWithTouchBlocking<ObsoleteBaseInfo>("getDiscusBaseInfo", Json.ToJsonString(planetId), dt =>
        {
            callback?.Invoke(dt);
        });
    }

    /// <summary>
    /// 攻击废弃空间站
    /// </summary>
    public void AtkDropBase(int planetId, string ids, int landType, System.Action callback)
    {
        // The attack reply reports its cost, which is subtracted from local items with nothing
        // gained, keeping counts in step without a full refresh.
        Rpc.SendWithTouchBlocking<P_2108AttackDropBase>("atkGvgDisuseBase", Json.ToJsonString(planetId, ids, landType), dt =>
        {
            //扣除钻石
            Uinfo.Instance.AddAndReduceItem("", dt.cost, false, false);
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 放弃基地
    /// </summary>
    public void GiveUpDropBase(int planetId, System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("giveUpDiscusBase", Json.ToJsonString(planetId), _ =>
        {
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 攻击废弃星门
    /// </summary>
    public void AtkDropStar(int planetId, string ids, int paramType, int landType, System.Action callback)
    {
        //1:开启的共振2:开启的wave1.5k3:开启的wave2.5k//
        string jsonStr = Json.ToJsonString(planetId, ids, paramType, landType);
        Rpc.SendWithTouchBlocking<P_None>("createAtkGvgGroup", jsonStr, _ =>
        {
            callback?.Invoke();
        });
    }
    
    /// <summary>
    /// 加入星门的战斗
    /// </summary>
    public void Join2108StarAttackBattle(int gtid, string ids, int landType, System.Action callback)
    {
        string jsonStr = Json.ToJsonString(gtid, ids, landType);
        Rpc.SendWithTouchBlocking<P_None>("addAtkTeamToRuinsGroup", jsonStr, _ =>
        {
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 加入星门的战斗
    /// </summary>
    public void Join2108StarDefBattle(int gtid, string ids, int landType, System.Action callback)
    {
        string jsonStr = Json.ToJsonString(gtid, ids, landType);   
        Rpc.SendWithTouchBlocking<P_None>("addDefTeamToRuinsGroup", jsonStr, _ =>
        {
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 追加废弃空间站防守舰队，因为用的是P_2108Defence的数据结构，所以放在这个清单里
    /// </summary>
    public void DefenceStarGate(int planetId, string teamIds, int landType, System.Action callback)
    {
        string jsonStr = Json.ToJsonString(planetId, teamIds, landType);
        Rpc.SendWithTouchBlocking<P_None>("addDefGvgShip", jsonStr, _=>
        {
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 撤回守护
    /// </summary>
    public void Act2108RevertDefenceByBattleType(int id, int planetId, int battleType, System.Action callback)
    {
        // Battle types 121, 122 and 123 map to land type 1901, and every other value maps to
        // 10005. For example, 122 gives 1901 and 7 gives 10005; the request is then handed to
        // Act2108RevertDefence.
        int landType = 0;
        switch (battleType)
        {
            case 121:
            case 122:
            case 123:
                landType = 1901;
                break;
            default:
                landType = 10005;
                break;
        }

        Act2108RevertDefence(id, planetId, landType, callback);
    }

    /// <summary>
    /// 撤回守护
    /// </summary>
    public void Act2108RevertDefence(int id, int planetId, int landType, System.Action callback)
    {
        string jsonStr = Json.ToJsonString(id, planetId, landType);
        Rpc.SendWithTouchBlocking<P_None>("rejectGvgDefenseShip", jsonStr, _=>
        {
            callback?.Invoke();
        });
    }

    public void SendTeamToCenter(string ids, System.Action callback)
    {
        string jsonStr = Json.ToJsonString(ids);
        // Neither this method nor RevertTeamFromCenter changes cached state; the centre-ring
        // report is refreshed separately, for example on push 2654.
        Rpc.SendWithTouchBlocking<P_None>("moveShipToRuinCenterRing", jsonStr, _ =>
        {
            callback?.Invoke();
        });
    }
    
    public void RevertTeamFromCenter(int teamId, System.Action callback = null)
    {
        string jsonStr = Json.ToJsonString(teamId);
        Rpc.SendWithTouchBlocking<P_None>("revertFromToRuinCenterRing", jsonStr,  _ =>
        {
            callback?.Invoke();
        });
    }

    public void Get2108CenterBattleReport(System.Action<P_CircleRuinsBattleReportDetail> callback)
    {
        // The only request here sent through Rpc.Send rather than SendWithTouchBlocking, with the
        // extra arguments as given. The report is cached and Update2108CircleRuins broadcast
        // before the callback.
        Rpc.Send<P_CircleRuinsBattleReportDetail>("getRuinsCenterRingFightTeamInfo", null, dt =>
        {
            CircleRuinsBattleReport = dt;
            EventCenter.Instance.Update2108CircleRuins.Broadcast();
            callback?.Invoke(dt);
        }, null, true, false, 0);
    }

    public void GetStateWarList(System.Action callback = null)
    {
        // The war list is replaced wholesale and Update2108War broadcast. Pushes 2652 and 2653 and
        // loading completion call this with no callback.
        Rpc.SendWithTouchBlocking<List<P_War>>("getAct2108StateWarListInfo", null, dt =>
        {
            WarListInfo = dt;
            EventCenter.Instance.Update2108War.Broadcast();
            callback?.Invoke();
        });
    }

    public void GetWarDetail(int gtid, System.Action<P_WarDetailForShow> callback = null)
    {
        // The raw detail is converted for display and its users put in join order. The event is
        // broadcast before the callback receives the same object stored in WarDetail.
        Rpc.SendWithTouchBlocking<P_WarDetail>("getAct2108StateWarDetail", Json.ToJsonString(gtid), dt =>
        {
            WarDetail = Singleton<StateWarInfo>.Instance.DataToInfo(dt);
            SortUserOrder(WarDetail);
            EventCenter.Instance.Update2108WarDetail.Broadcast();
            callback?.Invoke(WarDetail);
        });
    }

    /// <summary>
    /// 海盗概率结束后发起战斗
    /// </summary>
    /// <param name="planetId"></param>
    /// <param name="ids"></param>
    /// <param name="callback"></param>
    public void Attack2108Pirate(int planetId, string ids, int landType, System.Action callback)
    {
        // As in AtkDropBase, the cost in the reply is subtracted locally before the callback.
        Rpc.SendWithTouchBlocking<P_2108AttackDropBase>("atkAct2108NormalPirate", Json.ToJsonString(planetId, ids, landType), dt =>
        {
            //扣除钻石
            Uinfo.Instance.AddAndReduceItem("", dt.cost, false, false);
            callback?.Invoke();
        });
    }
    
    /// <summary>
    /// 传奇海盗独立攻击
    /// </summary>
    /// <param name="planetId"></param>
    /// <param name="legendBattleType"></param>
    /// <param name="callback"></param>
    public void CreateAtk2108LegendPirate(int planetId, LegendPirateBattleType legendBattleType, int landType, System.Action callback)
    {
        // Sends the enum as its integer value; nothing is deducted or cached locally on success.
        Rpc.SendWithTouchBlocking<P_None>("createAtkAct2108LegendPirate", Json.ToJsonString(planetId, (int)legendBattleType, landType), _ =>
        {
            callback?.Invoke();
        });
    }

    public void Attack2108Boss(int planetId, string ids, int landType, System.Action callback)
    {
        // Same cost handling as Attack2108Pirate.
        Rpc.SendWithTouchBlocking<P_2108AttackDropBase>("atkAct2108Boss", Json.ToJsonString(planetId, ids, landType), dt =>
        {
            //扣除钻石
            Uinfo.Instance.AddAndReduceItem("", dt.cost, false, false);
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 打开个人宝箱（处理了个人宝箱积分不足、基地没有领取等情况的处理）
    /// </summary>
    /// <param name="callback"></param>
    public void Open2108PersonalBox(System.Action callback = null)
    {
        // Rewards are added and shown and the mission event is broadcast; no cached counters in
        // this class change.
        Rpc.SendWithTouchBlocking<P_2108GetAndCost>("getAct2108PersonPointReward", null, dt =>
        {
            Uinfo.Instance.AddItemAndShow(dt.get_item);
            EventCenter.Instance.Update2108Mission.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 打开黑盒子（如果是使用钥匙打开，需要push_get_item告知盒子已打开）
    /// </summary>
    public void Open2108BlackBox(int openType, System.Action callback = null)
    {
        // Gained and spent items are applied together and the rewards shown. The box and key
        // counts are then overwritten from the reply rather than decremented locally.
        Rpc.SendWithTouchBlocking<P_2108OpenStateBox>("openAct2108BlindBox", Json.ToJsonString(openType), dt =>
        {
            Uinfo.Instance.AddAndReduceItem(dt.get_item, dt.cost_item,false, false);
            MessageManager.ShowRewards(dt.get_item);
            BlackBoxInfo.blind_box_num = dt.blind_box_num;
            BlackBoxInfo.blind_box_key_num = dt.blind_box_key_num;
            EventCenter.Instance.Update2108Mission.Broadcast();
            callback?.Invoke();
        });
    }

    public void SetCopyBaseAutoRepair(int open, System.Action callback)
    {
        // The reply is empty, so the requested value is written to BaseInfo, and only after the
        // server accepts it.
        Rpc.SendWithTouchBlocking<P_None>("openAct2108AutoGiveSoldier", Json.ToJsonString(open), dt =>
        {
            BaseInfo.auto_give_soldier = open;
            callback?.Invoke();
        });
    }

    #region //私有方法
    /// <summary>
    /// 将军事态里军事玩家的排序给为正常排序，用于守护队摇升窗口显示
    /// </summary>
    /// <param name="warDetail"></param>
    private void SortUserOrder(P_WarDetailForShow warDetail)
    {
        // Orders the user list in place by ascending join time, earliest joiner first; the
        // comparer returns the difference of the two join times.
        List<P_WarForShowItem> list = warDetail.userList;
        for (int j = 0; j < list.Count; j++)
        {
            list.Sort((a, b) =>
            {
                return a.GetJoinTime() - b.GetJoinTime();
            });
        }
    }
    #endregion

    #region 舰队编队的缓存 和取出

    /// <summary>
    /// Maps a team id to that team's ships, built from BaseInfo.ship_list by RefreshCopyTeam. It
    /// stays null until the first base reply.
    /// </summary>
    Dictionary<int, List<P_ShipInfo>> _teamShipsInfo;

    /// <summary>
    /// Rebuilds the team map with fresh lists, keeping ship_list order inside each team, then
    /// broadcasts Update2108Teams. Lists handed out earlier are not updated by a rebuild.
    /// </summary>
    void RefreshCopyTeam(List<P_ShipInfo> shipList)
    {
        if (_teamShipsInfo == null)
        {
            _teamShipsInfo = new Dictionary<int, List<P_ShipInfo>>();
        }
        _teamShipsInfo.Clear();
        for (int i = 0; i < shipList.Count; i++)
        {
            P_ShipInfo shipInfo = shipList[i];
            int teamId = shipInfo.team_id;
            if (!_teamShipsInfo.ContainsKey(teamId))
            {
                _teamShipsInfo.Add(teamId, new List<P_ShipInfo>());
            }
            _teamShipsInfo[teamId].Add(shipInfo);
        }
        EventCenter.Instance.Update2108Teams.Broadcast();
    }
    
    /// <summary>
    /// Returns the cached list itself, or null for a team with no ships. Before any base reply the
    /// map is null and this throws.
    /// </summary>
    public List<P_ShipInfo> GetTeamShipsByTeamId(int teamId)
    {
        if (_teamShipsInfo.ContainsKey(teamId))
        {
            return _teamShipsInfo[teamId];
        }
        return null;
    }

    /// <summary>
    /// Linear search of the latest ship list; returns null when no ship has that id.
    /// </summary>
    public P_ShipInfo FindShip(int shipId)
    {
        List<P_ShipInfo> ships = BaseInfo.ship_list;
        for (int i = 0; i < ships.Count; i++)
        {
            if (ships[i].ship_id == shipId)
            {
                return ships[i];
            }
        }
        return null;
    }

    #endregion

    #region 基地逻辑

    /// <summary>
    /// 是否已有基地（是否存在副本地图上）
    /// </summary>
    public bool HaveCreatedCopyBase()
    {
        // A base exists only when base info is loaded and its castle id is positive.
        return BaseInfo != null && BaseInfo.castle_id > 0;
    }
    
    /// <summary>
    /// boss是否已经刷新了
    /// </summary>
    /// <returns></returns>
    public bool CheckBossAppeared()
    {
        return BossInfo != null && BossInfo.boss_castle_id > 0;
    }

    /// <summary>
    /// 在某个阶段结束后判断boss是否已经批准刷新了
    /// </summary>
    /// <returns></returns>
    public bool CanBossAppear()
    {
        // True when the boss is on the map or a next spawn time has been set, so it also covers
        // the gap before the boss appears.
        return BossInfo != null && (BossInfo.boss_castle_id > 0 || BossInfo.boss_next_create_ts > 0);
    }

    /// <summary>
    /// 根据舰船id拿编队
    /// </summary>
    public int GetTeamIdByShipId(int shipId)
    {
        // Returns -1 when the ship is not in the current base's list.
        List<P_ShipInfo> list = BaseInfo.ship_list;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ship_id == shipId)
            {
                return list[i].team_id;
            }
        }
        return -1;
    }
    #endregion

    #region 模块信息

    /// <summary>
    /// Keeps the received list itself and sorts it in place: higher level first, then higher
    /// quality, then lower type, then lower id. For example, (lv 3, qua 1) comes before (lv 2, qua
    /// 4). GetAutoSelect walks this order from the back.
    /// </summary>
    void UpdateModuleInfo(List<P_2108ModuleInfo> list)
    {
        ModuleInfo = list;
        //排序一下，服务器可能乱序发送
        ModuleInfo.Sort((a, b) =>
        {
            if (a.lv == b.lv)
            {
                if (a.qua == b.qua)
                {
                    if (a.type == b.type)
                    {
                        return a.id.CompareTo(b.id);
                    }
                    return a.type.CompareTo(b.type);
                }
                return b.qua.CompareTo(a.qua);
            }
            return b.lv.CompareTo(a.lv);
        });
        UpdateRemind();
    }

    #endregion

    #region 任务信息

    /// <summary>
    /// Keeps one mission per type for display. An unclaimed mission beats a claimed one; among
    /// unclaimed missions the lower level wins, and among claimed ones the higher level wins. For
    /// example, lv 1 claimed with lv 2 and lv 3 unclaimed shows lv 2; with all three claimed it
    /// shows lv 3.
    /// </summary>
    void UpdateMissionInfo(List<P_2108MissionInfo> list)
    {
        MissionList = list;
        if (DicShowMissions == null)
        {
            DicShowMissions = new Dictionary<int, P_2108MissionInfo>();
        }
        DicShowMissions.Clear();
        for (int i = 0; i < MissionList.Count; i++)
        {
            P_2108MissionInfo info = MissionList[i];
            if (!DicShowMissions.ContainsKey(info.type))
            {
                DicShowMissions.Add(info.type, info);
            }
            else
            {
                //先把数据放进去，更新等级进度更大的或者领取奖励的那个
                P_2108MissionInfo dicInfo = DicShowMissions[info.type];
                if ((dicInfo.get_reward > 0 && info.get_reward == 0) ||
                    (info.get_reward == 0 && info.lv < dicInfo.lv) ||
                    (dicInfo.get_reward > 0 && info.lv > dicInfo.lv))
                {
                    DicShowMissions[info.type] = info;
                }
            }
        }
        UpdateRemind();
    }

    /// <summary>
    /// 传奇蓝图升级
    /// </summary>
    public void UpgradeModule(int lvUpId, List<int> costModule, Action callback)
    {
        // Sends the target id and a comma-joined list of consumed ids. The reply's full module
        // list replaces ModuleInfo, which re-sorts it and updates the reminder.
        Rpc.SendWithTouchBlocking<P_Get2108ModuleInfo>("act2108EquipUpgrade", Json.ToJsonString(lvUpId, GetModuleListStr(costModule)), dt =>
        {
            UpdateModuleInfo(dt.equip_info);
            EventCenter.Instance.Update2108Module.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 舰船蓝图一键销毁
    /// </summary>
    public void DropModule(List<int> dropModule, Action callback = null)
    {
        // Same reply handling as UpgradeModule, with only the ids to destroy sent.
        Rpc.SendWithTouchBlocking<P_Get2108ModuleInfo>("act2108EquipDel", Json.ToJsonString(GetModuleListStr(dropModule)), dt =>
        {
            UpdateModuleInfo(dt.equip_info);
            EventCenter.Instance.Update2108Module.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 装备模块
    /// </summary>
    public void EquipModule(int id, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_Get2108ModuleInfo>("putOnAct2108Equip", Json.ToJsonString(id), dt =>
        {
            UpdateModuleInfo(dt.equip_info);
            EventCenter.Instance.Update2108Module.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 卸载模块
    /// </summary>
    public void TakeOffModule(int id, Action callback = null)
    {
        // The reply is empty, so the worn flag is cleared locally on the first module with that
        // id. Unlike the other module calls, the list is not re-sorted and the reminder is not
        // recomputed.
        Rpc.SendWithTouchBlocking<P_None>("putOffAct2108Equip", Json.ToJsonString(id), dt =>
        {
            for (int i = 0; i < ModuleInfo.Count; i++)
            {
                if (ModuleInfo[i].id == id)
                {
                    ModuleInfo[i].worn = 0;
                    break;
                }
            }
            EventCenter.Instance.Update2108Module.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 获取任务奖励
    /// </summary>
    public void GetMissionReward(int tid, Action callback = null)
    {
        // Missions are rebuilt from the reply and the rewards shown. After the callback, the whole
        // activity is requested again from ActivityManager.
        Rpc.SendWithTouchBlocking<P_2108GetMissionReward>("getAct2108TaskReward", Json.ToJsonString(tid), info =>
        {
            UpdateMissionInfo(info.mission_info);
            Uinfo.Instance.AddItemAndShow(info.get_rewards);
            EventCenter.Instance.Update2108Mission.Broadcast();
            callback?.Invoke();
            ActivityManager.Instance.RequestUpdateActivityById(_aid);
        });
    }

    /// <summary>
    /// 整体是否有任务可领取的逻辑
    /// </summary>
    /// <returns></returns>
    public bool HaveMissionRewardToGet()
    {
        // Only the one mission shown per type is tested, which is the lowest unclaimed one
        // whenever any mission of that type is unclaimed.
        if (DicShowMissions == null)
        {
            return false;
        }
        List<P_2108MissionInfo> missionToShowList = DicShowMissions.Values.ToList();
        for (int i = 0; i < missionToShowList.Count; i++)
        {
            if (missionToShowList[i].IsToGet())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shared buffer for GetModuleListStr, reset before each use.
    /// </summary>
    StringBuilder _sb = new StringBuilder();
    /// <summary>
    /// Joins ids with commas and no trailing separator, so [4, 9, 12] gives "4,9,12"; an empty list
    /// gives an empty string.
    /// </summary>
    string GetModuleListStr(List<int> list)
    {
        _sb.Length = 0;
        for (int i = 0; i < list.Count; i++)
        {
            _sb.Append(list[i]);
            if (i < list.Count - 1)
            {
                _sb.Append(",");
            }
        }
        return _sb.ToString();
    }

    /// <summary>
    /// 获取当前某一类模块的穿戴状态
    /// </summary>
    public P_2108ModuleInfo GetCurEquipModule(int type)
    {
        // Outside the duration no module counts as worn. Otherwise this returns the first worn
        // module of the type in sorted order, or null.
        if (!IsDuration())
        {
            return null;
        }
        List<P_2108ModuleInfo> list = ModuleInfo;
        for (int i = 0; i < list.Count; i++)
        {
            P_2108ModuleInfo item = list[i];
            if (item.type == type && item.worn > 0)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 是否有更好的模块
    /// </summary>
    public bool HaveBetterModule(int type)
    {
        // Walks the modules of the type, keeping the best quality seen so far and the best level
        // within it, and returns true once the worn module falls below that. For example, worn qua
        // 2 lv 3 with a spare qua 3 lv 1 gives true; a worn module that is the best of its type
        // gives false.
        List<P_2108ModuleInfo> list = ModuleInfo;
        int haveQua = 0;
        int haveLv = 0;
        P_2108ModuleInfo have = null;
        bool haveModule = false;
        for (int i = 0; i < list.Count; i++)
        {
            P_2108ModuleInfo info = list[i];
            if (info.type == type)
            {
                haveModule = true;
                if (info.qua > haveQua)
                {
                    haveQua = info.qua;
                    haveLv = info.lv;
                }
                else if (info.qua == haveQua)
                {
                    if (info.lv > haveLv)
                    {
                        haveLv = info.lv;
                    }
                }
                if (info.worn > 0)
                {
                    have = info;
                }

                if (have != null)
                {
                    if (have.qua < haveQua || (have.qua == haveQua && have.lv < haveLv))
                    {
                        return true;
                    }
                }
            }
        }
        // Owning modules of the type while wearing none also counts as having a better one; owning
        // none gives false.
        if (have == null && haveModule)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 一键寻找性价比最高的升级方案
    /// </summary>
    /// <param name="type">要查找的模块类型</param>
    public AutoSelectLvUpCost GetAutoSelect(int type)
    {
        // Plans an automatic upgrade of the worn module. There is no plan when nothing of the type
        // is worn or the worn module is already at the cap.
        P_2108ModuleInfo cur = GetCurEquipModule(type);
        if (cur == null)
        {
            return null;
        }
        //已满级
        if (Cfg.Activity2108.IsModuleMax(cur))
        {
            return null;
        }
        // Candidates are unworn modules of the same type no higher than the worn one: lower
        // quality, or the same quality at an equal or lower level.
        List<P_2108ModuleInfo> canUse = new List<P_2108ModuleInfo>();
        List<P_2108ModuleInfo> list = ModuleInfo;
        for (int i = 0; i < list.Count; i++)
        {
            P_2108ModuleInfo item = list[i];
            if (item.type == type && item.worn <= 0)//库存中没有穿戴的，并且类型一致的才要
            {
                if (cur == null || (item.qua < cur.qua || (item.qua == cur.qua && item.lv <= cur.lv)))//当前等级以下的，或当前的模块才考虑是升级的消耗
                {
                    canUse.Add(item);
                }
            }
        }

        int sum = 0;
        // needValue is the worn module's own value and haveValue the total value of all
        // candidates. Their sum is the budget that the target level's value must fit in.
        int needValue = Cfg.Activity2108.GetModuleValue(cur.qua, cur.lv);
        int haveValue = Cfg.Activity2108.GetModulesValue(canUse);
        int nextLv;
        int nextQua;
        //找出所需的升级数值
        int upgrade = 0;
        // Step k is the (k+1)-th level above the worn one, with levels wrapping into the next
        // quality. With a level cap of 5 and worn qua 2 lv 4, k 0 gives qua 2 lv 5, and k 1 gives
        // (4+1)%5+1 = lv 1 and 2+5/5 = qua 3. The loop stops at the first unaffordable step, or
        // after counting the step at max quality and level.
        do
        {
            nextLv = (cur.lv + upgrade) % Cfg.Activity2108.MaxModuleLv + 1;
            nextQua = cur.qua + (cur.lv + upgrade) / Cfg.Activity2108.MaxModuleLv;
            int nextValue = Cfg.Activity2108.GetModuleValue(nextQua, nextLv);
            if (needValue + haveValue < nextValue)
            {
                break;
            }
            upgrade++;
        } while (!(nextQua == Cfg.Activity2108.MaxModuleQua && nextLv == Cfg.Activity2108.MaxModuleLv));

        // upgrade counts the affordable steps, so 0 means not even the next level can be reached
        // and no plan is made.
        if (upgrade == 0)
        {
            canUse.Clear();
            return null;
        }

        // The last affordable step becomes the target, and sum is the budget left over above its
        // value. For example, a budget of 160 with step values 120, 150 and 180 gives upgrade 2, a
        // target value of 150 and a surplus of 10.
        int lastLv = (cur.lv + upgrade - 1) % Cfg.Activity2108.MaxModuleLv + 1;
        int lastQua = cur.qua + (cur.lv + upgrade - 1) / Cfg.Activity2108.MaxModuleLv;
        //消耗模块赋值
        int lastLvValue = Cfg.Activity2108.GetModuleValue(lastQua, lastLv);
        sum = needValue + haveValue - lastLvValue;
        // Walks ModuleInfo from the back, where the lowest levels sit after sorting. Candidates
        // are dropped from the cost while the surplus still covers their value, stopping at the
        // first one that does not fit. What remains in canUse is the cost returned.
        for (int i = list.Count - 1; i >= 0 ; i--)
        {
            P_2108ModuleInfo item = list[i];
            if (item.type == type && item.worn <= 0)//库存中没有穿戴的，并且类型一致的才要
            {
                if (cur == null || (item.qua <= cur.qua && (item.qua != cur.qua || item.lv <= cur.lv)))//当前等级以下的，或当前的模块才考虑是升级的消耗
                {
                    int itemValue = Cfg.Activity2108.GetModuleValue(item.qua, item.lv);
                    if (sum < itemValue)
                    {
                        break;
                    }
                    sum -= itemValue;
                    canUse.Remove(item);
                }
            }
        }

        return new AutoSelectLvUpCost()
        {
            nextQua = lastQua,
            nextLv = lastLv,
            cost = canUse
        };
    }

    /// <summary>
    /// 获取升级后的模块信息
    /// </summary>
    public P_2108ModuleInfo GetLvUpModule(P_2108ModuleInfo info)
    {
        int maxLv = Cfg.Activity2108.MaxModuleLv;
        int maxQua = Cfg.Activity2108.MaxModuleQua;
        
        // Works on a clone, so the given module is untouched. Below the level cap the level rises
        // by one. At the cap the level resets to 1 and the quality rises, so a module at the level
        // cap with qua 2 gives lv 1 qua 3; at both caps an exception is thrown.
        P_2108ModuleInfo cur = info.Clone();
        if (info.lv < maxLv)
        {
            cur.lv++;
            return cur;
        }
        else if (info.qua < maxQua)
        {
            cur.lv = 1;
            cur.qua += 1;
            return cur;
        }
        else
        {
            throw new Exception("This module have graded to MAX.");
        }
    }

    /// <summary>
    /// 获取升级后的模块信息
    /// </summary>
    public P_2108ModuleInfo GetLvUpModule(P_2108ModuleInfo info, int nextQua, int nextLv)
    {
        int maxLv = Cfg.Activity2108.MaxModuleLv;
        int maxQua = Cfg.Activity2108.MaxModuleQua;
        
        // Clones the module and sets the given quality and level as passed, without checking them
        // against the caps.
        P_2108ModuleInfo cur = info.Clone();
        cur.qua = nextQua;
        cur.lv = nextLv;
        return cur;

    }
    #endregion

    #region 星门
    /// <summary>
    /// 星门内星系星门跳跃
    /// </summary>
    public void StarGateMove(int planetId, P_Item needItem, System.Action callback)
    {
        // WorldUtils performs the move. Only after it reports completion is base info reloaded and
        // the callback run.
        WorldUtils.Inst.MoveBaseByStarGate(planetId, needItem, () =>
        {
            GetCopyBaseInfo(callback);
        });
    }
    #endregion

    #region 区域迁移
    /// <summary>
    /// Maps a task id to the points earned today. UpdateDayMissionPoint builds it and
    /// GetDayMissionPoint reads it.
    /// </summary>
    Dictionary<int, int> _dicDayTidToPoint;

    /// <summary>
    /// 在区域内迁移基地
    /// </summary>
    public void MoveInAreaSpace(int itemType, int cost_type, int planetId, System.Action<int> callback)
    {
        // Relocation is refused with an alert while the player has any fleet action in this
        // activity. No request is sent and the callback is not called.
        if (Singleton<WorldFleetInfo>.Instance.GetPlayerFleetActionIn2108(false).Count > 0)
        {
            Alert.Ok(Lang.Get("有舰队正在出征或采集资源，无法迁移基地"));
            return;
        }
        Rpc.SendWithTouchBlocking<P_MoveCastle>("moveAct2108PlayerCastle", Json.ToJsonString(itemType, cost_type, planetId), data =>
        {
            // On success the gold cost is subtracted, and when cost_items is set only its first
            // parsed item is deducted. MovePlanet is then broadcast, and the callback receives the
            // new castle id.
            MessageManager.Show(string.Format(Lang.Get("指挥官，基地已迁移至{0}"), WorldPositionCul.PlanetId_to_WorldPos_String(planetId)));
            Uinfo.Instance.Player.AddGold(-data.cost_gold);
            if (!string.IsNullOrEmpty(data.cost_items))
            {
                P_Item costItem = GlobalUtils.ParseItem(data.cost_items)[0];
                Uinfo.Instance.AddItem(costItem.id, -costItem.count, false);
            }
            EventCenter.Instance.MovePlanet.Broadcast(planetId, new P_MovePlanet(data.target_castle_id, 1));
            callback?.Invoke(data.target_castle_id);
        });
    }
    #endregion

    public void GetResultReward(int result, System.Action callback = null)
    {
        // Rewards are added and shown, and the activity data is requested again before the
        // callback.
        Rpc.SendWithTouchBlocking<P_2108ResultReward>("getAct2108StateWinReward", Json.ToJsonString(result), _ =>
        {
            Uinfo.Instance.AddItemAndShow(_.get_item);
            ActivityManager.Instance.RequestUpdateActivityById(_aid);
            callback?.Invoke();
        });
    }

    public void LinkWithStarGate(int planetId, System.Action callback)
    {
        // Links to the star gate without moving the base; base info is reloaded before the
        // callback.
        Rpc.SendWithTouchBlocking<P_None>("useStargateOnlyLink", Json.ToJsonString(planetId), _ =>
        {
            GetCopyBaseInfo(callback);
        });
    }

    public bool IsWarExist()
    {
        //是否有军团跨服战正在进行
        return WarListInfo != null && WarListInfo.Count > 0;
    }

    /// <summary>
    /// Returns false outside the duration. It returns true when the value stored under "Act2108"
    /// plus the login id differs from the activity's start timestamp, which includes the case where
    /// nothing is stored yet. Otherwise it is true only when a module or mission prompt is due.
    /// </summary>
    public override bool IsAvaliable()
    {
        if (!IsDuration())
        {
            return false;
        }
        //如果时间对了，事件不对，并且有可以领取的任务，返回true
        string savedTs = PlayerPrefs.GetString("Act2108" + User.login_id, "");
        if (!savedTs.Equals(_data.startts.ToString()))
        {
            return true;
        }
        if (ModuleNeedRemind())
        {
            return true;
        }
        return HaveMissionRewardToGet();
    }

    /// <summary>
    /// True as soon as any configured module type has an automatic upgrade plan or HaveBetterModule
    /// reports a better option.
    /// </summary>
    public bool ModuleNeedRemind()
    {
        for (int i = 0; i < Cfg.Activity2108.ModuleTypeList.Count; i++)
        {
            int type = Cfg.Activity2108.ModuleTypeList[i]; 
            if (GetAutoSelect(type) != null || HaveBetterModule(type))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Broadcasts the current reminder state; called from UpdateModuleInfo and UpdateMissionInfo.
    /// </summary>
    void UpdateRemind()
    {
        EventCenter.Instance.RemindActivity.Broadcast(_aid, IsAvaliable());
    }

    /// <summary>
    /// Maps a world position to one of 25 cells in the activity's area, then checks the area buff
    /// for the current stage. The area origin is (WorldPos / 5 * 100, WorldPos % 5 * 100), and each
    /// cell is 20 by 20 starting at offset 1. For example, WorldPos 7 gives origin (100, 200), and
    /// pos (145, 263) gives offset (45, 63) and cell 2*5+3 = 13.
    /// </summary>
    public bool IsInDebuffArea(Vector2 pos)
    {
        int actPos = Cfg.Activity2108.WorldPos;
        int basePosX = (actPos / 5 * 100);
        int basePosY = (actPos % 5 * 100);
        int matchIndex = 0;
        for (int i = 0; i <= 24; i++)
        {
            int xStart = i / 5 * 20 + 1;
            int xEnd = xStart + 19;
            int yStart = i % 5 * 20 + 1;
            int yEnd = yStart + 19;
            // The float coordinates are truncated toward zero before the origin is subtracted.
            int calcX = (int) pos.x - basePosX;
            int calcY = (int) pos.y - basePosY;
            if (calcX >= xStart && calcX <= xEnd && calcY >= yStart && calcY <= yEnd)
            {
                matchIndex = i;
                break;
            }
        }

        // A position that matches no cell, such as an offset of 0 or above 100 on either axis,
        // falls back to cell 0. The result is true only when a buff row exists for the stage and
        // cell and its attribute is empty.
        cfg_act_2108_area_buff buffInfo = Cfg.Activity2108.GetAreaBuff(ActStep, matchIndex);
        return buffInfo != null && string.IsNullOrEmpty(buffInfo.attribute);
    }
}
