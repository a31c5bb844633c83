/*
 * Full-screen building dialog with a warehouse tab and a resource well tab. OnShow stores the
 * building position, updates the title level and opens the requested tab, defaulting to the
 * warehouse. SwitchTab redirects any tab past the warehouse back to it, with a message, until the
 * player's current rebel progress reaches Rebel5_6Id. The building type is looked up from the
 * stored position each time.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Warehouse : BuildingDialog
{
    private WareHouseTab _wareHouseTab;
    private ResourceWellTab _resourceWellTab;
    private TabViewBase[] _tabViews;
    private Button[] _tabBtns;
    private int _needRebelMid = 32;
    private Button _resWellBtn;
    private int _curBuildingPos = 30;


    public override bool IsFullScreen()
    {
        return true;

    }

    protected override void InitRef()
    {
        _wareHouseTab = transform.Find("WareHouseTab").gameObject.AddBehaviour<WareHouseTab>();
        _resourceWellTab = transform.Find("ResourceWellTab").gameObject.AddBehaviour<ResourceWellTab>();
        // The order here matches _tabBtns, so each index pairs a view with its button in OnCreate.
        _tabViews = new TabViewBase[] { _wareHouseTab, _resourceWellTab };
        _resWellBtn = transform.FindButton("Btn_Tabs/Btn_Tab2");
        _tabBtns = new []{ transform.FindButton("Btn_Tabs/Btn_Tab1"), _resWellBtn};
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        // The bound of 2 matches the length of both arrays.
        for (var i = 0; i < 2; i++)
        {
            RegisterTab(_tabViews[i], _tabBtns[i]);
        }
        helpType = HelpType.ResStorage;
        InitListener();
    }

    public override void SwitchTab(int tabIndex)
    {
        // 判断是否解锁资源井
        if (tabIndex > (int)TabIndex.WareHouse && Singleton<StageInfo>.Instance.RebelInfo.cur_rebel < ResourceWellInfo.Rebel5_6Id)
        {
            tabIndex = (int) TabIndex.WareHouse;
            MessageManager.Show(Lang.Get("通关叛军{0}后解锁资源井分页"), Cfg.Rebel.GetRebelDugeonName(ResourceWellInfo.Rebel5_6Id));
        }
        base.SwitchTab(tabIndex);
    }

    public override int GetBuildingType()// 仓库只有一种
    {
        return Singleton<BuildingInfo>.Instance.GetBuildingInfo(GetBuildingPos(), true).building_type;
    }

    public override int GetBuildingPos()// 仓库只有一种
    {
        return _curBuildingPos;
    }

    private void InitListener()
    {
        
    }

    public void OnShow(int buildingPos, int tabIndex = -1)
    {
        _curBuildingPos = buildingPos;
        UpdateBuildingTitleLv();
        // -1 means no tab was requested.
        SwitchTab(tabIndex == -1 ? (int) TabIndex.WareHouse : tabIndex);
    }

    private void CheckResourceWellOpen()
    {
        bool isOpen = Singleton<StageInfo>.Instance.IsRebelUnlock(_needRebelMid);
        _resWellBtn.gameObject.SetActive(isOpen);
    }
}
