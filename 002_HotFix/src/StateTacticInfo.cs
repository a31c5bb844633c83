/*
 * Client-side cache for the tactic feature: which tactics are owned and learned, the summed
 * attribute bonuses they give, and three lists of production teams (build, tech, study). Each
 * public action sends one remote call, applies item or gold changes from the reply, then hands the
 * returned teams to RefreshTeamList. RefreshTeamList swaps the matching list, compares old and new
 * states by id and broadcasts start, finish and disappear events. A per-second tick counts down
 * busy teams and refetches a list once a team passes minus one second.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Singleton holding tactic state; the owned and learned id lists stay null until
/// GetTacticStudyInfo has answered, so the lookups that read them need Refresh to have completed
/// first.
/// </summary>
public class StateTacticInfo : Singleton<StateTacticInfo>
{
    /// <summary>
    /// 已经学完的战术
    /// 包括前置，展示的是P_GetState中cfg_state_stactic配表preId中的id
    /// </summary>
    private List<int> _studiedTacticIds;
    /// <summary>
    /// 获得的战术，展示的是P_GetState中cfg_state_stactic的id
    /// </summary>
    private List<int> _gotTacticIds;

    /// <summary>
    /// Attribute type mapped to the summed raw bonus over every owned tactic, rebuilt from scratch
    /// by RefreshTacticBuff and read by GetBuffValueById.
    /// </summary>
    private Dictionary<int, int> _dicTacticBuff;

    /// <summary>
    /// RefreshTeamList replaces these lists wholesale rather than merging them, so a held reference
    /// to an old list goes stale after any reply; every call below fills the study list with
    /// exactly one entry.
    /// </summary>
    private List<P_ProduceItem> _produceBuildTeam = new List<P_ProduceItem>();
    private List<P_ProduceItem> _produceTechTeam = new List<P_ProduceItem>();
    private List<P_ProduceItem> _studyTeam = new List<P_ProduceItem>();


    /// <summary>
    /// Tactic的type为10007时对应的是联盟武器科技中的威力科技卡
    /// </summary>
    public readonly int SearchKeyType = 10007;

    //新号登陆时，必须先获取完其他基础数据，再获取联盟战术信息
    public void AddListenAfterRefresh()
    {
        // RefreshTeamList raises study finishes when a study team turns Finish or goes from Busy
        // to Free; this handler then refetches the learned list so the new tactic counts as owned
        // and its buffs apply.
        EventCenter.Instance.ProduceFinish.AddListener((type, teamInfo) =>
        {
            if (type == ProduceType.TacticStudy)
                GetTacticStudyInfo(null);
        });
    }

    //新号登陆时，必须先获取完其他基础数据，再获取联盟战术信息
    public void Refresh(Action callback)
    {
        // Three requests run strictly one after another, each started from the previous reply:
        // learned tactics, then the study team, then build and tech teams. The caller's callback
        // fires only after the last reply.
        GetTacticStudyInfo(() =>
        {
            GetTacticStudyTeamInfo(()=>
            {
                GetTacticProduceTeamInfo(() =>
                {
                    callback?.Invoke();
                });
            });
        });
    }

    /// <summary>
    /// 获取已经学完的联盟战术列表
    /// </summary>
    public void GetTacticStudyInfo(Action callback)
    {
        // The reply holds configuration row ids. Both lists are rebuilt from empty on each reply,
        // so a row missing from the reply also leaves the owned and learned lists.
        Rpc.SendWithTouchBlocking<List<P_TacticStudyId>>("getNationTacticalInfo", null, ids =>
        {
            _gotTacticIds = new List<int>();
            _studiedTacticIds = new List<int>();
            for (int i = 0; i < ids.Count; i++)
            {
                _gotTacticIds.Add(ids[i].id);
                // Each owned row expands into the ids the configuration lists for it, so owning a
                // row also marks those ids as learned.
                List<int> studiedIds = Cfg.StateTactic.GetPreStudyIds(ids[i].id);
                _studiedTacticIds.AddRange(studiedIds);
            }
            // Buffs are recomputed only after the owned list is complete, because
            // RefreshTacticBuff reads that list.
            RefreshTacticBuff();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 开始生产联盟战术
    /// </summary>
    /// <param name="id"></param>
    public void StartTacticStudy(int id, Action<List<P_ProduceItem>> callback)
    {
        Rpc.SendWithTouchBlocking<P_GetStateTactic>("produceTactical", Json.ToJsonString(id), data =>
        {
            // The reply carries the item cost as a string, applied through the item store before
            // the new study team replaces the study list.
            Uinfo.Instance.AddAndReduceItem("", data.cost_item, false, false);
            RefreshTeamList(ProduceType.TacticStudy, new List<P_ProduceItem> { data.tactical_team });
            callback?.Invoke(_produceTechTeam);
        });
    }


    /// <summary>
    /// 领取联盟战术
    /// </summary>
    public void GainStateTacticByTech(BaseType baseType, Action<List<P_ProduceItem>> callback)
    {
        // Sends the base type as an integer; the reply's cost is applied, then the returned teams
        // replace the tech list and are passed to the callback.
        Rpc.SendWithTouchBlocking<P_GetStateTacticValue>("productNationTacticalByTech", Json.ToJsonString((int)baseType), data =>
        {
            Uinfo.Instance.AddAndReduceItem("", data.cost_item, false, false);
            RefreshTeamList(ProduceType.TacticByTech, data.product_team);
            callback?.Invoke(_produceTechTeam);
        });
    }


    /// <summary>
    /// 获取联盟战术
    /// </summary>
    public void GainStateTacticByBuild(BaseType baseType, int teamId, Action<List<P_ProduceItem>> callback)
    {
        // Same flow as GainStateTacticByTech, but it also sends the team id and refreshes the
        // build list.
        Rpc.SendWithTouchBlocking<P_GetStateTacticValue>("productNationTacticalByBuild", Json.ToJsonString((int)baseType, teamId), data =>
        {
            Uinfo.Instance.AddAndReduceItem("", data.cost_item, false, false);
            RefreshTeamList(ProduceType.TacticByBuild, data.product_team);
            callback?.Invoke(_produceBuildTeam);
        });
    }


    /// <summary>
    /// One reply refreshes both the build and tech lists. Refresh uses it, and so does the
    /// per-second tick once a build or tech team reaches its end.
    /// </summary>
    public void GetTacticProduceTeamInfo(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_TacticProduceTeam>("getTacticalProductTeamInfo", null, data =>
        {
            RefreshTeamList(ProduceType.TacticByBuild, data.build_team);
            RefreshTeamList(ProduceType.TacticByTech, data.tech_team);
            callback?.Invoke();
        });
    }

    /// <summary>
    /// The reply is a single team, wrapped in a one-entry list so the study list keeps the same
    /// shape as the other lists.
    /// </summary>
    public void GetTacticStudyTeamInfo(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ProduceItem>("getTacticalTeamInfo", null, data =>
        {
            RefreshTeamList(ProduceType.TacticStudy, new List<P_ProduceItem> { data });
            callback?.Invoke();
        });
    }


    /// <summary>
    /// java的加速是作用在所有队伍上
    /// </summary>
    public void ProductTacticItemAccByBuild(int teamId, List<P_Item> accelerationList,Action<List<P_ProduceItem>> callback)
    {
        // Block type 301 here and 303 for tech are the same codes SpeedUpTacticGoldItem picks. The
        // items are encoded by ItemToString, and after the reply the same list is passed to
        // AddItem before the whole build list is replaced.
        Rpc.SendWithTouchBlocking<P_ItemAccTacticProduce>("productTacticalOneClickAccByBuild", Json.ToJsonString(301, teamId, ItemToString(accelerationList)), data =>
        {
            Uinfo.Instance.AddItem(accelerationList, false, false);
            RefreshTeamList(ProduceType.TacticByBuild, data.tactical_building_team);
            callback?.Invoke(_produceBuildTeam);
        });
    }

    public void ProductTacticItemAccByTech(int teamId, List<P_Item> accelerationList, Action<List<P_ProduceItem>> callback)
    {
        Rpc.SendWithTouchBlocking<P_ItemAccTacticProduce>("productTacticalOneClickAccByTech", Json.ToJsonString(303, teamId, ItemToString(accelerationList)), data =>
        {
            Uinfo.Instance.AddItem(accelerationList, false, false);
            RefreshTeamList(ProduceType.TacticByTech, data.tactical_tech_team);
            callback?.Invoke(_produceTechTeam);
        });
    }

    /// <summary>
    /// The trailing 1 selects this free speed-up kind; ProductTacticVipFreeAccByBuild sends 2 to
    /// the same endpoint.
    /// </summary>
    public void ProductTacticOtherFreeAccByBuild(P_ProduceItem teamInfo,Action<List<P_ProduceItem>> callback = null)
    {
        Rpc.SendWithTouchBlocking<List<P_ProduceItem>>("nationTacticalNowFreeByBuild", Json.ToJsonString(teamInfo.team_id,1), data =>
        {
            RefreshTeamList(ProduceType.TacticByBuild, data);
            callback?.Invoke(_produceBuildTeam);
        });
    }

    /// <summary>
    /// Tech counterpart of the call above, sending kind 1 to its own endpoint and refreshing the
    /// tech list.
    /// </summary>
    public void ProductTacticOtherFreeAccByTech(P_ProduceItem teamInfo, Action<List<P_ProduceItem>> callback = null)
    {
        Rpc.SendWithTouchBlocking<List<P_ProduceItem>>("nationTacticalNowFreeByTech", Json.ToJsonString(teamInfo.team_id, 1), data =>
        {
            RefreshTeamList(ProduceType.TacticByTech, data);
            callback?.Invoke(_produceTechTeam);
        });
    }

    public void ProductTacticVipFreeAccByBuild(P_ProduceItem teamInfo, Action<List<P_ProduceItem>> callback = null)
    {
        Rpc.SendWithTouchBlocking<List<P_ProduceItem>>("nationTacticalNowFreeByBuild", Json.ToJsonString(teamInfo.team_id, 2), data =>
        {
            RefreshTeamList(ProduceType.TacticByBuild, data);
            callback?.Invoke(_produceBuildTeam);
        });
    }
    /// <summary>
    /// Sends only the team id, with no kind code, and refreshes the tech list.
    /// </summary>
    public void ProductTacticTalentFreeByTech(P_ProduceItem teamInfo, Action<List<P_ProduceItem>> callback = null)
    {
        Rpc.SendWithTouchBlocking<List<P_ProduceItem>>("nationTacticalAccByTalent", Json.ToJsonString(teamInfo.team_id), data =>
        {
            RefreshTeamList(ProduceType.TacticByTech, data);
            callback?.Invoke(_produceTechTeam);
        });
    }

    /// <summary>
    /// The gold cost from the reply is subtracted locally by passing its negated value to AddGold,
    /// and then the build list is replaced.
    /// </summary>
    public void ProductTacticGoldAccByBuild(P_ProduceItem teamInfo, Action<List<P_ProduceItem>> callback)
    {
        Rpc.SendWithTouchBlocking<P_GoldAccTacticProduce>("nationTacticalNowChargeByBuild", Json.ToJsonString(teamInfo.team_id), data =>
        {
            Singleton<PlayerInfo>.Instance.AddGold(-data.gold);
            RefreshTeamList(ProduceType.TacticByBuild, data.product_team);
            callback?.Invoke(_produceBuildTeam);
        });
    }

    public void ProductTacticGoldAccByTech(P_ProduceItem teamInfo, Action<List<P_ProduceItem>> callback)
    {
        Rpc.SendWithTouchBlocking<P_GoldAccTacticProduce>("nationTacticalNowChargeByTech", Json.ToJsonString(teamInfo.team_id), data =>
        {
            Singleton<PlayerInfo>.Instance.AddGold(-data.gold);
            RefreshTeamList(ProduceType.TacticByTech, data.product_team);
            callback?.Invoke(_produceTechTeam);
        });
    }


    /// <summary>
    /// Builds the arguments for the item speed-up from the team's stamped kind. A tech team sends
    /// block type 303, state type 2 and its team_id. A study team also sends 303, because only
    /// build teams get 301, together with state type 3 and its own id as the place. Any other kind
    /// throws before a request is made.
    /// </summary>
    public void SpeedUpTacticGoldItem(P_ProduceItem teamInfo, int itemId, Action<List<P_ProduceItem>> callback)
    {
        int type = 2;
        int blockType = teamInfo.produceType == ProduceType.TacticByBuild ? 301 : 303;
        int stateType, teamPlace;

        switch (teamInfo.produceType)
        {
            case ProduceType.TacticByBuild:
                stateType = 1;//建筑
                teamPlace = teamInfo.team_id;
                break;
            case ProduceType.TacticByTech:
                stateType = 2;
                teamPlace = teamInfo.team_id;
                break;
            case ProduceType.TacticStudy:
                stateType = 3;//战术需要full team时，传id
                teamPlace = teamInfo.id;
                break;
            default:
                throw new Exception("can't find produceType = " + teamInfo.produceType);
        }

        Rpc.SendWithTouchBlocking<P_GoldItemAccTactic>("useAccTimeItem", Json.ToJsonString(itemId, type, blockType, teamPlace, stateType), data =>
        {
            Singleton<PlayerInfo>.Instance.AddGold(-data.gold);
            List<P_ProduceItem> teamList;
            // Build and tech replies carry a list of teams, while a study reply carries one team.
            // That team is wrapped so RefreshTeamList always receives a list, which it routes by
            // the team's own kind.
            if (teamInfo.produceType == ProduceType.TacticByBuild || teamInfo.produceType == ProduceType.TacticByTech)
                teamList = data.tactical_team;
            else
                teamList = new List<P_ProduceItem> { data.produce_tactical_team };
            RefreshTeamList(teamInfo.produceType, teamList);
            callback?.Invoke(_produceTechTeam);
        });
    }

    /// <summary>
    /// The reply's dropped-items string is added and shown, then both the build and tech lists are
    /// replaced; the study list is left untouched.
    /// </summary>
    public void HarvestTacticValue(int id, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_HarvestTacticProduceTeam>("getNationTacticalItem", Json.ToJsonString(id), data =>
        {
            Uinfo.Instance.AddItemAndShow(data.get_item);
           
            RefreshTeamList(ProduceType.TacticByBuild, data.build_team);
            RefreshTeamList(ProduceType.TacticByTech, data.tech_team);
            
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 立即完成裂变
    /// </summary>
    /// <param name="teamInfo"></param>
    /// <param name="callback"></param>
    public void StudyTacticGoldAcc(P_ProduceItem teamInfo, Action<List<P_ProduceItem>> callback)
    {
        // Finishes the study team at once, keyed by the team's id rather than team_id. The gold
        // cost is subtracted and the single returned team becomes the study list.
        Rpc.SendWithTouchBlocking<P_GoldAccTacticProduce>("goldAccByTacticalTeam", Json.ToJsonString(teamInfo.id), data =>
        {
            Singleton<PlayerInfo>.Instance.AddGold(-data.gold);
            RefreshTeamList(ProduceType.TacticStudy, new List<P_ProduceItem> { data.produce_tactical_team });
            callback?.Invoke(_studyTeam);
        });
    }

    /// <summary>
    /// java的加速时间接口
    /// </summary>
    public void StudyTacticItemAcc(int teamId, List<P_Item> accelerationList, Action<List<P_ProduceItem>> callback)
    {
        // Sends block type 303 with the study team's id; the reply's single study team replaces
        // the study list.
        Rpc.SendWithTouchBlocking<P_ItemAccTacticProduce>("oneClickAccTimeByTacticalTeam", Json.ToJsonString(303, teamId, ItemToString(accelerationList)), data =>
        {
            Uinfo.Instance.AddItem(accelerationList, false, false);
            RefreshTeamList(ProduceType.TacticStudy, new List<P_ProduceItem> { data.produce_tactical_team });
            callback?.Invoke(_studyTeam);
        });
    }




    //timer
    public void UpdatePerSceond(int dt)
    {
        // Exits early only when the build list is null or empty, the tech list is null or empty,
        // and the study list is null. An empty study list lets the tick run on, and UpdateTime
        // then finds nothing to count down.
        if (_produceBuildTeam == null || _produceBuildTeam.Count == 0)
            if (_produceTechTeam == null || _produceTechTeam.Count == 0)
                if(_studyTeam == null)
                return;
        
        // Build and tech results are OR-ed because one refetch returns both lists; the study list
        // is checked on its own because it has a separate request.
        bool haveTeamFinish = UpdateTime(dt, _produceBuildTeam);
        haveTeamFinish |= UpdateTime(dt, _produceTechTeam);
        bool hasStudyTeamFinish = UpdateTime(dt, _studyTeam);
        if (haveTeamFinish)
            CheckProduceTeamFinish();
        if (hasStudyTeamFinish)
            CheckStudyTeamFinish();
    }

    private void CheckStudyTeamFinish()
    {
        GetTacticStudyTeamInfo(null);
    }

    private void CheckProduceTeamFinish()
    {
        GetTacticProduceTeamInfo(null);
    }

    /// <summary>
    /// Counts down each Busy team by dt, broadcasts a time update for it, and returns true if at
    /// least one team turned finishing in this pass. Example: left_time 1 with dt 1 gives 0, which
    /// is not yet finished; the next tick gives -1, the team is flagged and the caller refetches.
    /// The flag blocks repeat refetches until RefreshTeamList clears it on the fresh team objects.
    /// </summary>
    protected bool UpdateTime(int dt, List<P_ProduceItem> teamList)
    {
        var hasTeamFinish = false;
        var teams = teamList;
        if (teams != null)
        {
            int i;
            for (i = 0; i < teams.Count; i++)
            {
                var teamInfo = teams[i];
                if (teamInfo.used == ProduceState.Busy)
                {
                    // Left time may go below zero. The dt != 0 check below means a zero-step call,
                    // such as the one from RefreshTeamList, only broadcasts and never marks a team
                    // as finishing.
                    teamInfo.left_time -= dt;
                    //最后一秒会卡，修改为提前1秒请求刷新，是否续生产在java端进行判断
                    if (teamInfo.left_time <= -1 && !teamInfo.__isFinishing__ && dt != 0)
                    {
                        teamInfo.__isFinishing__ = true;
                        hasTeamFinish = true;
                    }
                    // Runs for every Busy team on each call, finishing or not, so listeners see
                    // every tick.
                    EventCenter.Instance.ProduceTimeUpdate.Broadcast(teamInfo.produceType, teamInfo);
                }
            }
        }

        return hasTeamFinish;
    }

    /// <summary>
    /// Encodes items as id|Num pairs joined by commas; for example, items (5, 2) and (8, 1) give
    /// "5|2,8|1". The list must hold at least one item so that there is a trailing comma to remove.
    /// </summary>
    private string ItemToString(List<P_Item> accelerationList)
    {
        var result = "";

        foreach (var item in accelerationList)
        {
            result = result + item.id + "|" + item.Num + ",";
        }
        result = result.Remove(result.Length - 1, 1);//去除多余逗号
        return result;
    }

    /// <summary>
    /// Replaces the list for the given kind, with anything other than build or tech going to the
    /// study list. It stamps each new team with that kind, clears its finishing flag, and matches
    /// old teams to new ones by id to raise events. newTeam must not be null.
    /// </summary>
    private void RefreshTeamList(ProduceType type, List<P_ProduceItem> newTeam)
    {
        List<P_ProduceItem> oldTeam = null;

        if (type == ProduceType.TacticByBuild)
        {
            oldTeam = _produceBuildTeam;
            _produceBuildTeam = newTeam;
        }
        else if (type == ProduceType.TacticByTech)
        {
            oldTeam = _produceTechTeam;
            _produceTechTeam = newTeam;
        }
        else
        {
            oldTeam=_studyTeam;
            _studyTeam = newTeam;
        }
        for (int i = 0; i < newTeam.Count; i++)
        {
            var team = newTeam[i];
            // This stamped kind is what later lets SpeedUpTactic and SpeedUpTacticGoldItem route a
            // team back to the right request.
            team.produceType = type;
            team.__isFinishing__ = false;
        }

        // A null old list is treated as empty, so the first fill raises no events, not even start
        // events for teams that are already Busy.
        if (oldTeam == null)
            oldTeam = new List<P_ProduceItem>();
        for (var i = 0; i < oldTeam.Count; i++)
        {
            var teamInfo = oldTeam[i];
            var isFind = false;
            for (var j = 0; j < newTeam.Count; j++)
            {
                var newInfo = newTeam[j];
                if (teamInfo.id == newInfo.id)
                {
                    isFind = true;
                    // Compares the old and new state of the same id. Moving into Finish from any
                    // other state, or from Busy straight to Free, counts as a finish; moving from
                    // Wait or Free to Busy counts as a start. Only the first new team with a
                    // matching id is checked.
                    if (teamInfo.used != ProduceState.Finish && newInfo.used == ProduceState.Finish)
                    {
                        EventCenter.Instance.ProduceFinish.Broadcast(type, newInfo);
                    }

                    if (teamInfo.used == ProduceState.Busy && newInfo.used == ProduceState.Free)
                    {
                        EventCenter.Instance.ProduceFinish.Broadcast(type, newInfo);
                    }
                    if ((teamInfo.used == ProduceState.Wait || teamInfo.used == ProduceState.Free) && newInfo.used == ProduceState.Busy)
                    {
                        EventCenter.Instance.ProduceStart.Broadcast(type, newInfo);
                    }

                    break;
                }
            }
            // An old team whose id is absent from the new list raises a disappear event carrying
            // the old team object.
            if (!isFind)
            {
                EventCenter.Instance.ProduceDisappear.Broadcast(type, teamInfo);
            }
        }

        // A zero step pushes a time update for each Busy new team without changing its remaining
        // time.
        UpdateTime(0, newTeam);
    }


    /// <summary>
    /// Returns the first build team with this team_id that is not Free, since Free slots count as
    /// having no team. Needs a non-null build list.
    /// </summary>
    public P_ProduceItem GetProduceTeamByBuild(int teamId)
    {
        for (int i = 0; i < _produceBuildTeam.Count; i++)
        {
            if (_produceBuildTeam[i].team_id == teamId && _produceBuildTeam[i].used != ProduceState.Free)
                return _produceBuildTeam[i];
        }
        return null;
    }



    /// <summary>
    /// 其他类型使用GetProduceTeamByBuild
    /// </summary>
    /// <param name="place"></param>
    /// <returns></returns>
    public P_ProduceItem GetProduceTeamByTech(int place)
    {
        // Tech teams are matched by place rather than by team_id.
        for (int i = 0; i < _produceTechTeam.Count; i++)
        {
            if (_produceTechTeam[i].place == place && _produceTechTeam[i].used != ProduceState.Free)
                return _produceTechTeam[i];
        }
        return null;
    }
    /// <summary>
    /// 裂变面板生产状态
    /// </summary>
    /// <returns></returns>
    public bool IsTacticStudying()
    {
        // Only the first study entry is read, matching the one-entry lists that every study reply
        // sets.
        if (_studyTeam != null && _studyTeam.Count > 0 && _studyTeam[0].used == ProduceState.Busy)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 根据学习状态id（与cfg_nation_tactical的id对应，每种type都有多个id对应）
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public TacticStudyStatus GetTacticStudyStatus(int id)
    {
        // The order of checks sets priority: learned, then being studied (matched by the team's
        // pid), then locked by the GloryInfo level, then locked by an unfinished glory mission
        // when need_tid is set, else unlocked. Example: an id that is not learned or studied, with
        // p_lv 3 and need_prospers_lv 5, returns Lock.
        cfg_nation_tactical data = Cfg.StateTactic.GetStudyData(id);
        //已学完是优先级最高的
        if (_studiedTacticIds.Contains(id))
        {
            return TacticStudyStatus.Finished;
        }

        //正在学习或者生产时的liucheng
        if (_studyTeam != null && _studyTeam.Count > 0 && _studyTeam[0].produceType == ProduceType.TacticStudy && _studyTeam[0].pid == id)
        {
                return TacticStudyStatus.Studying;
        }
        if (Singleton<LeagueInfo>.Instance.GloryInfo.p_lv < data.need_prospers_lv)
        {
            return TacticStudyStatus.Lock;
        }
        if (data.need_tid > 0)
        {
            if (!Singleton<LeagueInfo>.Instance.GloryInfo.IsGloryMissionFinished(data.need_tid))
            {
                return TacticStudyStatus.Lock;
            }
        }
        return TacticStudyStatus.Unlock;
    }

    public bool CanStudyStart(int id)
    {
        // Returns false when the configuration marks this id's type as already done. Otherwise it
        // is true only if the bag holds at least the needed count of each required item, so an
        // empty requirement list gives true.
        if (Cfg.StateTactic.IsStudyTypeFinished(id))
            return false;
        var needItems = Cfg.StateTactic.GetStudyNeedItems(id);
        for (var i = 0; i < needItems.Length; i++)
        {
            var item = needItems[i];
            if (Singleton<BagInfo>.Instance.GetItemCount(item.id) < item.count)
            {
                return false;
            }
        }
        return true;
    }

    public P_ProduceItem GetStudyTeam()
    {
        // Returns the single study team unless it is Free; expects a non-null study list.
        if (_studyTeam.Count > 0 && _studyTeam[0].used != ProduceState.Free)
        {
            return _studyTeam[0];
        }

        return null;
    }


    /// <summary>
    /// id对应cfg_nation_tactical里面对应的id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsStudyFinished(int id)
    {
        return _studiedTacticIds.Contains(id);
    }

    /// <summary>
    /// Scans owned ids in order and returns the configured id of the first one whose type matches;
    /// when no owned row has that type, it returns 0.
    /// </summary>
    public int GetStudiedTacticByType(int type)
    {
        for (int i = 0; i < _gotTacticIds.Count; i++)
        {
            var data = Cfg.StateTactic.GetStudyData(_gotTacticIds[i]);
            if (data.type == type)
            {
                return data.id;
            }
        }

        return 0;
    }

    /// <summary>
    /// Routes a speed-up by mode and by the team's stamped kind. The caller's callback p ignores
    /// the returned list, and unknown modes do nothing.
    /// </summary>
    public void SpeedUpTactic(SpeedUpItemMode mode, P_ProduceItem pItem, int itemId = 0, int count = 0, Action p = null)
    {
        switch (mode)
        {
            case SpeedUpItemMode.Item:
            case SpeedUpItemMode.Free:
            case SpeedUpItemMode.Gift:
                // Item, free and gift modes all build a one-item list from itemId and count and
                // take the item path.
                List<P_Item> accelerationList = new List<P_Item>();
                accelerationList.Add(new P_Item
                {
                    id = itemId,
                    count = count,
                });
                if (pItem.produceType == ProduceType.TacticByBuild)
                    ProductTacticItemAccByBuild(pItem.team_id, accelerationList, data => { p?.Invoke(); });
                else if (pItem.produceType == ProduceType.TacticByTech)
                    ProductTacticItemAccByTech(pItem.team_id, accelerationList, data => { p?.Invoke(); });
                else
                    StudyTacticItemAcc(pItem.id, accelerationList, data => { p?.Invoke(); });
                break;
            // Complete mode spends gold to finish at once, through the build, tech or study
            // endpoint.
            case SpeedUpItemMode.Compelete:
                if(pItem.produceType==ProduceType.TacticByBuild)
                ProductTacticGoldAccByBuild(pItem, data =>
                {
                    p?.Invoke();
                });
                else if (pItem.produceType == ProduceType.TacticByTech)
                    ProductTacticGoldAccByTech(pItem, data =>
                    {
                        p?.Invoke();
                    });
                else
                {
                    StudyTacticGoldAcc(pItem, data =>
                    {
                        p?.Invoke();
                    });
                }
                break;
            // This mode uses the shared item endpoint, which picks its codes from the team's kind.
            case SpeedUpItemMode.KrItem:
                SpeedUpTacticGoldItem(pItem, itemId, data =>
                {
                    p?.Invoke();
                });
                break;
            default:
                break;
        }
    }

    public bool CanGetTacticPoint(BaseType baseType)
    {
        // True only when both the building check and the tech check pass for this base type.
        return Singleton<BuildingInfo>.Instance.IsAllBuildingsLvUpToLimit(baseType) && Singleton<TechInfo>.Instance.IsAllTechFinished(baseType);
    }

    /// <summary>
    /// Rebuilds the buff table from the owned list. Each row's attribute string holds
    /// comma-separated type|value pairs, and values of the same type are added. Example: rows
    /// "5|100,7|20" and "5|50" give 5→150 and 7→20. Listeners are then told through
    /// RefreshTacticStudyInfo.
    /// </summary>
    private void RefreshTacticBuff()
    {
        if (_dicTacticBuff == null)
            _dicTacticBuff = new Dictionary<int, int>();
        _dicTacticBuff.Clear();
        foreach (var tacticId in _gotTacticIds)
        {
            var attrbute = Cfg.StateTactic.GetStudyData(tacticId).attribute;
            var allValue = attrbute.Split(',');//不同attrType
            foreach (var value in allValue)
            {
                // Each part is parsed with int.Parse, so a malformed entry throws; only the first
                // two numbers of a pair are used.
                var pair = value.Split('|').Select(int.Parse).ToList();
                int attrType = pair[0];
                int buffValue = pair[1];
                if (!_dicTacticBuff.ContainsKey(attrType))
                {
                    _dicTacticBuff.Add(attrType, buffValue);
                }
                else
                {
                    _dicTacticBuff[attrType] += buffValue;
                }
            }
        }
        EventCenter.Instance.RefreshTacticStudyInfo.Broadcast();
    }

    /// <summary>
    /// Returns the summed bonus, divided by 10000 for types that CommanderConst marks as percent,
    /// so 150 becomes 0.015. Unknown ids and a table that was never built give 0.
    /// </summary>
    public float GetBuffValueById(int buffId)
    {
        var result = 0f;
        if (_dicTacticBuff != null)
        {
            if (_dicTacticBuff.ContainsKey(buffId))
            {
                result += _dicTacticBuff[buffId] / (CommanderConst.IsValuePercent(buffId)?10000f:1);
            }
        }
        return result;
    }
}

/// <summary>
/// Reply shape for the team query, with build and tech teams in separate lists.
/// </summary>
public class P_TacticProduceTeam
{
    public List<P_ProduceItem> build_team;
    public List<P_ProduceItem> tech_team;
}

/// <summary>
/// Reply for harvesting: a dropped-items string plus both refreshed team lists.
/// </summary>
public class P_HarvestTacticProduceTeam
{
    public string get_item;//掉落物品
    public List<P_ProduceItem> build_team;
    public List<P_ProduceItem> tech_team;
}

/// <summary>
/// Reply for starting a study: an item cost string and the one study team.
/// </summary>
public class P_GetStateTactic
{
    public string cost_item;
    public P_ProduceItem tactical_team;
}
/// <summary>
/// Reply for gaining tactic points: a cost string and the refreshed team list for the chosen route.
/// </summary>
public class P_GetStateTacticValue
{
    public string cost_item;
    public List<P_ProduceItem> product_team;
}

/// <summary>
/// Item speed-up reply; each caller reads only the field for its own team kind.
/// </summary>
public class P_ItemAccTacticProduce
{
    public List<P_ProduceItem> tactical_building_team;//道具加速 作用到所有队伍
    public List<P_ProduceItem> tactical_tech_team;
    public P_ProduceItem produce_tactical_team;//单独作用到裂变队伍

}

/// <summary>
/// Gold speed-up reply: gold spent plus either a team list or the study team, depending on the
/// endpoint.
/// </summary>
public class P_GoldAccTacticProduce
{
    public int gold;
    public List<P_ProduceItem> product_team;//其他队伍
    public P_ProduceItem produce_tactical_team;//裂变队伍
}

/// <summary>
/// Reply for the item speed-up sent by SpeedUpTacticGoldItem, whose handler reads the field that
/// fits the team's kind.
/// </summary>
public class P_GoldItemAccTactic
{
    public int gold;
    public List<P_ProduceItem> tactical_team;//其他队伍
    public P_ProduceItem produce_tactical_team;//裂变队伍

}

/// <summary>
/// One owned entry from the learned-tactic query.
/// </summary>
public class P_TacticStudyId
{
    public int id;//java中返回的是cfg_nation_tactical的id（主键）,不是战术id
}
