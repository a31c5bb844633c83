/*
 * Full-screen building dialog with three tabs. Each tab is a behaviour added to a child panel and
 * bound to its button. Creation registers the tabs, sets the title and help type, then switches
 * tabs. Showing sets whether the third tab's button is visible, then switches to the requested
 * tab.
 */
using LitJson;
using UnityEngine.UI;
using UnityEngine;

public class _D_StarMeeting : BuildingDialog
{
    private Button _btnTab1;
    private _StarMeeting_MineTab _tab1;
    private Button _btnTab2;
    private _StarMeeting_DefenceTab _tab2;
    private Button _btnTab3;
    private _StarMeeting_AgendaTab _tab3;

    protected override void InitRef()
    {
        this._btnTab1 = this.transform.Find<Button>("Btn_Tap/Btn_Tab1");
        this._btnTab2 = this.transform.Find<Button>("Btn_Tap/Btn_Tab2");
        this._btnTab3 = this.transform.Find<Button>("Btn_Tap/Btn_Tab3");
        this._tab1 = this.transform.Find("Main_01").gameObject.AddBehaviour<_StarMeeting_MineTab>();
        this._tab2 = this.transform.Find("Main_02").gameObject.AddBehaviour<_StarMeeting_DefenceTab>();
        this._tab3 = this.transform.Find("Main_03").gameObject.AddBehaviour<_StarMeeting_AgendaTab>();
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        this.RegisterTab(this._tab1, this._btnTab1);
        this.RegisterTab(this._tab2, this._btnTab2);
        this.RegisterTab(this._tab3, this._btnTab3);
        this.UpdateBuildingTitleLv();
        this.helpType = HelpType.StarMeeting;
        // Two switches in a row leave the second call's tab selected after creation.
        this.SwitchTab(0);
        this.SwitchTab(1);
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    public override int GetBuildingType()
    {
        return 26;
    }

    public override int GetBuildingPos()
    {
        return 26;
    }

    public void OnShow(int tab = 0)
    {
        // The third tab's button is visible only when the department list holds at least one
        // entry.
        this._btnTab3.gameObject.SetActive(Singleton<DepartmentInfo>.Instance.DeptList.Count > 0);
        this.SwitchTab(tab);
    }
}
