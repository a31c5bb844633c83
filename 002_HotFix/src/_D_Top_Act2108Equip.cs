/*
 * A popup with two tabs for the activity 2108 equipment module of one type: an upgrade tab and an
 * exchange tab that lists modules to swap in. OnShow passes the type to both tabs, updates the
 * red-dot markers, and picks the opening tab from the requested tab and the currently equipped
 * module. An Update2108Module event replays OnShow with the last type and tab. Equipping from the
 * exchange tab closes the whole dialog once the equip call reports back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Act2108Equip: DialogWithTabs
{
    private _Tab2108ModuleLvUp _tab1;
    private _Tab2108ModuleExchange _tab2;
    private TabViewBase[] _tabs;
    private Button[] _tabBtns;
    private GameObject[] _objReminds;
    private Button _btnClose;

    private int _type;
    /// <summary>
    /// Tab index after OnShow's adjustment; it is reused when Update2108Module fires.
    /// </summary>
    private int _tab;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _tab1 = transform.Find("Main/Main1").gameObject.AddBehaviour<_Tab2108ModuleLvUp>();
        _tab2 = transform.Find("Main/Main2").gameObject.AddBehaviour<_Tab2108ModuleExchange>();
        _tabBtns = new[]
        {
            transform.FindButton("Main/Btn_Tap/Btn_Tab1"),
            transform.FindButton("Main/Btn_Tap/Btn_Tab2"),
        };
        _btnClose = transform.Find<Button>("Main/Bg/Close_Button");
        _tabs = new TabViewBase[]
        {
            _tab1,
            _tab2
        };
        _objReminds = new[]
        {
            transform.Find<GameObject>("Main/Btn_Tap/Btn_Tab1/corner"),
            transform.Find<GameObject>("Main/Btn_Tap/Btn_Tab2/corner")
        };
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        // Registers the two tab views with their buttons in matching order; index 0 is the upgrade
        // tab.
        for (int i = 0; i < 2; ++i)
        {
            RegisterTab(_tabs[i], _tabBtns[i]);
        }

        _btnClose.onClick.AddListener(Close);

        EventCenter.Instance.Update2108Module.AddListener(() => { OnShow(_type, _tab); });
    }

    public void OnShow(int type, int tab = 0)
    {
        _tab = tab;
        _type = type;
        _tab1.Init(_type);
        _tab2.Init(_type);

        UpdateRemind();

        var cur = ActInfo_2108.Instance.GetCurEquipModule(_type);
        // The upgrade tab opens only when tab 0 was requested and an equipped module exists that
        // is not at max. Example: tab 0 with a max-level module switches to tab 1 and hides the
        // first tab button. Tab 1 with an upgradable module opens tab 1 but keeps the first button
        // visible.
        if (_tab > 0 || cur == null || Cfg.Activity2108.IsModuleMax(cur))
        {
            _tab = 1;
            if (cur == null || Cfg.Activity2108.IsModuleMax(cur))
            {
                _tabBtns[0].gameObject.SetActive(false);
            }
            else
            {
                _tabBtns[0].gameObject.SetActive(true);
            }
        }
        else
        {
            _tab = 0;
            _tabBtns[0].gameObject.SetActive(true);
        }

        SwitchTab(_tab);
    }

    private void UpdateRemind()
    {
        // The first marker shows when GetAutoSelect returns a module for this type; the second
        // shows when HaveBetterModule reports one.
        _objReminds[0].SetActive(ActInfo_2108.Instance.GetAutoSelect(_type)!=null);
        _objReminds[1].SetActive(ActInfo_2108.Instance.HaveBetterModule(_type));
    }
}

public class _Tab2108ModuleExchange : TabViewBase
{
    private ListView _listView;
    private _Act2108SelectEquipListItem _curEquip;
    private GameObject _objUnequip;

    private int _type;
    private P_2108ModuleInfo _curEquipInfo;

    public override void Awake()
    {
        _listView = ListView.Create<_Act2108SelectEquipListItem>(transform.Find("Scroll View"));
        // The banner item is built by hand around an existing object, so its gameObject is
        // assigned before OnCreate looks up its children.
        _curEquip = new _Act2108SelectEquipListItem();
        _curEquip.gameObject = transform.Find("Banner/Equip").gameObject;
        _curEquip.OnCreate();

        _objUnequip = transform.Find<GameObject>("Banner/UnEquip");
    }

    public void Init(int type)
    {
        this._type = type;
    }

    public override void OnShow()
    {
        var itemInfos = ActInfo_2108.Instance.ModuleInfo;
        // Sort order is type ascending, then a higher worn value, higher quality and higher level
        // first, with a lower id first as the final tiebreak. Example: two unworn modules of the
        // same type and quality at levels 3 and 5 put level 5 first.
        itemInfos.Sort((a, b) =>
        {
            if (a.type == b.type)
            {
                if (a.worn == b.worn)
                {
                    if (a.qua == b.qua)
                    {
                        return a.lv == b.lv ? a.id.CompareTo(b.id) : b.lv.CompareTo(a.lv);
                    }

                    return b.qua.CompareTo(a.qua);
                }

                return b.worn.CompareTo(a.worn);
            }

            return a.type.CompareTo(b.type);
        });

        var info = GetCurEquipModule();
        _curEquipInfo = info;
        // With nothing equipped, the banner shows the unequip placeholder; otherwise clicking the
        // banner row takes the module off.
        if (_curEquipInfo == null)
        {
            _curEquip.gameObject.SetActive(false);
            _objUnequip.SetActive(true);
        }
        else
        {
            _curEquip.gameObject.SetActive(true);
            _objUnequip.SetActive(false);
            _curEquip.Refresh(_curEquipInfo, null, OnSelectModuleTakeOff);
        }

        _listView.Clear();

        for (int i = 0; i < itemInfos.Count; i++)
        {
            P_2108ModuleInfo itemInfo = itemInfos[i];
            // Only unworn modules of this dialog's type are listed; picking one sends the equip
            // request.
            if (itemInfo.type == _type && itemInfo.worn <= 0)
            {
                _listView.AddItem<_Act2108SelectEquipListItem>().Refresh(itemInfo, null, OnSelectModuleChange);
            }
        }
    }

    private void OnSelectModuleTakeOff(P_2108ModuleInfo info)
    {
        ActInfo_2108.Instance.TakeOffModule(info.id);
    }

    private void OnSelectModuleChange(P_2108ModuleInfo info)
    {
        ActInfo_2108.Instance.EquipModule(info.id, () => { DialogManager.CloseDialog<_D_Top_Act2108Equip>(); });
    }

    /// <summary>
    /// Collects the ids of the given modules in list order.
    /// </summary>
    List<int> GetCostIds(List<P_2108ModuleInfo> selectInfo)
    {
        List<int> ids = new List<int>();
        for (int i = 0; i < selectInfo.Count; i++)
        {
            ids.Add(selectInfo[i].id);
        }

        return ids;
    }

    P_2108ModuleInfo GetCurEquipModule()
    {
        return ActInfo_2108.Instance.GetCurEquipModule(_type);
    }
}
