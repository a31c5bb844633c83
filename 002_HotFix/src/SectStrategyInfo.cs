/*
 * Fetches fleet entries from the server and caches them for lookup by rank. InitSectStrategyInfo
 * must finish first, because the cache stays null until its reply arrives.
 */
using System;
using System.Collections.Generic;

public class SectStrategyInfo:Singleton<SectStrategyInfo>
{ 
    private List<SectStrategyTypeFleetInfo> _info;
    public void InitSectStrategyInfo(int type, int cid, Action callback)
    {
        // Sends type and cid as a JSON array, and the callback fires after the cache is replaced.
        Rpc.SendWithTouchBlocking<List<SectStrategyTypeFleetInfo>>("getShipTeamHotInfo", Json.ToJsonString(
                new object[]
                {
                    type,cid
                }), delegate(List<SectStrategyTypeFleetInfo> data)
            {
                _info = data;
                callback?.Invoke();
            }
            , null);
    }

    public List<SectStrategyTypeFleetInfo> GetInfo()
    {
        return _info;
    }

    public SectStrategyTypeFleetInfo GetInfoByPageNum(int pageNum)
    {
        // Returns the first entry whose rank equals pageNum, or null when none matches.
        for (int i = 0; i < _info.Count; i++)
        {
            if (_info[i].rank == pageNum)
            {
                return _info[i];
            }
        }

        return null;
    }
}
