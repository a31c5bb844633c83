/*
 * Holds the client's copy of season state and keeps it current through server calls and pushes.
 * RefreshSeasonInfo stores P_SeasonInfo, and the properties derived from it (active, in season, in
 * reward period, button visibility) read it back. When the player is not in the reward period,
 * GetNextSeasonInfo loads the upcoming season instead and schedules timer events at its join
 * window edges. The league rank list is fetched once and cached, then served in pages of 15 until
 * ClearLeagueRankCache drops it. Listeners learn of changes through SeasonInfoUpdated and
 * NextSeasonInfoEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ServerStateList : Singleton<ServerStateList>
{
    /// <summary>
    /// Null until the first getSeasonInfo reply arrives. Every derived property checks for null and
    /// returns false until then.
    /// </summary>
    private P_SeasonInfo _seasonInfo;
    /// <summary>
    /// Register these once. Each registration adds another handler for the same push codes.
    /// </summary>
    public void AddListenAfterRefresh()
    {
        EventCenter.Instance.AddPushListener(2215, (int code, string str) =>
        {
            if (IsInRewardSeason)
            {
                RefreshSeasonInfo(null);
            }
            else
            {
                //如果不是奖励期，则是等待第二届赛季,检查是否是显示期
                GetNextSeasonInfo();
            }
        });
        EventCenter.Instance.AddPushListener(2163, (int opcode, string data) =>
        {
            RefreshSeasonInfo(null);
        });
    }
    /// <summary>
    /// Chooses between the two reloads by the same rule as the push handler, so it depends on
    /// _seasonInfo already being loaded.
    /// </summary>
    public void RefreshJoinInfo()
    {
        if (IsInRewardSeason)
        {
            RefreshSeasonInfo(null);
        }
        else
        {
            GetNextSeasonInfo();
        }
    }
    public P_SeasonInfo SeasonInfo
    {
        get { return _seasonInfo; }
    }
    public bool SeasonActive
    {
        get { return _seasonInfo != null && _seasonInfo.season_mode == (int)SeasonMode.Active; }
    }
    public bool IsInSeason
    {
        get { return _seasonInfo != null && _seasonInfo.IsInSeason(); }
    }

    public bool IsInRewardSeason
    {
        get { return _seasonInfo != null && _seasonInfo.season_ts != null && _seasonInfo.season_ts.IsInReward(); }
    }

    public bool ShouldShowSeasonButton()
    {
        return _seasonInfo != null && _seasonInfo.show_season == 1;
    }

    /// <summary>
    /// Replaces the whole cached season object. The caller's callback runs before SeasonInfoUpdated
    /// is broadcast, so it sees the new data before any global listener does.
    /// </summary>
    public void RefreshSeasonInfo(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_SeasonInfo>("getSeasonInfo", null, data =>
        {
            _seasonInfo = data;
            JDDebug.Dump(_seasonInfo, "_seasonInfo");
            JDDebug.Dump(_seasonInfo.season_ts, "_seasonInfo.season_ts");
            if(callback != null)
            {
                callback();
            }
            EventCenter.Instance.SeasonInfoUpdated.Broadcast();
        });
    }
    /// <summary>
    /// Returns the server's preview for moving to another state without changing local data.
    /// ChangeSeasonState performs the actual change and reports only completion.
    /// </summary>
    public void GetChangeSeasonStateInfo(int sid, int state, Action<P_getChangeStateInfo> callback)
    {
        Rpc.Send("getChangeStateInfo", Json.ToJsonString(sid, state), (P_getChangeStateInfo data) =>
        {
            if (callback != null)
            {
                callback(data);
            }
        });
    }

    public void ChangeSeasonState(int sid, int state, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("seasonChangeState", Json.ToJsonString(sid, state), data =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }
    /// <summary>
    /// The cached rank entry for the player's own state. It is null until the rank list loads or
    /// when no entry matches.
    /// </summary>
    public P_getSeasonMatchList SelfStateRank { get; private set; }

    private List<P_getSeasonMatchList> _leagueRankList = null;
    /// <summary>
    /// The page number is never sent to the server. The full list is fetched on the first call and
    /// every later page is sliced locally until ClearLeagueRankCache resets the cache.
    /// </summary>
    public void GetSeasonLeagueRankList(int page, Action<List<P_getSeasonMatchList>> callback)
    {
        if (_leagueRankList == null)
        {
            Rpc.Send<List<P_getSeasonMatchList>>("getSeasonLeagueRankList", null, data =>
            {
                _leagueRankList = data;
                SelfStateRank = null;
                for (int i = 0; i < _leagueRankList.Count; i++)
                {
                    var item = _leagueRankList[i];
                    // Requires SeasonInfo and LeagueInfo.Info to be loaded. An entry is the
                    // player's own only if both its group_battle_sid and its state match, and the
                    // first match wins.
                    if (item.group_battle_sid == Singleton<ServerStateList>.Instance.SeasonInfo.group_battle_sid
                        && item.state == Singleton<LeagueInfo>.Instance.Info.id)
                    {
                        SelfStateRank = item;
                        break;
                    }
                }
                var pageData = FindItemsByPage(page);
                if (callback != null)
                {
                    callback(pageData);
                }
            });
        }
        else
        {
            var pageData = FindItemsByPage(page);
            if (callback != null)
            {
                callback(pageData);
            }
        }
    }

    class P_PageInfo
    {
        public int Index;
        public int Count;
    }
    /// <summary>
    /// Pages are 1-based and 15 entries long. With 20 entries, page 2 gives begin 15 and count 5,
    /// so items 15 to 19. Page 3 gives begin 30, which is at least 20, so it returns an empty list,
    /// and so does page 0.
    /// </summary>
    private List<P_getSeasonMatchList> FindItemsByPage(int page)
    {
        const int count = 15;
        if (page <= 0 || count * (page - 1) >= _leagueRankList.Count)
            return new List<P_getSeasonMatchList>();

        var begin = count * (page - 1);
        var c = _leagueRankList.Count - begin;
        // Caps the last page at 15 entries so GetRange never reads past the end.
        c = c > count ? count : c;
        return _leagueRankList.GetRange(begin, c);
    }
    public void ClearLeagueRankCache()
    {
        _leagueRankList = null;
        SelfStateRank = null;
    }

    /// <summary>
    /// State 0 maps to the same name as Pirate. Any value not listed throws rather than returning a
    /// placeholder. GetStateNameAbbr follows the same mapping with the short-form keys.
    /// </summary>
    public static string GetStateDefaultName(int state)
    {
        switch (state)
        {
            case 0:
                return Lang.Get("海盗");
            case (int)(SeasonState.Pirate):
                return Lang.Get("海盗");
            case (int)(SeasonState.Galaxy):
                return Lang.Get("帝国");
            case (int)(SeasonState.Federation):
                return Lang.Get("联邦");
            case (int)(SeasonState.Republic):
                return Lang.Get("共和国");
            default:
                throw new Exception("Undefind state name:" + state);
        }
    }

    public static string GetStateNameAbbr(int state)
    {
        switch (state)
        {
            case 0:
                return Lang.Get("海盗_2");
            case (int)(SeasonState.Pirate):
                return Lang.Get("海盗_2");
            case (int)(SeasonState.Galaxy):
                return Lang.Get("帝国_2");
            case (int)(SeasonState.Federation):
                return Lang.Get("联邦_2");
            case (int)(SeasonState.Republic):
                return Lang.Get("共和国_2");
            default:
                throw new Exception("Undefind state name:" + state);
        }
    }
    /// <summary>
    /// Null when the server reports is_open as 0 or sends no data.
    /// </summary>
    public NextSeasonData NextSeasonInfo { get; private set; }
    public JDEvent NextSeasonInfoEvent = new JDEvent("");
    public JDEvent NextStateMergeInfoEvent = new JDEvent("");
    /// <summary>
    /// Fixed at 13 per instance. Nothing in this class reads it.
    /// </summary>
    public readonly int LoadMaxSeasonStateCount = 13;
    public void GetNextSeasonInfo()
    {
        Rpc.SendWithTouchBlocking<P_getNextSeasonInfo>("getNextSeasonInfo", null, info =>
        {
            // A zero is_open clears NextSeasonInfo. Listeners are broadcast to in both cases so
            // they can hide or show next-season UI.
            if (info != null && info.is_open != 0)
            {
                NextSeasonInfo = NextSeasonData.ConvertFrom(info);
                //计时器
                AddTsListerner(NextSeasonInfo.SeasonData.join_season_end_ts);
                AddTsListerner(NextSeasonInfo.SeasonData.join_season_start_ts);
            }
            else
            {
                NextSeasonInfo = null;
            }
            NextSeasonInfoEvent.Broadcast();
        });
    }

    /// <summary>
    /// Skips a zero or past timestamp. The event fires one second after ts so the server clock is
    /// already past the edge. ContainEvent stops repeated GetNextSeasonInfo calls from stacking
    /// duplicate timers.
    /// </summary>
    private void AddTsListerner(long ts)
    {
        if (ts != 0 && ts > TimeManager.ServerTimestamp)
        {
            if (!UpdateManager.Instance.ContainEvent(ts + 1, OnJoinTsEvent))
            {
                UpdateManager.Instance.AddEvent(ts + 1, OnJoinTsEvent);
            }
        }
    }

    private void OnJoinTsEvent()
    {
        NextSeasonInfoEvent.Broadcast();
    }

    /// <summary>
    /// Marks the player as joined in both cached objects instead of reloading them. Each object is
    /// updated and broadcast only when it is already present.
    /// </summary>
    public void ApplyToJoinSeason()
    {
        Rpc.SendWithTouchBlocking<P_None>("applyToJoinSeason", null, info =>
        {
            if (NextSeasonInfo != null)
            {
                NextSeasonInfo.JoinedSeason = true;
                NextSeasonInfoEvent.Broadcast();
            }

            if (_seasonInfo != null && _seasonInfo.season_ts != null)
            {
                _seasonInfo.season_ts.join_season = 1;
                EventCenter.Instance.SeasonInfoUpdated.Broadcast();
            }
        });
    }

    /// <summary>
    /// Groups reward rows by a rank label. For example, min_rank 3 and max_rank 3 give "3", while 4
    /// and 10 give "4-10". Rows with the same label share one list in server order. When the reply
    /// is null the callback is never called.
    /// </summary>
    public void GetSeasonEndReward(Action<Dictionary<string, List<P_StateRankRewardInfo>>> ac)
    {
        var infoRankList = new Dictionary<string, List<P_StateRankRewardInfo>>();
        Rpc.SendWithTouchBlocking<List<P_StateRankRewardInfo>>("getSeasonEndReward", null, data =>
        {
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    string rankStr = string.Empty;
                    if (data[i].min_rank == data[i].max_rank)
                    {
                        rankStr = data[i].min_rank.ToString();
                    }
                    else
                    {
                        rankStr = data[i].min_rank.ToString() + "-" + data[i].max_rank.ToString();
                    }
                    if (infoRankList.ContainsKey(rankStr))
                    {
                        infoRankList[rankStr].Add(data[i]);
                    }
                    else
                    {
                        List<P_StateRankRewardInfo> pList = new List<P_StateRankRewardInfo>();
                        pList.Add(data[i]);
                        infoRankList.Add(rankStr, pList);
                    }
                }
                if (ac != null)
                {
                    ac(infoRankList);
                }
            }
        });
    }
}
