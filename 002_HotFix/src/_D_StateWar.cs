/*
 * Full-screen league war dialog with three tabs. InitRef attaches a view behaviour to each tab
 * page, and OnCreate registers each page with its button. OnShow hides all pages, shows the third
 * tab only while activity 2108 is running, sets its red point, and switches to the requested tab.
 * The dialog closes itself when a league-close event arrives while it is showing and the player is
 * no longer in a league.
 */
using UnityEngine.UI;

public class _D_StateWar : DialogWithTabs
{
    private Button _tab1;
    private Button _tab2;
    private Button _tab3;
    private UnityEngine.GameObject _redPointOfTab3;

    private UnityEngine.GameObject _view1;
    private UnityEngine.GameObject _view2;
    private UnityEngine.GameObject _view3;

    private _StateBattling _stateBattling;
    private _StatePlanets _statePlanets;

    private _Act2108Battling _act2108Battling;


    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.None;

    protected override void InitRef()
    {
        _tab1 = Find<Button>(transform, "Menu/Btn_Tab1");
        _tab2 = Find<Button>(transform, "Menu/Btn_Tab2");
        _tab3 = Find<Button>(transform, "Menu/Btn_Tab3");
        _redPointOfTab3 = _tab3.transform.Find("Remind").gameObject;

        _view1 = transform.Find("Tab_01").gameObject;
        _view2 = transform.Find("Tab_02").gameObject;
        _view3 = transform.Find("Tab_03").gameObject;

        _stateBattling = _view1.AddBehaviour<_StateBattling>();
        _statePlanets = _view2.AddBehaviour<_StatePlanets>();
        _act2108Battling = _view3.AddBehaviour<_Act2108Battling>();
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        // Help is assigned unless id 35 is in the global blocked-help set.
        if (!GlobalUtils._blockHelp.Contains(35))
        {
            helpType = HelpType.StateWar;
        }

        RegisterTab(_stateBattling, _tab1);
        RegisterTab(_statePlanets, _tab2);
        RegisterTab(_act2108Battling, _tab3);

        AddEvent(EventCenter.Instance.CloseAllLeagueDialog, () =>
        {
            if (!IsShowing)
                return;
            if (!Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                Close();
            }
        });
    }

    public void OnShow(int index = 0)
    {
        // All three pages are hidden first; which one becomes visible is left to SwitchTab(index).
        _stateBattling.gameObject.SetActive(false);
        _statePlanets.gameObject.SetActive(false);
        _act2108Battling.gameObject.SetActive(false);

        bool enable2108 = Singleton<ActivityManager>.Instance.IsActDuration(2108);
        _tab3.gameObject.SetActive(enable2108);
        // The red point also needs the activity instance to exist, so it stays off while
        // ActInfo_2108.Instance is null.
        _redPointOfTab3.SetActive(ActInfo_2108.Instance != null && ActInfo_2108.Instance.IsWarExist()); //战斗入口红点

        SwitchTab(index);
    }
}
