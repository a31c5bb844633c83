/*
 * Popup for choosing fleets, grouped by base, and handing their ids to a caller. OnShow sets the
 * title, callback and required count, seeds SelectList from a comma-separated id string and builds
 * one group per existing base in a fixed order. Each fleet item reads and edits the open dialog's
 * SelectList through DialogManager, then calls Refresh. Refresh rebuilds all groups and redraws
 * the note and the OK button. OK is visible only once enough fleets are chosen; it closes the
 * dialog and passes SelectList to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class _D_StellarBCopyTeam : Dialog
{
    /// <summary>
    /// Edited directly by ShipDisposeItem and passed to the callback as the same list object, so
    /// the caller receives this instance.
    /// </summary>
    public List<int> SelectList = new List<int>(3);//需要选中的出征舰队列表
    private ListView _list;
    private Text _title;
    /// <summary>
    /// Order in which base groups appear in the list.
    /// </summary>
    List<BaseType> _baseOrder;
    /// <summary>
    /// Required fleet count, taken from OnShow; RefreshBaseList can lower it to the total fleet
    /// capacity.
    /// </summary>
    int _needSelectCount;

    protected override void InitRef()
    {
        _title = Find<Text>("Main_01/Text_Title");
        _ok = Find<Button>("Main_01/Btn_ok");
        _note = Find<Text>("Main_01/TextTip");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _list = ListView.Create<ShipDisposeByBaseType>(transform.Find("Main_01/FleetPanel"));
        //基地舰队列表顺序
        _baseOrder = new List<BaseType>() { BaseType.MainBase,
                                            BaseType.DeadStar,
                                            BaseType.Moon2,
                                            BaseType.Moon1};
        
        _ok.onClick.AddListener(() =>
        {
            // The dialog closes before the callback runs.
            this.Close();
            if (_teamsSeted != null)
                _teamsSeted(SelectList);
        });
    }

    Button _ok;
    Text _note;
    Action<List<int>> _teamsSeted;//决定出征舰队

    public void OnShow(string title, string defaultOrder, Action<List<int>> teamsSeted, int needSelectCount = 1)
    {
        _title.text = title;
        _teamsSeted = teamsSeted;
        _needSelectCount = needSelectCount;

        // Clears ids left from the previous opening before the default order is parsed in.
        SelectList.Clear();
        ResolveOrignOrder(defaultOrder);
        // Passing true also scrolls the list back to the top.
        Refresh(true);
    }

    public void Refresh(bool byShow = false)
    {
        RefreshBaseList(byShow);
        RefreshBtnNote(_needSelectCount);
    }

    /// <summary>
    /// 刷新基地列表
    /// </summary>
    void RefreshBaseList(bool byShow)
    {
        _list.Clear();
        if (byShow)
        {
            // Scrolls to the top only when opening, so refreshes after a selection keep the scroll
            // position.
            _list.ScrollRect.verticalNormalizedPosition = 1;
        }
        int maxShipsCount = 0;

        for (int i = 0; i < _baseOrder.Count; i++)
        {
            BaseType baseType = _baseOrder[i];
            // Groups are added only for bases that exist, but capacity is summed for every base in
            // _baseOrder.
            if (Singleton<MoonsInSpace>.Instance.CheckMoonExists(baseType))//如果基地存在
                _list.AddItem<ShipDisposeByBaseType>().Refresh(baseType);
            maxShipsCount += Singleton<ShipYardInfo>.Instance.GetBaseMaxFleetCount(baseType);//计算最大舰队量
        }
        // Caps the required count at the total capacity; for example, a need of 3 with capacities
        // 2 and 0 gives 2. This runs on every Refresh and can only lower the value, so it stays
        // capped until the next OnShow.
        _needSelectCount = Mathf.Min(_needSelectCount, maxShipsCount);//计算需要选择舰队的数量
    }

    /// <summary>
    /// 解析缺省出征舰队
    /// </summary>
    void ResolveOrignOrder(string defaultOrder)
    {
        if (!string.IsNullOrEmpty(defaultOrder))
        {
            // Each entry is parsed as an int and duplicates are kept. An empty entry, such as one
            // left by a trailing comma, makes int.Parse throw.
            string[] leagues = defaultOrder.Split(',');
            for (int i = 0; i < leagues.Length; i++)
            {
                SelectList.Add(int.Parse(leagues[i]));
            }
        }
    }

    /// <summary>
    /// 刷新按钮提示
    /// </summary>
    void RefreshBtnNote(int need)
    {
        List<int> teams = SelectList;
        // With enough fleets chosen, the OK button shows and the note is cleared.
        if (teams.Count >= need)
        {
            _note.text = string.Empty;
            _ok.gameObject.SetActive(true);
        }
        else
        {
            // Only when exactly three fleets are needed does the note say how many are set and how
            // many remain; for example, with 1 of 3 it asks for 2 more. For any other count the
            // note stays blank and OK stays hidden.
            if (need == 3)
            {
                _note.text = Lang.Get("已配置{0}支舰队，请再配置{1}支舰队", teams.Count, need - teams.Count);
                _ok.gameObject.SetActive(false);
                return;
            }
            _note.text = string.Empty;
            _ok.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 某基地的舰队情况
    /// </summary>
    public class ShipDisposeByBaseType : ListItem
    {
        ListView _list;
        Text _title;
        Image[] _baseIcon;//基地图标

        public override void OnCreate()
        {
            _title = transform.Find<Text>("Title/Text");
            // Icons are ordered by BaseType value 0 to 3, since SetBaseIcon shows the icon whose
            // index equals the enum value.
            _baseIcon = new Image[] { transform.Find<Image>("Title/IconBase"), transform.Find<Image>("Title/IconPlanet"), transform.Find<Image>("Title/IconMoon"), transform.Find<Image>("Title/IconDead") };
            var scrollView = transform.Find<RectTransform>("Content");
            // The first child of Content serves as the item template.
            _list = ListView.Create<ShipDisposeItem>(scrollView, scrollView.GetChild(0).gameObject);
        }
        public void Refresh(BaseType b)
        {
            _title.text = Lang.Get("{0}{1}", GameText.GetBaseName(b), Lang.Get("舰队"));
            List<P_ShipTeamInfo> teamInfos = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(b));
            _list.Clear();
            for (int i = 0; i < teamInfos.Count; i++)
            {
                _list.AddItem<ShipDisposeItem>().Refresh(teamInfos[i]);
            }
            SetBaseIcon(b);
        }

        /// <summary>
        /// 设置基地图标
        /// </summary>
        void SetBaseIcon(BaseType baseType)
        {
            for (int i = 0; i < _baseIcon.Length; i++)
            {
                // One icon is visible when the base type's integer value is 0 to 3; any other
                // value hides them all.
                _baseIcon[i].gameObject.SetActive((int)baseType == i);
            }
        }

        /// <summary>
        /// 舰队情况Item
        /// </summary>
        public class ShipDisposeItem : ListItem
        {
            GameObject _noShips, _ship, _selectObj;
            Button _detail, _select;
            Text _fleetName;
            Image _imgBg, _imgModel;
            /// <summary>
            /// Team shown by this item, set in Refresh and read by both button handlers.
            /// </summary>
            int _teamId;

            public override void OnCreate()
            {
                _noShips = transform.Find("NoShips").gameObject;
                _ship = transform.Find("ship").gameObject;
                _detail = transform.Find<Button>("Btn_detail");
                _select = transform.Find<Button>("Btn_select");
                _fleetName = transform.Find<Text>("ship/_txtName");
                _imgBg = transform.Find<Image>("ship/_imgBg");
                _imgModel = transform.Find<Image>("ship/_iconShip");
                _selectObj = transform.Find("Obj_select").gameObject;

                _detail.onClick.AddListener(() =>
                {
                    List<P_ShipInfo> shipInfos = Singleton<ShipYardInfo>.Instance.GetShipsByTeam(_teamId);
                    if (shipInfos.Count == 0)
                    {
                        MessageManager.Show(Lang.Get("暂无战舰"));
                        return;
                    }
                    string customName = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_teamId);
                    DialogManager.Show<_D_ShipTeamPropertyTip>().OnShow(shipInfos, customName);
                });

                _select.onClick.AddListener(() =>
                {
                    // Looks up the dialog through DialogManager instead of storing a reference,
                    // and edits its SelectList in place.
                    _D_StellarBCopyTeam dialog = DialogManager.GetInstanceOfDialog<_D_StellarBCopyTeam>();
                    List<int> teams = dialog.SelectList;
                    // Clicking a fleet that is already chosen deselects it; a fleet without ships
                    // cannot be chosen.
                    if (teams.Contains(_teamId))
                    {
                        teams.Remove(_teamId);
                        dialog.Refresh();
                    }
                    else
                    {
                        if (Singleton<ShipYardInfo>.Instance.GetShipsByTeam(_teamId).Count == 0)
                        {
                            MessageManager.Show(Lang.Get("该舰队暂无出战战舰，不可选中"));
                        }
                        else
                        {
                            // Choosing clears the list first only when it already holds as many
                            // fleets as are needed.
                            if (teams.Count >= dialog._needSelectCount)
                                teams.Clear();
                            // With one fleet needed and team 4 chosen, tapping team 7 leaves only
                            // 7. With three needed and three chosen, a fourth tap leaves only the
                            // new fleet.
                            teams.Add(_teamId);
                            // Refresh rebuilds every group, so each item's select mark is redrawn
                            // from SelectList.
                            dialog.Refresh();
                        }
                    }
                });
            }

            public void Refresh(P_ShipTeamInfo teamInfo)
            {
                _teamId = teamInfo.team_id;
                // A fleet with no ships shows a placeholder. Otherwise the item shows the fleet's
                // custom name, with colours and icon taken from its best ship.
                if (Singleton<ShipYardInfo>.Instance.GetShipsByTeam(_teamId).Count == 0)
                {
                    _noShips.SetActive(true);
                    _ship.SetActive(false);
                }
                else
                {
                    _noShips.SetActive(false);
                    _ship.SetActive(true);
                    string customName = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_teamId);
                    _fleetName.text = customName;
                    P_ShipInfo bestShip = Singleton<ShipYardInfo>.Instance.GetBestShipByTeamId(_teamId);
                    _fleetName.color = _ColorConfig.GetQuaColor(bestShip.qua);
                    _imgBg.color = _ColorConfig.GetLightQuaColorHSV(bestShip.qua);
                    _imgModel.sprite = Cfg.Ship.GetShipIcon(bestShip.ship_id);
                }
                RefreshSelect();
            }

            /// <summary>
            /// 刷新选择情况
            /// </summary>
            void RefreshSelect()
            {
                // The select mark follows whether this team id is in the dialog's SelectList.
                if (DialogManager.GetInstanceOfDialog<_D_StellarBCopyTeam>().SelectList.Contains(_teamId))
                    _selectObj.SetActive(true);
                else
                    _selectObj.SetActive(false);
            }
        }
    }
}
