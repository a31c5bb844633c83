/*
 * Keeps the client's copy of the player's league state and wraps the league server requests. Begin
 * subscribes to server pushes and local events. Most pushes re-run Refresh, which pulls league
 * info, members, join/leave history, mission and season data in one request, then broadcasts an
 * event so views can redraw. Each action method sends one blocking request, then patches the
 * cached Info or MemberInfoList, adjusts items or resources, and broadcasts before invoking the
 * caller's callback. Permission checks read the player's uchief from PlayerInfo through
 * ChiefRights config, and oldLeagueId and oldApprovalAuthority hold the last seen values so
 * listeners react only to changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LeagueInfo : Singleton<LeagueInfo>
{
    /// <summary>
    /// IsInLeague and IsLeague treat only ids of 100 or more as real leagues, so this value and any
    /// id below 100 mean no league.
    /// </summary>
    public const int NoLeagueID = 0; //未加入联盟

    /// <summary>
    /// 加入联盟的时间
    /// </summary>
    public int LeagueJoinInTimeStamp { get; private set; }
    /// <summary>
    /// 繁荣国家信息
    /// </summary>
    public P_StateGlory GloryInfo { get; private set; }
    /// <summary>
    /// 联盟信息
    /// </summary>
    private P_LeagueInfo _info;
    /// <summary>
    /// The getter never returns null. A null backing field, including the null Refresh stores when
    /// the server sends no league detail, is replaced by a new empty P_LeagueInfo on the next read.
    /// </summary>
    public P_LeagueInfo Info
    {
        get
        {
            if (_info == null)
            {
                _info = new P_LeagueInfo();
            }
            return _info;
        }
        private set
        {
            _info = value;
        }
    }
    /// <summary>
    /// 联盟任务信息
    /// </summary>
    private P_LeagueMission _leagueMission;
    /// <summary>
    /// 领取黑洞宝箱天数
    /// </summary>
    public int get_hdmb_reward { get; private set; }
    /// <summary>
    /// 赛季倒计时
    /// </summary>
    public int season_countdown {get; private set;}
    /// <summary>
    /// 联盟排名
    /// </summary>
    public int LeagueRank { get; private set; }
    /// <summary>
    /// 是否有新的审批
    /// </summary>
    public bool HaveNewApplications { get; private set; }
    /// <summary>
    /// 联盟成员信息列表
    /// </summary>
    public List<P_LeagueMember> MemberInfoList { get; private set; }
    /// <summary>
    /// 星球列表
    /// </summary>
    public List<P_StatePlanet> PlanetList { get; private set; }
    /// <summary>
    /// 联盟加入离开记录
    /// </summary>
    private List<P_LastLeagueInfo> _historyLeagueInfo;

    /// <summary>
    /// 自己加入的联盟的原始联盟ID
    /// </summary>
    private int oldLeagueId;
    /// <summary>
    /// 原始的审批权限
    /// </summary>
    private bool oldApprovalAuthority;

    /// <summary>
    /// Translation cache keyed by source text. TranslateStateInfo creates it lazily, and nothing in
    /// this class clears it.
    /// </summary>
    private Dictionary<string, P_TransMsg> _dictrans;


    /// <summary>
    /// Registers the listeners that keep the league cache, the chief rank and the new-application
    /// flag in step with the server.
    /// </summary>
    public override void Begin()
    {
        EventCenter.Instance.AddPushListener(2201, (opcode, data) =>
        {
            // A league-change push reloads the whole snapshot and then broadcasts LeagueChange,
            // which the listener below uses to compare league ids.
            Refresh(() =>
            {
                EventCenter.Instance.LeagueChange.Broadcast();
            });
            // This runs immediately, not inside Refresh's callback, so the two requests are
            // independent.
            Singleton<ServerStateList>.Instance.RefreshJoinInfo();
        });
        EventCenter.Instance.AddPushListener(2202, (opcode, data) =>
        {
            // The player is reloaded first so the new uchief is known. It is then copied into the
            // player's own entry in MemberInfoList, and UpdateChief lets the listener below
            // re-evaluate approval rights.
            Singleton<PlayerInfo>.Instance.Refresh(() =>
            {
                int uid = User.Uid;
                for (int i = 0, count = MemberInfoList.Count; i < count; i++)
                {
                    var item = MemberInfoList[i];
                    if (item.uid == uid)
                    {
                        item.uchief = Singleton<PlayerInfo>.Instance.Info.uchief;
                        break;
                    }
                }

                EventCenter.Instance.UpdateChief.Broadcast();
            });
        });
        EventCenter.Instance.AddPushListener(2203, (opcode, data) =>
        {
            // A new-application push raises the flag only for players allowed to approve.
            if (HaveApprovalAuthority())
            {
                HaveNewApplications = true;
                EventCenter.Instance.UpdateNewApproval.Broadcast();
            }
        });
        EventCenter.Instance.AddPushListener(2204, (opcode, data) =>
        {
            Refresh(() =>
            {
                EventCenter.Instance.UpdateLeagueInfo.Broadcast();
            });
        });
        //联盟任务推送
        EventCenter.Instance.AddPushListener(2205, (opcode, data) =>
        {
            Refresh(() =>
            {
                EventCenter.Instance.LeagueMissionUpdate.Broadcast();
            });
        });

        EventCenter.Instance.LoadingFinish.AddListener(() =>
        {
            // Seeds the change-detection state once loading is done, so the UpdateChief and
            // LeagueChange listeners compare against the values at startup.
            oldLeagueId = Singleton<PlayerInfo>.Instance.Info.league_id;
            oldApprovalAuthority = HaveApprovalAuthority();
            if (!oldApprovalAuthority)
            {
                HaveNewApplications = false;
            }
            else
            {
                // GetApprovalList first clears the flag and broadcasts on its own. This callback
                // then sets the flag again when the list is non-empty and broadcasts a second
                // time.
                GetApprovalList((list) =>
                {
                    HaveNewApplications = list.Count > 0;
                    EventCenter.Instance.UpdateNewApproval.Broadcast();
                });
            }
        });
        EventCenter.Instance.UpdateChief.AddListener(() =>
        {
            bool haveAppovalAuthority = HaveApprovalAuthority();
            // Acts only when approval rights actually change. Gaining rights fetches the list to
            // set the flag; losing them clears it.
            if (oldApprovalAuthority != haveAppovalAuthority)
            {
                oldApprovalAuthority = haveAppovalAuthority;
                if (haveAppovalAuthority)
                {
                    GetApprovalList((list) =>
                    {
                        HaveNewApplications = list.Count > 0;
                        EventCenter.Instance.UpdateNewApproval.Broadcast();
                    });
                }
                else
                {
                    HaveNewApplications = false;
                    EventCenter.Instance.UpdateNewApproval.Broadcast();
                }
            }
        });

        EventCenter.Instance.LeagueChange.AddListener(() =>
        {
            int newLeagueId = Info.id;
            // On a league id change the stored authority is re-read. An id below 100, as after
            // leaving, also clears the application flag.
            if (oldLeagueId != newLeagueId)
            {
                oldLeagueId = newLeagueId;
                oldApprovalAuthority = HaveApprovalAuthority();
                if (!IsInLeague())
                {
                    HaveNewApplications = false;
                    EventCenter.Instance.UpdateNewApproval.Broadcast();
                }
            }
        });
        EventCenter.Instance.BHBattleStatusChange.AddListener(() =>
        {
            // League data is reloaded on every status change except when the step is 1.
            if (_BHB_STATUS.Inst.GetStep() != 1)
            {
                Refresh();
            }
        });

        EventCenter.Instance.AddPushListener(2649, (opcode, data) =>
        {
            // A push reloads the prosperity info, which broadcasts RefreshGloryInfo when it
            // arrives.
            RefreshStateGloryInfo();
        });
    }

    public void Refresh(System.Action callback = null)
    {
        // Fetches the full snapshot with no arguments. Without league detail, Info, rank and
        // members are cleared, and Info then reads back as a fresh empty object. History, mission,
        // reward day count and season countdown are copied as sent.
        Rpc.SendWithTouchBlocking<P_GetLeagueInfo>("getLeagueInfo", null, (data) =>
        {
            P_LeagueDetail detailData = data.league_info;
            Info = detailData == null ? null : data.league_info.info;
            LeagueRank = detailData == null ? 0 : data.league_info.league_rank;
            MemberInfoList = detailData == null ? null : data.league_info.members;
            _historyLeagueInfo = data.league_ts_info;
            _leagueMission = data.league_mission;
            get_hdmb_reward = data.get_hdmb_reward;
            season_countdown = data.season_countdown;
            // Join time comes from the history entry whose league_id matches the current league.
            // If no entry matches, the previous timestamp stays.
            if (IsInLeague())
            {
                int count = _historyLeagueInfo.Count;
                for (int idx = 0; idx < count; ++idx)
                {
                    P_LastLeagueInfo leagueInfo = _historyLeagueInfo[idx];
                    if (leagueInfo.league_id == Info.id)
                    {
                        LeagueJoinInTimeStamp = leagueInfo.join_ts;
                        break;
                    }
                }
            }
            if (null != callback)
            {
                // The callback runs only after every cached field has been updated.
                callback();
            }
        }, null);
    }

    public void GetLeagueList(System.Action<List<P_SimpleLeagueInfo>> callback)
    {
        // Passes the server's list straight to the callback and caches nothing.
        Rpc.SendWithTouchBlocking<List<P_SimpleLeagueInfo>>("getLeagueListInfo", null, (list) =>
        {
            if (null != callback)
            {
                callback(list);
            }
        }, null);
    }

    public void GetLeagueDetail(int leagueId, System.Action<P_LeagueDetail> callback)
    {
        // Uses the same endpoint as Refresh but sends a league id and reads only the detail
        // object. The cache is not touched.
        Rpc.SendWithTouchBlocking<P_LeagueDetail>("getLeagueInfo", Json.ToJsonString(leagueId), (data) =>
        {
            if (null != callback)
            {
                callback(data);
            }
        }, null);
    }

    public void CreateLeague(string name, string icon, string lang, System.Action<P_CreateLeagueInfo> callback)
    {
        // Cost items are deducted locally, then Info and members are replaced. The player's
        // league_id is set before LeagueChange so listeners see the new id.
        Rpc.SendWithTouchBlocking<P_CreateLeagueInfo>("createLeague", Json.ToJsonString(name, icon, lang), data =>
        {
            Uinfo.Instance.AddAndReduceItem("", data.cost_items, false, false);
            Info = data.league_info;
            MemberInfoList = data.members;
            Singleton<PlayerInfo>.Instance.Info.league_id = Info.id;
            EventCenter.Instance.LeagueChange.Broadcast();

            //上报AF事件
            if (PlatformWrap.IsOversea())
            {
                // The analytics event is sent only on overseas builds.
                PlatformSdk.GetInstance().AFLogEvent("af_create_alliance", "");
            }

            if (null != callback)
            {
                callback(data);
            }
        }, null);
    }

    public void ModifyLeagueNameAndFlag(string name, string icon, System.Action<P_ModifyLeagueInfo> callback)
    {
        // Arguments are sent icon first, then name. The cache takes the name and icon the server
        // returns.
        Rpc.SendWithTouchBlocking<P_ModifyLeagueInfo>("modifyLeagueNameOrIcon", Json.ToJsonString(icon, name), data =>
        {
            Uinfo.Instance.AddAndReduceItem("", data.cost_items, false, false);
            Info.icon = data.icon;
            Info.name = data.name;
            EventCenter.Instance.UpdateLeagueInfo.Broadcast();
            if (null != callback)
            {
                callback(data);
            }
        }, null);
    }

    public void ModifyLeagueLanguage(string lang, System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("modifyLeagueLanguage", Json.ToJsonString(lang), (data) =>
        {
            // The cache stores the language the caller passed, since the reply carries no data.
            Info.language = lang;
            EventCenter.Instance.UpdateLeagueInfo.Broadcast();
            if (null != callback)
            {
                callback();
            }
        }, null);
    }

    public void JoinLeague(int leagueId, System.Action<P_LeagueDetail> callback)
    {
        // Rejoin cooldown: if the target league appears in the join/leave history and it was left
        // less than 86400 seconds ago, the remaining wait is shown and no request is sent.
        int count = _historyLeagueInfo.Count;
        for (int idx = 0; idx < count; ++idx)
        {
            P_LastLeagueInfo leagueInfo = _historyLeagueInfo[idx];
            if (leagueInfo.league_id == leagueId)
            {
                // Example: left 86000 s ago gives delay 400, hour 0, min 6, shown as 7 minutes.
                // Left 4000 s ago gives delay 82400, shown as 22 hours 53 minutes.
                long delay = 86400L - (TimeManager.ServerTimestamp - leagueInfo.leave_ts);
                if (delay < 0L)
                {
                    // The cooldown has passed, so scanning stops and the join request goes out.
                    break;
                }
                else
                {
                    long hour = delay / 3600;
                    long min = (delay - hour * 3600) / 60;
                    Alert.Ok(hour == 0 ? Lang.Get("您刚离开此联盟，请{0}分后再加入吧", min + 1L) :
                             Lang.Get("您刚离开此联盟，请{0}小时{1}分后再加入吧", hour, min), null);
                    return;
                }
            }
        }
        Rpc.SendWithTouchBlocking<P_LeagueDetail>("joinLeague", Json.ToJsonString(leagueId), (data) =>
        {
            // A null reply, or one without info, leaves the cache unchanged and passes null to the
            // callback.
            if (data != null && data.info != null)
            {
                Singleton<ServerStateList>.Instance.RefreshJoinInfo();
                Info = data.info;
                MemberInfoList = data.members;
                LeagueRank = data.league_rank;
                Singleton<PlayerInfo>.Instance.Info.league_id = Info.id;
                EventCenter.Instance.LeagueChange.Broadcast();

                //上报AF事件
                if (PlatformWrap.IsOversea())
                {
                    PlatformSdk.GetInstance().AFLogEvent("af_join_alliance", "");
                }

                if (null != callback)
                {
                    callback(data);
                }
            }
            else
            {
                if (null != callback)
                {
                    callback(null);
                }
            }
        }, null);
    }

    public void LeaveLeague(System.Action callback)
    {
        // The state channel is cleared at once. league_id is set to 1 only after the reload, so
        // ActiveLeaveLeague and LeagueChange listeners see the refreshed data.
        Rpc.SendWithTouchBlocking<P_None>("leaveLeague", null, data =>
        {
            EventCenter.Instance.ClaerStateCHanenel.Broadcast();
            Refresh(() =>
            {
                // 1 is below the 100 threshold, so IsLeague treats it as no league.
                Singleton<PlayerInfo>.Instance.Info.league_id = 1;
                EventCenter.Instance.ActiveLeaveLeague.Broadcast();
                EventCenter.Instance.LeagueChange.Broadcast();
                if (null != callback)
                {
                    callback();
                }
            });
            // Runs alongside the Refresh request, not after it.
            Singleton<ServerStateList>.Instance.RefreshJoinInfo();
        }, null);
    }

    public void LeagueUpgrade(System.Action callback)
    {
        // Level 0 uses upgradeLeague. Any other level uses doLeagueLvUp, which also returns
        // mission data and may report no item cost.
        if (Info.lv == 0)
        {
            Rpc.SendWithTouchBlocking<P_LeagueRankUp>("upgradeLeague", null, data =>
            {
                Uinfo.Instance.AddAndReduceItem("", data.cost_items, false, false);
                Info = data.league_info;
                EventCenter.Instance.LeaguePromotion.Broadcast();
                if (null != callback)
                {
                    callback();
                }
            }, null);
        }
        else
        {
            Rpc.SendWithTouchBlocking<P_LeagueMissionRankUp>("doLeagueLvUp", Json.ToJsonString(Info.id), data =>
            {
                // The item cost string may be empty, in which case nothing is deducted.
                if (!string.IsNullOrEmpty(data.cost_item))
                {
                    Uinfo.Instance.AddAndReduceItem("", data.cost_item, false, false);
                }
                Info = data.league_info;
                _leagueMission = data.league_mission;
                EventCenter.Instance.LeaguePromotion.Broadcast();
                if (null != callback)
                {
                    callback();
                }
            }, null);
        }
    }

    public void SetLeagueApprovalStatus(bool needApprove, System.Action callback)
    {
        // Without rights no request is sent and the callback never runs, so callers must not wait
        // on it.
        if (HaveSetApprovalStatusAuthority())
        {
            // The server takes the flag as 1 or 0, and the cache stores the same integer after
            // success.
            int approve = needApprove ? 1 : 0;
            Rpc.SendWithTouchBlocking<P_None>("setLeagueApproveStatus", Json.ToJsonString(approve), (data) =>
            {
                Info.approve = approve;
                if (null != callback)
                {
                    callback();
                }
            }, null);
        }
    }

    public void GetApprovalList(System.Action<List<P_LeagueMember>> callback)
    {
        // Without approval rights no request is made and the callback never runs.
        if (HaveApprovalAuthority())
        {
            Rpc.SendWithTouchBlocking<List<P_LeagueMember>>("getLeagueApplications", null, (data) =>
            {
                // Fetching the list clears the new-application flag before the callback gets the
                // data.
                HaveNewApplications = false;
                EventCenter.Instance.UpdateNewApproval.Broadcast();
                if (null != callback)
                {
                    callback(data);
                }
            }, null);
        }
    }

    public void AgreeApproval(int id, System.Action<int> callback)
    {
        // The server returns the full member list, and people_num is recomputed from its count.
        Rpc.SendWithTouchBlocking<List<P_LeagueMember>>("approveLeagueApplication", Json.ToJsonString(id), list =>
        {
            MemberInfoList = list;
            Info.people_num = MemberInfoList.Count;
            if (null != callback)
            {
                callback(id);
            }
        }, (errMsg) =>
        {
            // On error the message is shown and the callback still gets the id, as on success.
            MessageManager.Show(errMsg);
            if (null != callback)
            {
                callback(id);
            }
        });
    }

    public void RefuseApproval(int id, System.Action<int> callback)
    {
        // The returned list is ignored. Only the callback learns the id.
        Rpc.SendWithTouchBlocking<List<P_LeagueMember>>("refuseLeagueApplication", Json.ToJsonString(id), data =>
        {
            if (null != callback)
            {
                callback(id);
            }
        }, null);
    }

    public void RemoveLeagueMember(int uid, System.Action<string> callback)
    {
        if (HaveRemoveMemberAuthority())
        {
            Rpc.SendWithTouchBlocking<string>("removeLeagueMember", Json.ToJsonString(uid), data =>
            {
                // Drops the first local entry with this uid. If none matches, the list is
                // unchanged, and the callback still gets the server's string.
                for (int i = 0, count = MemberInfoList.Count; i < count; i++)
                {
                    var item = MemberInfoList[i];
                    if (item.uid == uid)
                    {
                        MemberInfoList.Remove(item);
                        break;
                    }
                }

                EventCenter.Instance.UpdateLeagueMemberInfo.Broadcast();
                if (null != callback)
                {
                    callback(data);
                }
            }, null);
        }
    }

    public void AppointChief(int uid, int oldChief, int newChief, System.Action<List<P_LeagueMember>> callback)
    {
        if (HaveAppointAuthority())
        {
            // Arguments are sent as uid, newChief, oldChief, which differs from the parameter
            // order.
            Rpc.SendWithTouchBlocking<List<P_LeagueMember>>("appointChief", Json.ToJsonString(uid, newChief, oldChief), data =>
            {
                MemberInfoList = data;
                Info.people_num = MemberInfoList.Count;
                EventCenter.Instance.UpdateLeagueMemberInfo.Broadcast();
                if (null != callback)
                {
                    callback(data);
                }
            }, null);
        }
    }

    public void RemoveChief(int uid, System.Action callback)
    {
        if (HaveAppointAuthority())
        {
            Rpc.SendWithTouchBlocking<P_None>("removeChief", Json.ToJsonString(uid), data =>
            {
                // The member is demoted locally by setting uchief to 0 on their entry.
                for (int i = 0, count = MemberInfoList.Count; i < count; i++)
                {
                    var item = MemberInfoList[i];
                    if (item.uid == uid)
                    {
                        item.uchief = 0;
                        break;
                    }
                }

                EventCenter.Instance.UpdateLeagueMemberInfo.Broadcast();
                if (null != callback)
                {
                    callback();
                }
            }, null);
        }
    }


    public void TransferCommander(int uid, System.Action<List<P_LeagueMember>> callback)
    {
        if (HaveAppointAuthority())
        {
            Rpc.SendWithTouchBlocking<List<P_LeagueMember>>("resetCommander", Json.ToJsonString(uid), data =>
            {
                // After handing over command the player's own uchief is 0. UpdateChief then makes
                // the Begin listener re-check approval rights.
                Singleton<PlayerInfo>.Instance.Info.uchief = 0;
                MemberInfoList = data;
                Info.people_num = MemberInfoList.Count;
                EventCenter.Instance.UpdateLeagueMemberInfo.Broadcast();
                EventCenter.Instance.UpdateChief.Broadcast();
                if (null != callback)
                {
                    callback(data);
                }
            }, null);
        }
    }

    public void LeagueBuild(System.Action<int, int> callback)
    {
        Rpc.SendWithTouchBlocking<P_LeagueBuild>("doLeagueBuild", null, data =>
        {
            // Bumps the daily build counter, then derives the exp gain from the cached and
            // returned values. For example, 120 before and 150 returned gives add = 30. The result
            // is not clamped, so a lower returned exp gives a negative value.
            Uinfo.Instance.DailyAction.Info.state_build++;
            int before = Info.exp;
            Info.exp = data.exp;
            Info.lv = data.lv;
            int add = Info.exp - before;
            Uinfo.Instance.Player.AddHonor(data.face);
            var needItems = GlobalUtils.ParseItem(data.need_items);
            for (int i = 0, count = needItems.Length; i < count; ++i)
            {
                P_Item item = needItems[i];
                // Each parsed item id is cast to ResType and its count deducted by adding the
                // negated amount.
                Uinfo.Instance.Res.AddRes((ResType)item.id, -item.count);
            }
            EventCenter.Instance.UpdateLeagueBuild.Broadcast();
            if (null != callback)
            {
                callback(add, data.face);
            }
        }, null);
    }

    public void ModifyLeagueDesc(string newDesc, System.Action<P_NewLeagueDescResult> callback)
    {
        Rpc.SendWithTouchBlocking<P_NewLeagueDescResult>("modifyLeagueDesc", Json.ToJsonString(newDesc), result =>
        {
            //刷新星际
            if (Singleton<ServerStateList>.Instance.IsInSeason)
            {
                // Season info is reloaded only during a season. The league cache does not store
                // the new description.
                Singleton<ServerStateList>.Instance.RefreshSeasonInfo(null);
            }
            if (null != callback)
            {
                callback(result);
            }
        }, null);
    }

    public bool HaveSetApprovalStatusAuthority()
    {
        // Each rights check passes the player's current uchief to ChiefRights.
        return Cfg.ChiefRights.HaveSetApprovalStatusAuthority(Singleton<PlayerInfo>.Instance.Info.uchief);
    }

    public bool HaveApprovalAuthority()
    {
        return Cfg.ChiefRights.HaveApprovalAuthority(Singleton<PlayerInfo>.Instance.Info.uchief);
    }

    public bool HaveRemoveMemberAuthority()
    {
        // A negative config result means no right; 0 or more grants it. The appoint checks below
        // use the same rule.
        return Cfg.ChiefRights.GetRemoveMemberAuthority(Singleton<PlayerInfo>.Instance.Info.uchief) >= 0;
    }
    public int GetRemoveMemberAuthority()
    {
        return Cfg.ChiefRights.GetRemoveMemberAuthority(Singleton<PlayerInfo>.Instance.Info.uchief);
    }
    public bool HaveAppointAuthority()
    {
        return Cfg.ChiefRights.GetConferChiefAuthority(Singleton<PlayerInfo>.Instance.Info.uchief) >= 0;
    }

    public int GetAppointAuthority()
    {
        return Cfg.ChiefRights.GetConferChiefAuthority(Singleton<PlayerInfo>.Instance.Info.uchief);
    }

    public bool IsInLeague()
    {
        // Ids below 100, including the 1 set after leaving, count as not in a league.
        return Info != null && Info.id >= 100;
    }

    public bool IsLeague(int leagueId)
    {
        return leagueId >= 100;
    }

    public bool HaveMemberToInherit()
    {
        // Returns true if any member has a uchief other than 0 or 1.
        for (int idx = 0, cnt = MemberInfoList.Count; idx < cnt; ++idx)
        {
            int chief = MemberInfoList[idx].uchief;
            if (chief != 0 && chief != 1)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 翻译文本
    /// </summary>
    /// <param name="text"></param>
    /// <param name="target"></param>
    /// <param name="callback"></param>
    public void TranslateStateInfo(string text, string target, System.Action<P_TransMsg> callback)
    {
        // A cached text returns synchronously through the callback, without a request.
        if (_dictrans == null)
        {
            _dictrans = new Dictionary<string, P_TransMsg>(1);
        }
        if (_dictrans.ContainsKey(text))
        {
            callback(_dictrans[text]);
            return;
        }

        Rpc.Send<P_TransMsg>("translateStateInfo", Json.ToJsonString(target), (result) =>
        {
            // Checked again because another request for the same text may have filled the entry in
            // the meantime.
            if (!_dictrans.ContainsKey(text))
            {
                _dictrans.Add(text, result);
            }
            callback(result);
        }, errorMsg =>
        {
            // On error the callback gets null before the alert and nothing is cached, so a later
            // call tries again.
            callback(null);
            Alert.Ok(errorMsg, null);
        }, false, false, 0);
    }
    /// <summary>
    /// 从服务器拉取星球列表
    /// </summary>
    /// <param name="callback"></param>
    public void RefreshLeaguePlanet(System.Action callback)
    {
        // A non-blocking request that replaces PlanetList as a whole.
        Rpc.Send<List<P_StatePlanet>>("getStatePlanetInfo", null, (list) =>
        {
            PlanetList = list;
            if (callback != null)
            {
                callback();
            }
        }, null, true, false, 0);
    }

    /// <summary>
    /// 获取当前联盟任务星球点亮数
    /// </summary>
    /// <returns></returns>
    public int GetMissionPlanetCount()
    {
        // Zero unless config says the current level needs a grade-up and mission data exists with
        // a non-zero lv.
        if (!Cfg.State.IsLeagueNeedGradeUp(Info.lv) || _leagueMission == null || _leagueMission.lv == 0)
        {
            return 0;
        }
        return _leagueMission.do_count;
    }
    /// <summary>
    /// 是否满足条件可进行升级操作
    /// </summary>
    /// <returns></returns>
    public bool IsMeetGradeUpCondition()
    {
        // Checks run in order against the current level's config: mission_castle must be set, exp
        // must exceed the requirement, then the mission count and optional item must be met.
        var nextLvConfig = Cfg.State.GetStateLvData(Info.lv);
        if (string.IsNullOrEmpty(nextLvConfig.mission_castle))
        {
            return false;
        }
        int needExp = Cfg.State.GetLvUpNeedExp(Info.lv);
        // Fails when the required exp is 0 or less, or when exp has not passed it. For example,
        // need 500 with exp 500 fails, and exp 501 passes.
        if (needExp <= 0 || needExp >= Info.exp)
        {
            return false;
        }
        if (string.IsNullOrEmpty(nextLvConfig.next_need_item))
        {
            int missionCount = GetMissionPlanetCount();
            return nextLvConfig.need_count <= missionCount;
        }
        else
        {
            // Only the first parsed item counts, and the bag must hold at least its count.
            P_Item item = GlobalUtils.ParseItem(nextLvConfig.next_need_item)[0];
            int missionCount = GetMissionPlanetCount();
            return nextLvConfig.need_count <= missionCount && Singleton<BagInfo>.Instance.GetItemCount(item.id) >= item.count;
        }
    }

    public void GetBlackHoleTreasure(System.Action callback)
    {
        Rpc.SendWithTouchBlocking<string>("getHdmbReward", null, (data) =>
        {
            // The server's reward string is both added to inventory and shown.
            Uinfo.Instance.AddItemAndShow(data);
            EventCenter.Instance.BHGoldGet.Broadcast();
            if (callback != null)
            {
                callback();
            }
        }, null);
    }

    public bool IsCrossServerPrepareEnd()
    {
        // season_countdown is compared to server time as an absolute timestamp. A value of 0 or
        // less returns false.
        return (season_countdown > 0 && TimeManager.ServerTimestamp >= season_countdown);
    }

    //---------------繁荣国家----------------------

    public void RefreshStateGloryInfo(System.Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_StateGlory>("getNationProspersInfo", null, (data) =>
        {
            // A nation of 0 or less stores null. GloryBuild and UseMedalStateBuild read GloryInfo
            // directly, so they need an earlier refresh that returned a positive nation.
            if (data.nation <= 0)
            {
                GloryInfo = null;
            }
            else
            {
                GloryInfo = data;
            }
            EventCenter.Instance.RefreshGloryInfo.Broadcast();
            if (callback != null)
            {
                callback();
            }
        }, null);
    }

    /// <summary>
    /// 建设联盟基地
    /// </summary>
    public void GloryBuild(System.Action callback = null)
    {
        // Computed before the request: the current count plus one picks this build's glory tier.
        // For example, build_count 4 gives the tier-5 reward.
        int beforeBcount = GloryInfo.build_count + 1;//建设合并操作 本地+1替代value
        Rpc.SendWithTouchBlocking<P_StateBuild>("nationProsperBuild", null, (data) =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item, false, false);
            GloryInfo.build_count= data.build_count;

            List<P_Item> reward = GlobalUtils.ParseItem(data.get_item).ToList();
            int glory = Cfg.State.GetGloryBuildRewardGlory(beforeBcount);      
            // The glory entry comes from config and is added to the displayed rewards locally, not
            // from the server's item string.
            reward.Add(new P_Item { id = 50018, count = glory });
            MessageManager.ShowRewards(reward);
            EventCenter.Instance.RefreshGloryInfo.Broadcast();
            callback?.Invoke();
        }, null);
    }

    public void UseMedalStateBuild(System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_StateBuild>("nationProsperBuildWithItem", null, (data) =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item, false, false);
            GloryInfo.item_build_count = data.item_build_count;
            GloryInfo.build_count = GloryInfo.build_count;

            List<P_Item> reward = GlobalUtils.ParseItem(data.get_item).ToList();
            // Medal builds always use the config value for count 0.
            int glory = Cfg.State.GetGloryBuildRewardGlory(0);//使用勋章建造的加成
            reward.Add(new P_Item { id = 50018, count = glory });
            MessageManager.ShowRewards(reward);
            EventCenter.Instance.RefreshGloryInfo.Broadcast();
            callback?.Invoke();
        }, null);
    }
}
