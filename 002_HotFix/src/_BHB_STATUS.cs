/*
 * Holds one shared copy of the battle status, fetched with the getBlackBattleInfo call and patched
 * by push messages. Inst creates the instance on first access. Init then seeds zero values,
 * requests the status and registers logout and push listeners. On logout the instance is dropped,
 * so the next access builds and registers a fresh one. Changes to step, end time, level or league
 * are announced through EventCenter broadcasts, and NeedRefreshBlackHoleAct is set true alongside
 * them but never cleared in this class.
 */
using System;
using System.Collections.Generic;

public class _BHB_STATUS
{
    private P_BHB_STATUS _info;
    private P_BHB_STATUS _oldInfo;
    private static _BHB_STATUS _inst;
    private List<int> _leagueInBattle = new List<int>();
    public bool NeedRefreshBlackHoleAct = false;
    
    
    public static _BHB_STATUS Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new _BHB_STATUS();
                _inst.Init();
            }

            return _inst;
        }
    }

    public bool GetInited()
    {
        // Stays false until a reply with init set to 1 replaces the zeroed defaults.
        return _info.init == 1;
    }

    public int GetInitValue()
    {
        return _info.init;
    }

    private void Init()
    {
        _info = new P_BHB_STATUS();
        _info.step = 0;
        _info.lv = 0;
        _info.start_ts = 0;
        _info.end_ts = 0;
        _info.init = 0;
        _info.league_id = 0;

        NeedRefreshBlackHoleAct = true;
        Refresh();

        EventCenter.Instance.Logout.AddListener(() =>
        {
            _inst = null;
        });

        EventCenter.Instance.Push.AddListener((id, data) =>
        {
            switch (id)
            {
                case 2073: 
                    // The stored league changes only for a status with pos 0 and a different
                    // league; a repeat of the same league changes nothing and broadcasts nothing.
                    P_BHB_FortressStatus fortostatus = _BHB_MainMod.StringToStatus(data);
                    if (fortostatus.pos == 0 && _info.league_id != fortostatus.league_id)
                    {
                        NeedRefreshBlackHoleAct = true;
                        _info.league_id = fortostatus.league_id;
                        EventCenter.Instance.BHBattleStatusChange.Broadcast();
                    }

                    break;
                case 2074:
                    
                    break;
                case 2075: 
                    NeedRefreshBlackHoleAct = true;
                    Refresh();
                    EventCenter.Instance.BHBattleOnPushState.Broadcast();
                    break;
                case 2076: 
                    if (_info != null)
                    {
                        NeedRefreshBlackHoleAct = true;
                        // Only the first '|' field is read, so '5|...' sets the level to 5; a
                        // non-numeric field makes int.Parse throw.
                        _info.lv = int.Parse(data.Split('|')[0]);
                        EventCenter.Instance.BHBattleStatusChange.Broadcast();
                    }

                    break;
                case 2077: 
                    Uinfo.Instance.ShipYard.Refresh(null);
                    break;

            }
        });
    }

    public void Ready()
    {
    }

    public int GetStep()
    {
        return _info.step;
    }

    public int GetEndTs()
    {
        return _info.end_ts;
    }

    public int GetStartTs()
    {
        return _info.start_ts;
    }

    public int GetLv()
    {
        return _info.lv;
    }

    public int GetLeague()
    {
        return _info.league_id;
    }

    public List<int> GetLeagueInBattle()
    {
        // The same list is cleared and refilled on each call, so an earlier result changes as
        // well; '3,7' gives [3, 7].
        _leagueInBattle.Clear();
        if (!string.IsNullOrEmpty(_info.league_in_battle))
        {
            foreach (string one in _info.league_in_battle.Split(','))
            {
                _leagueInBattle.Add(int.Parse(one));
            }
        }
        return _leagueInBattle;
    }

    public void Refresh()
    {
        Rpc.Send<P_BHB_STATUS>("getBlackBattleInfo", null,
            (data) =>
            {
                // The previous snapshot is kept only to compare step and end_ts, so level or
                // league changes in a reply broadcast nothing here. The first reply is compared
                // against Init's zeros.
                _oldInfo = _info;
                _info = data;
                if (_info.step != _oldInfo.step ||_info.end_ts != _oldInfo.end_ts)
                {
                    EventCenter.Instance.BHBattleStatusChange.Broadcast();
                }
            }, null, true, false, 0);
    }
}
