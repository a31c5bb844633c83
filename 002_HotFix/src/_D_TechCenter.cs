/*
 * Runs a full-screen tech center building dialog whose two tabs are registered with the base tab
 * handling in OnCreate. OnShow shows the tab 3 button only when GetBuildingLv(6) is at least 5,
 * then Refresh stores the building position, closes the dialog if that building has no level, or
 * otherwise selects a tab. Tech produce start, finish and harvest events refresh both tabs.
 */
using UnityEngine.UI;

/// <summary>_D_TechCenter
/// Description: 科技中心
/// </summary>
public class _D_TechCenter : BuildingDialog
{
    /// <summary>
    /// Static, so it is shared by all instances; GetBuildingPos returns it, and Refresh overwrites
    /// it on each show.
    /// </summary>
    public static int _curBuildingPos = 6;

    #region 初始化

    private Button _btnTab2;
    public _TechCenterTab2 _tab2;

    private Button _btnTab3;
    private _TechCenterTab3 _tab3;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _btnTab2 = cuh.Button("Btn_Tab2");
        _tab2 = cuh.Transform("Tab_2").gameObject.AddBehaviour<_TechCenterTab2>();

        _btnTab3 = cuh.Button("Btn_Tab3");
        _tab3 = cuh.Transform("Tab_3").gameObject.AddBehaviour<_TechCenterTab3>();
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        RegisterTab(_tab2, _btnTab2);
        RegisterTab(_tab3, _btnTab3);

        helpType = HelpType.TechCenter;

        // All three handlers ignore every produce type other than Tech; tab 3 also receives the
        // event data.
        AddEvent(EventCenter.Instance.ProduceStart, (type, data) =>
        {
            if (type == ProduceType.Tech)
            {
                _tab2.Refresh();
                _tab3.Refresh(data);
            }
        });
        AddEvent(EventCenter.Instance.ProduceFinish, (type, data) =>
        {
            if (type == ProduceType.Tech)
            {
                _tab2.Refresh();
                _tab3.Refresh(data);
            }
        });
        AddEvent(EventCenter.Instance.Harvest, (type, data) =>
        {
            if (type == ProduceType.Tech)
            {
                _tab2.Refresh();
                _tab3.Refresh(data);
            }
        });
    }

    #endregion
    
    public override int GetBuildingType()
    {
        return 6;
    }

    public override int GetBuildingPos()
    {
        return _curBuildingPos;
    }
    
    public void OnShow(int buildingPos, int tabIndex = -1)
    {
        _btnTab3.gameObject.SetActive(Singleton<BuildingInfo>.Instance.GetBuildingLv(6) >= 5);
        Refresh(buildingPos, tabIndex);
    }

    private void Refresh(int buildingPos, int tabIndex)
    {
        // Stored first, so GetBuildingPos in the level check below reads the new position.
        _curBuildingPos = buildingPos;
        UpdateBuildingTitleLv();     
        if (Uinfo.Instance.Building.GetBuildingLv(GetBuildingPos()) <= 0)
        {
            Close();
        }
        else if (tabIndex == -1)
        {
            // -1 is OnShow's default and selects the first tab, index 0.
            SwitchTab(0);
        }
        else
        {
            SwitchTab(tabIndex);
        }
        
        //是否已获得科技战术点
        var baseType = _GameSceneManager.Instance.GetCurrentBaseType();
        // The tactic point popup opens only when glory info exists, all tech for the current base
        // type is finished, and no produce team for that base type exists yet.
        if(Singleton<LeagueInfo>.Instance.GloryInfo != null
            && Singleton<TechInfo>.Instance.IsAllTechFinished(baseType)
            && Singleton<StateTacticInfo>.Instance.GetProduceTeamByTech((int) baseType) == null)
        {
            DialogManager.Show<_D_Top_GetTacticPoint>().OnShow(ProduceType.TacticByTech, (int) baseType);
        }
    }
}
