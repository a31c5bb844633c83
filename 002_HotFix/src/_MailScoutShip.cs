/*
 * Lays out the enemy main fleet of a spy mail or battle record as up to three ship groups.
 * RefreshShipList resets the list and shows the empty note when there are no ships. Otherwise it
 * calls SortShipTeam to split spyInfo.ship into three reusable lists by fleet sequence, then adds
 * one _MailShipGroup for each non-empty list. The panel height is then set from the number of
 * groups added.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


/* 侦查邮件/战斗记录中对敌方主力战舰的共用逻辑
 */
public class _MailScoutShip : BindTransform
{
    private RectTransform _content;
    private GameObject _shipNote;
    private Text _textTitle;

    private RectTransform _thisRect;

    private ListView _listView;

    private List<P_MailShipInfo> _shipList1;
    private List<P_MailShipInfo> _shipList2;
    private List<P_MailShipInfo> _shipList3;
    
    private int _listCount;

    /// <summary>
    /// Fixed padding above and below the groups; each group adds 300 to the height.
    /// </summary>
    private int _marginTop = 153;
    private int _marginBottom = 62;

    public _MailScoutShip(Transform trans) : base(trans)
    {
        _content = transform.Find<RectTransform>("Content");
        _textTitle = transform.Find<Text>("Title");
        _shipNote = transform.Find<Transform>("Obj_note").gameObject;
        _thisRect = transform.GetComponent<RectTransform>();

        // Groups are ListItems built by the list view. Each AddItem call appends one group, which
        // RefreshShipInfo then fills.
        _listView = ListView.Create<_MailShipGroup>(null, _content, null);

        _shipList1 = new List<P_MailShipInfo>(6);
        _shipList2 = new List<P_MailShipInfo>(6);
        _shipList3 = new List<P_MailShipInfo>(6);
    }

    public void RefreshShipList(P_SpyMail spyInfo)
    {
        var shipInfo = spyInfo.ship;
        _listCount = 0;
        _listView.Clear();
        _textTitle.text = Lang.Get("主力战舰");

        // spyInfo.ship must not be null here, since its Count is read directly.
        if (shipInfo.Count == 0) 
        {
            _shipNote.SetActive(true);
            _content.gameObject.SetActive(false);
        }
        else
        {
            _shipNote.SetActive(false);
            _content.gameObject.SetActive(true);

            SortShipTeam(spyInfo);
            if (_shipList1.Count != 0)
            {
                _listView.AddItem<_MailShipGroup>().RefreshShipInfo(_shipList1, spyInfo);
                _listCount++;
            }
            if (_shipList2.Count != 0)
            {
                _listView.AddItem<_MailShipGroup>().RefreshShipInfo(_shipList2, spyInfo);
                _listCount++;
            }

            if (_shipList3.Count != 0)
            {
                _listView.AddItem<_MailShipGroup>().RefreshShipInfo(_shipList3, spyInfo);
                _listCount++;
            }
        }

        // With two non-empty groups the height is 153 + 62 + 2 * 300 = 815. With no ships it is
        // 215.
        _thisRect.sizeDelta = new Vector2(_thisRect.sizeDelta.x, _marginTop + _marginBottom + _listCount * 300);
    }

    /// <summary>
    /// Ships whose sequence from GetShipSeqBySpyInfo is not 1, 2 or 3 go into no list and are not
    /// shown. The three lists are cleared on each call, so they hold only the latest mail's ships.
    /// </summary>
    public void SortShipTeam(P_SpyMail spyInfo) 
    {
        var shipInfo = spyInfo.ship;

        _shipList1.Clear();
        _shipList2.Clear();
        _shipList3.Clear();
        for (int i = 0; i < shipInfo.Count; i++) 
        {
            switch (spyInfo.GetShipSeqBySpyInfo(shipInfo[i].team_id))
            {
                case 1:
                    _shipList1.Add(shipInfo[i]);
                    break;
                case 2:
                    _shipList2.Add(shipInfo[i]);
                    break;
                case 3:
                    _shipList3.Add(shipInfo[i]);
                    break;
            }
        }

        _shipList1.Sort(Compare);
        _shipList2.Sort(Compare);
        _shipList3.Sort(Compare);
    }

    /// <summary>
    /// Ascending battle_weight, except that weight 2 is treated as larger than any other weight.
    /// Equal weights compare as equal.
    /// </summary>
    private int Compare(P_MailShipInfo a, P_MailShipInfo b)
    {
        var aType = Cfg.Ship.GetPlayerShipData(a.ship_id).battle_weight;
        var bType = Cfg.Ship.GetPlayerShipData(b.ship_id).battle_weight;

        if (aType == bType)
        {
            return 0;
        }
        if (aType == 2)
        {
            return 1;
        }
        else if (bType == 2)
        {
            return -1;
        }
        return (aType - bType);
    }
}
