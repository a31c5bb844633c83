/*
 * Tracks ship and team transfers through the space tunnel. Refresh replaces the whole list from
 * the server, and the transfer calls append the record the server returns. Each change rebuilds
 * the cached ship ids and broadcasts SpaceTunnelRefresh. A SpaceVehicle push refreshes the
 * shipyard and this list before showing a completion message. Begin must run before use, since it
 * creates the lists and subscribes to pushes.
 */
using System;
using System.Collections.Generic;


public class TunnelInfo : Singleton<TunnelInfo>
{
    /// <summary>
    /// Active tunnel records; every Refresh replaces this list rather than merging into it.
    /// </summary>
    private List<P_TunnelInfo> _info;
    
    /// <summary>
    /// Ship ids from the from_ship field of every record, rebuilt after each change to _info.
    /// </summary>
    private List<int> _cacheShips;
    
    public override void Begin()
    {
        _info = new List<P_TunnelInfo>();
        _cacheShips = new List<int>();
        EventCenter.Instance.Push.AddListener((op, data) =>
        {
            if (op == (int)PushOpcode.SpaceVehicle)
            {
                Singleton<ShipYardInfo>.Instance.Refresh(null);
                Refresh(() =>
                {
                    MessageManager.Show(Lang.Get("战舰调度已完成"));
                });
            }
        });
    }

    public void Refresh(Action callback)
    {
        Rpc.Send<List<P_TunnelInfo>>("getSpaceTunnelInfo", null, delegate(List<P_TunnelInfo> data)
        {
            _info = data;
            RebuldCache();
            EventCenter.Instance.SpaceTunnelRefresh.Broadcast();
            callback?.Invoke();
        });
    }

    public void TransferShips(int pos, List<int> ids, Action callback)
    {
        // Joins the ids with commas and drops the trailing one; for example, [3, 7] gives "3,7".
        string str = "";
        for (int i = 0; i < ids.Count; i++)
        {
            str += ids[i].ToString() + ",";
        }

        str = str.Substring(0, str.Length - 1);
        Rpc.Send<P_TunnelInfo>("startBattleShipTransfer", Json.ToJsonString(pos, str), delegate(P_TunnelInfo data)
        {
            _info.Add(data);
            RebuldCache();
            
            MessageManager.Show(Lang.Get("开始调度"));
            EventCenter.Instance.SpaceTunnelRefresh.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Sends both team id lists as comma-joined strings, built the same way as in TransferShips,
    /// then appends and caches the returned record.
    /// </summary>
    public void TransferTeams(List<int> team1, List<int> team2, Action callback)
    {
        string team1Ids = "";
        for (int i = 0; i < team1.Count; i++)
        {
            team1Ids += team1[i].ToString() + ",";
        }

        team1Ids = team1Ids.Substring(0, team1Ids.Length - 1);

        string team2Ids = "";
        for (int i = 0; i < team2.Count; i++)
        {
            team2Ids += team2[i].ToString() + ",";
        }

        team2Ids = team2Ids.Substring(0, team2Ids.Length - 1);

        Rpc.Send<P_TunnelInfo>("startBattleTeamTransfer", Json.ToJsonString(team1Ids, team2Ids), delegate(P_TunnelInfo data)
        {
            _info.Add(data);
            RebuldCache();
            
            MessageManager.Show(Lang.Get("开始调度"));
            EventCenter.Instance.SpaceTunnelRefresh.Broadcast();
            callback?.Invoke();
        });
    }

    public void CancelTransfer(P_TunnelInfo info, Action callback = null)
    {
        // The record is not removed locally; the list is fetched again after the server confirms
        // the cancellation.
        Rpc.Send<P_TunnelInfo>("cancelSpaceTunnelTransfer", Json.ToJsonString(info.id), delegate(P_TunnelInfo data)
        {
            MessageManager.Show(Lang.Get("调度已取消，舰队开始返航"));

            Refresh(null);
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Splits each from_ship on both commas and bars and parses every piece; for example, "1,2|3"
    /// yields 1, 2 and 3.
    /// </summary>
    private void RebuldCache()
    {
        _cacheShips.Clear();
        if (_info == null || _info.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < _info.Count; i++)
        {
            string[] shipIds = _info[i].from_ship.Split(',', '|');
            for (int j = 0; j < shipIds.Length; j++)
            {
                _cacheShips.Add(int.Parse(shipIds[j]));
            }
        }
    }

    public List<P_TunnelInfo> GetInfo()
    {
        return _info;
    }

    /// <summary>
    /// Returns the live cached list, which the next rebuild clears and refills.
    /// </summary>
    public List<int> GetTunnelingShips()
    {
        return _cacheShips;
    }

    /// <summary>
    /// 每次调用 都重新计算一遍 通过调用频次 防止性能问题
    /// </summary>
    public List<int> GetTunnelingTeams()
    {
        // Collects the from_team ids, then the to_team ids, of records whose is_change is 1;
        // returns null only when _info is null.
        List<int> teamIds = new List<int>();
        if (_info == null)
        {
            return null;
        }
        for (int i = 0; i < _info.Count; i++)
        {
            P_TunnelInfo tunnelInfo = _info[i];
            if (tunnelInfo.is_change == 1)
            {
                string[] froms = tunnelInfo.from_team.Split(',');
                string[] tos = tunnelInfo.to_team.Split(',');
                for (int j = 0; j < froms.Length; j++)
                {
                    teamIds.Add(int.Parse(froms[j]));
                }

                for (int j = 0; j < tos.Length; j++)
                {
                    teamIds.Add(int.Parse(tos[j]));
                }
            }
        }

        return teamIds;
    }
}


public class P_TunnelInfo
{
    public int id;
    public int start_ts;
    public int end_ts;
    public int from_position;
    public int to_position;
    public string to_team;
    public string from_team;
    public string to_ship;
    public string from_ship;
    public int is_change;
    public int is_cancel;
}
