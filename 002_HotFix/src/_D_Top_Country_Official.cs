/*
 * Full-screen dialog with four tabs, each a behaviour added to a child object and paired with its
 * menu button in OnCreate, so InitRef must fill _tabs, _tabBtns and the red point before that loop
 * runs. OnShow refreshes the approval red point, shows the fourth button only when the league info
 * reports approval authority, then opens the first tab. A new-approval event keeps the red point
 * current, and a close-all-league event closes the dialog while it is showing if the player is no
 * longer in a league.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 国家內政、官员一栏
/// </summary>
public class _D_Top_Country_Official : DialogWithTabs {

	public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; }}
    public override bool IsFullScreen() {
        return true;
    }

    private _OfficialTabOfficial _tab1;
    private _OfficialTabPrivilege _tab2;
    private _OfficialTabMember _tab3;
    private _OfficialTabApproval _tab4;
    private TabViewBase[] _tabs;
    private Button[] _tabBtns;
    private GameObject _approvalObjRedPoint;

    public void OnShow() {
        RefreshApprovalRedPoint();
        // Button index 3 is the approval tab; hiding it does not affect SwitchTab(0), which opens
        // the first tab.
        _tabBtns[3].gameObject.SetActive(Singleton<LeagueInfo>.Instance.HaveApprovalAuthority());
        SwitchTab(0);
    }

    private void RefreshApprovalRedPoint() {
        _approvalObjRedPoint.SetActive(Singleton<LeagueInfo>.Instance.HaveNewApplications);
    }

    protected override void OnCreate() {
        helpType = HelpType.Office;
        base.OnCreate();
        // Four is the length of both arrays built in InitRef; tab i is switched by button i.
        for (int i = 0; i < 4; i++) {
            RegisterTab(_tabs[i], _tabBtns[i]);
        }

        AddEvent(EventCenter.Instance.UpdateNewApproval, RefreshApprovalRedPoint);
        AddEvent(EventCenter.Instance.CloseAllLeagueDialog, () => { if (IsShowing) if (!Singleton<LeagueInfo>.Instance.IsInLeague()) Close(); });

    }
    protected override void InitRef() {
        _tab1 = transform.Find("Tab_01").gameObject.AddBehaviour<_OfficialTabOfficial>();
        _tab2 = transform.Find("Tab_02").gameObject.AddBehaviour<_OfficialTabPrivilege>();
        _tab3 = transform.Find("Tab_03").gameObject.AddBehaviour<_OfficialTabMember>();
        _tab4 = transform.Find("Tab_04").gameObject.AddBehaviour<_OfficialTabApproval>();
        _tabBtns = new[] {
            transform.FindButton("Menu/Btn_01"),
            transform.FindButton("Menu/Btn_02"),
            transform.FindButton("Menu/Btn_03"),
            transform.FindButton("Menu/Btn_04"),
        };
        _tabs = new TabViewBase[] {_tab1, _tab2, _tab3, _tab4};
        _approvalObjRedPoint = transform.Find("Menu/Btn_04/RedPoint").gameObject;
    }
}
