/*
 * Holds the client's state for ship exploration dispatch (Info) and for the special ship event
 * (SpInfo), refreshed from server replies and from push opcodes 2153 and 2154. Replies that change
 * missions copy their lists and counters into Info and call Info.Init so each mission rebuilds its
 * sorted reward list. The set of ships out exploring is reparsed from the reply's comma-separated
 * ship string. Timers are registered just past each running mission's end and past the event's
 * end, and they only broadcast ExplDispatchChange so views and red-point checks re-read the state.
 */
using System.Text;
using System.Collections.Generic;

/// <summary>
/// 战舰探索
/// </summary>
public class ExplDispatchInfo : Singleton<ExplDispatchInfo>
{
    public P_ExplDispatchInfo Info = new P_ExplDispatchInfo();

    public P_ExplSpShip SpInfo = new P_ExplSpShip();

    /// <summary>
    /// Ids of ships currently out exploring; it is cleared and refilled on each parse, never
    /// patched.
    /// </summary>
    private HashSet<int> _exploringShip = new HashSet<int>();

    /// <summary>
    /// Shared buffer for the two methods that join ship ids; each resets and reads it before
    /// sending, so it holds nothing between calls.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    /// <summary>
    /// Push 2153 refetches dispatch info, and push 2154 refetches both dispatch info and the
    /// special ship event.
    /// </summary>
    public void AddListenAfterRefresh()
    {
        EventCenter.Instance.AddPushListener(2153, (opcode, msg) =>
        {
            GetDispatchInfo();
        });

        EventCenter.Instance.AddPushListener(2154, (opcode, msg) =>
        {
            GetDispatchInfo();
            GetInterstellarParliamentInfo();
        });
    }

    public void GetDispatchInfo(System.Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ExplDispatchInfo>("getDispatchInfo", null, (data) =>
        {
            // The whole Info is replaced, so Init must run before anyone reads the missions'
            // rewards.
            Info = data;
            Info.Init();
            SetExploringShips(data.ships);
            AddExploringUpdate(data.exploring);
            EventCenter.Instance.ExplDispatchChange.Broadcast();
            callback?.Invoke();
        });
    }

    public void GetInterstellarParliamentInfo(System.Action ac = null)
    {
        Rpc.SendWithTouchBlocking<P_ExplSpShip>("getInterstellarParliamentInfo", null, (data) =>
        {
            SpInfo = data;
            // Schedules a change broadcast for when the special event ends.
            AddSetSpShipUpdate(data.end_ts);
            EventCenter.Instance.ExplDispatchChange.Broadcast();
            ac?.Invoke();
        });
    }

    public void ChangeInterstellarParliamentStatus(int index, System.Action ac = null)
    {
        Rpc.SendWithTouchBlocking<P_None>("changeInterstellarParliamentStatus", Json.ToJsonString(index), (data) =>
        {
            // The status is set from the sent index, and only after the server accepts it.
            SpInfo.status = index;
            ac?.Invoke();
        });
    }

    public void GetDispatchExploreRate(int id, List<int> shipIds, System.Action<P_ExplProbability> callback)
    {
        // Joins the ids with commas, so [12, 7, 30] becomes "12,7,30" and an empty list sends "".
        _sb.Length = 0;
        for (int i = 0; i < shipIds.Count; i++)
        {
            if (i == 0)
            {
                _sb.Append(shipIds[i]);
            }
            else
            {
                _sb.Append(',');
                _sb.Append(shipIds[i]);
            }
        }
        string ships = _sb.ToString();
        Rpc.SendWithTouchBlocking<P_ExplProbability>("getDispatchExploreRate", Json.ToJsonString(id, ships), (data) =>
        {
            callback?.Invoke(data);
        });
    }

    public void LaunchExplore(int id, List<int> shipIds, System.Action callback)
    {
        _sb.Length = 0;
        for (int i = 0; i < shipIds.Count; i++)
        {
            if (i == 0)
            {
                _sb.Append(shipIds[i]);
            }
            else
            {
                _sb.Append(',');
                _sb.Append(shipIds[i]);
            }
        }
        string ships = _sb.ToString();
        
        Rpc.SendWithTouchBlocking<P_ExplDispatchInfo>("launchExplore", Json.ToJsonString(id, ships), (data) =>
        {
            // Only the mission lists and counters are copied into the existing Info. The reply's
            // reward field is not kept.
            Info.exploring = data.exploring;
            Info.wait_explore = data.wait_explore;
            Info.total_count = data.total_count;
            Info.day_count = data.day_count;
            Info.Init();
            SetExploringShips(data.ships);

            AddExploringUpdate(data.exploring);

            EventCenter.Instance.ExplDispatchChange.Broadcast();
            callback?.Invoke();
        });
    }

