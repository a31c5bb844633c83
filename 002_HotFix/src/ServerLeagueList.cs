/*
 * Caches league names and icons by id from getAllLeagueInfo. Begin must run first, because it
 * creates the dictionary, two fixed entries (id 0 with a localized pirate name, id 1 named "-")
 * and a push listener that reloads the list. Refresh clears and refills the dictionary, runs the
 * callback and then broadcasts UpdateServerLeagueList.
 */
using System;
using System.Collections.Generic;

public class ServerLeagueList : Singleton<ServerLeagueList>
{
    private Dictionary<int, P_LeagueBasicInfo> _infoList;
    private P_LeagueBasicInfo _pirateLeague;
    private P_LeagueBasicInfo _playerDefaultLeague;
    public P_LeagueInfo Info { get; private set; }
    public override void Begin()
    {
        base.Begin();
        _infoList = new Dictionary<int, P_LeagueBasicInfo>();
        EventCenter.Instance.AddPushListener((int)PushOpcode.UpdateLeagueUserList, (id, data) => //军团联盟页面更新
        {
            Refresh(null);
        });
        _pirateLeague = new P_LeagueBasicInfo { id=0, name = Lang.Get("海盗"), icon = "" };
        _playerDefaultLeague = new P_LeagueBasicInfo { id=1, name = "-", icon = "" };
    }
    public void Refresh(Action callback)
    {
        Rpc.SendWithTouchBlocking<List<P_LeagueBasicInfo>>("getAllLeagueInfo", null, (data) => {
            _infoList.Clear();
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    SetLeague(data[i].id, data[i]);
                }
            }
            JDDebug.Dump(_infoList, "getAllLeagueInfo");
            if (callback != null)
            {
                callback();
            }
            EventCenter.Instance.UpdateServerLeagueList.Broadcast();
        });
    }
    public void SetLeague(int id, P_LeagueBasicInfo info)
    {
        // Inserts or replaces the entry, so a repeated id in a reply keeps the last one.
        if (_infoList.ContainsKey(id))
        {
            _infoList[id] = info;
        }
        else
        {
            _infoList.Add(id, info);
        }
    }

    public P_LeagueBasicInfo GetLeagueBasicInfo(int league_id)
    {
        // Zero or negative ids use the pirate entry, and id 1 uses the "-" entry, before the
        // dictionary is checked. -5 returns the pirate entry, and an unknown 42 falls back to "-".
        if (league_id <= 0)
        {
            league_id = 0;
        }

        switch (league_id)
        {
            case 0:
                {
                    return _pirateLeague;
                }
            case 1:
                {
                    return _playerDefaultLeague;
                }
        }
        P_LeagueBasicInfo basicInfo;
        if (!_infoList.TryGetValue(league_id, out basicInfo))
        {
            basicInfo = _playerDefaultLeague;
        }
        return basicInfo;
    }

    public string GetLeagueName(int leagueId)
    {
        return GetLeagueBasicInfo(leagueId).name;
    }

    public string GetLeagueIcon(int leagueId)
    {
        return GetLeagueBasicInfo(leagueId).icon;
    }

    public bool CheckLeagueExist(int league_id, bool includeNonLeague = true)
    {
        // With includeNonLeague true, id 1 also counts as existing; id 0 always does.
        if (includeNonLeague)
        {
            return _infoList.ContainsKey(league_id) || league_id == 1 || league_id == 0;
        }
        else
        {
            return _infoList.ContainsKey(league_id) || league_id == 0;
        }
    }
}
public class P_LeagueBasicInfo
{
    public int id;
    public string name;
    public string icon;
}
