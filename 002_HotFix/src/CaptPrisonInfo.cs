/*
 * Holds the prison snapshot from the server and keeps it current from push messages and local
 * actions. Info supplies an active list and a log list, with new log entries prepended. Refresh
 * must run before pushes take effect, since OnPrisonChange ignores them while Info is null. Most
 * changes end in CaptPrisonStatusChange; ClearPrison and ClearPrisonInfo send none. The
 * per-position getters build a fresh list on each call.
 */
using System.Collections.Generic;
using LitJson;

public class CaptPrisonInfo : Singleton<CaptPrisonInfo>
{

    P_GetPrisonInfo Info;
    List<P_CaptPrison> CaptInfos => Info.prison_info;
    List<P_CaptPrison> LogCaptInfos => Info.prison_log_info;


    public override void Begin()
    {
        base.Begin();
        // Receives every push; OnPrisonChange keeps only opcode 2112.
        EventCenter.Instance.Push.AddListener(OnPrisonChange);
    }

    void OnPrisonChange(int opcode, string data)
    {
        if (opcode != 2112 || Info == null)
        {
            return;
        }
        P_CaptPrisonChange pc = JsonMapper.ToObject<P_CaptPrisonChange>(data);
        // Status 5 entries matched by uid and captain_id get the new status and timestamps and
        // move to the log front; the inner loop runs backward so RemoveAt does not skip the next
        // entry.
        if (pc.status == 5)
        {
            List<P_CaptPrison> list = pc.list;
            for(int i =0; i < list.Count; i++)
            {
                for (int j = CaptInfos.Count - 1; j >= 0; j--)
                {
                    if (CaptInfos[j].uid == list[i].uid && CaptInfos[j].captain_id == list[i].captain_id)
                    {
                        CaptInfos[j].status = pc.status;
                        CaptInfos[j].refresh_ts = list[i].refresh_ts;
                        CaptInfos[j].execute_ts = list[i].execute_ts;
                        LogCaptInfos.Insert(0, CaptInfos[j]);
                        CaptInfos.RemoveAt(j);
                    }
                }
            }
        }
        else if (pc.status == 0)
        {
            // Status 0 entries are appended as received, with no match against existing ones.
            CaptInfos.AddRange(pc.list);
        }
        else 
        {
            // Any other status updates matching entries and copies them to the log front while
            // they stay active, so the same object sits in both lists.
            List<P_CaptPrison> list = pc.list;
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < CaptInfos.Count; j++)
                {
                    if (CaptInfos[j].uid == list[i].uid && CaptInfos[j].captain_id == list[i].captain_id)
                    {
                        CaptInfos[j].status = pc.status;
                        CaptInfos[j].refresh_ts = list[i].refresh_ts;
                        CaptInfos[j].execute_ts = list[i].execute_ts;
                        LogCaptInfos.Insert(0, CaptInfos[j]);
                    }
                }
            }
        }

        EventCenter.Instance.CaptPrisonStatusChange.Broadcast();
    }

    public void Refresh(System.Action ac)
    {
        Rpc.SendWithTouchBlocking<P_GetPrisonInfo>("getPrisonInfo", null, (P_GetPrisonInfo data) =>
        {
            // The whole snapshot is replaced; CaptInfos and LogCaptInfos read through it, so both
            // lists change with it.
            Info = data;
            EventCenter.Instance.CaptPrisonStatusChange.Broadcast();
            if (ac != null)
            {
                ac();
            }
        });
    }

    public void ReleaseCaptain(P_CaptPrison prison, System.Action ac = null)
    {
        Rpc.SendWithTouchBlocking<P_None>("releaseCaptain", Json.ToJsonString(new object[] { prison.owner_uid, prison.captain_id }), (P_None data) =>
        {
            // On success the entry gets status 6 and the current server time, then leaves the
            // active list for the log front.
            prison.status = 6;
            prison.refresh_ts = (int)TimeManager.ServerTimestamp;
            CaptInfos.Remove(prison);
            LogCaptInfos.Insert(0, prison);
            EventCenter.Instance.CaptPrisonStatusChange.Broadcast();
            if (ac != null)
            {
                ac();
            }
        });
    }

    public void ClearPrisonInfo(System.Action ac)
    {
        // Only the server is told; local lists stay as they are until the next Refresh.
        Rpc.SendWithTouchBlocking<P_None>("deletePrisonInfo", null, (P_None data) =>
        {
            if(ac != null)
            {
                ac();
            }
        });
    }


    public void ClearPrison()
    {
        // Keeps only status 0 entries, running backward so removals do not shift unvisited ones.
        for (int i = CaptInfos.Count - 1; i >= 0; i--)
        {
            if (CaptInfos[i].status != 0)
            {
                CaptInfos.RemoveAt(i);
            }
        }
    }

    public void ExecutePrison()
    {
        bool isChanged = false;
        for (int i = 0; i < CaptInfos.Count; i++)
        {
            // Status 0 entries whose execute_ts has passed become status 3; the event fires once,
            // and only if at least one changed.
            if (CaptInfos[i].status == 0 && CaptInfos[i].execute_ts < TimeManager.ServerTimestamp)
            {
                CaptInfos[i].status = 3;
                isChanged = true;
            }
        }
        if (isChanged)
        {
            EventCenter.Instance.CaptPrisonStatusChange.Broadcast();
        }
    }

    public List<P_CaptPrison> GetPrisonCaptByPos(int pos)
    {
        // Status 0 entries at pos, in a new list.
        List<P_CaptPrison> caps = new List<P_CaptPrison>(5);
        for (int i = 0; i < CaptInfos.Count; i++)
        {
            if (CaptInfos[i].building_pos == pos && CaptInfos[i].status == 0)
            {
                caps.Add(CaptInfos[i]);
            }
        }
        return caps;
    }

    public List<P_CaptPrison> GetEscapePrisonCaptByPos(int pos)
    {
        List<P_CaptPrison> caps = new List<P_CaptPrison>(5);
        for (int i = 0; i < CaptInfos.Count; i++)
        {
            // The complement at the same pos: every entry whose status is not 0.
            if (CaptInfos[i].building_pos == pos && CaptInfos[i].status != 0)
            {
                caps.Add(CaptInfos[i]);
            }
        }
        return caps;
    }

    public List<P_CaptPrison> GetPrisonLogByPos(int pos)
    {
        List<P_CaptPrison> caps = new List<P_CaptPrison>(5);
        // Log entries at pos, in log order.
        for (int i = 0; i < LogCaptInfos.Count; i++)
        {
            if (LogCaptInfos[i].building_pos == pos )
            {
                caps.Add(LogCaptInfos[i]);
            }
        }
        return caps;
    }

    public bool HasPrisonCaptByPos(int pos)
    {
        // Same test as GetPrisonCaptByPos, stopping at the first match.
        for (int i = 0; i < CaptInfos.Count; i++)
        {
            if (CaptInfos[i].building_pos == pos && CaptInfos[i].status == 0)
            {
                return true;
            }
        }
        return false;
    }
}