    public void GetExploreReward(P_ExploreMission mission, System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ExplDispatchInfo>("getExploreReward", Json.ToJsonString(mission.id), (data) =>
        {
            Info.exploring = data.exploring;
            Info.wait_explore = data.wait_explore;
            Info.total_count = data.total_count;
            Info.day_count = data.day_count;
            Info.Init();

            // An empty reward string means the exploration failed, so a message is shown and
            // nothing is added.
            if (string.IsNullOrEmpty(data.reward))
            {
                MessageManager.Show(Lang.Get("探索失败，暂无奖励"));
            }
            else
            {
                ItemHelper.AddItem(data.reward);
                MessageManager.ShowRewards(data.reward);
            }

            SetExploringShips(data.ships);
            EventCenter.Instance.ExplDispatchChange.Broadcast();
            callback?.Invoke();
        });
    }

    public void SetExploreShip(int shipId, System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ExplDispatchInfo>("setExploreShip", Json.ToJsonString(shipId), (data) =>
        {
            // The chosen ship is taken from the argument, not the reply. The exploring-ship set is
            // left unchanged here.
            SpInfo.ship_id = shipId;
            Info.exploring = data.exploring;
            Info.wait_explore = data.wait_explore;
            Info.total_count = data.total_count;
            Info.day_count = data.day_count;
            Info.Init();

            EventCenter.Instance.ExplDispatchChange.Broadcast();
            callback?.Invoke();
        });
    }

    public void CallBackExplore(P_ExploreMission mission, System.Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ExplDispatchInfo>("callBackExplore", Json.ToJsonString(mission.id), (data) =>
        {
            MessageManager.Show(Lang.Get("战舰已召回"));
            Info.wait_explore = data.wait_explore;
            Info.exploring = data.exploring;
            Info.day_count = data.day_count;
            Info.total_count = data.total_count;
            Info.Init();

            SetExploringShips(data.ships);
            EventCenter.Instance.ExplDispatchChange.Broadcast();
            callback?.Invoke();
        });
    }

    public void GetExploreRate(P_ExploreMission mission, System.Action<int> callback)
    {
        Rpc.SendWithTouchBlocking<P_ExploreRate>("getExploreRate", Json.ToJsonString(mission.id), (data) =>
        {
            callback?.Invoke(data.rate);
        });
    }

    /// <summary>
    /// Missions whose end has already passed are skipped. Each event fires one unit after end_ts,
    /// and ContainEvent stops the same timestamp from being registered twice when missions share an
    /// end time or the list is refreshed again.
    /// </summary>
    public void AddExploringUpdate(List<P_ExploreMission> exploring)
    {
        for (int i = 0; i < exploring.Count; i++)
        {
            var mission = exploring[i];
            if (mission.end_ts > TimeManager.ServerTimestamp)
            {
                if (!UpdateManager.Instance.ContainEvent(mission.end_ts+1, OnMissionStatueChange))
                {
                    UpdateManager.Instance.AddEvent(mission.end_ts + 1, OnMissionStatueChange);
                }
            }
        }
    }

    public void AddSetSpShipUpdate(int endTs)
    {
        if (endTs > TimeManager.ServerTimestamp)
        {
            if (!UpdateManager.Instance.ContainEvent(endTs + 1, OnMissionStatueChange))
            {
                UpdateManager.Instance.AddEvent(endTs + 1, OnMissionStatueChange);
            }
        }
    }

    /// <summary>
    /// Only broadcasts, so every listener re-reads the current state.
    /// </summary>
    private void OnMissionStatueChange()
    {
        EventCenter.Instance.ExplDispatchChange.Broadcast();
    }

    public bool IsShipExplOpen()
    {
        // The event counts as open only while end_ts is strictly later than the server time.
        return SpInfo.end_ts > TimeManager.ServerTimestamp;
    }

    public int ShipExplEndTs()
    {
        return SpInfo.end_ts;
    }

    public int GetSetedShip()
    {
        return SpInfo.ship_id;
    }

    public HashSet<int> GetExploingShips()
    {
        return _exploringShip;
    }

    /// <summary>
    /// The set is cleared first, so an empty string leaves no ships. "5,9" gives {5, 9}. A segment
    /// that is not an integer throws with the whole string, leaving only the ids parsed before it
    /// in the set.
    /// </summary>
    private void SetExploringShips(string ships)
    {
        _exploringShip.Clear();
        if (string.IsNullOrEmpty(ships))
        {
            return;
        }

        var shipIds = ships.Split(',');
        foreach (var id in shipIds)
        {
            int shipId;
            if (!int.TryParse(id, out shipId))
            {
                throw new System.Exception("exploring ship_ids format wrong ="+ships);
            }

            _exploringShip.Add(shipId);
        }
    }

