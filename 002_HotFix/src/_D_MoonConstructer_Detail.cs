/*
 * Detail dialog for the moon constructor building, with a single level tab. OnShow stores the
 * building position, passes it to the tab again, refreshes the title level and selects tab 0.
 * InitRef configures the tab before any position is set, so OnShow's second SetBuildingType call
 * is what gives the tab the real position.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_MoonConstructer_Detail : BuildingDialog
{
    private int _buildingPos;
    private Button _btnTab1;
    private Building_LvTab _tab1;

    public override int GetBuildingType() { return BuildingType.MoonConstructor; }
    public override int GetBuildingPos() { return _buildingPos; }

    public override bool IsFullScreen()
    {
        return true;
    }
    protected override void InitRef()
    {
        _btnTab1 = cuh.Get<Button>("Btn_Tab1");
        _tab1 = transform.Find("Tab_01").gameObject.AddBehaviour<Building_LvTab>();
        _tab1.SetBuildingType(GetBuildingType(), GetBuildingPos());
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        RegisterTab(_tab1, _btnTab1);
        helpType = HelpType.LegendPirate;
    }

    public void OnShow(int buildingPos)
    {
        _buildingPos = buildingPos;
        _tab1.SetBuildingType(GetBuildingType(), GetBuildingPos());
        UpdateBuildingTitleLv();
        SwitchTab(0);
    }
}
