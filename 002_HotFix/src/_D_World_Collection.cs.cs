/*
 * Shows a full-screen two-tab dialog. Tab 0 lists the exploration ship slots with their
 * resource-collection state, and tab 1 lists saved map locations. RefreshResFarming records the
 * fleet update version and asks the server for collection records. OnResCollectInfo merges those
 * records with repairing ships and en-route fleet actions into per-ship maps, then builds one row
 * per slot. Update re-requests when the fleet version advances. Several EventCenter events also
 * trigger a refresh, most of them only while the dialog is shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 藏宝图界面
/// </summary>
public class _D_World_Collection : DialogWithTabs
{
    private bool NewOpenTag = true;

    /// <summary>
    /// Slots keyed by index_pos, which runs from 1.
    /// </summary>
    Dictionary<int, P_ExploreShip> _exploreShips = new Dictionary<int, P_ExploreShip>();
    /// <summary>
    /// En-route fleet actions keyed by the single ship id parsed from ship_ids.
    /// </summary>
    Dictionary<int, P_FleetAction_common> _resactionList = new Dictionary<int, P_FleetAction_common>();
    //收集返回中（所有未采矿的出征舰队)
    List<int> _inactionShipIds = new List<int>();
    /// <summary>
    /// Farming records and converted repair trips, keyed by ship id.
    /// </summary>
    Dictionary<int, P_ResplanetFarming> _resActList = new Dictionary<int, P_ResplanetFarming>();

    /// <summary>
    /// 自轄區域
    /// </summary>
    public static int[] area_list = new int[]{
        6,
        7,
        8,
        11,
        12,
        13,
        16,
        17,
        18,
    };


    private ListView[] _listList;
    private GameObject _noneLog;

    /// <summary>
    /// Tab位置
    /// </summary>
    private Vector3[] _tabBtnPos;
    /// <summary>
    /// Tab标题
    /// </summary>
    private Text[] _tabTitle;
    /// <summary>
    /// Tab按钮
    /// </summary>
    private Button[] _tabBtns;
    /// <summary>
    /// Tab
    /// </summary>
    private TabViewBase[] _tabs;

    /// <summary>
    /// The fleet update version as of the last request. Update compares it against the current
    /// version.
    /// </summary>
    public int _ver = 0;
    MapSearchInfo mapSearch;


    public override bool IsFullScreen() { return true; }
    public override void Update()
    {
        // RefreshResFarming sets _ver before sending, so each version change triggers only one
        // request.
        if (_ver < Singleton<WorldFleetInfo>.Instance.GetFleetUpdVer())
            RefreshResFarming();
    }

    protected override void InitRef()
    {
        // Index 0 is the resource list and index 1 the collection list. ShowCollect and
        // OnResCollectInfo rely on this order.
        _listList = new ListView[] {
			ListView.Create<_worldCollection_ResItem>(cuh.Transform("ScrollView_01")),
			ListView.Create<_WorldCollectionListItem>(cuh.Transform("ScrollView_02")),
		};
        _noneLog = cuh["GO_NoneLog4"];

        // SetTabState hands out these positions in order to the active tab buttons.
        _tabBtnPos = new Vector3[]{
			new Vector3(129, -28), new Vector3(293, -28),
		};
        _tabTitle = new Text[] {
			cuh.Text("Text_TabTitle1"),
			cuh.Text("Text_TabTitle2"),
		};
        _tabBtns = new Button[] {
			cuh.Button("Btn_Tab1"),
			cuh.Button("Btn_Tab2"),
		};
        _tabs = new TabViewBase[] {
			cuh.GetGO("Tab01").AddBehaviour<TabViewBase>(),
			cuh.GetGO("Tab02").AddBehaviour<TabViewBase>(),
		};

        // This push code triggers a refresh even when the dialog is hidden. The other three
        // listeners check that the dialog is shown first.
        EventCenter.Instance.Push.AddListener((code, data) =>
        {
            if(code == 2068)
                RefreshResFarming();
        });
        EventCenter.Instance.MineShipRefresh.AddListener((pos) =>
        {
            if (DialogManager.IsDialogShown("_D_World_Collection"))
                RefreshResFarming();
        });
        EventCenter.Instance.MineSlotUnlock.AddListener(() =>
        {
            if (DialogManager.IsDialogShown("_D_World_Collection"))
                RefreshResFarming();
        });
        EventCenter.Instance.FleetActionChange_Resfarm.AddListener(() =>
        {
            if (DialogManager.IsDialogShown("_D_World_Collection"))
                RefreshResFarming();
        });
    }



    protected override void OnCreate()
    {
        base.OnCreate();
        mapSearch = Uinfo.Instance.MapSearch;
        for (var i = 0; i < 2; i++)
        {
            RegisterTab(_tabs[i], _tabBtns[i]);
        }
        helpType = HelpType.Rebel;

        _tabTitle[0].text = Lang.Get("资源采集");
        _tabTitle[1].text = Lang.Get("我的收藏");
    }

    /// <summary>
    /// 设置Tab的位置
    /// </summary>
    private void SetTabState()
    {
        // Packs active buttons from the left. Example: if only Btn_Tab2 is active, it gets (129,
        // -28).
        var index = 0;
        for (int i = 0; i < _tabBtns.Length; i++)
        {
            if (_tabBtns[i].gameObject.activeSelf)
            {
                _tabBtns[i].gameObject.GetComponent<RectTransform>().anchoredPosition3D = _tabBtnPos[index];
                index++;
            }
        }
    }

    public void OnShow(int tab = -1)
    {
        // Because tab is reset to -1 here, the SwitchTab(0) branch is the one taken whatever the
        // caller passes.
        tab = -1;
        // Forces OnTabSwitch to run even when the dialog reopens on the tab it was last on.
        NewOpenTag = true;

        SetTabState();
        RefreshCollections();
        var _building = Uinfo.Instance.Building;
        // The collections request is already sent before this check closes the dialog.
        if (!_building.IsBuildingActive(26))
        {
            Close();
            Alert.Ok(Lang.Get("星际议会还未开启"));
            return;
        }

        _tabBtns[0].gameObject.SetActive(true);

        RefreshResFarming();
        if (tab == -1) SwitchTab(0);
        else SwitchTab(tab);
    }

    public void RefreshCollections()
    {
        // The list is built only in the callback, once mapSearch has filled CollectionList.
        mapSearch.GetCollectionInfo(() =>
        {
            var dic = mapSearch.CollectionList;
            ShowCollect(dic);
        });
    }

    protected override void OnTabSwitch(int oldTabIndex, int newTabIndex)
    {
        // A same-tab switch is ignored, except for the first switch after OnShow.
        if (oldTabIndex == newTabIndex && NewOpenTag == false) return;
        NewOpenTag = false;
        if (newTabIndex == 0) helpType = HelpType.FallRes;
        else if (newTabIndex == 1) helpType = HelpType.Planet;
        var _mapSearch = Uinfo.Instance.MapSearch;
    }

    /// <summary>
    /// Rebuilds the collection list from scratch and shows the empty placeholder when there are no
    /// entries.
    /// </summary>
    private void ShowCollect(Dictionary<int, P_WorldUnitInfo_sim> list)
    {
        _listList[1].Clear();
        foreach (var _site in list)
        {
            _listList[1].AddItem<_WorldCollectionListItem>().SetCollectionInfo(_site.Value, this);
        }

        if (list.Count == 0)
            _noneLog.SetActive(true);
        else
            _noneLog.SetActive(false);


    }

    public void GotoPos(int planet_id)
    {
        WorldConfig.WorldController.EnterWorld(true, planet_id);
    }

    private void OnResCollectInfo(List<P_ResplanetFarming> _resList)
    {
        _ver = Singleton<WorldFleetInfo>.Instance.GetFleetUpdVer();
        _listList[0].Clear();
        _inactionShipIds.Clear();
        _resactionList.Clear();
        _exploreShips.Clear();

        // Dictionary.Add throws if two slots share an index_pos.
        foreach (var _exploreShip in Singleton<ExploreShipsInfo>.Instance.MineSlots)
        {
            _exploreShips.Add(_exploreShip.index_pos, _exploreShip);
        }
        JDDebug.Dump(Singleton<ExploreShipsInfo>.Instance.MineShips, "Uinfo.Instance.StarMeeting.MineShips");

        foreach (var action in Singleton<WorldFleetInfo>.Instance.GetPlayerFleetAction(false))
        {
            if (action.GetActionType() == FleetActionType.GotoRes
                || action.GetActionType() == FleetActionType.GarrisonOrRepair_onway)
            {
                // int.Parse expects ship_ids to hold a single id and throws on anything else. For
                // duplicate ships, the last action overwrites the earlier one.
                var shipid = int.Parse(action.ship_ids);
                if (_resactionList.ContainsKey(shipid))
                    _resactionList[shipid] = action;
                else
                    _resactionList.Add(shipid, action);
            }
        }

        // Orders the records by wrid, highest first.
        _resList.Sort((a, b) =>
        {
            if (a.wrid < b.wrid) return 1;
            else if (a.wrid > b.wrid) return -1;
            else return 0;
        });
        _resActList.Clear();
        for (var i = 0; i < _resList.Count; i++)
        {
            // Add throws if two records share a ship id.
            _resActList.Add((int.Parse(_resList[i].ship_ids)), _resList[i]);
        }

        var _repairingShips = Singleton<WorldFleetInfo>.Instance.GetRepairingShips();
        for (int i = 0; i < _repairingShips.Count; i++)
        {
            var _act = _repairingShips[i];
            // Repair trips are recast as farming records with itemid -1, so the same SetInfo
            // overload can show them. Add throws if that ship already has a record.
            _resActList.Add(int.Parse(_act.ship_ids), new P_ResplanetFarming
            {
                planet_id = _act.aim_pos,
                ship_ids = _act.ship_ids,
                itemid = -1,
                wrid = _act.id,
                start_ts = _act.ts_start,
                end_ts = _act.ts_end,
                ship_id = int.Parse(_act.ship_ids)
            });
        }
        var showMineSiteCount = Singleton<ExploreShipsInfo>.Instance.MaxExploreSlotCount;
        // Builds exactly one row for each slot index from 1 to MaxExploreSlotCount.
        for (int i = 0, _max = showMineSiteCount; i < _max; i++)
        {
            var _pos = i + 1;
            if (_exploreShips.ContainsKey(_pos))
            {
                var _exploreShip = _exploreShips[_pos];
                // Precedence: farming or repair record first, then en-route action, then an idle
                // ship (ship_id > 0), then an empty slot. Indexes missing from MineSlots show as
                // locked. Example: max 3 with slots 1 and 2 present makes slot 3 locked.
                if (_resActList.ContainsKey(_exploreShip.ship_id))
                {
                    _listList[0].AddItem<_worldCollection_ResItem>().SetInfo(_exploreShip, _resActList[_exploreShip.ship_id]);
                }
                else if (_resactionList.ContainsKey(_exploreShip.ship_id))
                {
                    _listList[0].AddItem<_worldCollection_ResItem>().SetInfo(_exploreShip, _resactionList[_exploreShip.ship_id]);
                }

                else if (_exploreShip.ship_id > 0)
                {
                    _listList[0].AddItem<_worldCollection_ResItem>().SetInfo(_exploreShip);
                }
                else
                {
                    _listList[0].AddItem<_worldCollection_ResItem>().SetEmpty(_exploreShip);
                }
            }
            else
            {
                _listList[0].AddItem<_worldCollection_ResItem>().SetLocked(_pos);
            }
        }
    }

    public void RefreshResFarming()
    {
        // Set before sending, and set again in the reply, so Update does not re-request while this
        // call is pending.
        _ver = Singleton<WorldFleetInfo>.Instance.GetFleetUpdVer();
        Rpc.Send<List<P_ResplanetFarming>>("getUserResCollectInfo",
            null,
            OnResCollectInfo);
    }
}

public static class MapSearchType
{
    /// <summary>
    /// Public static mutable fields rather than constants, so any code can reassign them.
    /// </summary>
    public static int Res = 2, Planet = 3;
}
