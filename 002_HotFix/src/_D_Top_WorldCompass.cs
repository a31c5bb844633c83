/*
 * A compass dialog that lists the monster types of the selected base area. It switches between a
 * general search panel and a pirate panel with search and auto-kill tabs. Three tab behaviours
 * attached in InitRef are refreshed by SwitchTab, which picks the visible panel from the tab and a
 * VIP feature check. State lives in _mtype, SetTab, _curSelectBase and _setLv. Listeners
 * registered in OnCreate rebuild the type list and re-run SwitchTab when a row is clicked, the
 * base changes or a compass update arrives. Close stores _mtype so the next OnShow starts from it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SearchPirate and AutoPirate are 1 and 2, which SwitchTab maps to the tab arrays at index tab -
/// 1. Search selects the other panel.
/// </summary>
internal class CompassTab
{
    public const int Default = 0;
    public const int SearchPirate = 1;
    public const int AutoPirate = 2;
    public const int Search = 3;
}

public class _D_Top_WorldCompass : Dialog
{
    /// <summary>
    /// Index 0 is the text colour of the selected tab button and index 1 that of the unselected
    /// one.
    /// </summary>
    Color[] _colorTabBtnText = new Color[]
    {
        Color.white,
        new Color(0.75f, 0.91f, 1.0f)
    };

    private GameObject _objSearchPanel;
    private GameObject _objPiratePanel;

    private GameObject _objMain0;
    private GameObject _objMain1;
    private GameObject _objMain2;
    private GameObject _objMain3;
    private Button _btnClose;
    private Button _btnSearchTab;
    private Button _btnAutoTab;
    private Image[] _imgSelect;
    private Image[] _imgUnSelect;
    private JDText[] _textTabBtn;

    private JDText _textPirateCount;

    private HorizontalLayoutGroup _layout;
    private ListView _listView;

    private List<int> _wildList;
    public int _mtype; //海怪类型id
    public int SetTab { get; private set; }

    public BaseType _curSelectBase; //选择的基地类型

    _Compass_WildSearch _searchTab;
    _Compass_PirateSearch _searchPirateTab;
    _Compass_AutoKillPirate _autoTab;
    private int _setLv = 0;

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void InitRef()
    {
        _objSearchPanel = UguiExtension.Find<GameObject>(transform, "Main_01/01");
        _objPiratePanel = UguiExtension.Find<GameObject>(transform, "Main_01/02");
        _objMain0 = UguiExtension.Find<GameObject>(transform, "Main_01/02/Inf_01");
        _objMain1 = transform.Find("Main_01/02/Inf_02").gameObject;
        _objMain2 = transform.Find("Main_01/02/Inf_02_01").gameObject;
        _objMain3 = transform.Find("Main_01/02/Inf_02_02").gameObject;
        _btnClose = UguiExtension.Find<Button>(transform, "Main_01/CloseBtn");
        _searchTab = transform.gameObject.AddBehaviour<_Compass_WildSearch>();
        _searchPirateTab = transform.gameObject.AddBehaviour<_Compass_PirateSearch>();
        _autoTab = transform.gameObject.AddBehaviour<_Compass_AutoKillPirate>();

        _btnSearchTab = UguiExtension.Find<Button>(transform, "Main_01/02/Menu_02/SearchTab");
        _btnAutoTab = UguiExtension.Find<Button>(transform, "Main_01/02/Menu_02/AutoTab");
        var img0Select = UguiExtension.Find<Image>(transform, "Main_01/02/Menu_02/SearchTab/Select");
        var img1Select = UguiExtension.Find<Image>(transform, "Main_01/02/Menu_02/AutoTab/Select");
        var img0UnSelect = UguiExtension.Find<Image>(transform, "Main_01/02/Menu_02/SearchTab/UnSelect");
        var img1UnSelect = UguiExtension.Find<Image>(transform, "Main_01/02/Menu_02/AutoTab/UnSelect");
        
        img0Select.sprite = JDResources.Load<Sprite>("Button/btn_801");
        img1Select.sprite = JDResources.Load<Sprite>("Button/btn_801");
        img0UnSelect.sprite = JDResources.Load<Sprite>("Button/btn_802");
        img1UnSelect.sprite = JDResources.Load<Sprite>("Button/btn_802");
        _imgSelect = new Image[]
        {
            img0Select, img1Select
        };
        _imgUnSelect = new Image[]
        {
            img0UnSelect, img1UnSelect
        };
        _textTabBtn = new JDText[]
        {
            UguiExtension.Find<JDText>(transform, "Main_01/02/Menu_02/SearchTab/Text"),
            UguiExtension.Find<JDText>(transform, "Main_01/02/Menu_02/AutoTab/Text")
        };


        _textPirateCount = UguiExtension.Find<JDText>(transform, "Main_01/02/img/TextNext");
        _listView = ListView.Create<Compass_MonsterItem>(transform.Find("Main_01/Menu/Scroll View"));
        _layout = UguiExtension.Find<HorizontalLayoutGroup>(transform, "Main_01/Menu/Scroll View/Viewport/Content");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        _btnSearchTab.onClick.AddListener(() => { SwitchTab(CompassTab.SearchPirate); });
        _btnAutoTab.onClick.AddListener(() => { SwitchTab(CompassTab.AutoPirate); });
        EventCenter.Instance.DailyPirateCountChange.AddListener(RefreshPriateCountTxt);
        // Fired by a monster row click; clicking the type already chosen is ignored.
        EventCenter.Instance.CompassUpdateUi.AddListener(type =>
        {
            if (type == _mtype)
            {
                return;
            }
            _mtype = type;
            // If feature 38 is started, type 1 opens the pirate panel: the auto tab when
            // KillPirateInfo reports status 2, otherwise the search tab. Every other type, and
            // type 1 without the feature, uses Search.
            if (_mtype == 1)
            {
                if (Singleton<VipShopInfo>.Instance.IsFuncStart(38))
                {
                    if (Singleton<KillPirateInfo>.Instance.GetStatus() == 2)
                    {
                        SetTab = CompassTab.AutoPirate;
                    }
                    else
                    {
                        SetTab = CompassTab.SearchPirate;
                    }
                }
                else
                {
                    SetTab = CompassTab.Search;
                }
            }
            else
            {
                SetTab = CompassTab.Search;
            }

            // Rebuilds the rows from the current _wildList so only the newly chosen type is
            // highlighted.
            _listView.Clear();
            for (int i = 0; i < _wildList.Count; i++)
            {
                bool select = _wildList[i] == _mtype;
                _listView.AddItem<Compass_MonsterItem>().Refresh(_wildList[i], select);
            }

            SwitchTab(SetTab);
        });
        EventCenter.Instance.CompassBaseChange.AddListener((baseType, mtype) =>
        {
            // A base change rebuilds the type list for the new base, passes on the requested type
            // and refreshes the current tab.
            _curSelectBase = baseType;
            RefreshWildList(SetTab, mtype);
            SwitchTab(SetTab);
        });
        EventCenter.Instance.CompassUpdate.AddListener(() =>
        {
            // Ignored while the dialog is hidden.
            if (IsShowing)
            {
                RefreshWildList(SetTab, _mtype);
                SwitchTab(SetTab);
            }
        });
    }

    public void OnShow()
    {
        // Restores the recorded type and picks the starting tab; status 2 forces type 1 and the
        // auto tab. This method neither fills the list nor calls SwitchTab; those run from the
        // listeners registered in OnCreate.
        _mtype = WorldInfo.Inst.GetCompassTypeRecord();
        if (Singleton<VipShopInfo>.Instance.IsFuncStart(38))
        {
            if (Singleton<KillPirateInfo>.Instance.GetStatus() == 2)
            {
                _mtype = 1;
                SetTab = CompassTab.AutoPirate;
            }
            else
            {
                if (_mtype == 1)
                {
                    SetTab = CompassTab.SearchPirate;
                }
                else
                {
                    SetTab = CompassTab.Search;
                }
            }
        }
        else
        {
            SetTab = CompassTab.Search;
        }

        
        WorldNetwork.Inst.GetAreaMapWild();
        RefreshPriateCountTxt();
        // Reset so SwitchTab looks the pirate level up again.
        _setLv = 0;
    }

    public void OnShowPirateSearch(int lv = 0)
    {
        WorldNetwork.Inst.GetAreaMapWild();
        // A level of 0, the default, makes SwitchTab fetch the level itself.
        _setLv = lv;
        SetTab = CompassTab.SearchPirate;
    }

    public void SwitchTab(int tab)
    {
        // Only SearchPirate falls back to Search when feature 38 isn't started; AutoPirate passes
        // through as given.
        if (tab == CompassTab.SearchPirate && Singleton<VipShopInfo>.Instance.IsFuncStart(38) == false)
        {
            tab = CompassTab.Search;
        }
        
        if (tab == CompassTab.Search)
        {
            _objPiratePanel.SetActive(false);
            _objSearchPanel.SetActive(true);
            _searchTab.Refresh(_mtype, _curSelectBase);
        }
        else
        {
            RefreshPriateCountTxt();
            _objPiratePanel.SetActive(true);
            _objSearchPanel.SetActive(false);
            var isOpen = Singleton<VipShopInfo>.Instance.IsFuncStart(38);
            _btnSearchTab.gameObject.SetActive(isOpen);
            _btnAutoTab.gameObject.SetActive(isOpen);
            _objMain1.SetActive(false);
            _objMain2.SetActive(false);
            _objMain3.SetActive(false);
            // Highlights the tab whose id is i + 1. For tab 2, entry 0 shows its unselect image in
            // the second colour and entry 1 its select image in white.
            for (int i = 0; i < _imgSelect.Length; i++)
            {
                _imgSelect[i].gameObject.SetActive(tab == i + 1);
                _imgUnSelect[i].gameObject.SetActive(tab != i + 1);
                _textTabBtn[i].color = _colorTabBtnText[tab == i + 1 ? 0 : 1];
            }

            if (tab == CompassTab.SearchPirate)
            {
                _objMain0.SetActive(true);
                // A level of 0 means none was given, so it comes from GetLvByLandType(201) and is
                // then kept in _setLv for later switches.
                if (_setLv == 0)
                {
                    _setLv = WorldInfo.Inst.GetLvByLandType(201);
                }
                _searchPirateTab.Refresh(_curSelectBase, _setLv);
            }
            else if (tab == CompassTab.AutoPirate)
            {
                _objMain0.SetActive(false);
                _autoTab.Refresh();
            }
        }

        // Stores the tab actually shown, after any fallback, so the listeners re-run that tab.
        SetTab = tab;
    }

    /// <summary>
    /// The requested type is kept only on the Search tab and only if the new base's list contains
    /// it; otherwise type 1 is selected.
    /// </summary>
    private void RefreshWildList(int tab, int mtype = 1)
    {
        _listView.Clear();
        _wildList = WorldInfo.Inst.GetAreaWildType(_curSelectBase);
        if (tab == CompassTab.Search && _wildList.Contains(mtype))
        {
            _mtype = mtype;
        }
        else
        {
            _mtype = 1;
        }
        for (int i = 0; i < _wildList.Count; i++)
        {
            bool select = _wildList[i] == _mtype;
            _listView.AddItem<Compass_MonsterItem>().Refresh(_wildList[i], select);
        }

        // Fewer entries give tighter spacing: 5 types give 4 * 80 - 360 = -40, a single type gives
        // -360.
        _layout.spacing = (_wildList.Count - 1) * 80 - 360;
    }

    public override void Close()
    {
        // Recorded before closing so OnShow can restore it next time.
        WorldInfo.Inst.SetCompassTypeRecord(_mtype);
        base.Close();
        _autoTab.OnClose();
        _searchPirateTab.OnClose();
        _searchTab.OnClose();
        _objPiratePanel.SetActive(false);
        _objSearchPanel.SetActive(false);
    }

    void RefreshPriateCountTxt()
    {
        // Skipped while hidden, since the DailyPirateCountChange listener can fire at any time.
        if (IsShowing == false)
            return;
        _textPirateCount.text = string.Format(Lang.Get("本日击杀海盗 {0}/{1}"), Uinfo.Instance.DailyAction.Info.daily_pirate_count, Uinfo.Instance.DailyAction.Info.daily_priates_max);
    }
}
