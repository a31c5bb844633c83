/*
 * For one captain, gathers the player's ships of that captain's ship type from all bases, sorts
 * them by fleet and appoints the captain to the chosen ship through CaptainInfo.AppointCaptain.
 * OnShow chooses between two panels. It uses the unique panel, with its own slot for the captain's
 * unique ship, when the captain is unique and that ship is available; otherwise it uses the normal
 * panel. _shipList then points at the active panel's list. Ships are packed into _AssignShipLine
 * rows, and each selection goes through OnSelectShip into _shipId. OnClose clears the rows and the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_SelectCaptainShip : Dialog
{
    /// <summary>
    /// Aliases _shipList1 or _shipList2, whichever belongs to the active panel; OnSelectShip and
    /// OnClose use it.
    /// </summary>
    private ListView _shipList;
    private ListView _shipList1;
    private ListView _shipList2;
    private Button _btnOk;
    private Button _closeBtn;
    private GameObject _objUniquePanel;
    private GameObject _objNormalPanel;
    private _SelectUniqueShipItem _uniqueShip;

    private int _cid;
    private int _shipId;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    protected override void InitRef()
    {
        _btnOk = transform.Find<Button>("Main/Button/Button");
        _closeBtn = transform.Find<Button>("CloseButton");
        _objUniquePanel = transform.Find("Main/Main/UniquePanel").gameObject;
        _objNormalPanel = transform.Find("Main/Main/NormalPanel").gameObject;
        _shipList1 = ListView.Create<_AssignShipLine>(transform.Find("Main/Main/UniquePanel/Scroll View"));
        _shipList2 = ListView.Create<_AssignShipLine>(transform.Find("Main/Main/NormalPanel/Scroll View2"));
        _uniqueShip = transform.Find("Main/Main/UniquePanel/UniqueHero").gameObject.AddBehaviour<_SelectUniqueShipItem>();
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // Does nothing until a ship is chosen; if that ship already has a captain the player
        // confirms first, AppointCaptain gets true, and the alert closes only after the
        // appointment completes.
        _btnOk.onClick.AddListener(() =>
        {
            if (_shipId == 0) return;   

            var mapShipToCaptain = Singleton<CaptainInfo>.Instance.ShipToCaptain;
            if (mapShipToCaptain.ContainsKey(_shipId)) // 船已指派其他类型的指挥官
            {
                var alert = Alert.YesNo(Lang.Get("{0}已经指派{1}为指挥官，确定更换指派的指挥官么？", Cfg.Ship.GetShipName(_shipId), Cfg.Captain.GetCaptainName(mapShipToCaptain[_shipId])));
                alert.SetYesCallback(() =>
                {
                    Singleton<CaptainInfo>.Instance.AppointCaptain(_cid, _shipId, true, () =>
                    {
                        alert.Close();
                        Close();
                    });
                });
            }
            else
            {
                Singleton<CaptainInfo>.Instance.AppointCaptain(this._cid, this._shipId, false, Close);
            }
        });
        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow(int cid)
    {
        _cid = cid;
        var shipType = Cfg.Captain.GetCaptainShipType(cid);
        var mapCaptainToShip = Singleton<CaptainInfo>.Instance.CaptainToShip;
        var oldShipId = 0; //当前指挥官正在指挥的船id（一个指挥官只能指挥一个船）
        if (mapCaptainToShip.ContainsKey(cid)) // 该指挥官已指派其他类型船
        {
            oldShipId = mapCaptainToShip[cid];
        }
        // Pooled list, released on both exit paths below.
        var shipsChoice = ListPool<P_ShipInfo>.Get();
        Singleton<ShipYardInfo>.Instance.FillAllShipsFromAllBase(shipsChoice, (ship) =>
        {
            return ship.type == shipType;
        });

        // Orders ships by the fleet key from GetTeamIdOrder, so unassigned ships come last.
        shipsChoice.Sort(ShipSortCompare);

        _objUniquePanel.SetActive(false);
        _objNormalPanel.SetActive(true);
        _shipList = _shipList2;

        int uniqueShipId = 0;
        if (Cfg.Captain.IsUniqueCaptain(_cid)
            && Singleton<CaptainInfo>.Instance.IsUniqueShipAvaliable(_cid))
        {
            _objUniquePanel.SetActive(true);
            _objNormalPanel.SetActive(false);
            _shipList = _shipList1;
            // The unique ship is dropped from the general list so it only shows in its own slot;
            // the loop stops right after the removal.
            uniqueShipId = Cfg.Ship.FindUniqueShip(_cid).ship_id;
            for (int i = 0; i < shipsChoice.Count; i++)
			{
                var ship = shipsChoice[i];
                if (ship.ship_id == uniqueShipId)
                {
                    shipsChoice.Remove(ship);
                    break;
                }
            }
            _uniqueShip.Refresh(uniqueShipId, oldShipId, OnSelectShip);
        }
        // Starts with one empty row; each ship is offered to the last row, and a new row is added
        // when RefreshItemIfEmpty reports that row full.
        _shipList.AddItem<_AssignShipLine>();
        for (int i = 0; i < shipsChoice.Count; i++)
		{
			 P_ShipInfo ship = shipsChoice[i];
             // The captain's current ship is not listed.
             if (oldShipId == ship.ship_id)
             {
                 continue;
             }
             if (!(_shipList._listItems.Last() as _AssignShipLine).RefreshItemIfEmpty(ship, _shipId, OnSelectShip))
             {
                _shipList.AddItem<_AssignShipLine>().RefreshItemIfEmpty(ship, _shipId, OnSelectShip);
             }
        }
        // With no candidates the OK button is hidden and the pooled list is released before
        // returning.
        if (shipsChoice.Count <= 0)
        {
            _btnOk.gameObject.SetActive(false);
            ListPool<P_ShipInfo>.Release(shipsChoice);
            return;
        }
        // Since unassigned ships sort last, the scan stops at the first one and auto-selects the
        // first fleet ship without a captain; if none qualifies, _shipId is left unchanged.
        for (int i = 0; i < shipsChoice.Count; i++)
        {
            var ship = shipsChoice[i];
            if (ship.team_id == 0)//从这里最后一排未入队不能选中，需要从开始找到最后。
            {
                break;
            }
            if (!Singleton<CaptainInfo>.Instance.IsShipHasCaptain(ship.ship_id))
            {
                _shipId = ship.ship_id;
                OnSelectShip(_shipId);
                break;
            }
        }
        // Refreshes the unique slot again so it reflects the auto-selected ship.
        if (uniqueShipId > 0) _uniqueShip.Refresh(uniqueShipId, _shipId, OnSelectShip);
        if (_shipId > 0)
        {
            _btnOk.gameObject.SetActive(true);
            // Registers the OK button and the captain id with ExposedUI.
            ExposedUI.Expose<S_CaptainShipSelectConfirmBtn>(new S_CaptainShipSelectConfirmBtn(_btnOk, _cid));
        }
        else
        {
            _btnOk.gameObject.SetActive(false);
        }

        ListPool<P_ShipInfo>.Release(shipsChoice);
    }

    /// <summary>
    /// Every selection, from a row or the unique slot, lands here: it stores the id, enables OK and
    /// pushes the id to the unique slot when shown and to each row.
    /// </summary>
    private void OnSelectShip(int selectId)
    {
        _shipId = selectId;
        _btnOk.gameObject.SetActive(true);
        if (_objUniquePanel.activeSelf) _uniqueShip.OnSelectShip(selectId);
        for (int i = 0, cnt = _shipList._listItems.Count; i < cnt; i++)
        {
            (_shipList._listItems[i] as _AssignShipLine).OnSelectShip(selectId);
        }
    }
    
    /// <summary>
    /// Lower key sorts first; with equal keys lower team_id comes first, and within one team higher
    /// qua comes first.
    /// </summary>
    private int ShipSortCompare(P_ShipInfo a, P_ShipInfo b)
    {
      int aTeamIdOrder = GetTeamIdOrder(a.team_id);
      int bTeamIdOrder = GetTeamIdOrder(b.team_id);
      if (aTeamIdOrder == bTeamIdOrder)
      {
          if(a.team_id == b.team_id) return b.qua - a.qua;
          return a.team_id - b.team_id;
      }
      return aTeamIdOrder - bTeamIdOrder;
    }

    /// <summary>
    /// Sort key: -21 gives 4000, ids accepted by IsMineFleet give 5000 and 0 gives 9999; any other
    /// team gives team_seq plus a position term. Positions of 1000 or more become 3500 minus pos,
    /// so pos 1200 gives 2300 and pos 1500 gives 2000, reversing their order.
    /// </summary>
    private int GetTeamIdOrder(int teamId)
    {
        if(teamId == -21) return 4000;
        if(FleetIds.IsMineFleet(teamId)) return 5000;
        if (teamId == 0) return 9999;
        var team = Singleton<ShipYardInfo>.Instance.GetTeamInfoByTeamId(teamId);
        int posOrder = team.pos >= 1000 ? 3500 - team.pos : team.pos;
        return team.team_seq + posOrder;
    }

    /// <summary>
    /// Clears each row and then the list that the last OnShow selected.
    /// </summary>
    protected override void OnClose()
    {
        _shipId = 0;
        _cid = 0;
        for (int i = 0; i < _shipList._listItems.Count; i++)
        {
            var tmpItem = _shipList._listItems[i] as _AssignShipLine;
            if (tmpItem != null) tmpItem.Clear();
        }
        _shipList.Clear();
    }
}
