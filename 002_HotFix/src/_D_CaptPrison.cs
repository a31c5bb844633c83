/*
 * A full-screen prison building dialog with three tabs, each a behaviour added to its tab object
 * and registered with its button in OnCreate. OnShow records the building position, which
 * GetBuildingPos returns and GetBuildingType maps through building config. It then opens the first
 * tab and, if any prisoners escaped at that position, shows them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_CaptPrison : BuildingDialog
{
    private Button _btnTab1;
    private Button _btnTab2;
    private Button _btnTab3;

    private _CaptPrison _tab1;
    private _CaptPrisonAcc _tab2;
    private _CaptPrisonLog _tab3;

    /// <summary>
    /// Holds 1050 until OnShow supplies the actual position.
    /// </summary>
    private int _buildingPos = 1050;

    protected override void InitRef()
    {
        _btnTab1 = transform.Find<Button>("Btn_Tap/Btn_Tab1");
        _btnTab2 = transform.Find<Button>("Btn_Tap/Btn_Tab2");
        _btnTab3 = transform.Find<Button>("Btn_Tap/Btn_Tab3");

        _tab1 = transform.Find("Tab_01").gameObject.AddBehaviour<_CaptPrison>();
        _tab2 = transform.Find("Tab_02").gameObject.AddBehaviour<_CaptPrisonAcc>();
        _tab3 = transform.Find("Tab_03").gameObject.AddBehaviour<_CaptPrisonLog>();
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        RegisterTab(_tab1, _btnTab1);
        RegisterTab(_tab2, _btnTab2);
        RegisterTab(_tab3, _btnTab3);

        helpType = HelpType.Prison;
    }

    public override int GetBuildingType()
    {
        return Cfg.Building.GetBuildingTypeByPos(_buildingPos);
    }

    public override int GetBuildingPos()
    {
        return _buildingPos;
    }

    public void OnShow(int pos)
    {
        _buildingPos = pos;
        UpdateBuildingTitleLv();
        SwitchTab(0);

        //打开面板之后，检查是否有囚犯脱逃
        List<P_CaptPrison> escapeCapts = Singleton<CaptPrisonInfo>.Instance.GetEscapePrisonCaptByPos(pos);
        // The escape dialog opens after tab 0 is switched in, so it appears over the prison view.
        // An empty list opens nothing.
        if (escapeCapts.Count > 0)
        {
            DialogManager.Show<_D_BreakPrisonCapts>().OnShow(escapeCapts);
        }
    }
}
