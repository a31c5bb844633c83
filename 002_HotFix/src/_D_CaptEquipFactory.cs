/*
 * Runs a full-screen building dialog with four tab pages. Each page is a behaviour attached to a
 * Tab_0N child and is paired with its button at creation. Showing the dialog opens the first tab
 * and hides the third tab's button unless the enhance info reports unlocked or pre-unlocked
 * entries. The jump methods also open the first tab and pass it a type to focus.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class _D_CaptEquipFactory : BuildingDialog
{
    private Button _btnTab1;
    private Button _btnTab2;
    private Button _btnTab3;
    private Button _btnTab4;
    private _CaptainEquipFactory _tab1;
    private _CaptEquipBag _tab2;
    private _ShipEquipEnhancePreview _tab3;
    private _CaptEquipMatView _tab4;

    protected override void InitRef()
    {
        _btnTab1 = transform.Find<Button>("Btn_Tap/Btn_Tab1");
        _btnTab2 = transform.Find<Button>("Btn_Tap/Btn_Tab2");
        _btnTab3 = transform.Find<Button>("Btn_Tap/Btn_Tab3");
        _btnTab4 = transform.Find<Button>("Btn_Tap/Btn_Tab4");
        // Each page component is attached to its own child object, and the page at position N is
        // paired with button N in OnCreate.
        _tab1 = transform.Find("Tab_01").gameObject.AddBehaviour<_CaptainEquipFactory>();
        _tab2 = transform.Find("Tab_02").gameObject.AddBehaviour<_CaptEquipBag>();
        _tab3 = transform.Find("Tab_03").gameObject.AddBehaviour<_ShipEquipEnhancePreview>();
        _tab4 = transform.Find("Tab_04").gameObject.AddBehaviour<_CaptEquipMatView>();
        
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
        RegisterTab(_tab4, _btnTab4);
        UpdateBuildingTitleLv();
        // Help is assigned only when 41 is absent from the global block list; otherwise helpType
        // keeps the value it already had.
        if (!GlobalUtils._blockHelp.Contains(41))
        {
            helpType = HelpType.CaptEquipFactory;
        }
    }

    public override int GetBuildingType()
    {
        return 13;
    }

    public override int GetBuildingPos()
    {
        return 13;
    }

    public void OnShow()
    {
        SwitchTab(0);
        List<int> unlockList = Singleton<ShipEquipEnhanceInfo>.Instance.GetUnlockList();
        List<int> preUnlockList = Singleton<ShipEquipEnhanceInfo>.Instance.GetPreUnlock();
        // The button shows when the two lists hold at least one entry between them, e.g. counts 0
        // and 2 give 2 > 0.
        _btnTab3.gameObject.SetActive(unlockList.Count + preUnlockList.Count > 0);
    }

    public void JumpTo(cfg_commander_equip data)
    {
        int type = data.type;
        JumpToType(type);
    }

    public void JumpToType(int suitType)
    {
        SwitchTab(0);
        _tab1.SetJumpData(suitType);
    }
}
