/*
 * Full-screen mission dialog with four tabs. The first two are plain placeholder views backed by
 * the shared main-line tab, the third is the branch-line tab and the fourth is the milepost tab.
 * OnShow updates which tab buttons are visible, then opens the given tab or, by default, one
 * chosen from the current scene name. _forceRefresh lets it re-enter a tab that is already open.
 * OnTabSwitch shows the main-line tab for tabs 0 and 1 and closes it otherwise; OnClose closes the
 * current tab and all three task tabs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务界面
/// </summary>
public class _D_Mission:DialogWithTabs
{
    private ListView _missionListView;
    // 缓存首条任务数据
    P_Mission _firstMission;
    
    /// <summary>
    /// 任务按钮
    /// </summary>
    private Button[] _tabBtns;
    
    private List<TabViewBase> _tabViews;
    
    private _MilepostTaskTab _milepostTaskTab; // 里程碑
    private int _milePostId1 = 33;    // 里程碑2id
    private int _milePostId2 = 43; // 里程碑3id
    private _PrincipalLineTaskTab _principalLineTaskTab; // ai核心主线
    private _BranchLineTaskTab _branchLineTaskTab; // 支线

    /// <summary>
    /// True only while OnShow runs, so SwitchTab redraws even when the requested tab is already
    /// current.
    /// </summary>
    private bool _forceRefresh;
    
    /// <summary>
    /// Scene names in tab order; TabIndexToScene returns City for any index outside 0 to 3.
    /// </summary>
    private readonly string[] SceneNameArr = new string[]
    {
        "City",
        "DeadStar",
        "Moon",
        "Asteroid"
    };

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.None; }
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _milepostTaskTab = transform.Find("Main/Milepost").gameObject.AddBehaviour<_MilepostTaskTab>();
        _principalLineTaskTab = transform.Find("Main/PrincipalLine").gameObject.AddBehaviour<_PrincipalLineTaskTab>();
        _branchLineTaskTab = transform.Find("Main/BranchLine").gameObject.AddBehaviour<_BranchLineTaskTab>();

        _tabBtns = new Button[]
        {
            transform.Find<Button>("Btn_Tap/Btn_Tab1"),
            transform.Find<Button>("Btn_Tap/Btn_Tab2"),
            transform.Find<Button>("Btn_Tap/Btn_Tab3"),
            transform.Find<Button>("Btn_Tap/Btn_Tab4"),
        };

        // Tabs 0 and 1 get separate plain TabViewBase components on the same EmptyGO object. List
        // order matches _tabBtns.
        var emptyGo = transform.Find<GameObject>("EmptyGO");
        _tabViews = new List<TabViewBase>()
        {
            emptyGo.transform.gameObject.AddBehaviour<TabViewBase>(),
            emptyGo.transform.gameObject.AddBehaviour<TabViewBase>(),
            _branchLineTaskTab,
            _milepostTaskTab,
        };
    }

    private string TabIndexToScene(int tabIndex)
    {
        if (tabIndex >= 0 && tabIndex < SceneNameArr.Length)
        {
            return SceneNameArr[tabIndex];
        }
        else
        {
            return "City";
        }
    }

    /// <summary>
    /// Only City and DeadStar map to tabs 0 and 1; any other scene keeps the currently selected
    /// tab.
    /// </summary>
    private int SceneNameToTabIndex(string sceneName)
    {
        switch (sceneName)
        {
            case "City":
                return 0;
            case "DeadStar":
                return 1;
            default:
                return GetCurrentTabIndex();
        }
    }

    protected override void OnCreate()
    {
        base.OnCreate();
    
        // Pairs view i with button i for all four tabs.
        for (int i = 0; i < 4; ++i)
        {
            RegisterTab(_tabViews[i], _tabBtns[i]);
        }

        helpType = HelpType.Mission;
    }

    public void OnShow(int index = -1)
    {
        UpdateTabButtons();
        _forceRefresh = true;
        // -1 means pick from the scene; for example, in DeadStar the dialog opens on tab 1.
        index = index == -1 ? SceneNameToTabIndex(_GameSceneManager.Instance.CurrentScene.Name) : index;
        SwitchTab(index);
        _forceRefresh = false;
    }

    private void UpdateTabButtons()
    {
        // Tab 1's button shows only when a DeadStar base exists. Tab 3 shows only when milepost 33
        // or 43 is unlocked and not all milepost missions are complete.
        var bo = Singleton<MoonsInSpace>.Instance.CheckMoonExists(GameRules.SceneNameToBaseType("DeadStar"));
        _tabBtns[1].gameObject.SetActive(bo);
        var milePost1IsOpen = Cfg.IconOpen.IsUnlock(_milePostId1); // 里程碑1是否开放
        var milePost2IsOpen = Cfg.IconOpen.IsUnlock(_milePostId2); // 里程碑2是否开放
        var milePostIsOpen = milePost1IsOpen || milePost2IsOpen; // 里程碑是否开放
        var isFinish = Singleton<MilepostInfo>.Instance.IsAllMissionComplete(); // 全部里程碑任务是否完成
        var show = !isFinish && milePostIsOpen; // 显示条件：未全部完成 && 任意里程碑任务开放
        _tabBtns[3].gameObject.SetActive(show); // 里程碑按钮
    }

    public override void SwitchTab(int tabIndex)
    {
        // Reselecting the current tab is ignored unless forced; -1 is mapped to tab 0.
        if (tabIndex == TabHelper.CurrentTabIndex && !_forceRefresh)
            return;

        if (tabIndex == -1)
            base.SwitchTab(0);
        else
            base.SwitchTab(tabIndex);
    }

    protected override void OnTabSwitch(int oldTabIndex, int newTabIndex)
    {
        base.OnTabSwitch(oldTabIndex, newTabIndex);

        if (newTabIndex == 0 || newTabIndex == 1)
        {
            // Tabs 0 and 1 both reuse _principalLineTaskTab, passing newTabIndex + 1, which is 1
            // or 2.
            _principalLineTaskTab.OnShow(newTabIndex + 1);
        }
        else
        {
            _principalLineTaskTab.OnClose();
        }
    }

    protected override void OnClose()
    {
        // The principal-line tab is not among the registered views, so it is closed here directly
        // along with the other two task tabs.
        TabHelper.CloseCurrentTab();
        _principalLineTaskTab.OnClose();
        _branchLineTaskTab.OnClose();
        _milepostTaskTab.OnClose();
    }
}
