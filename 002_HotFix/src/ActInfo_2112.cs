/*
 * Keeps the client copy of activity 2112's repair-team state, loading it from activity data in
 * InitUnique and replacing it with the snapshot each server call returns. Every mutating call
 * (create, gain, finish by gold, cancel, one-click create or gain) follows one pattern: adjust
 * items from cost_item or get_item where present, run CheckTeamFinish on the new snapshot, store
 * it in ActInfo, broadcast Update2112Info, then invoke the optional callback. CheckTeamFinish
 * compares the new team list with the previous snapshot's id map and raises per-team cancel and
 * finish events. The read helpers then scan ActInfo.team_list for finished teams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

class ActInfo_2112 : ActivityInfo
{
    /// <summary>
    /// Activity id used both for the duration check and for fetching the shared instance from
    /// ActivityManager.
    /// </summary>
    private const int ActivityId = 2112;

    /// <summary>
    /// Cached accessor: a cached instance is dropped once the activity is out of duration, and an
    /// empty cache is filled from ActivityManager without a duration check, so a null result
    /// depends on what the manager returns.
    /// </summary>
    public static ActInfo_2112 Instance
    {
        get
        {
            if (_inst != null && !ActivityManager.Instance.IsActDuration(ActivityId))
                _inst = null;
            else if (_inst == null)
                _inst = (ActInfo_2112)ActivityManager.Instance.GetActivityInfo(ActivityId);
            return _inst;
        }
    }
    
    private static ActInfo_2112 _inst;
    public P_Act2112Info ActInfo { get; private set; }
    
    public override bool OnInited()
    {
        return base.OnInited();
    }

    public override bool ShowInCalendar()
    {
        return false;
    }

    /// <summary>
    /// Does nothing outside the activity's duration; otherwise caches this instance, parses
    /// avalue["data"] as JSON into ActInfo and notifies listeners.
    /// </summary>
    public override void InitUnique()
    {
        if (!_data.IsDuration())
            return;
        _inst = (ActInfo_2112)ActivityManager.Instance.GetActivityInfo(_aid);
        ActInfo =
            JsonMapper.ToObject<P_Act2112Info>(_data.avalue["data"].ToString());
        // Runs before the assignment so the team list is compared against the previous snapshot's
        // DicTeam.
        CheckTeamFinish(ActInfo);
        EventCenter.Instance.Update2112Info.Broadcast();
    }

    public void CreateRepairTeam(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_2112UpdateRepairTeam>("repairAct2112Soldier", null, (data) =>
        {
            Uinfo.Instance.AddAndReduceItem("", data.cost_item, false, false);
            // Must come before ActInfo is replaced: CheckTeamFinish reads the old ActInfo.DicTeam
            // and fills DicTeam on the new snapshot for the next comparison.
            CheckTeamFinish(data.info);
            ActInfo = data.info;
            EventCenter.Instance.Update2112Info.Broadcast();
            if (callback != null)
                callback.Invoke();
        });
    }

    public void GainRepairTeam(int id, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_Act2112Info>("gainAct2112Soldier", Json.ToJsonString(new
        {
            id
        }), (info) =>
        {
            CheckTeamFinish(info);
            ActInfo = info;
            EventCenter.Instance.Update2112Info.Broadcast();
            if (callback != null)
                callback.Invoke();
        });
    }

    public void FinishTeamByGold(int id, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2112UpdateRepairTeam>("finishAct2112SoldierByGold", Json.ToJsonString(new
        {
            id
        }), (data) =>
        {
            Uinfo.Instance.AddAndReduceItem("", data.cost_item, false, false);
            CheckTeamFinish(data.info);
            ActInfo = data.info;
            EventCenter.Instance.Update2112Info.Broadcast();
            if (callback != null)
                callback.Invoke();
        });
    }

    public void CancelRepairTeam(int id, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_2112UpdateRepairTeam>("cancel2112Soldier", Json.ToJsonString(new
        {
            id
        }), (data) =>
        {
            // Cancelling returns items through get_item instead of deducting cost_item like the
            // other team calls.
            Uinfo.Instance.AddItemAndShow(data.get_item);
            CheckTeamFinish(data.info);
            ActInfo = data.info;
            EventCenter.Instance.Update2112Info.Broadcast();
            if (callback != null)
                callback.Invoke();
        });
    }

    public void CreateAllRepairTeams(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2112UpdateRepairTeam>("oneClickRepairAct2112Soldier", null, (data) =>
        {
            Uinfo.Instance.AddAndReduceItem("", data.cost_item, false, false);
            CheckTeamFinish(data.info);
            ActInfo = data.info;
            EventCenter.Instance.Update2112Info.Broadcast();
            if (callback != null)
                callback.Invoke();
        });
    }

    /// <summary>
    /// Sums soldiers over teams whose status is Finish; e.g. finished teams holding 30 and 20 plus
    /// an unfinished one holding 50 give 50.
    /// </summary>
    public int GetRecoverSoldierCount()
    {
        int soldierCount = 0;
        for (int i = 0; i < ActInfo.team_list.Count; i++)
        {
            P_2112TeamInfo info = ActInfo.team_list[i];
            if (info.status == Act2112TeamStatus.Finish)
                soldierCount += info.soldier;
        }
        return soldierCount;
    }
    
    /// <summary>
    /// Builds an id map from the new team list, keeping the first entry for a duplicate id. Each
    /// old id missing from the new map raises Act2112TeamCancel, and each old id that moves from a
    /// non-Finish to the Finish status raises Act2112TeamFinish. Ids that appear only in the new
    /// list raise nothing. An absent old map is treated as empty.
    /// </summary>
    private void CheckTeamFinish(P_Act2112Info newInfo)
    {
        Dictionary<int, P_2112TeamInfo> oldDic = ActInfo.DicTeam;
        if (oldDic == null)
            oldDic = new Dictionary<int, P_2112TeamInfo>();
        List<P_2112TeamInfo> newList = newInfo.team_list;
        Dictionary<int, P_2112TeamInfo> newDic = new Dictionary<int, P_2112TeamInfo>();
        for (int i = 0; i < newList.Count; i++)
        {
            if (!newDic.ContainsKey(newList[i].id))
                newDic.Add(newList[i].id, newList[i]);
        }
        var oldKeys = oldDic.Keys.ToList();
        var newKeys = newDic.Keys.ToList();
        for (int i = 0; i < oldKeys.Count; i++)
        {
            int id = oldKeys[i];
            if (!newKeys.Contains(id))
            {
                EventCenter.Instance.Act2112TeamCancel.Broadcast(id);
            }
            else if (oldDic[id].status != Act2112TeamStatus.Finish
                     && newDic[id].status == Act2112TeamStatus.Finish)
            {
                EventCenter.Instance.Act2112TeamFinish.Broadcast(id);
            }
        }
        // Stored on the new snapshot so the next call compares against this list.
        newInfo.DicTeam = newDic;
    }

    public void OneClickGetRepairSoldiers(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_Act2112Info>("oneClickGainAct2112Soldier", null, (info) =>
        {
            CheckTeamFinish(info);
            ActInfo = info;
            EventCenter.Instance.Update2112Info.Broadcast();
            if (callback != null)
                callback.Invoke();
        });
    }

    /// <summary>
    /// Only after the server accepts the request is the local auto_fix flag changed; no update
    /// event is broadcast here.
    /// </summary>
    public void RequestAutoRepair(int auto_fix, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("autoFixAct2112Soldier", Json.ToJsonString(new
        {
            auto_fix = auto_fix
        }), (data) =>
        {
            ActInfo.auto_fix = auto_fix;
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// True as soon as any team has the Finish status, i.e. there is something to collect.
    /// </summary>
    public bool NeedShowRepairHarvestRedPoint()
    {
        var list = ActInfo.team_list;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].status == Act2112TeamStatus.Finish)
                return true;
        }
        return false;
    }
}

public class P_Act2112Info
{
    public int soldier_num;
    public int auto_fix;
    public List<P_2112TeamInfo> team_list;
    /// <summary>
    /// Not filled from team_list by itself; CheckTeamFinish assigns it, keyed by team id.
    /// </summary>
    public Dictionary<int, P_2112TeamInfo> DicTeam;
}

public class P_2112TeamInfo
{
    public int id;
    public int soldier;
    public long begin_ts;
    public long finish_ts;
    public Act2112TeamStatus status;

    /// <summary>
    /// Remaining seconds clamped at zero; e.g. begin_ts 1000, finish_ts 1600 at server time 1300
    /// gives 300, and 0 once 1600 has passed.
    /// </summary>
    public long LeftTime
    {
        get { return Math.Max((finish_ts - TimeManager.ServerTimestamp), 0); }
    }

    /// <summary>
    /// Full duration from begin to finish, 600 in the same example, independent of the current
    /// time.
    /// </summary>
    public long TotalTime
    {
        get { return finish_ts - begin_ts; }
    }
}

/// <summary>
/// Reply shape for team calls that also change items: info is the new activity snapshot, cost_item
/// is deducted and get_item is added and shown.
/// </summary>
class P_2112UpdateRepairTeam
{
    public P_Act2112Info info;
    public string cost_item;
    public string get_item;
}
