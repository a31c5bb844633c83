/*
 * Full-screen building dialog with an enemy info tab and a history tab. _curBuildingPos is static,
 * so the position written by OnShow is shared by all instances. OnCreate resets it to the warning
 * tower building type value. OnShow(tab) reuses the stored position, and a negative tab falls back
 * to the first tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_WarningTower : BuildingDialog
{
    private Button _btnTab1;
    private _TowerEmenyInfo _tab1;
    private Button _btnTab2;
    private _TowerHistoryInfo _tab2;
    public static int _curBuildingPos = 16;
    protected override void InitRef()
    {
        _btnTab1 = transform.Find<Button>("Btn_Tap/Btn_Tab1");
        _tab1 = transform.Find("Tab_01").gameObject.AddBehaviour<_TowerEmenyInfo>();
        _btnTab2 = transform.Find<Button>("Btn_Tap/Btn_Tab2");
        _tab2 = transform.Find("Tab_02").gameObject.AddBehaviour<_TowerHistoryInfo>();
    }

    public override bool IsFullScreen()
    {
        return true;
    }
 
    protected override void OnCreate () {
        base.OnCreate();
        RegisterTab(_tab1, _btnTab1);
        RegisterTab(_tab2, _btnTab2);
        helpType = HelpType.WarningTower;
		// This overwrites any position set before creation.
		_curBuildingPos = (int) BuildingType.BUILDING_WARNING_TOWER;
    }

    public override int GetBuildingType()// 预警高塔只有一种
    {
        return (int) BuildingType.BUILDING_WARNING_TOWER;
    }

    public override int GetBuildingPos()// 预警高塔只有一种
    {
        return _curBuildingPos;
    }

    public void OnShow(int buildingPos, int tab)
    {
		_curBuildingPos = buildingPos;
		UpdateBuildingTitleLv();
        if (tab < 0)
            SwitchTab(0);
        else
            SwitchTab(tab);
    }

    public void OnShow(int tab)
    {
        OnShow(GetBuildingPos(), tab);
    }
}
