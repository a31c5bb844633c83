/*
 * Fills the dock's training list and rebuilds it on each ShipTrainChanged event. Rows go in order:
 * one per ship already in the dock, empty slots up to room count plus expansion level, then one
 * priced lock row while the dock can still expand. A tip page showing the unlock level appears
 * when the dock has no rooms, no expansion and cannot expand.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _ShipTrainTab : TabViewBase
{
    private GameObject _objTip;
    private Text _txtTip;

    private ListView _listView;
    public override void Awake()
    {
        _objTip = transform.Find("Free_page").gameObject;
        _txtTip = transform.Find<JDText>("Free_page/Text");

        Transform tra = transform.Find<Transform>("Scroll View");
        _listView = ListView.Create<_ShipTrainItem>(tra);
    }

    public override void OnCreate()
    {
        EventCenter.Instance.ShipTrainChanged.AddListener(OnShow);
    }

    public override void OnShow()
    {
        _listView.Clear();
        _objTip.SetActive(false);
        int pos = _D_Dock._instance.GetBuildingPos();
        int dockLv = BuildingInfo.Instance.GetBuildingLv(pos);
        int curLanType = (int)_GameSceneManager.Instance.GetCurrentBaseType();
        int maxCount = Cfg.ShipDock.GetRoomCount(dockLv, curLanType);
        int expansionLv = ShipDockInfo.Instance.GetExpansionLv(pos);
        List<P_DockShipInfo> list = ShipDockInfo.Instance.GetDockShipInfos(pos);

        for (int i = 0; i < list.Count; i++)
        {
            //船组件
            P_ShipInfo shipinfo = ShipYardInfo.Instance.FindShip(list[i].ship_id);
            _listView.AddItem<_ShipTrainItem>().OnShow(shipinfo);
        }
        // 2 rooms, expansion level 1 and 1 docked ship give 1 ship row and 2 empty rows; when
        // ships already fill or exceed capacity, this loop adds nothing.
        for (int i = list.Count; i < maxCount + expansionLv; i++)
        {
            _listView.AddItem<_ShipTrainItem>().OnShow(null);
        }

        int price = Cfg.ShipDockExpansion.GetExpansionPrice(expansionLv, curLanType);

        if (Cfg.ShipDock.CanExpansion(dockLv, curLanType) && price > 0)
        {
            _listView.AddItem<_ShipTrainItem>().OnShowLock(price);
        }
        // This CanExpansion check passes 0 as the land type, while the lock-row check above passes
        // curLanType.
        if (maxCount == 0 && expansionLv == 0 && !Cfg.ShipDock.CanExpansion(dockLv, 0))
        {
            _objTip.SetActive(true);
            _txtTip.text = string.Format(Lang.Get("船坞{0}级\n解锁训练室功能"), Cfg.ShipDock.GetStartLv());
        }
    }
}
