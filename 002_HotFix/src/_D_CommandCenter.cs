/*
 * Runs the command center building dialog: three tabs registered with their buttons, a fixed
 * building type of 10, and a position that stays 10 until OnShow supplies one. OnShow stores the
 * position, passes type and position to the level tab, updates the title and switches tab, where
 * -1 selects the first tab. The one-argument overload reuses the stored position.
 */
using UnityEngine.UI;

/// <summary>
/// 指挥中心界面
/// </summary>
public class _D_CommandCenter : BuildingDialog
{
    #region Tab2

    Button _btnTab2;
    public CommandCenterTab2 _tab2;

    #endregion

    #region Tab3

    Button _btnTab3;

    CommandCenterTab3 _tab3;

    #endregion

    #region Tab4

    Button _btnTab4;

    Building_LvTab _tab4;

    #endregion


  
    public override bool IsFullScreen()
    {
        return true;
    }

    int _curBuildingPos = 10;

    #region 初始化代码
    protected override void InitRef()
    {
        _tab2 = cuh["Tab_2"].AddBehaviour<CommandCenterTab2>();
        _tab3 = cuh["Tab_3"].AddBehaviour<CommandCenterTab3>();
        _tab4 = cuh["Tab_4"].AddBehaviour<Building_LvTab>();

        _btnTab2 = cuh.Button("Btn_Tab2");
        _btnTab3 = cuh.Button("Btn_Tab3");
        _btnTab4 = cuh.Button("Btn_Tab4");
    }

    protected override void OnCreate()
    {
        helpType = HelpType.CommandCenter;
        base.OnCreate();
        RegisterTab(_tab2, _btnTab2);
        RegisterTab(_tab3, _btnTab3);
        RegisterTab(_tab4, _btnTab4);
    }

    public override int GetBuildingType()
    {
        return 10;
    }

    public override int GetBuildingPos()
    {
        return _curBuildingPos;
    }

    #endregion

    /// <summary>
    /// 设置建筑位置
    /// </summary>
    public void OnShow(int buildingPos, int tabIndex)
    {
      
        _curBuildingPos = buildingPos;
        // The level tab gets the current type and position before SwitchTab runs.
        _tab4.SetBuildingType(GetBuildingType(), GetBuildingPos());
        UpdateBuildingTitleLv();
        // -1 maps to tab 0; any other value is passed to SwitchTab unchanged.
        if (tabIndex == -1)
        {
            SwitchTab(0);
        }
        else
        {
            SwitchTab(tabIndex);
        }

      
    }

    public void OnShow(int tabIndex)
    {
        // Reuses _curBuildingPos: 10 at first, otherwise the last position passed in.
        OnShow(GetBuildingPos(), tabIndex);
    }
}
