/*
 * Keeps the client's copy of the player's state missions, loaded over RPC and patched by the
 * replies to reward, donation and resource requests. Refresh and SetStateRemindUpdate replace the
 * whole snapshot, the refresh time, the daily info and the finished count, then broadcast
 * RefreshStateMission. The reward and submit handlers swap in only the new mission list and add to
 * daily exp. AddListenerAfterRefresh makes a push code, a socket reconnect or a chapter finish
 * fetch again. The query methods read the cached snapshot, so they rely on an earlier fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Random = UnityEngine.Random;

// 国家任务数据管理类
/// <summary>
/// 国家任务信息
/// </summary>
public class StateMissionInfo : Singleton<StateMissionInfo>
{
    /// <summary>
    /// Last server snapshot; it is null until the first reply and is replaced whole by each full
    /// fetch.
    /// </summary>
    private P_StateMissionInfo _info;

    // 刷新时间
    private long _time;

    /// <summary>
    /// A missing list reads as a new empty list, so loops see zero items; that fallback is not
    /// stored. The setter writes into _info, which lets the reward handlers swap in the server's
    /// updated list.
    /// </summary>
    private List<P_StateMission> _missionList
    {
        get { return _info.state_mission ?? new List<P_StateMission>(); }
        set { _info.state_mission = value; }
    }

    public bool NeedTempCheck
    {
        // True only when the server's red_point is 0 and the chapter-3 gate is open.
        get { return _info.red_point == 0 && IsStateMissinOpen(); }
    }

    public P_DailyInfo DailyInfo { get; private set; }

    public int FinishedMissionCount { get; private set; }

    /// <summary>
    /// The callback runs before the broadcast, so the caller's own follow-up happens before
    /// listeners redraw.
    /// </summary>
    public void Refresh(Action callback = null)
    {
        Rpc.Send("getUserStateMission", null,
            (P_StateMissionInfo data) =>
            {
                _info = data;
                _time = _info.refresh_ts;
                DailyInfo = _info.daily_info;
                FinishedMissionCount = _info.daily_state_mission_num;

                if (callback != null) callback();

                EventCenter.Instance.RefreshStateMission.Broadcast();
            });
    }

    public void SetStateRemindUpdate(Action callback)
    {
        // Same request as Refresh but with argument 1, and it also broadcasts
        // StateMissionTempPointUpdate so the temporary point is rechecked.
        Rpc.Send("getUserStateMission", Json.ToJsonString(1),
            (P_StateMissionInfo data) =>
            {
                _info = data;
                _time = _info.refresh_ts;
                DailyInfo = _info.daily_info;
                FinishedMissionCount = _info.daily_state_mission_num;

                if (callback != null) callback();

                EventCenter.Instance.RefreshStateMission.Broadcast();
                EventCenter.Instance.StateMissionTempPointUpdate.Broadcast();
            });
    }

    // 是否刚发过任务接受要检查消息
    public bool NeedCheckNewMission = true;

    /// <summary>
    /// Each call adds new listeners, so calling it twice makes every event fetch twice.
    /// </summary>
    public void AddListenerAfterRefresh()
    {
        EventCenter.Instance.Push.AddListener((int code, string data) =>
        {
            // Only push code 2060 marks new missions for checking and refetches; other codes are
            // ignored.
            if (code == 2060)
            {
                NeedCheckNewMission = true;
                Refresh(null);
            }
        });
        EventCenter.Instance.SocketReconnected.AddListener(() => { Refresh(null); });

        EventCenter.Instance.ChapterFinish.AddListener((int finishedChapter) =>
        {
            // 国家任务开启
            if (finishedChapter == 3)
            {
                // Uses the remind variant so the temporary point update fires as soon as the
                // missions unlock.
                SetStateRemindUpdate(null);
            }
        });
        // If the missions are already open when registering, broadcast at once rather than waiting
        // for an event.
        if (StateMissionInfo.Instance.IsStateMissinOpen())
        {
            EventCenter.Instance.StateMissionTempPointUpdate.Broadcast();
        }
    }

    /// <summary>
    /// True when some mission has finished == 1 and get_reward == 0; with missions (finished,
    /// get_reward) of (1,1) and (1,0), the second returns true.
    /// </summary>
    public bool HasReward()
    {
        if (_missionList.Count <= 0) return false;

        for (int i = 0; i < _missionList.Count; i++)
        {
            var mission = _missionList[i];
            if (mission.finished == 1 && mission.get_reward == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Skips missions that are both finished and claimed. Any other mission returns true if it is
    /// finished but unclaimed, or if its config has point_remind == 1. For example, finished 0 with
    /// point_remind 1 gives true, but finished 1 and claimed 1 is skipped whatever the config says.
    /// </summary>
    public bool NeedRemindMission()
    {
        for (int i = 0; i < _missionList.Count; i++)
        {
            if (_missionList[i].get_reward != 1 || _missionList[i].finished != 1)
            {
                if (_missionList[i].get_reward == 0 && _missionList[i].finished == 1)
                {
                    return true;
                }
                else if (Cfg.StateMission.GetData(_missionList[i].tid).point_remind == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the cached list itself, so changes made by callers alter the cached state.
    /// </summary>
    public List<P_StateMission> GetDailyMission()
    {
        return _missionList;
    }

    /// <summary>
    /// Set only by full fetches; the reward and submit replies leave it unchanged.
    /// </summary>
    public long GetRefreshTime() { return _time; }

    // 领取国家日常进度奖励
    public void GetStateMissionProcessReward(int rewardId, Action callback = null)
    {
        // The reply's claimed-id string replaces get_reward_ids, so GetProcessReward then marks
        // the new tiers as got.
        Rpc.SendWithTouchBlocking("getStateMissionDailyReward", Json.ToJsonString(rewardId),
            (P_GetStateMissionProcessReward data) =>
            {
                Uinfo.Instance.AddItemAndShow(data.get_items);

                DailyInfo.get_reward_ids = data.get_reward_ids;

                EventCenter.Instance.RefreshStateMission.Broadcast();

                if (callback != null) callback();
            }
        );
    }

    // 领取任务奖励
    public void GetStateMissionDailyReward(int tid, Action callback)
    {
        Rpc.SendWithTouchBlocking("getStateMissionReward", Json.ToJsonString(tid),
            (P_StateMissionReward data) =>
            {
                // Rewards become comma-separated "id|count" entries. An entry is added when its id
                // is not a resource or when its id is 4; other resource ids are skipped here.
                var rewardStr = GlobalUtils.ToItemStr3(data.get_items);

                foreach (var s in rewardStr.Split(','))
                {
                    if (!DataItem.IsRes(int.Parse(s.Split('|')[0])) || int.Parse(s.Split('|')[0]) == 4)
                    {
                        Uinfo.Instance.AddItem(s, true);
                    }
                }

                _missionList = data.state_mission;

                // Daily exp adds up across replies instead of being replaced.
                DailyInfo.exp += data.get_daily_exp;

                EventCenter.Instance.RefreshStateMission.Broadcast();
                if (callback != null) callback();
            }
        );
    }

    // 国家任务提交物品
    public void SubmitStateDonate(int tid, List<P_Item> itemList, Action callback)
    {
        Rpc.SendWithTouchBlocking("submitStateMissionItem",
            Json.ToJsonString(tid, GlobalUtils.ToItemStr(itemList)),
            (P_StateMissionSubmit data) =>
            {
                // Gains are added one item at a time, then cost_items is deducted with an empty
                // gain string.
                for (int i = 0; i < data.get_items.Count; i++)
                {
                    var item = data.get_items[i];
                    Uinfo.Instance.AddItem(item.itemid, item.count);
                }

                Uinfo.Instance.AddAndReduceItem("", data.cost_items);

                _missionList = data.state_mission;

                DailyInfo.exp += data.get_daily_exp;

                EventCenter.Instance.RefreshStateMission.Broadcast();

                if (callback != null) callback();
            });

    }

    public void TakeResourceFromStateStore(Action<P_CheckRes> callback)
    {
        Rpc.Send("drawResourceFromStateStore", null,
            (P_CheckRes data) =>
            {
                // add_metal goes in under id 1 and add_crystal under id 2; add_metal 300 gives
                // "1|300".
                var metalItem = string.Format("{0}|{1}", 1, data.add_metal);
                var crystalItem = string.Format("{0}|{1}", 2, data.add_crystal);

                Uinfo.Instance.AddItem(metalItem, true);
                Uinfo.Instance.AddItem(crystalItem, true);

                if (callback != null) callback(data);
            });
    }

    //弹窗显示进度奖励
    public List<P_StateMissionProcessReward> GetProcessRewardList()
    {
        // Before any fetch this returns an empty list instead of null.
        if (DailyInfo == null)
            return new List<P_StateMissionProcessReward>();
        return DailyInfo.GetProcessReward();
    }

    #region 其他参数

    public bool IsStateMissinOpen()
    {
        return MissionInfo.Instance.IsChapterFinish(3);
    }

    #endregion
}
/// <summary>
/// finished and get_reward are compared as 0/1 flags by the methods above.
/// </summary>
public class P_StateMission
{
    public string reward;
    public long start_ts;
    public int finished;
    public int get_reward;
    public int do_number;
    public int tid;
}
public class P_StateMissionInfo
{
    public long refresh_ts;
    public List<P_StateMission> state_mission;
    public P_DailyInfo daily_info;
    public int red_point;
    public int daily_state_mission_num;
}
public class P_DailyInfo
{
    public string all_reward_ids;

    public string get_reward_ids;

    public int exp;
    public int exp_limit;

    /// <summary>
    /// Progress tiers keep the order of all_reward_ids. A null or empty get_reward_ids means
    /// nothing is claimed. With all "1,2,3" and got "2", this yields three config entries and only
    /// the second has is_got true.
    /// </summary>
    public List<P_StateMissionProcessReward> GetProcessReward()
    {
        var ret = new List<P_StateMissionProcessReward>();

        int[] progressReward = all_reward_ids.Split(',').Select(int.Parse).ToArray();
        int[] reward = string.IsNullOrEmpty(get_reward_ids) ? new int[0] : get_reward_ids.Split(',').Select(int.Parse).ToArray();

        for (int i = 0; i < progressReward.Length; i++)
        {
            int rewardId = progressReward[i];
            ret.Add(Cfg.StateMission.GetProcessRewardById(rewardId));
            // Index i is valid because exactly one entry is added for each id.
            ret[i].is_got = reward.Contains(rewardId) ? true : false;
        }

        return ret;
    }
}
public class P_GetStateMissionProcessReward
{
    public string get_items;
    public string get_reward_ids;
}
public class P_StateMissionSubmit
{
    public List<P_Item3> get_items;
    public string cost_items;
    public List<P_Mission> mission;
    public List<P_StateMission> state_mission;
    public int get_daily_exp;
}
public class P_CheckRes
{
    public int add_metal;
    public int add_crystal;
}
