/*
 * Lets the player assign one unlocked combat system to a team, or clear the assignment. Four tabs
 * map to config types 1 to 4. RefreshList puts the team's current system (lv above 0 and a
 * matching teamId) in the banner, and the other unlocked systems of the active tab's type in the
 * list, with an empty page when the list has none. Select and unselect go to
 * FleetCombatSystemInfo, and the UpdateFleetCombat event redraws the whole view. _FleetCombatItem
 * draws both the banner and each list row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_SelectCombatSystem : Dialog
{
    private Button[] _btnTabs;
    /// <summary>
    /// RefreshTabBtns uses index 0 for the active tab and index 1 for every other tab. The first
    /// two buttons must therefore start with the active and inactive looks.
    /// </summary>
    private Sprite[] _tabBtnSprite;
    private _FleetCombatItem _selectItem;
    private ListView _listView;
    private GameObject _objFreePage;
    private Button _btnClose;

    private int _tabIndex;
    private int _teamId;
    private Dictionary<int, int> _tabIndexToType;

    public override bool IsFullScreen() => false;


    protected override void InitRef()
    {
        // The list view does not create the banner, so its behaviour is added and OnCreate is
        // called here by hand.
        _selectItem = transform.Find("Main/Main/Banner").gameObject.AddBehaviour<_FleetCombatItem>();
        _selectItem.OnCreate();
        _listView = ListView.Create<_FleetCombatItem>(transform.Find("Main/Main/Scroll View"));
        _objFreePage = Find<GameObject>(transform, "Main/Main/FreePage");
        _btnTabs = new Button[]
        {
            Find<Button>(transform, "Main/Main/Menu/Button1"),
            Find<Button>(transform, "Main/Main/Menu/Button2"),
            Find<Button>(transform, "Main/Main/Menu/Button3"),
            Find<Button>(transform, "Main/Main/Menu/Button4"),
        };
        _tabBtnSprite = new Sprite[]
        {
            _btnTabs[0].image.sprite,
            _btnTabs[1].image.sprite,
        };
        _btnClose = Find<Button>(transform, "Main/Bg/Close_Button");
    }
    protected override void OnCreate()
    {
        for (int i = 0; i < _btnTabs.Length; i++)
        {
            // Copied per iteration so that each listener keeps its own tab index.
            int index = i;
            _btnTabs[i].onClick.AddListener(() =>
            {
                _tabIndex = index;
                RefreshTabBtns();
                RefreshList();
            });
        }
        _btnClose.onClick.AddListener(Close);

        AddEvent(EventCenter.Instance.UpdateFleetCombat, RefreshUI);
    }

    public void OnShow(int teamId)
    {
        _tabIndex = 0;
        _teamId = teamId;
        RefreshUI();
    }

    private void RefreshUI()
    {
        RefreshTabBtns();
        RefreshList();
    }

    private void RefreshTabBtns()
    {
        for (int i = 0; i < _btnTabs.Length; i++)
        {
            _btnTabs[i].image.sprite = _tabBtnSprite[i == _tabIndex ? 0 : 1];
        }
        //调整第2个按钮，显示分为两态
        int brnIndex = 1;
        // Tab 1 (type 2) is hidden when IsTypeAllCantActive reports true for that type. The other
        // tabs are not hidden here.
        int type = _tabIndexToType[brnIndex];
        _btnTabs[brnIndex].gameObject.SetActive(!FleetCombatSystemInfo.Instance.IsTypeAllCantActive(type));
    }

    private void RefreshList()
    {
        _listView.Clear();
        _selectItem.gameObject.SetActive(false);
        List<P_FleetCombatItem> list = FleetCombatSystemInfo.Instance.CombatList;
        for (int i = 0; i < list.Count; i++)
        {
            P_FleetCombatItem info = list[i];
            if (info.lv > 0)  //玩家已解锁的协同系统
            {
                // This check runs before the tab filter, so the team's own system appears in the
                // banner whichever tab is open. If several match, the last one wins.
                if (info.teamId == _teamId) //跟当前编队相同的数据
                {
                    _selectItem.gameObject.SetActive(true);
                    _selectItem.Refresh(info, OnSelect, OnUnselect);
                }
                else if (Cfg.CombatSystem.GetData(info.fid).type == _tabIndexToType[_tabIndex]) //属于当前查看的标签类型则添加
                {
                    _listView.AddItem<_FleetCombatItem>().Refresh(info, OnSelect, OnUnselect); //添加一项刷新一项
                }
            }
        }
        // The scroll view and the empty page are shown exclusively of each other.
        _listView.ScrollRect.gameObject.SetActive(_listView.ItemCount > 0);
        _objFreePage.SetActive(_listView.ItemCount == 0);
    }

    private void OnSelect(int fid)
    {
        FleetCombatSystemInfo.Instance.SetCombatItemToFleet(fid, _teamId);
    }

    private void OnUnselect(int fid)
    {
        // Clears the team's slot by assigning fid 0.
        FleetCombatSystemInfo.Instance.SetCombatItemToFleet(0, _teamId);
    }

    /// <summary>
    /// Tab index i maps to type i + 1. Both RefreshTabBtns and RefreshList read this map.
    /// </summary>
    public _D_Top_SelectCombatSystem() : base()
    {
        _tabIndexToType = new Dictionary<int, int>()
        {
            [0] = 1,
            [1] = 2,
            [2] = 3,
            [3] = 4,
        };
    }
}


/// <summary>
/// Draws one combat system entry and forwards its button clicks, with its fid, to the callbacks
/// given in Refresh.
/// </summary>
public class _FleetCombatItem : ListItem
{
    private Image _icon;
    private JDText _textName;
    private JDText _textDesc;
    private Button _btnSelect;
    private Button _btnUnSelect;
    private Image _imgFleetCornerBack;
    private Text _textFleetCorner;

    private P_FleetCombatItem _info;
    private System.Action<int> _callbackSelect;
    private System.Action<int> _callbackUnselect;

    public override void OnCreate()
    {
        _icon = Find<Image>(transform, "Icon/Icon");
        _textName = Find<JDText>(transform, "Name");
        _textDesc = Find<JDText>(transform, "Scroll View/Viewport/Text");
        // These children are looked up with false and null-checked afterward, so a prefab may lack
        // them.
        _btnSelect = Find<Button>(transform, "ButtonSelect", false);
        _btnUnSelect = Find<Button>(transform, "ButtonUnSelect", false);
        _imgFleetCornerBack = Find<Image>(transform, "Icon/FleetBack", false);
        _textFleetCorner = Find<Text>(transform, "Icon/FleetBack/FleetText", false);

        if (_btnSelect != null)
        {
            _btnSelect.onClick.AddListener(() =>
            {
                // Clicks before the first Refresh do nothing, since _info is still null.
                if (_info != null)
                {
                    _callbackSelect?.Invoke(_info.fid);
                }
            });
        }
        if (_btnUnSelect != null)
        {
            _btnUnSelect.onClick.AddListener(() =>
            {
                if (_info != null)
                {
                    _callbackUnselect?.Invoke(_info.fid);
                }
            });
        }
    }

    public void Refresh(P_FleetCombatItem info, System.Action<int> selector, System.Action<int> unselector)
    {
        _info = info;
        _callbackSelect = selector;
        _callbackUnselect = unselector;
        cfg_autonomous_fleet_intellect config = Cfg.CombatSystem.GetData(info.fid);
        _icon.sprite = Cfg.CombatSystem.GetIcon(info.fid);
        _textName.text = Lang.Get("{0} {1}", config.name2, config.name1);
        _textDesc.text = Cfg.CombatSystem.GetLvDesc(info.fid, info.lv);
        if (_imgFleetCornerBack != null)
        {
            // The corner badge shows only for a system assigned to a team. Its colour comes from
            // the quality that GameRules derives from the team id, and its text from ShipYardInfo.
            if (info.teamId != 0)
            {
                _imgFleetCornerBack.gameObject.SetActive(true);
                int qua = GameRules.TeamIdToQua(info.teamId);
                _imgFleetCornerBack.color = _ColorConfig.GetQuaColorHSV(qua);
                _textFleetCorner.text = ShipYardInfo.Instance.GetFleetNameOfPosByTeamId(info.teamId);
            }
            else
            {
                _imgFleetCornerBack.gameObject.SetActive(false);
            }
        }
    }
}
