/*
 * Dialog for replacing or removing the ship in a fleet's top slot, with a filtered and sorted list
 * of candidate ships below it. Each entry point (OnShow for a ship and fleet id, OnShow for an
 * explore ship, OnShowInFrame with a callback) records the top ship, fleet id and position and
 * fills the top panel, then switches the type tab. The tab switch event runs SwitchTabContent and
 * then RefreshList, which picks a list builder by fleet kind. Builders collect ships into the
 * shared _cacheShips through a pooled scratch list. Cells report expansion back through
 * RebuildContent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_ChangeBattleFleet : Dialog
{
    Text _title;

    ListView _listView;

    Image _currentShipIcon;
    Image _currentShipIconBg;
    Image _imgShipType;
    Text _currentShipLvAndName;
    Text _currentShipRobotNum;
    Button _btnDown;
    Button _closeBtn; //关闭界面的按钮
    GameObject _currentBusy;
    GameObject _currentFree;
    GameObject _freePage;
    Text _txtScore;
    Slider[] _sliderAttributes;
    Text[] _textValue;
    Text _txtWeapon;
    RectTransform _shipContent;
    RectTransform _bgContent;
    RectTransform _content;
    ShipTypeTabs _shipTypeTabs;
    Image _imgTeamId;
    Text _textTeamId;

    Transform _itemsContent;

    /// <summary>
    /// Selected ship-type tab, where 0 means all types; SwitchTabContent sets it before each
    /// rebuild and TabTypeFilter reads it while the builders collect ships.
    /// </summary>
    int _tabIndex = 0;
    /// <summary>
    /// Start position of the list content, captured once in OnCreate; OnTabSwitch restores it so
    /// each tab opens scrolled back to its initial place.
    /// </summary>
    Vector3 _originPos;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }


    /// <summary>
    /// Ship in the top slot; may be null, in which case RefreshTop shows the empty layout. It is
    /// also passed to each non-mine cell as the ship being replaced.
    /// </summary>
    P_ShipInfo _topShip;
    /// <summary>
    /// Set only by the explore-ship OnShow overload and read by the mine branch of the remove
    /// button and by RefreshList_Mine; the other entry points leave it as it was.
    /// </summary>
    P_ExploreShip _topMineShip;

    /// <summary>
    /// _teamId selects both the list builder and the remove action, with -2 selecting the dock
    /// path. _pos is the building position passed to cells and to the shield and dock removals; it
    /// is 0 unless OnShow receives one.
    /// </summary>
    int _teamId;
    int _pos;

    /// <summary>
    /// Heights set by RefreshTop: the ...1 pair while a top ship is shown, the ...2 pair when the
    /// slot is empty, so the list area grows by 100 and 96 units when the top panel collapses.
    /// </summary>
    const float BgHeight1 = 740;
    const float BgHeight2 = 840;
    const float ContHeight1 = 604;
    const float ContHeight2 = 700;


    // 展开的id
    int _showShipId;

    bool _isMine;   //是否是驻守的

    List<P_ShipInfo> _cacheShips;   //用来缓存可用的战舰数据
    /// <summary>
    /// Set only by OnShowInFrame and cleared by both OnShow overloads; passed to cells in the
    /// main-force, shield and dock lists but not in the mine list.
    /// </summary>
    System.Action<int> _callback;

    public override bool IsFullScreen()
    {
        return false;
    }

    /// <summary>
    /// Runs once: captures the scroll content and its start position, wires the tabs, and binds the
    /// close and remove buttons.
    /// </summary>
    protected override void OnCreate()
    {
        _cacheShips = new List<P_ShipInfo>();

        _itemsContent = _listView.ScrollRect.content;
        _originPos = _itemsContent.localPosition;

        _shipTypeTabs.Create(SwitchTab);
        // This event is what drives every list rebuild, through OnTabSwitch.
        _shipTypeTabs.TabHelper.OnTabSwitch += OnTabSwitch;

        _closeBtn.onClick.AddListener(Close);

        // The handler reads the fleet fields at click time, so it acts on whichever entry point
        // ran last, and every branch passes Close as the completion callback. All paths except the
        // dock path first ask whether to unload the removed ship's equipment, captain, radar and
        // particle matrix: Yes sends ReturnEquip, No sends NotReturnEquip.
        _btnDown.onClick.AddListener(() =>
        {
            // Needs both a mine fleet id and _isMine, because only the explore-ship entry point
            // sets _topMineShip.
            if (FleetIds.IsMineFleet(_teamId) && _isMine)//某个联盟的联合舰队
            {
                var alert = Alert.YesNo(Lang.Get("是否将下阵战舰的装备、舰长、雷达和粒子矩阵全部卸下？"));
                alert.SetYesCallback(() =>
                {
                    Singleton<ExploreShipsInfo>.Instance.PutOffMineShip(_topMineShip, ExploreShipActionEnum.ReturnEquip, Close);
                    alert.Close();
                });
                alert.SetNoCallback(() =>
                {
                    Singleton<ExploreShipsInfo>.Instance.PutOffMineShip(_topMineShip, ExploreShipActionEnum.NotReturnEquip, Close);
                    alert.Close();
                });
            }
            else if (FleetIds.IsShieldFleet(_teamId))
            {
                var alert = Alert.YesNo(Lang.Get("是否将下阵战舰的装备、舰长、雷达和粒子矩阵全部卸下？"));
                alert.SetYesCallback(() =>
                {
                    // Shield removal is keyed by building position as well as by the top ship.
                    Singleton<StarMeetingInfo>.Instance.TakeDownSdShip(_pos, ExploreShipActionEnum.ReturnEquip, _topShip, Close);
                    alert.Close();
                });
                alert.SetNoCallback(() =>
                {
                    Singleton<StarMeetingInfo>.Instance.TakeDownSdShip(_pos, ExploreShipActionEnum.NotReturnEquip, _topShip, Close);
                    alert.Close();
                });
            }
            else if (_teamId == -2)
            {
                // Dock slot: removes by position and ship id at once with no prompt. It reads
                // _topShip.ship_id, so a top ship must be set.
                Singleton<ShipDockInfo>.Instance.PutDownTrainingShip(_pos, _topShip.ship_id, Close);
            }
            else
            {
                var alert = Alert.YesNo(Lang.Get("是否将下阵战舰的装备、舰长、雷达和粒子矩阵全部卸下？"));
                alert.SetYesCallback(() =>
                {
                    // Any other fleet id removes the ship from its battle fleet by ship id.
                    Singleton<ShipYardInfo>.Instance.TakeDownBattleShip(_topShip.ship_id, ExploreShipActionEnum.ReturnEquip, Close);
                    alert.Close();
                });
                alert.SetNoCallback(() =>
                {
                    Singleton<ShipYardInfo>.Instance.TakeDownBattleShip(_topShip.ship_id, ExploreShipActionEnum.NotReturnEquip, Close);
                    alert.Close();
                });
            }
        });
    }

    /// <summary>
    /// Rewinds and reactivates the content, rebuilds the list for newTab, then shows the empty page
    /// only when no child is active (activeSelf). For example, if all three children of the content
    /// are inactive, _freePage is shown.
    /// </summary>
    void OnTabSwitch(int oldTab, int newTab)
    {
        var trans = _itemsContent.transform;
        trans.gameObject.SetActive(true);       //先把内容容器开启，再来判断
        trans.localPosition = _originPos;

        SwitchTabContent(newTab);

        var count = trans.childCount;
        for (int i = 0; i < count; i++)
        {
            var act = trans.GetChild(i).gameObject.activeSelf;
            if (act)
            {
                _freePage.SetActive(false);
                return;
            }
        }
        _freePage.SetActive(true);
    }

    /// <summary>
    /// Hides the remove button (the builders turn it back on), fills the top panel and clears
    /// _isMine. It then uses the M_ShipSetAtk mark to pick the starting tab.
    /// </summary>
    public void OnShow(P_ShipInfo shipInfo, int teamid, int buildingPos = 0)
    {
        _callback = null;
        _teamId = teamid;
        _pos = buildingPos;
        _btnDown.gameObject.SetActive(false);

        _topShip = shipInfo;
        RefreshTop(shipInfo);

        _isMine = false;

        //设置标题
        if (FleetIds.IsMainForceFleet(_teamId))
            _title.text = Lang.Get("更换出战战舰");
        else
            _title.text = Lang.Get("更换部署战舰");

        //从准备战斗界面，选一艘非主力的战舰顶上去,选战舰时，自动调到这个战舰所在类型的选项  
        M_ShipSetAtk mark = SingletonMark<M_ShipSetAtk>.TryGetMark();
        // ResetShipId runs before the _shipId test below, so that test sees the mark after the
        // reset. With no mark or no ship id, tab 0 (all types) is used.
        if (mark != null && mark._fleetId > 0)
        {
            mark.ResetShipId();
        }
        if (mark != null && mark._shipId > 0)
        {
            SwitchTab(mark._shipType);
        }
        else
        {
            SwitchTab(0);
        }
    }

    /// <summary>
    /// 4.11新增的我方联合舰队替换顶部战舰
    /// </summary>
    public void OnShow(P_ExploreShip mineShipInfo)
    {
        // An explore ship with ship_id 0 is an empty slot: _topShip becomes null, _teamId becomes
        // 0 and the free layout is shown. Otherwise the shipyard ship supplies the fleet id from
        // its own team_id. _isMine routes RefreshList to the mine list unless that id is a
        // main-force or shield fleet, which are tested first.
        _callback = null;
        _topMineShip = mineShipInfo;
        _topShip = _topMineShip.ship_id == 0
            ? null
            : Singleton<ShipYardInfo>.Instance.FindShip(mineShipInfo.ship_id);

        _teamId = _topMineShip.ship_id == 0 ? 0 : _topShip.team_id;
        _isMine = true;

        RefreshTop(_topShip);

        //设置标题
        _title.text = Lang.Get("更换部署战舰");

        SwitchTab(0);
    }

    /// <summary>
    /// 跳转到战斗界面用
    /// </summary>
    /// <param name="shipId"></param>
    /// <param name="teamid"></param>
    /// <param name="callback"></param>
    public void OnShowInFrame(int shipId, int teamid, System.Action<int> callback)
    {
        // This is the only path that stores a callback for the cells. The top ship is looked up by
        // id, and _isMine is cleared, so the mine list is chosen by fleet id alone.
        _callback = callback;
        P_ShipInfo shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(shipId);
        _teamId = teamid;
        _pos = 0;
        _btnDown.gameObject.SetActive(false);

        _topShip = shipInfo;
        RefreshTop(shipInfo);

        _isMine = false;

        //设置标题
        _title.text = Lang.Get("更换出战战舰");

        SwitchTab(0);
    }

    /// <summary>
    /// When type is already the current tab, SetTabCanSwitch runs first, so asking again for the
    /// same index still goes through the helper. This is how each entry point can force a rebuild
    /// on tab 0.
    /// </summary>
    public void SwitchTab(int type)
    {
        if (_shipTypeTabs.TabHelper.CurrentTabIndex == type)
        {
            _shipTypeTabs.TabHelper.SetTabCanSwitch();
        }
        _shipTypeTabs.TabHelper.SwitchTab(type).OnShow();
    }

    /// <summary>
    /// 1-6切换之一
    /// </summary>
    /// <param name="type"></param>
    void SwitchTabContent(int type)
    {
        // The index must be stored before the rebuild, because the filter reads it while ships are
        // collected.
        _tabIndex = type;
        RefreshList(_topShip);
    }

    /// <summary>
    /// Builders are tried in a fixed order: main force, shield, mine (fleet id or _isMine), dock
    /// (-2). Any other id only empties the list and cache and leaves _btnDown unchanged, so after
    /// OnShow the button stays hidden.
    /// </summary>
    void RefreshList(P_ShipInfo shipInfo)
    {
        //主力舰队
        if (FleetIds.IsMainForceFleet(_teamId))
        {
            RefreshList_MainForce(shipInfo);
        }
        // 护盾
        else if (FleetIds.IsShieldFleet(_teamId))
        {
            RefreshList_Shield(shipInfo);
        }
        // 我方
        else if (FleetIds.IsMineFleet(_teamId) || _isMine)
        {
            RefreshList_Mine(shipInfo);
        }
        // 船坞
        else if (_teamId == -2)
        {
            RefreshList_Dock(shipInfo);
        }
        //训练星
        else
        {
            _listView.Clear();
            _cacheShips.Clear();
        }
    }

    /// <summary>
    /// Lists idle ships at the current base that pass the tab filter, sorted by
    /// ShipSortCompare_MineOrShield. Tunneling ships are dropped only when cells are created, so
    /// they remain in _cacheShips.
    /// </summary>
    void RefreshList_Shield(P_ShipInfo shipInfo)
    {
        _listView.Clear();
        _cacheShips.Clear();
        int currentPos = _GameSceneManager.Instance.GetCurrentBasePos();
        //由于服务器可能没更新数据，这里要过滤一下，正在启程的战舰
        List<int> tunnelShips = Singleton<TunnelInfo>.Instance.GetTunnelingShips();

        // Pooled scratch list: it is filled, sorted, copied into _cacheShips and cleared before it
        // goes back to the pool.
        List<P_ShipInfo> cacheList = ListPool<P_ShipInfo>.Get();

        Singleton<ShipYardInfo>.Instance.FillIdleShipsFromPos(currentPos, cacheList, TabTypeFilter);
        if (cacheList.Count > 0)
        {
            cacheList.Sort(ShipSortCompare_MineOrShield);
            _cacheShips.AddRange(cacheList);
            cacheList.Clear();
        }

        ListPool<P_ShipInfo>.Release(cacheList);

        _btnDown.gameObject.SetActive(true);

        int count = _cacheShips.Count;
        for (int i = 0; i < count; i++)
        {
            P_ShipInfo ship = _cacheShips[i];
            if (!tunnelShips.Contains(ship.ship_id))
            {
                var cell = _listView.AddItem<_FleetSelectItem>();
                // Each cell receives the expanded id so it can restore its expansion after a
                // rebuild, and RebuildContent so it can change which cell is expanded.
                cell.Refresh(shipInfo, ship.ship_id, _teamId, RebuildContent, _callback, _showShipId, _pos);
            }
        }
    }

    //星堡基础排序
    int ShipSortCompare_MineOrShield(P_ShipInfo a, P_ShipInfo b)
    {
        // Sorts quality high to low, then level, config score and ship id, each high to low.
        // Example: with equal qua 5, a at lv 30 and b at lv 20 give 20 - 30 = -10, so a comes
        // first.
        if (a.qua != b.qua)
        {
            return b.qua - a.qua;
        }
        if (a.ship_lv != b.ship_lv)
        {
            return b.ship_lv - a.ship_lv;
        }
        var aScore = Cfg.Ship.GetShipScore(a.ship_id);
        var bScore = Cfg.Ship.GetShipScore(b.ship_id);
        if (aScore != bScore)
        {
            return bScore - aScore;
        }
        return b.ship_id - a.ship_id;
    }

    /// <summary>
    /// Lists idle ships gathered for position 100, sorted like the shield list. The current top
    /// ship and tunneling ships get no cell. Cells use RefreshMine with the explore-ship entry and
    /// receive no callback.
    /// </summary>
    void RefreshList_Mine(P_ShipInfo shipInfo)
    {
        _listView.Clear();
        _cacheShips.Clear();
        //由于服务器可能没更新数据，这里要过滤一下，正在启程的战舰
        List<int> tunnelShips = Singleton<TunnelInfo>.Instance.GetTunnelingShips();

        List<P_ShipInfo> cacheList = ListPool<P_ShipInfo>.Get();

        Singleton<ShipYardInfo>.Instance.FillIdleShipsFromPos(100, cacheList,TabTypeFilter);
        if (cacheList.Count > 0)
        {
            cacheList.Sort(ShipSortCompare_MineOrShield);
            _cacheShips.AddRange(cacheList);
            cacheList.Clear();
        }
            
        ListPool<P_ShipInfo>.Release(cacheList);

        _btnDown.gameObject.SetActive(true);

        int count = _cacheShips.Count;
        for (int i = 0; i < count; i++)
        {
            P_ShipInfo ship = _cacheShips[i];
            if (_topMineShip == null || ship.ship_id != _topMineShip.ship_id)
            {
                if (!tunnelShips.Contains(ship.ship_id))
                {
                    var cell = _listView.AddItem<_FleetSelectItem>();
                    cell.RefreshMine(_topMineShip, ship.ship_id, _teamId, RebuildContent, _showShipId, _pos);
                }
            }
        }
    }

    /// <summary>
    /// Batches are added in a fixed order. First come the current base's fleets, then its mine or
    /// shield ships. Then, for each other base in BasePosOrder, its fleets and its mine or shield
    /// ships. Last come idle ships from all bases. Fleets in StageInfo.FleetIds are skipped, and
    /// every filter drops ships already in the dock. Each batch is sorted on its own, so the batch
    /// order holds and sorting only reorders ships within a batch.
    /// </summary>
    void RefreshList_Dock(P_ShipInfo shipInfo)
    {
        _listView.Clear();
        _cacheShips.Clear();
        int currentPos = _GameSceneManager.Instance.GetCurrentBasePos();
        List<P_ShipTeamInfo> curBase = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(currentPos);
        List<int> expeditionFleetIds = Singleton<StageInfo>.Instance.FleetIds;
        List<P_ShipInfo> cacheList = ListPool<P_ShipInfo>.Get();
        for (int i = 0; i < curBase.Count; i++)
        {
            int fleetId = curBase[i].team_id;
            if (!expeditionFleetIds.Contains(fleetId))
            {
                Singleton<ShipYardInfo>.Instance.FillShipsFromTeam(fleetId, cacheList, (ship) => { return TabTypeFilter(ship) && !Singleton<ShipDockInfo>.Instance.Contains(ship.ship_id); });
                if (cacheList.Count > 0)
                {
                    cacheList.Sort(ShipSortCompare_Dock);
                    _cacheShips.AddRange(cacheList);
                    cacheList.Clear();
                }
            }
        }

        Singleton<ShipYardInfo>.Instance.FillMineOrShieldShipsFromPos(currentPos, cacheList, (ship) => { return TabTypeFilter(ship) && !Singleton<ShipDockInfo>.Instance.Contains(ship.ship_id); });
        if (cacheList.Count > 0)
        {
            cacheList.Sort(ShipSortCompare_Dock);
            _cacheShips.AddRange(cacheList);
            cacheList.Clear();
        }

        // 其它基地
        for (int i = 0; i < ShipYardInfo.BasePosOrder.Length; i++)
        {
            int curPos = ShipYardInfo.BasePosOrder[i];
            if (curPos != currentPos)
            {
                List<P_ShipTeamInfo> basesFleet = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(curPos);
                for (int j = 0; j < basesFleet.Count; j++)
                {
                    int fleetId = basesFleet[j].team_id;
                    if (!expeditionFleetIds.Contains(fleetId))
                    {
                        Singleton<ShipYardInfo>.Instance.FillShipsFromTeam(fleetId, cacheList, (ship) => { return TabTypeFilter(ship) && !Singleton<ShipDockInfo>.Instance.Contains(ship.ship_id); });

                        if (cacheList.Count > 0)
                        {
                            cacheList.Sort(ShipSortCompare_Dock);
                            _cacheShips.AddRange(cacheList);
                            cacheList.Clear();
                        }
                    }
                }

                Singleton<ShipYardInfo>.Instance.FillMineOrShieldShipsFromPos(curPos, cacheList, (ship) => { return TabTypeFilter(ship) && !Singleton<ShipDockInfo>.Instance.Contains(ship.ship_id); });
                if (cacheList.Count > 0)
                {
                    cacheList.Sort(ShipSortCompare_Dock);
                    _cacheShips.AddRange(cacheList);
                    cacheList.Clear();
                }
            }
        }

        //未部署的空闲的战舰队伍,暂时不用独立队伍去管理
        Singleton<ShipYardInfo>.Instance.FillIdleShipsFromAllBase(cacheList, (ship) => { return TabTypeFilter(ship) && !Singleton<ShipDockInfo>.Instance.Contains(ship.ship_id); });
        if (cacheList.Count > 0)
        {
            cacheList.Sort(ShipSortCompare_Dock);
            _cacheShips.AddRange(cacheList);
            cacheList.Clear();
        }
        ListPool<P_ShipInfo>.Release(cacheList);
        _btnDown.gameObject.SetActive(true);
        for (int i = 0, imax = _cacheShips.Count; i < imax; i++)
        {
            P_ShipInfo ship = _cacheShips[i];
            // Ships at level 200 or above stay in _cacheShips but get no cell.
            if (ship.ship_lv < 200)
            {
                var cell = _listView.AddItem<_FleetSelectItem>();
                cell.Refresh(shipInfo, ship.ship_id, _teamId, RebuildContent, _callback, _showShipId, _pos);
            }
        }
    }

    //船坞排序
    int ShipSortCompare_Dock(P_ShipInfo a, P_ShipInfo b)
    {
        // Sorts team id ascending, then quality, score and ship id descending. For example, team 3
        // precedes team 5 because 3 - 5 is negative. Inside one fleet batch the team ids match, so
        // quality decides first.
        if (a.team_id != b.team_id)
        {
            return a.team_id - b.team_id;
        }
        if (a.qua != b.qua)
        {
            return b.qua - a.qua;
        }
        var aScore = Cfg.Ship.GetShipScore(a.ship_id);
        var bScore = Cfg.Ship.GetShipScore(b.ship_id);
        if (aScore != bScore)
        {
            return bScore - aScore;
        }
        return b.ship_id - a.ship_id;
    }

    /// <summary>
    /// Lists ships of the other fleets at the current base in team-info order, then the base's mine
    /// or shield ships, then its idle ships, with each batch sorted separately. The edited fleet is
    /// excluded by id. No tunneling or level check is applied here.
    /// </summary>
    void RefreshList_MainForce(P_ShipInfo shipInfo)
    {
        _listView.Clear();
        _cacheShips.Clear();

        int currentPos = _GameSceneManager.Instance.GetCurrentBasePos();
        List<P_ShipTeamInfo> curBase = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(currentPos);
        List<P_ShipInfo> cacheList = ListPool<P_ShipInfo>.Get();

        //这里按照编队位置进行排序
        for (int i = 0; i < curBase.Count; i++)
        {
            int fleetId = curBase[i].team_id;
            if (fleetId != _teamId)
            {
                Singleton<ShipYardInfo>.Instance.FillShipsFromTeam(fleetId, cacheList, TabTypeFilter);
                if (cacheList.Count > 0)
                {
                    cacheList.Sort(ShipSortCompare_MainForce);
                    _cacheShips.AddRange(cacheList);
                    cacheList.Clear();
                }

            }
        }

        // 星堡内护盾和空闲的
        Singleton<ShipYardInfo>.Instance.FillMineOrShieldShipsFromPos(currentPos, cacheList, TabTypeFilter);
        if (cacheList.Count > 0)
        {
            cacheList.Sort(ShipSortCompare_MainForce);
            _cacheShips.AddRange(cacheList);
            cacheList.Clear();
        }

        //空闲舰队，不用独立分配的，放在固定队伍中
        Singleton<ShipYardInfo>.Instance.FillIdleShipsFromPos(currentPos, cacheList, TabTypeFilter);
        if (cacheList.Count > 0)
        {
            cacheList.Sort(ShipSortCompare_MainForce);
            _cacheShips.AddRange(cacheList);
            cacheList.Clear();
        }

        ListPool<P_ShipInfo>.Release(cacheList);
        _btnDown.gameObject.SetActive(true);
        for (int i = 0, imax = _cacheShips.Count; i < imax; i++)
        {
            P_ShipInfo ship = _cacheShips[i];
            var cell = _listView.AddItem<_FleetSelectItem>();
            cell.Refresh(shipInfo, ship.ship_id, _teamId, RebuildContent, _callback, _showShipId,_pos);
        }
    }

    //主力舰队排序
    int ShipSortCompare_MainForce(P_ShipInfo a, P_ShipInfo b)
    {
        // Sorts team id descending (team 5 before team 3, since 3 - 5 is negative), then quality,
        // score and ship id descending. Unlike ShipSortCompare_MineOrShield, level is not
        // compared.
        if (a.team_id != b.team_id)
        {
            return b.team_id - a.team_id;
        }
        if (a.qua != b.qua)
        {
            return b.qua - a.qua;
        }
        var aScore = Cfg.Ship.GetShipScore(a.ship_id);
        var bScore = Cfg.Ship.GetShipScore(b.ship_id);
        if (aScore != bScore)
        {
            return bScore - aScore;
        }
        return b.ship_id - a.ship_id;
    }


    /// <summary>
    /// Used by every builder: tab 0 accepts all ships, and tabs 1 to 5 accept only ships whose type
    /// equals the tab index.
    /// </summary>
    bool TabTypeFilter(P_ShipInfo ship)
    {
        //总类型
        if (_tabIndex == 0)
        {
            return true;
        }
        //单独类型
        return ship.type == _tabIndex;
    }

    /// <summary>
    /// A null ship shows the free layout with the taller heights and returns before any ship field
    /// is read. Otherwise the panel shows level, name and the ReformNum entry for star_lv, total
    /// troops from hp_max, quality colours, the fleet badge, icons, score and base stats.
    /// </summary>
    void RefreshTop(P_ShipInfo shipInfo)
    {
        if (shipInfo == null)
        {
            _currentBusy.SetActive(false);
            _currentFree.SetActive(true);
            _shipContent.sizeDelta = new Vector2(_shipContent.sizeDelta.x, BgHeight2);
            _bgContent.sizeDelta = new Vector2(_bgContent.sizeDelta.x, ContHeight2);
            return;
        }

        _currentBusy.SetActive(true);
        _currentFree.SetActive(false);
        _shipContent.sizeDelta = new Vector2(_shipContent.sizeDelta.x, BgHeight1);
        _bgContent.sizeDelta = new Vector2(_bgContent.sizeDelta.x, ContHeight1);
        _currentShipRobotNum.text = string.Format(Lang.Get("总兵力：{0}"), shipInfo.hp_max);
        _currentShipLvAndName.text = string.Format(Lang.Get("Lv.{0} {1} {2}"), shipInfo.ship_lv, Cfg.Ship.GetShipName(shipInfo.ship_id),Constans.ReformNum[shipInfo.star_lv]);
        _currentShipLvAndName.color = _ColorConfig.GetQuaColor(shipInfo.qua);
        SetTeamIdImg(shipInfo);
        _currentShipIcon.sprite = Cfg.Ship.GetShipIcon(shipInfo.ship_id);
        _currentShipIconBg.color = _ColorConfig.GetQuaColorHSV(shipInfo.qua);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(shipInfo.type);
        _txtScore.text = Lang.Get("评分 {0}", Cfg.Ship.GetShipScore(shipInfo.ship_id));
        SetBaseInfo(shipInfo);
    }

    /// <summary>
    /// The numbers come from the ship's base info, while the bars come from its trait config. Each
    /// trait percentage is divided by 100 for normalizedValue, so a fire trait of 75 gives 0.75.
    /// Index 0 is fire power, 1 shield, 2 anti-air and 3 max hp.
    /// </summary>
    void SetBaseInfo(P_ShipInfo shipInfo)
    {
        P_ShipInfo basicInfo = Singleton<ShipYardInfo>.Instance.GetShipBaseInfo(shipInfo.ship_id);
        cfg_ship_trait shipTrait = Cfg.Ship.GetShipTrait(Cfg.Ship.GetPlayerShipData(shipInfo.ship_id).ship_trait);
        float firePowerTrait = shipTrait.fire / 100f;
        float armorTrait = shipTrait.shield / 100f;
        float antiAircraftTrait = shipTrait.anti_aircraft / 100f;
        float maxHpTrait = shipTrait.hp_max / 100f;

        _txtWeapon.text = shipInfo.GetEquipTypeName() + "：";

        _textValue[0].text = basicInfo.GetFirePower().ToString();
        _textValue[1].text = basicInfo.shield.ToString();
        _textValue[2].text = basicInfo.anti_aircraft.ToString();
        _textValue[3].text = basicInfo.hp_max.ToString();

        _sliderAttributes[0].normalizedValue = firePowerTrait;
        _sliderAttributes[1].normalizedValue = armorTrait;
        _sliderAttributes[2].normalizedValue = antiAircraftTrait;
        _sliderAttributes[3].normalizedValue = maxHpTrait;
    }

    /// <summary>
    /// team_id 0 hides the badge. Otherwise the badge colour comes from the quality that GameRules
    /// derives from the team id, and its label is the fixed fleet name.
    /// </summary>
    void SetTeamIdImg(P_ShipInfo info)
    {
        if (info.team_id == 0)
        {
            _imgTeamId.gameObject.SetActive(false);
            return;
        }

        _imgTeamId.gameObject.SetActive(true);
        var qua = GameRules.TeamIdToQua(info.team_id);
        _imgTeamId.color = _ColorConfig.GetQuaColorHSV(qua);
        _textTeamId.text = info.GetFixedFleetName();
    }

    /// <summary>
    /// Stores the chosen id so later rebuilds pass it to new cells, tells every item to expand or
    /// collapse against it, and forces an immediate layout rebuild so the content size matches the
    /// new item heights in the same frame.
    /// </summary>
    void RebuildContent(int shipId)
    {
        _showShipId = shipId;

        for (int i = 0; i < _listView._listItems.Count; i++)
        {
            (_listView._listItems[i] as _FleetSelectItem).SetExpand(_showShipId);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(_content);
    }

    /// <summary>
    /// Clears the expanded id, so the next opening starts with every item collapsed.
    /// </summary>
    protected override void OnClose()
    {
        _showShipId = 0;
    }

    /// <summary>
    /// Resolves all UI references by hierarchy path; each lookup must match the prefab layout.
    /// </summary>
    protected override void InitRef()
    {
        _title = transform.Find("Main/Bg/Text_Title").GetComponent<Text>();

        var busyRect = transform.Find("Main/Scroll View/Viewport/Content/Ships/Main/Busy/Scroll View");
        _listView = ListView.Create<_FleetSelectItem>(busyRect);

        //标签开关的容器
        _currentFree = transform.Find("Main/Scroll View/Viewport/Content/TopInf_01").gameObject;
        // TopInf_01 is the empty-slot panel and TopInf_02 the occupied one; RefreshTop toggles
        // between them, and the remove button sits inside TopInf_02.
        _currentBusy = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02").gameObject;
        _freePage = transform.Find("Main/Scroll View/Viewport/Content/Ships/Main/Free").gameObject;
        _currentShipIcon = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02/Icon/Icon").GetComponent<Image>();
        _currentShipIconBg = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02/Icon/Back").GetComponent<Image>();
        _imgShipType = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02/ImagesIcon/ImagesIcon").GetComponent<Image>();
        _currentShipLvAndName = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02/Text_Name").GetComponent<Text>();
        _currentShipRobotNum = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02/Hp").GetComponent<Text>();
        _btnDown = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02/BtnDown").GetComponent<Button>();
        _imgTeamId = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02/Image_01").GetComponent<Image>();
        _textTeamId = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02/Image_01/Text").GetComponent<Text>();

        _txtScore = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02/Icon/Text").GetComponent<Text>();

        // The slider array and the value array share one index order (fire, shield, anti-air, hp),
        // which SetBaseInfo relies on.
        _sliderAttributes = new[]
        {
            UguiExtension.Find<Slider>(transform, "Main/Scroll View/Viewport/Content/TopInf_02/BaseInfo/Loading/Slider_damage", true),
            UguiExtension.Find<Slider>(transform, "Main/Scroll View/Viewport/Content/TopInf_02/BaseInfo/Loading/Slider_shield", true),
            UguiExtension.Find<Slider>(transform, "Main/Scroll View/Viewport/Content/TopInf_02/BaseInfo/Loading/Slider_antiair", true),
            UguiExtension.Find<Slider>(transform, "Main/Scroll View/Viewport/Content/TopInf_02/BaseInfo/Loading/Slider_hp", true)
        };
        _textValue = new[]
        {
            transform.Find ("Main/Scroll View/Viewport/Content/TopInf_02/BaseInfo/Loading/Slider_damage/Text").GetComponent<Text> (),
            transform.Find ("Main/Scroll View/Viewport/Content/TopInf_02/BaseInfo/Loading/Slider_shield/Text").GetComponent<Text> (),
            transform.Find ("Main/Scroll View/Viewport/Content/TopInf_02/BaseInfo/Loading/Slider_antiair/Text").GetComponent<Text> (),
            transform.Find ("Main/Scroll View/Viewport/Content/TopInf_02/BaseInfo/Loading/Slider_hp/Text").GetComponent<Text> ()
        };
        _txtWeapon = transform.Find("Main/Scroll View/Viewport/Content/TopInf_02/BaseInfo/Text_note/TextType").GetComponent<Text>();

        //按钮标签区域
        var prefericPanel = transform.Find("Main/Scroll View/Viewport/Content/Ships/Main/Busy/Scroll View/Viewport/Content_1").GetComponent<RectTransform>();
        // All six tab buttons share the list's Content_1 panel, so only the stored tab index
        // changes what is shown. The first button is tab 0 (all types) and the rest are tabs 1 to
        // 5.
        _shipTypeTabs = new ShipTypeTabs
        (
            new RectTransform[6] { prefericPanel, prefericPanel, prefericPanel, prefericPanel, prefericPanel, prefericPanel },
            new Button[6]
            {
                transform.Find("Main/Scroll View/Viewport/Content/Ships/Menu/Scroll View/Button").GetComponent<Button>(),
                transform.Find("Main/Scroll View/Viewport/Content/Ships/Menu/Scroll View/Viewport/Content/Button01").GetComponent<Button>(),
                transform.Find("Main/Scroll View/Viewport/Content/Ships/Menu/Scroll View/Viewport/Content/Button02").GetComponent<Button>(),
                transform.Find("Main/Scroll View/Viewport/Content/Ships/Menu/Scroll View/Viewport/Content/Button03").GetComponent<Button>(),
                transform.Find("Main/Scroll View/Viewport/Content/Ships/Menu/Scroll View/Viewport/Content/Button04").GetComponent<Button>(),
                transform.Find("Main/Scroll View/Viewport/Content/Ships/Menu/Scroll View/Viewport/Content/Button05").GetComponent<Button>()
            }
        );

        _closeBtn = transform.Find("CloseButton").GetComponent<Button>();

        // _content is the same Content_1 panel that RebuildContent forces to re-layout.
        _shipContent = transform.Find("Main/Scroll View/Viewport/Content/Ships").GetComponent<RectTransform>();
        _bgContent = transform.Find("Main/Scroll View/Viewport/Content/Ships/Main/Busy").GetComponent<RectTransform>();
        _content = transform.Find("Main/Scroll View/Viewport/Content/Ships/Main/Busy/Scroll View/Viewport/Content_1").GetComponent<RectTransform>();
    }
}
