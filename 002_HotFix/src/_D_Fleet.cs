/*
 * Runs a full-screen fleet dialog with up to three team tabs for the current base. OnShow captures
 * the base, labels the tab buttons with team names, sets the busy or idle badges and switches tab.
 * The tab switch recolours the labels and refreshes the shared _FleetTab view for CurrentTeamId.
 * Many ship, equipment and captain events feed into SetShipsStateUpdate. That method merges them
 * into one Refresh on the next frame, or leaves a pending flag while the dialog is hidden. Heal
 * requests queued through CallHealFleet are sent in one batch from Update. The auto-repair toggle
 * waits for a network callback before changing its buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_Fleet : DialogWithTabs
{
    /// <summary>
    /// Indexes the team list for _basePos by the current tab index, so that list must hold more
    /// entries than the tab index.
    /// </summary>
    public int CurrentTeamId {
        get {
            var teams = Singleton<ShipYardInfo> .Instance.GetTeamInfosByPos(_basePos);
            return teams[TabHelper.CurrentTabIndex].team_id;
        }
    }
    public override bool IsFullScreen()
    {
        return true;
    }

    private Button[] _tabBtns;
    private TabViewBase[] _fleetObjects;
    private _FleetTab _fleetTab;
    private Text[] _text;
    public GameObject[] Busy;
    private Text[] _textBuzy;
    public GameObject[] Idle;
    private GameObject[] _notices;

    /// <summary>
    /// Colour of the labels on unselected tabs; RefreshColor gives the selected tab white.
    /// </summary>
    private Color _clUnSeled = new Color(67 / 255f, 225 / 255f, 238 / 255f);
    private Text _txtTeamPower;
    private Button _btnSetFleetInfo;
    private GameObject _rootAutoRepair;
    private Button _btnEnableAutoRepair;
    private Button _btnDisableAutoRepair;
    private Button _btnFleetFrame;
    /// <summary>
    /// True only for the duration of the SwitchTab call inside OnShow, so that SwitchTab refreshes
    /// even when the requested tab is already current.
    /// </summary>
    private bool _onShowRefresh;
    private BaseType _baseType;
    private int _basePos;
    private bool initAutoRepair;

    protected override void InitRef()
    {
        _fleetTab = transform.Find("Tab_1").gameObject.AddBehaviour<_FleetTab>();
        // All three tab views are separate behaviours added to the same "GO1" object. The per-team
        // content is drawn by _fleetTab, which Refresh points at CurrentTeamId.
        _fleetObjects = new TabViewBase[]
        {
            cuh.GetGO("GO1").AddBehaviour<TabViewBase>(),
            cuh.GetGO("GO1").AddBehaviour<TabViewBase>(),
            cuh.GetGO("GO1").AddBehaviour<TabViewBase>()
        };

        _tabBtns = new Button[]
        {
            cuh.Button("Btn_Tab1"),
            cuh.Button("Btn_Tab2"),
            cuh.Button("Btn_Tab3"),
        };
        _text = new Text[]
        {
            cuh.Text("Text_Tab1"),
            cuh.Text("Text_Tab2"),
            cuh.Text("Text_Tab3")
        };
        Busy = new GameObject[]
        {
            cuh["GO_Busy1"],
            cuh["GO_Busy2"],
            cuh["GO_Busy3"],
        };
        // Index i of Busy, _textBuzy, Idle, _notices, _text and _tabBtns all refer to the same
        // tab.
        this._textBuzy = new Text[] {
            transform.Find<Text>("Btn_Tab/Btn_Tab1/GO_Busy1/Text"),
            transform.Find<Text>("Btn_Tab/Btn_Tab2/GO_Busy2/Text"),
            transform.Find<Text>("Btn_Tab/Btn_Tab3/GO_Busy3/Text")
        };
        Idle = new GameObject[]
        {
            cuh["GO_Idle1"],
            cuh["GO_Idle2"],
            cuh["GO_Idle3"],
        };
        _notices = new GameObject[]
        {
            transform.Find<GameObject>("Btn_Tab/Btn_Tab1/Img_redmind"),
            transform.Find<GameObject>("Btn_Tab/Btn_Tab2/Img_redmind"),
            transform.Find<GameObject>("Btn_Tab/Btn_Tab3/Img_redmind"),
        };
        _btnSetFleetInfo = transform.Find<Button>("PowerTip/Button");
        _rootAutoRepair = transform.Find("AutoRepair").gameObject;
        _btnEnableAutoRepair = transform.Find<Button>("AutoRepair/Btn_enable");
        _btnDisableAutoRepair = transform.Find<Button>("AutoRepair/Btn_disenable");
        _txtTeamPower = transform.Find<Text>("PowerTip/Text");
        _btnFleetFrame = transform.Find<Button>("ButtonFleetChip");
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        // The fixed 3 matches the length of the tab button and view arrays.
        for (var i = 0; i < 3; i++)
        {
            RegisterTab(_fleetObjects[i], _tabBtns[i]);
        }

        _fleetTab.OnCreate();
        RefreshTeamNum();
        helpType = HelpType.Navigate;
        EventCenter.Instance.ChangeFleetAtk.AddListener(SetShipsStateUpdate);
        EventCenter.Instance.ShipTeamNameChange.AddListener(RefreshTeamNum);
        EventCenter.Instance.FleetBackBase.AddListener((bid, btype) =>
        {
            SetFleetState();
            SetShipsStateUpdate();
        });
        EventCenter.Instance.UpdatePlayerItem.AddListener(SetShipsStateUpdate);
        EventCenter.Instance.ShipLvChanged.AddListener(SetShipsStateUpdate);
        EventCenter.Instance.ShipStarLvChanged.AddListener(SetShipsStateUpdate);
        EventCenter.Instance.ShipEquipUpdata.AddListener(slot => SetShipsStateUpdate());
        EventCenter.Instance.ShipQuaChanged.AddListener(SetShipsStateUpdate);
        EventCenter.Instance.StartShipReform.AddListener(shipId => SetShipsStateUpdate());
        EventCenter.Instance.ShipReformDone.AddListener(shipId => SetShipsStateUpdate());
        EventCenter.Instance.ShipAttributeChanged.AddListener(() =>
        {
            SetShipsStateUpdate();
            UpdatePower();
        });
        EventCenter.Instance.ShipNewEquip.AddListener(x => SetShipsStateUpdate());
        EventCenter.Instance.AddNewShip.AddListener(id => SetShipsStateUpdate());
        EventCenter.Instance.TechCloneUpdate.AddListener(SetShipsStateUpdate);
        EventCenter.Instance.UpdateSoldierNum.AddListener(SetShipsStateUpdate);
        AddEvent(EventCenter.Instance.GetNewShipEquip, SetShipsStateUpdate);
        EventCenter.Instance.ShipTeamPowerChange.AddListener(UpdatePower);
        AddEvent<int>(EventCenter.Instance.UnlockCaptain, cid => SetShipsStateUpdate());
        AddEvent(EventCenter.Instance.CaptatinMatchChange, SetShipsStateUpdate);
        AddEvent(EventCenter.Instance.CaptPrisonStatusChange, SetShipsStateUpdate);
        // Closing any dialog replays an update that arrived while this dialog was hidden or
        // inactive, when the pending flag is still set.
        EventCenter.Instance.DialogClose.AddListener(dialog =>
        {
            if (_shipsNeedUpdate)
            {
                Refresh(false);
            }
        });

        // Kept hidden until CheckAutoRepairActive decides from tech progress.
        _rootAutoRepair.SetActive(false);

        _btnDisableAutoRepair.onClick.SetListener(()=> SetAutoRepair(false));
        _btnEnableAutoRepair.onClick.SetListener(() => SetAutoRepair(true));
        _btnSetFleetInfo.onClick.AddListener(() =>
        {
            // Opens the info dialog for the current team, anchored at this button's world
            // position.
            DialogManager.Show<_D_SetFleetInfo>().OnShow(CurrentTeamId, _btnSetFleetInfo.transform.position);
        });
        _btnFleetFrame.onClick.AddListener(()=>
        {
            DialogManager.Show<_D_FleetFrame>().OnShow(GetCurrentTabIndex());
            EventCenter.Instance.ClickGuideBtn.Broadcast(46);
        });
    }
     

    /// <summary>
    /// The pending flag is cleared first, so a queued next-frame callback from SetShipsStateUpdate
    /// skips its own Refresh. Red dots are set only for the first min(maxCount, team count) tabs;
    /// with maxCount 2 and three teams, the third dot is left as it was. needAni chooses between
    /// _fleetTab.OnShow on a tab switch and the lighter Refresh.
    /// </summary>
    private void Refresh(bool needAni)
    {
        _shipsNeedUpdate = false;
        var maxCount = Singleton<ShipYardInfo>.Instance.GetBaseMaxFleetCount(_baseType);
        var pos = GameRules.BaseTypeToBasePos(_baseType);
        var teamsinfo = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(pos);
        
        for (var i = 0; i < maxCount && i < teamsinfo.Count; i++)
        {
            _notices[i].SetActive(NeedRedPointForTeam(teamsinfo[i].team_id));
        }
       
        if (needAni)
        {
            _fleetTab.OnShow(CurrentTeamId);
        }
        else
        {
            _fleetTab.Refresh(CurrentTeamId);
        }

        UpdatePower();
        CheckAutoRepairActive();
        CheckFleetFrameActive();
        SetFleetState();
    }

    /// <summary>
    /// The loop stops at the first ship that needs a red point.
    /// </summary>
    private bool NeedRedPointForTeam(int teamid)
    {
        var shipYardInfo = Singleton<ShipYardInfo>.Instance;
        var shipsList = shipYardInfo.GetShipsByTeam(teamid);
        var needRpForTeam = false;
        for (int j = 0; j < shipsList.Count; j++)
        {
            if (shipYardInfo.NeedShowRedPoint(shipsList[j].ship_id))
            {
                needRpForTeam = true;
                break;
            }
        }
        return needRpForTeam;
    }

    /// <summary>
    /// The guide exposure waits one frame, after the button's active state has been set.
    /// </summary>
    private void CheckFleetFrameActive()
    {
        _btnFleetFrame.gameObject.SetActive(Cfg.IconOpen.IsUnlock(46));
        _Scheduler.Instance.PerformInNextFrame(() =>
        {
            ExposedUI.Expose<S_GuideButtonByTagId>(new S_GuideButtonByTagId(_btnFleetFrame, 46));
        });
    }

    /// <summary>
    /// Each tab button is shown only where a team exists, with that team's custom name; with two
    /// teams, the third button is hidden.
    /// </summary>
    private void RefreshTeamNum()
    {
        var pos = GameRules.BaseTypeToBasePos(_baseType);
        var teamsinfo = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(pos);
        
        for (var i = 0; i < _tabBtns.Length; i++)
        {
            if (i < teamsinfo.Count)
            {
                _tabBtns[i].gameObject.SetActive(true);
                _text[i].text = teamsinfo[i].GetCustomName();
            }
            else
            {
                _tabBtns[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// maxCount is the loop bound, so it must not exceed the three label entries.
    /// </summary>
    private void RefreshColor()
    {
        var maxCount = Uinfo.Instance.ShipYard.GetBaseMaxFleetCount(_baseType);
        for (var i = 0; i < maxCount; i++)
        {
            _text[i].color = i == TabHelper.CurrentTabIndex ? Color.white : _clUnSeled;
        }
    }

    /// <summary>
    /// A tabIndex of -1 means tab 0. The result is returned so callers can chain on the dialog.
    /// </summary>
    public Dialog OnShow(int tabIndex = -1)
    {
        _baseType = _GameSceneManager.Instance.GetCurrentBaseType();
        _basePos = _GameSceneManager.Instance.GetCurrentBasePos();
        RefreshTeamNum();
        SetFleetState();
        _btnSetFleetInfo.gameObject.SetActive(Singleton<BuildingInfo>.Instance.GetBuildingLv(BuildingTypes.CommandCenter) >= 9);
        _onShowRefresh = true;
        if (tabIndex == -1)
        {
            SwitchTab(0);
        }
        else
        {
            SwitchTab(tabIndex);
        }
        _onShowRefresh = false;
        CheckAutoRepairActive();
        return this;
    }

    private void UpdatePower()
    {
            var currentPower = Singleton<ShipYardInfo>.Instance.GetTeamTotalPower(CurrentTeamId);
            _txtTeamPower.text = Lang.Get("战斗力：{0}", currentPower);
    }
   

    /// <summary>
    /// A request for the tab that is already current is ignored, except during OnShow. An index at
    /// or beyond the base's fleet limit falls back to tab 0; with maxCount 2, a request for tab 2
    /// opens tab 0.
    /// </summary>
    public override void SwitchTab(int tabIndex)
    {
        var maxCount = Uinfo.Instance.ShipYard.GetBaseMaxFleetCount(_baseType);
        if (tabIndex == TabHelper.CurrentTabIndex && _onShowRefresh == false)
        {
            return;
        }

        if (tabIndex >= maxCount)
        {
            base.SwitchTab(0);
        }
        else
        {
            base.SwitchTab(tabIndex);
        }

        RefreshColor();
        Refresh(true);
    }

    /// <summary>
    /// A slot beyond the fleet limit or the team count hides both badges. A team with no ships, or
    /// whose fleet status is Idle, shows the idle badge. Any other status shows the busy badge with
    /// that state's name.
    /// </summary>
    private void SetFleetState()
    {
        if (!IsShowing) return;
        var maxCount = Singleton<ShipYardInfo>.Instance.GetBaseMaxFleetCount(_baseType);
        var pos = GameRules.BaseTypeToBasePos(_baseType);
        var teamsinfo = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(pos);
        
        
        for (var i = 0; i < 3; i++)
        {
            if (i + 1 > maxCount)
            {
                Busy[i].SetActive(false);
                Idle[i].SetActive(false);
            }
            else if (i >= teamsinfo.Count)
            {
                Busy[i].SetActive(false);
                Idle[i].SetActive(false);
            }
            else
            {
                var teamId = teamsinfo[i].team_id;
                var ships = Singleton<ShipYardInfo>.Instance.GetShipsByTeam(teamId);
                if (ships == null || ships.Count <= 0)
                {
                    Busy[i].SetActive(false);
                    Idle[i].SetActive(true);
                }
                else
                {
                    var state = WorldUtils.GetFleetStatu(ships);
                    if (state == (int) ShipAtkState.Idle)//舰队没有兵
                    {
                        Busy[i].SetActive(false);
                        Idle[i].SetActive(true);
                    }
                    else
                    {
                        Busy[i].SetActive(true);
                        _textBuzy[i].text = GameText.GetShipAktStateName((ShipAtkState) state);
                        Idle[i].SetActive(false);
                    }
                }
            }
        }
    }

    private bool _shipsNeedUpdate;

    /// <summary>
    /// While the dialog is hidden or inactive, only the flag is set, and the work waits for a
    /// DialogClose event or the next Refresh. While it is showing, the first call schedules one
    /// Refresh for the next frame and later calls in that frame find the flag set, so five events
    /// in one frame cause one Refresh. The callback checks the flag again because another Refresh
    /// may have cleared it before then.
    /// </summary>
    public void SetShipsStateUpdate()
    {
        if (!IsShowing || gameObject.activeSelf == false)
        {
            _shipsNeedUpdate = true;
            return;
        }

        if (_shipsNeedUpdate == false)
        {
            _shipsNeedUpdate = true;
            PerformInNextFrame(() =>
            {
                if (_shipsNeedUpdate)
                    Refresh(false);
            });
        }
    }
     
    /// <summary>
    /// Queue of teams waiting for a heal request; duplicates are kept as added.
    /// </summary>
    private List<int> healteamIds = new List<int>();

    public void CallHealFleet(int teamId)
    {
        healteamIds.Add(teamId);
    }


    void CheckAutoRepairActive()
    {
        var basetype = _baseType;
        _rootAutoRepair.SetActive(Uinfo.Instance.Tech.HasFinished(GameRules.AllAutoHealFleetTechID[basetype]));
        _btnDisableAutoRepair.gameObject.SetActive(Singleton<WorldFleetInfo>.Instance.AutoShipSoldier(basetype));
    }

    /// <summary>
    /// In the server callback, the disable button is shown exactly when auto repair is on. Turning
    /// it on also reruns OnShow(-1), which reopens tab 0.
    /// </summary>
    void SetAutoRepair(bool able)
    {
        var basetype = _baseType;
        WorldNetwork.Inst.OpenAutoGiveSoldier(able, basetype, () =>
        {
            _btnDisableAutoRepair.gameObject.SetActive(able);
            if (able)
            {
                DialogManager.GetInstanceOfDialog<_D_Fleet>().OnShow(-1);
            }
        });
    }


    /// <summary>
    /// The list is swapped out before the network call, so teams queued during the batch go into
    /// the new list for a later frame. After the heal, only the team shown in the current tab is
    /// redrawn.
    /// </summary>
    public override void Update()
    {
        if (healteamIds.Count > 0)
        {
            var healIds = healteamIds;
            healteamIds = new List<int>();
            WorldNetwork.Inst.HealFleetOneByOne(healIds, () =>
            {
                foreach (var teamId in healIds)
                {
                    if (teamId == CurrentTeamId)
                        _fleetTab.Refresh(teamId);
                }
            }, null, false, false);
        }
    }
}
