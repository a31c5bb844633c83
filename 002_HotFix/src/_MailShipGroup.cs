/*
 * Fills one fleet group of six fixed ship slots under a title. RefreshShipInfo rejects an empty
 * list or one with more than six ships, then titles the group from the first ship's team_id and
 * hides every slot. It then asks Cfg.Ship.SortOrder for a slot per ship based on battle weights.
 * Only slots given a ship are shown again, so leftover slots from an earlier call stay hidden.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public class _MailShipGroup : ListItem
{
    private Text _shipGroup;
    private _MailScoutShipItem[] _ships;
    private List<int> _shipWeight;

    public override void OnCreate()
    {
        _shipGroup = transform.Find<Text>("Airship/Title/_txtIndexTitle");
        _ships = new _MailScoutShipItem[]{
              new _MailScoutShipItem(transform.Find("Airship/_shipItemRoot/_shipItem (0)"))
            , new _MailScoutShipItem(transform.Find("Airship/_shipItemRoot/_shipItem (1)"))
            , new _MailScoutShipItem(transform.Find("Airship/_shipItemRoot/_shipItem (2)"))
            , new _MailScoutShipItem(transform.Find("Airship/_shipItemRoot/_shipItem (3)"))
            , new _MailScoutShipItem(transform.Find("Airship/_shipItemRoot/_shipItem (4)"))
            , new _MailScoutShipItem(transform.Find("Airship/_shipItemRoot/_shipItem (5)"))
        };
        _shipWeight = new List<int>(6);
    }

    public void RefreshShipInfo(List<P_MailShipInfo> shipInfo, P_SpyMail spyInfo) 
    {
        if (shipInfo.Count == 0) 
        {
            throw new Exception("a team ship count shouldn't == 0");
        }

        // The title comes from the first ship alone, so the list is expected to hold a single
        // team.
        int teamId = shipInfo[0].team_id;

        if (shipInfo.Count > 6) 
        {
            throw new Exception("a team ship count shouldn't > 6 teamid=" + teamId);
        }

        string title;

        // Team ids 0 and 5 have fixed localized titles. Any other id is named through the spy
        // info.
        if (teamId == 0)
        {
            title = Lang.Get("神盾局战舰");
        }
        else if (teamId == 5)
        {
            title = Lang.Get("军港守卫");
        }
        else 
        {
            title = Lang.Get(spyInfo.GetTeamNameBySpyInfo(teamId));
        }

        _shipGroup.text = title;

        for (int i = 0; i < _ships.Length; i++) 
        {
            _ships[i].SetVisible(false);
        }

        _shipWeight.Clear();

        for (int i = 0; i < shipInfo.Count; i++) 
        {
            var weight = Cfg.Ship.GetPlayerShipData(shipInfo[i].ship_id).battle_weight;
            _shipWeight.Add(weight);
        }

        var orders = Cfg.Ship.SortOrder(_shipWeight);

        for (int i = 0; i < orders.Length; i++) 
        {
            // Each order value is a 1-based slot, and 0 leaves that ship undrawn. A value of 3
            // puts shipInfo[i] in slot index 2.
            if (orders[i] != 0)
            {
                _ships[orders[i] - 1].SetVisible(true);
                _ships[orders[i] - 1].RefreshShipInfo(shipInfo[i]);
            }
        }
    }
}
