/*
 * Caches tower warning data from the server. Refresh loads all warnings for the building place of
 * a position, and RefreshBattleInfoById loads the detail rows for one warning. GetBattleInfos and
 * GetHistoryInfos split the warnings by whether end_ts is still ahead of server time, and both
 * return shared lists rebuilt on every call. Begin must run first so that the lists exist.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 哨塔预警信息
/// </summary>
public class TowerWarningInfo : Singleton<TowerWarningInfo>
{
    private List<P_TowerInfo> _allInfos;
    private List<P_TowerInfo> _battleInfos;
    private List<P_TowerInfo> _historyInfos;
    private List<P_TowerItemInfo> _cacheInfo;

    public override void Begin()
    {
        base.Begin();
        _allInfos = new List<P_TowerInfo>();
        _battleInfos = new List<P_TowerInfo>();
        _historyInfos = new List<P_TowerInfo>();
        _cacheInfo = new List<P_TowerItemInfo>();
    }

    public void Refresh(int pos, Action callback)
    {
        int baseindex = PosToBaseindex(pos);
        Rpc.Send<List<P_TowerInfo>>("getWarningTowerInfo", Json.ToJsonString(baseindex),
            delegate(List<P_TowerInfo> data)
            {
                _allInfos = data;
                callback?.Invoke();
            });
    }

    private int PosToBaseindex(int pos)
    {
        return Cfg.Building.GetBuildingPlaceByPos(pos);
    }

    public void RefreshBattleInfoById(int tid, Action callback)
    {
        Rpc.Send<List<P_TowerItemInfo>>("getWarningTowerDetail", Json.ToJsonString(tid),
            delegate(List<P_TowerItemInfo> data)
            {
                // The old list is cleared and then replaced by the response list, so only the
                // latest detail request is kept.
                _cacheInfo.Clear();
                _cacheInfo = data;
                callback?.Invoke();
            });
    }


    /// <summary>
    /// Returns a new list of the cached rows whose tid matches; it is empty unless the last detail
    /// request covered that tid.
    /// </summary>
    public List<P_TowerItemInfo> GetGetBattleInfoById(int tid)
    {
        List<P_TowerItemInfo> resInfo = new List<P_TowerItemInfo>();
        foreach (var info in _cacheInfo)
        {
            if (info.tid == tid)
            {
                resInfo.Add(info);
            }
        }

        return resInfo;
    }

    public List<P_TowerInfo> GetBattleInfos()
    {
        _battleInfos.Clear();
        long ts = TimeManager.ServerTimestamp;
        foreach (var info in _allInfos)
        {
            // A warning that ends exactly now counts as history, not as active.
            if (info.end_ts - ts > 0)
            {
                _battleInfos.Add(info);
            }
        }

        return _battleInfos;
    }

    public List<P_TowerInfo> GetHistoryInfos()
    {
        _historyInfos.Clear();
        long ts = TimeManager.ServerTimestamp;
        foreach (var info in _allInfos)
        {
            if (info.end_ts - ts <= 0)
            {
                _historyInfos.Add(info);
            }
        }

        // Newest first: end_ts 200 sorts before 100.
        _historyInfos.Sort((a, b) => { return b.end_ts - a.end_ts; });
        return _historyInfos;
    }
}
