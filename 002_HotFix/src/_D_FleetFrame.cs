/*
 * Shows a full-screen dialog with up to three tabs, one for each fleet team at the current base.
 * Each tab shows that team's frame in a shared _FleetFrameTab. OnShow reads the current base type
 * and position, labels or hides the tab buttons, and selects a tab. SwitchTab clamps the index to
 * the base's fleet limit, recolours the labels and calls Refresh. Refresh runs only while the
 * dialog is showing, and six events as well as tab changes call it. It rebuilds the sorted team
 * list, updates the strategy and chip buttons, and passes either the team's stored frame or just
 * its team id to the tab view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_FleetFrame : DialogWithTabs
{
    #region Variables

    private Button[] _tabBtns;
    private TabViewBase[] _fleetObjects;

    private _FleetFrameTab _fleetTab;

    /// <summary>
    /// Rebuilt from ShipYardInfo and sorted by ascending team_id on each use, so list index i
    /// matches tab i.
    /// </summary>
    public List<P_ShipTeamInfo> _teamInfos = new List<P_ShipTeamInfo>();

    private Text[] _textTabBtn;

    private Button _btnSect;

    private Button _btnCombat;

    private Button _btnChip;

    private GameObject _objChipBtnNotice;

    /// <summary>
    /// Label colour for unselected tabs; the selected tab uses white.
    /// </summary>
    private Color _clUnSeled = new Color(67f / 255f, 225f / 255f, 238f / 255f);

    private BaseType _baseType;

    private int _basePos;

    private P_FleetFrame _frameInfo;

    #endregion

    #region PropertyAccess

    /// <summary>
    /// Rebuilds the list on every read. For example, teams 7, 2 and 5 sort to 2, 5, 7, so tab index
    /// 1 gives team 5. The list is read at _basePos, which OnShow sets.
    /// </summary>
    public int CurrentTeamId
    {
        get
        {
            _teamInfos.Clear();
            _teamInfos.AddRange(Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(_basePos));
            _teamInfos.Sort((a, b) =>
            {
                return a.team_id - b.team_id;
            });
            return _teamInfos[TabHelper.CurrentTabIndex].team_id;
        }
    }

    #endregion

    #region Override

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _fleetTab = transform.Find("Tab").gameObject.AddBehaviour<_FleetFrameTab>();
        _fleetObjects = new TabViewBase[]
        {
            cuh.GetGO("GO1").AddBehaviour<TabViewBase>(),
            cuh.GetGO("GO1").AddBehaviour<TabViewBase>(),
            cuh.GetGO("GO1").AddBehaviour<TabViewBase>(),
        };

        _tabBtns = new Button[]
        {
            cuh.Button("Btn_Tab1"),
            cuh.Button("Btn_Tab2"),
            cuh.Button("Btn_Tab3"),
        };

        _textTabBtn = new Text[]
        {
            cuh.Text("Text_Tab1"),
            cuh.Text("Text_Tab2"),
            cuh.Text("Text_Tab3")
        };

        _btnSect = transform.Find<Button>("ButtonSect", true);
        _btnCombat = transform.Find<Button>("CloseBtn/ButtonCombat", true);
        _btnChip = transform.Find<Button>("CloseBtn/ButtonChip", true);
        _objChipBtnNotice = transform.Find<GameObject>("CloseBtn/ButtonChip/ImageTip", true);
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        for (int i = 0; i < 3; i++)
        {
            RegisterTab(_fleetObjects[i], _tabBtns[i]);
        }

        // At creation _baseType still holds its default value, so OnShow runs this again once the
        // current base is known.
        RefreshTeamNum();

        helpType = HelpType.Navigate;

		AddEvent(EventCenter.Instance.FleetFrameUpdate, Refresh);
		AddEvent(EventCenter.Instance.CaptatinMatchChange, Refresh);
        AddEvent(EventCenter.Instance.RadarOnOffShip, Refresh);
        AddEvent(EventCenter.Instance.ChangeFleetAtk, Refresh);
        AddEvent(EventCenter.Instance.DepartmentUpdate, Refresh);
        AddEvent(EventCenter.Instance.SupportSkillUpdate, Refresh);

        _btnSect.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SectStrategy>().OnShow();
        });

        _btnChip.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ChipGradeUp>().OnShow();
        });

        _btnCombat.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_UpgradeCombatSystem>().OnShow();
            EventCenter.Instance.ClickGuideBtn.Broadcast(1072);
        });
    }

    private void RefreshTeamNum()
    {
        int basePos = GameRules.BaseTypeToBasePos(_baseType);
        _teamInfos.Clear();
        _teamInfos.AddRange(Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(basePos));
        _teamInfos.Sort((a, b) =>
        {
            return a.team_id - b.team_id;
        });
        // With two teams, buttons 0 and 1 show the team names and button 2 is hidden.
        for (int i = 0; i < _tabBtns.Length; i++)
        {
            if (i < _teamInfos.Count)
            {
                _tabBtns[i].gameObject.SetActive(true);
                _textTabBtn[i].text = _teamInfos[i].GetCustomName();
            }
            else
            {
                _tabBtns[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #region Call from Outer

    public Dialog OnShow(int tabIndex = -1)
    {
        // The base type and position must be set before RefreshTeamNum and SwitchTab, because both
        // read them.
        SetBaseType(_GameSceneManager.Instance.GetCurrentBaseType());
        _basePos = _GameSceneManager.Instance.GetCurrentBasePos();

        _btnCombat.gameObject.SetActive(Cfg.IconOpen.IsUnlock(48));
        if (_btnCombat.gameObject.activeSelf)
        {
            // The guide exposure waits one frame after activation, and it uses the same id that
            // the combat button broadcasts on click.
            _Scheduler.Instance.PerformInNextFrame(() =>
            {
                ExposedUI.Expose(new S_GuideButtonByTagId(_btnCombat, 1072));
            });

        }

        RefreshTeamNum();

        if (tabIndex == -1)
        {
            SwitchTab(0);
        }
        else
        {
            SwitchTab(tabIndex);
        }

        return this;
    }

    /// <summary>
    /// Any index at or above the base's fleet limit falls back to tab 0. For example, with a limit
    /// of 2, index 2 opens tab 0.
    /// </summary>
    public override void SwitchTab(int tabIndex)
    {
        int max = Uinfo.Instance.ShipYard.GetBaseMaxFleetCount(_baseType);
        if (tabIndex >= max)
        {
            base.SwitchTab(0);
        }
        else
        {
            base.SwitchTab(tabIndex);
        }
        RefreshTabBtnColor();
        Refresh();
    }

    private void SetBaseType(BaseType baseType)
    {
        _baseType = baseType;
    }

    private void RefreshTabBtnColor()
    {
        int max = Uinfo.Instance.ShipYard.GetBaseMaxFleetCount(_baseType);
        // Only the first max labels are recoloured; the current tab becomes white and the others
        // get _clUnSeled.
        for (int i = 0; i < max; i++)
        {
            _textTabBtn[i].color = i == TabHelper.CurrentTabIndex ? Color.white : _clUnSeled;
        }
    }

    #endregion

    #region Notification

    public void Refresh()
    {
        // Events can fire while the dialog is hidden; skipping them then leaves OnShow to rebuild
        // everything when it opens.
        if (!IsShowing)
        {
            return;
        }

        Singleton<ShipYardInfo>.Instance.GetBaseMaxFleetCount(_baseType);
        int basePos = GameRules.BaseTypeToBasePos(_baseType);
        _teamInfos.Clear();
        _teamInfos.AddRange(Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(basePos));
        _teamInfos.Sort((a, b) =>
        {
            return a.team_id - b.team_id;
        });

        _btnSect.gameObject.SetActive(Cfg.IconOpen.IsUnlock(40));

        RefreshChipNotice();

        // When FleetFrameInfo has no frame for the team, the tab view gets only the team id.
        // CurrentTeamId rebuilds the list again on each read here.
        _frameInfo = Singleton<FleetFrameInfo>.Instance.GetFrameInfoByTeamId(CurrentTeamId);
        if (_frameInfo != null)
        {
            _fleetTab.OnShow(_frameInfo);
        }
        else
        {
            _fleetTab.OnShow(CurrentTeamId);
        }
    }

    public void RefreshChipNotice()
    {
        // The notice shows when the stored flag count is above zero; a missing flag reads as 0 and
        // hides it.
        int count = Singleton<PlayerFlagsInfo>.Instance.GetFlagInt("GET_NEW_CHIP_TAG", 0);
        _objChipBtnNotice.SetActive(count > 0);
    }

    #endregion

    /// <summary>
    /// Forwards each frame update to the tab view.
    /// </summary>
    public override void Update()
    {
        _fleetTab.Update();
    }
}