    public bool WaitExplRedPoint()
    {
        // Free tries are total minus used. Example: total 3 and day_count 1 leave 2, so the point
        // shows if any mission is waiting.
        int free = Info.total_count-Info.day_count;//免费次数
        int waitCount = Info.wait_explore.Count;

        if (free > 0 &&  waitCount > 0)
        {
            return true;
        }

        return false;
    }

    public bool ExploringRedPoint()
    {
        var exploring = Info.exploring;
        for (int i = 0; i < exploring.Count; i++)
        {
            var mission = exploring[i];
            // A mission whose end_ts is strictly earlier than now is finished and ready to
            // collect; one ending exactly now is not counted yet.
            if (mission.end_ts < TimeManager.ServerTimestamp)
            {
                return true;
            }
        }
        return false;
    }

    public bool SetShipRedPoint()
    {
        // Shows while the event is open but no ship has been chosen (ship_id 0).
        if (IsShipExplOpen() && SpInfo.ship_id == 0)
        {
            return true;
        }
        return false;
    }

    public int GetEntryIndex()
    {
        // Converts status to a zero-based index, so status 1 gives 0 and status 0 gives -1.
        return SpInfo.status - 1;
    }

    protected class P_ExploreRate
    {
        public int rate;
    }

    public class P_ExploreReward
    {
        public int success_probility;
        public string rewards;
        public int end_ts;
    }

    public class P_ExplDispatchInfo
    {
        public List<P_ExploreMission> wait_explore = new List<P_ExploreMission>();
        public List<P_ExploreMission> exploring = new List<P_ExploreMission>();
        public int day_count;
        public int total_count;
        public string ships;

        public string reward;

        /// <summary>
        /// Rebuilds the reward list of every mission in both lists.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < wait_explore.Count; i++)
            {
                wait_explore[i].Init();
            }

            for (int i = 0; i < exploring.Count; i++)
            {
                exploring[i].Init();
            }
        }
    }
}

/// <summary>
/// 活动探索战舰
/// </summary>
public class P_ExplSpShip
{
    public int status;
    public int ship_id;
    public int end_ts;
}

public class P_ExploreMission
{
    public int id;
    public int tid;
    public int type;
    public int end_ts;
    public List<P_ExplRwdItem> rewards = new List<P_ExplRwdItem>();
    public string special_reward;
    public string normal_reward;

    public void Init()
    {
        // Clearing first lets Init run again on the same mission without doubling its rewards.
        rewards.Clear();
        string rewardStr = normal_reward;
        var items = GlobalUtils.ParseItem(rewardStr);
        for (int i = 0; i < items.Length; i++)
        {
            P_ExplRwdItem item = new P_ExplRwdItem();
            item.id = items[i].Id;
            item.count = items[i].count;
            item.rewardLv = 0;
            rewards.Add(item);
        }

        rewardStr = special_reward;
        if (!string.IsNullOrEmpty(rewardStr))
        {
            var items1 = GlobalUtils.ParseItem(rewardStr);
            for (int i = 0; i < items1.Length; i++)
            {
                P_ExplRwdItem item = new P_ExplRwdItem();
                item.id = items1[i].Id;
                item.count = items1[i].count;
                item.rewardLv = 1;
                rewards.Add(item);
            }
        }

        // Lucky rewards come first, then higher item quality, then ascending id. Example: a lucky
        // item of quality 2 sorts ahead of a normal item of quality 5, and two normal quality-5
        // items with ids 8 and 3 sort 3 before 8.
        rewards.Sort((a, b) =>
        {
            if (a.rewardLv != b.rewardLv)
            {
                return b.rewardLv - a.rewardLv;
            }
            else
            {
                int qua1 = Cfg.Item.GetItemQua(a.id);
                int qua2 = Cfg.Item.GetItemQua(b.id);
                if (qua1 != qua2)
                {
                    return qua2 - qua1;
                }
                else
                {
                    return a.id - b.id;
                }
            }
        });
    }
}

public class P_ExplRwdItem
{
    public int id;
    public int count;
    public int rewardLv;//0==normal,1==lucky
    public int isFaild;//是否是失败的奖励 0 ==成功，1==失败
}

public class P_ExplProbability
{
    public int need_ts;
    public int rate;
}
