/*
 * Shipyard building dialog with idle, defense and embassy tabs handled by the BuildingDialog tab
 * system. InitRef publishes the dialog through the static Instance and attaches the tab
 * behaviours. OnShow sets the defense tab's visibility, records the building position, updates the
 * title and switches tab.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Transform = UnityEngine.Transform;

public class _D_Shipyard : BuildingDialog
{
    Button _btnTabIdle;
    Button _btnTabDef;
    Button _btnEmbassy;

    _ShipyardTab4       _tabIdle;
    _ShipyardTabDef     _tabDef;
    _ShipyardEmbassyTab _tabEmbassy;

    public static _D_Shipyard Instance;

    /// <summary>
    /// Reported by GetBuildingPos; it is 8 until OnShow stores the real position.
    /// </summary>
    int _curBuildingPos = 8;

    public override bool IsFullScreen()
    {
        return true;
    }
    protected override void InitRef()
    {
        Instance = this;
        _btnTabIdle  = cuh.Button("Btn_Tab1");
        _btnTabDef   = cuh.Button("Btn_Tab2");
        _btnEmbassy  = cuh.Button("Btn_Tab3");

        _tabIdle = transform.Find("Tab_Idle").gameObject.AddBehaviour<_ShipyardTab4>();
        _tabDef  = transform.Find("Tab_Def").gameObject.AddBehaviour<_ShipyardTabDef>();
        _tabEmbassy = transform.Find("Tab_Embassy").gameObject.AddBehaviour<_ShipyardEmbassyTab>();

        // Each click of the first tab button also calls OnShow on the static _ShipyardTab4
        // instance.
        _btnTabIdle.onClick.AddListener(() =>
        {
            _ShipyardTab4._instance.OnShow();
        });
    }
    protected override void OnCreate()
    {
        base.OnCreate();
        RegisterTab(_tabIdle, _btnTabIdle);
        RegisterTab(_tabDef, _btnTabDef);
        RegisterTab(_tabEmbassy, _btnEmbassy);
        helpType = HelpType.ShipYard;
    }

    public override int GetBuildingType()
    {
        return 8;
    }
   
    public override int GetBuildingPos()
    {
        return _curBuildingPos;
    }

    public void OnShow(int buildingPos, int tabIndex = -1)
    {
        SetTab();

        _curBuildingPos = buildingPos;

        UpdateBuildingTitleLv();
        // -1 is the default and selects tab 0.
        if (tabIndex == -1)
        {
            SwitchTab(0);
        }
        else
        {
            SwitchTab(tabIndex);
        }
    }

    void SetTab()
    {
        // The defense tab button shows only when building type 8 is at level 6 or higher.
        bool showDef = Singleton<BuildingInfo>.Instance.GetBuildingLv(8) >= 6;
        _btnTabDef.gameObject.SetActive(showDef);
    }
}
