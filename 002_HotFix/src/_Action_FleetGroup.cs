/*
 * Runs the fleet-picking panel of a fleet action dialog. It builds one UI slot and one
 * _Action_Fleet per fleet position, shows the bases that can send fleets as tab buttons, and keeps
 * the chosen team ids in _inActionFleet. Refresh stores the action type and target, then
 * RefreshData sets the target land type and fleet mode, rebuilds the base buttons, gathers the
 * usable fleets and selects a default base; SelectBase then fills the slots through
 * RefreshFleetInfo and reports step cost and reach time to the owning page. Long-press drags from
 * _WorldTouchPanel swap ships inside a fleet and send the new order to the server. Init must run
 * before InitFleets, and both before Refresh, because later steps read the objects they set up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Linq;

public class _Action_FleetGroup
{
    /// <summary>
    /// Wraps one clone of the hidden FleetRoot template: the container that parents one fleet
    /// prefab, its background image, and the text that explains how a locked slot is unlocked.
    /// </summary>
    private class _FleetAnchor
    {
        public GameObject gameObject;

        public Text txtLvLock;
        public Image bg;

        /// <summary>
        /// The lookups expect a "Bg" child directly under the clone and a "_txtLvLock" child under
        /// Bg; a prefab without that layout leaves these fields unset and the next access to bg
        /// fails.
        /// </summary>
        public _FleetAnchor(GameObject ui)
        {
            gameObject = ui;
            bg = UguiExtension.Find<Image>(gameObject.transform, "Bg", true);
            txtLvLock = UguiExtension.Find<Text>(bg.transform, "_txtLvLock", true);
        }
    }

    /// <summary>
    /// -1 means no cap has been set, and Refresh puts it back to -1 on every open. SetMaxJoinFleet
    /// clamps to 0 or more, and a value of 0 makes RefreshFleetInfo skip the automatic fleet pick.
    /// </summary>
    private int _maxJoinFleetCount = -1;
    
    /// <summary>
    /// In ChangeIndex mode the panel reorders one base's fleets instead of sending them: every
    /// fleet counts as free, fleets can't be deselected, and reorders go to the battle order
    /// request.
    /// </summary>
    public FleetGroupWorkingType _workType;

    /// <summary>
    /// Base whose fleets GetEnableFleets lists while _workType is ChangeIndex.
    /// </summary>
    public BaseType _changeIndex_BaseType;

    /// <summary>
    /// Index into _fleets of the fleet pressed on touch down, or -1 when no touch is on a ship.
    /// </summary>
    public int _touchFleet = -1;
    /// <summary>
    /// Slot index of the pressed ship inside that fleet, or -1.
    /// </summary>
    public int _touchShip = -1;
    /// <summary>
    /// Slot the dragged ship would swap with, set by CheckChangeShip while dragging; -1 or the same
    /// value as _touchShip means no swap on release.
    /// </summary>
    public int _touchShip2 = -1;

    /// <summary>
    /// True while a heal request started by CallHealFleet or GetReadyForBattle is pending; the
    /// request callbacks set it back to false.
    /// </summary>
    private bool _isHeal = false;
    public bool ShowHealing
    {
        get
        {
            return _isHeal;
        }
        set
        {
            _isHeal = value;
        }
    }

    private Image _updparam_basetag;
    private int _updparam_baseId;

    private _WorldTouchPanel _touchPanel;
    private RectTransform _rect;
    /// <summary>
    /// Reads UI, so it throws until Init has stored the root ObjectGroup.
    /// </summary>
    public GameObject gameObject { get { return UI.gameObject; } }

    private ScrollRect _scrollRect;
    /// <summary>
    /// One entry per fleet slot, created in InitFleets; entry i is parented under _fleetRoots[i],
    /// so the two lists share indices.
    /// </summary>
    private List<_Action_Fleet> _fleets;
    private DialogFleetAction _mainPage;
    public Dialog _mainDialog;
    /// <summary>
    /// Chosen in RefreshData from the action type. It decides how RefreshFleetInfo auto-picks
    /// fleets, and with ALWAYS_SINGLE it makes SetFleetInAction drop the previous pick before
    /// adding a new one.
    /// </summary>
    private FLEET_MODE _fleet_mode;
    private ObjectGroup UI;
    private Transform _listContent;
    private GameObject _fleetRoot0;
    /// <summary>
    /// Slot containers cloned from _fleetRoot0, one per fleet slot; RefreshFleetInfo shows or hides
    /// them and fills in lock text.
    /// </summary>
    private List<_FleetAnchor> _fleetRoots;

    /// <summary>
    /// Reach time of the last in-action slot found by RefreshFleetsInActionStates, passed to the
    /// page with the step cost. It keeps its old value when no slot is in action.
    /// </summary>
    private int _reachTime;
    /// <summary>
    /// Longest allowed reach time in seconds; 0 or less turns the check off.
    /// </summary>
    private int _reachTimeLimit;
    /// <summary>
    /// Server timestamp by which a fleet has to arrive; 0 turns the check off.
    /// </summary>
    private long _reachTimeEndline;

    private Text _txtNoFleet;

    /// <summary>
    /// Distinct base ids that own at least one usable fleet, rebuilt by GetEnableFleets. SelectBase
    /// only accepts buttons whose base is in this list.
    /// </summary>
    private List<int> _enableBase;
    private _FleetGroupBtn _selectedBaseBtn;

    /// <summary>
    /// Bases that have at least one picked fleet; RefreshFleetsInActionStates clears it once no
    /// slot is in action.
    /// </summary>
    private List<int> _inActionBaseId = new List<int>();
    /// <summary>
    /// Team ids picked to go out. SetFleetInAction and TeamIndexChange keep the list sorted
    /// ascending, and GetAtkList and GetAtkBase read it.
    /// </summary>
    private List<int> _inActionFleet;

    private ObjectGroup _baseTabs;
    private ListView _baseBtnList;

    /// <summary>
    /// Set by CheckSetDefaultAttack. While true, the next RefreshFleetInfo clears the slot flags
    /// and picks fleets by _fleet_mode, then sets it back to false so later refreshes keep the
    /// player's picks.
    /// </summary>
    private bool _setDefaultAttack;

    private bool _inTouch;
    /// <summary>
    /// Seconds the pointer has stayed on the pressed ship; OnTouchDown zeroes it. SetFleetInAction
    /// does nothing while it is at or above TouchConfirmTimeValue.
    /// </summary>
    public float _touchDurTime;
    /// <summary>
    /// Hold time after which a press becomes a drag: the ship is marked selected and swaps become
    /// possible.
    /// </summary>
    private static float TouchConfirmTimeValue = 0.35f;
    public static float _healDelay = 0.1f;

    /// <summary>
    /// Placeholder target with planet_id 0 and land_lv 0, used by Refresh when no target is passed,
    /// so later reads of _targetData need no null checks.
    /// </summary>
    private P_WorldUnitInfo _emptyTaget;
    /// <summary>
    /// Server second at which the per-second handler rebuilds contend data; 0 means nothing is
    /// scheduled.
    /// </summary>
    private long _nextContendRefreshTs;
    /// <summary>
    /// Team ids that may be picked for the current action, rebuilt by GetEnableFleets;
    /// RefreshFleetInfo only fills slots for ids in this list.
    /// </summary>
    private List<int> _allEnableFleets;
    private FLEET_ACTION_TYPE _actionType;
    /// <summary>
    /// Target planet id, static so it can be read without an instance; Refresh sets it from
    /// _targetData.
    /// </summary>
    public static int _targetPos;
    private P_WorldUnitInfo _targetData;
    /// <summary>
    /// Target land type chosen by RefreshData, used for base-to-target reach times.
    /// </summary>
    public static PlanetType _targetLandtype;
    /// <summary>
    /// Cleared at the start of GetEnableFleets and read there, when no base is usable, to pick the
    /// message shown.
    /// </summary>
    private bool _is2108Action;
    private PlayerWarType _playerWarType = PlayerWarType.Undefine;
    // The listeners added in Init, removed when the group's object is destroyed.
    private readonly JDEventRemover _eventRemover = new JDEventRemover();

    /// <summary>
    /// Forwards server time to every fleet, then marks base buttons that would arrive late. With a
    /// deadline set, a button is tagged once its reach time counted from now passes the deadline:
    /// now 1000, reach 300, deadline 1200 gives 1300 &gt; 1200, so the tag shows. A tag stays until
    /// GetEnableFleets or ResetActionStatus hides it.
    /// </summary>
    public void Update(long serverTim)
    {
        for (int i = 0; i < _fleets.Count; i++)
        {
            _fleets[i].Update(serverTim);
        }

        //超时判定
        if (_reachTimeEndline > 0 && _enableBase.Count > 0)
        {
            for (int i = 0; i < _baseBtnList.ItemCount; i++)
            {
                _FleetGroupBtn item = (_FleetGroupBtn)_baseBtnList._listItems[i];
                // Buttons already tagged are skipped, so the reach time is read only until the tag
                // first appears.
                if (_enableBase.Contains(item.BaseId) && !item.IsTimeOutTagShowing())
                {
                    if (item.GetReachTime() + TimeManager.ServerTimestamp > _reachTimeEndline)
                    {
                        item.ShowTimeOutTag();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Decides whether the next RefreshFleetInfo auto-picks fleets. The listed hostile targets and
    /// transport always arm it; a player attack arms it only in Blitz war; every other type arms it
    /// only in ChangeIndex mode. The event handlers in Init call this only when nothing is picked,
    /// so a manual selection survives data refreshes.
    /// </summary>
    private void CheckSetDefaultAttack()
    {
        switch (_actionType)
        {
            case FLEET_ACTION_TYPE.PIRATE:
            case FLEET_ACTION_TYPE.PLANET_REBEL:
            case FLEET_ACTION_TYPE.MSTATION_GARRISON:
            case FLEET_ACTION_TYPE.MSTATION_ATK:
            case FLEET_ACTION_TYPE.MSTATIONWild_ATK:
            case FLEET_ACTION_TYPE.URGENT_MONSTER:
            case FLEET_ACTION_TYPE.WANDER_ROBOT:
            case FLEET_ACTION_TYPE.LIMIT_TIME_LOCATION:
            case FLEET_ACTION_TYPE.OBSOLETE_BASE:
            case FLEET_ACTION_TYPE.OBSOLETE_STAR:
            case FLEET_ACTION_TYPE.ACT_2071_REBEL:
                {
                    _setDefaultAttack = true;
                    break;
                }
            case FLEET_ACTION_TYPE.CREATE_PLAYERATTACK:
                {
                    if (_playerWarType == PlayerWarType.Blitz)
                        _setDefaultAttack = true;
                    else
                        _setDefaultAttack = false;
                    break;
                }
            case FLEET_ACTION_TYPE.TRANSPORT_SHIP:
                {
                    _setDefaultAttack = true;
                    break;
                }
            case FLEET_ACTION_TYPE.RAID:
            case FLEET_ACTION_TYPE.LAND_TYPE_USER_SPACE:
            case FLEET_ACTION_TYPE.GEMINI_BOSS:
            case FLEET_ACTION_TYPE.PLANET_CONTEND:
            case FLEET_ACTION_TYPE.ACT_2108_PIRATE:
            // The listed types share the default branch, so they follow the same ChangeIndex-only
            // rule as unlisted types.
            default:
                {
                    if (_workType == FleetGroupWorkingType.ChangeIndex)
                    {
                        _setDefaultAttack = true;
                        break;
                    }
                    _setDefaultAttack = false;
                    break;
                }
        }
    }

    //重置Touch缓存数据，其实是为了在区域外面松开手指的时候所有操作都取消
    private void ResetTouch()
    {
        _touchFleet = -1;
        _touchShip = -1;
        _touchShip2 = -1;
        for (int i = 0; i < _fleets.Count; i++)
        {
            _fleets[i].TouchEnd();
        }
    }

    //通过触碰来调整舰队上的战舰出战位置
    private void TouchEnd()
    {
        if (_touchShip2 >= 0 && _touchShip2 != _touchShip)
        {
            int shipId1 = _fleets[_touchFleet].ShipItem(_touchShip).GetShipId();
            int shipId2 = _fleets[_touchFleet].ShipItem(_touchShip2).GetShipId();
            // Read before ResetTouch runs, because the reply callback fires after _touchFleet has
            // gone back to -1.
            int fleet1 = _fleets[_touchFleet].GetTeamId();
            string jsStr = "";


            if (shipId2 > 0)
            {
                jsStr = Json.ToJsonString(new object[] { shipId1, shipId2 });
            }
            else
            {
                jsStr = Json.ToJsonString(new object[] { shipId1, 0, 1 + _Action_Fleet.GetIndexPos(Mathf.Abs(shipId2)) });
            }

            // The swap is shown locally before the server answers; the reply then reloads ship
            // data for this one team.
            _fleets[_touchFleet].ChangeShipInfo(_touchShip, _touchShip2);
            Game.Instance.AudioManager.PlaySound(AudioType.SoundEffect, 27, 1f, 0f, 0f, 1f, true);
            Rpc.SendWithTouchBlocking("changeShipAttackSeq", jsStr,
                (P_None data) =>
                {
                    Uinfo.Instance.ShipYard.RefreshShipInfoList(new List<int> { fleet1 }, () =>
                    {
                    });
                });

        }
        else if (_touchShip >= 0 && _touchDurTime >= TouchConfirmTimeValue)
        {
            Game.Instance.AudioManager.PlaySound(AudioType.SoundEffect, 89, 1f, 0f, 0f, 1f, true);
        }
        ResetTouch();
    }

    /// <summary>
    /// Tests the pointer against the whole panel rectangle, using the dialog canvas camera to
    /// convert screen points, and keeps the result in _inTouch.
    /// </summary>
    private bool CheckTouchArea()
    {
        _inTouch = RectTransformUtility.RectangleContainsScreenPoint(_rect, Input.mousePosition, _mainDialog.Canvas.worldCamera);
        return _inTouch;
    }

    /// <summary>
    /// Returns the slot index hit in the first active fleet that reports a hit, or -1. It doesn't
    /// say which fleet, so callers pair it with CheckTouchFleet.
    /// </summary>
    private int CheckTouchShip()
    {
        int shipIndex = -1;
        for (int i = 0; i < _fleets.Count; i++)
        {
            if (_fleets[i].gameObject.activeSelf)
            {
                shipIndex = _fleets[i].CheckTouch(Input.mousePosition, true, false);
                if (shipIndex >= 0)
                {
                    break;
                }
            }
        }
        return shipIndex;
    }

    /// <summary>
    /// Returns the index of the first active fleet whose ships are under the pointer, or -1.
    /// </summary>
    private int CheckTouchFleet()
    {
        int fleetIndex = -1;
        for (int i = 0; i < _fleets.Count; i++)
        {
            if (_fleets[i].gameObject.activeSelf && _fleets[i].CheckTouch(Input.mousePosition, true, false) >= 0)
            {
                fleetIndex = i;
                break;
            }
        }
        return fleetIndex;
    }

    /// <summary>
    /// Starts a press. Only a press on a ship records the fleet and slot; vertical scrolling is
    /// then switched off so dragging the ship doesn't also scroll the list. A press elsewhere
    /// leaves both indices at -1 and scrolling on.
    /// </summary>
    private void OnTouchDown()
    {
        _touchDurTime = 0f;
        if (CheckTouchArea())
        {
            _inTouch = true;
            for (int i = 0; i < _fleets.Count; i++)
            {
                if (_fleets[i].gameObject.activeSelf)
                {
                    // Each active fleet writes its hit test here in turn; the loop stops at the
                    // first hit, so a miss on every fleet leaves -1.
                    _touchShip = _fleets[i].CheckTouch(Input.mousePosition, true, false);
                    if (_touchShip >= 0)
                    {
                        _touchFleet = i;
                        break;
                    }
                }
            }
        }
        if (_touchFleet >= 0 && _touchShip >= 0)
        {
            _scrollRect.vertical = false;
        }
        else
        {
            _scrollRect.vertical = true;
        }
    }

    /// <summary>
    /// Runs each frame while pressed. The hold timer grows only while the pointer stays on the
    /// original ship, and the frame that crosses the threshold selects it: 0.30 plus a delta of
    /// 0.06 gives 0.36 ≥ 0.35, so selection and sound happen once. After that, each frame inside
    /// the fleet's rectangle updates the drag and the swap slot; leaving the rectangle ends the
    /// touch at once and applies any swap.
    /// </summary>
    private void OnTouchMove()
    {
        if (CheckTouchArea() && _touchFleet >= 0 && (_touchFleet >= 0))
        {
            int touchedFleet = CheckTouchFleet();
            int touchedShip = CheckTouchShip();
            // Moving onto another ship before the threshold stops the count, so that press never
            // becomes a drag.
            if (touchedFleet == _touchFleet && touchedShip == _touchShip)
            {
                if (_touchDurTime < TouchConfirmTimeValue && _touchDurTime + Time.deltaTime >= TouchConfirmTimeValue)
                {
                    _fleets[_touchFleet].SetSelected(_touchShip, Input.mousePosition);
                    Game.Instance.AudioManager.PlaySound(AudioType.SoundEffect, 9, 1f, 0f, 0f, 1f, true);
                }
                _touchDurTime += Time.deltaTime;
            }
            if (RectTransformUtility.RectangleContainsScreenPoint(_fleets[_touchFleet].Rect, Input.mousePosition, _mainDialog.Canvas.worldCamera))
            {
                if (_touchDurTime >= TouchConfirmTimeValue)
                {
                    _fleets[_touchFleet].SetDrag(_touchShip);
                    _touchShip2 = _fleets[_touchFleet].CheckChangeShip(_touchShip);
                }
            }
            else
            {
                TouchEnd();
            }
        }
    }

    /// <summary>
    /// Only a press that began on a ship runs TouchEnd; scrolling is switched back on in every
    /// case.
    /// </summary>
    private void OnTouchUp()
    {
        if (_touchFleet >= 0)
        {
            TouchEnd();
        }
        _scrollRect.vertical = true;
    }

    /// <summary>
    /// Stores the dialog, page and root group, connects the touch panel, and registers data
    /// listeners that redraw the slots while the panel is visible. The lists used by those
    /// listeners are created at the end of this method, before any event can reach them.
    /// </summary>
    public void Init(Dialog a, DialogFleetAction b, ObjectGroup c)
    {
        _emptyTaget = new P_WorldUnitInfo();
        _emptyTaget.planet_id = 0;
        _emptyTaget.land_lv = 0;
        _mainDialog = a;
        _mainPage = b;
        UI = c;
        _touchPanel = c.GetComponent<_WorldTouchPanel>();
        _touchPanel.Init(OnTouchDown, OnTouchMove, OnTouchUp);
        _rect = c.GetComponent<RectTransform>();
        _listContent = UI.Get<Transform>("Content");
        _scrollRect = c.GetComponent<ScrollRect>();
        // After a shipyard refresh, auto-pick is re-armed only when nothing is picked, so a
        // player's selection is kept.
        _eventRemover.AddEvent(EventCenter.Instance.ShipYardRefresh, () =>
        {
            if (gameObject.activeInHierarchy)
            {
                if (_inActionFleet.Count == 0)
                {
                    CheckSetDefaultAttack();
                }
                RefreshFleetInfo();
            }
        });
        // Redraws only when one of the changed team ids is usable here; the break ensures one
        // redraw per broadcast however many ids match.
        _eventRemover.AddEvent(EventCenter.Instance.ShipTeamRefresh, (int[] idList) =>
        {
            if (gameObject != null && gameObject.activeInHierarchy && _allEnableFleets != null && _allEnableFleets.Count>0)
            {
                JDDebug.Dump(idList, "ShipTeamRefresh");
                JDDebug.Dump(_allEnableFleets, "_allEnableFleets");
                foreach (var item in idList)
                {
                    if (_allEnableFleets.Contains(item))
                    {
                        if (_inActionFleet.Count == 0)
                        {
                            CheckSetDefaultAttack();
                        }
                        RefreshFleetInfo();
                        break;
                    }
                }
            }
        });
        // Schedules the contend rebuild for the next server second instead of running it now, so
        // several broadcasts in the same second lead to one rebuild.
        _eventRemover.AddEvent(EventCenter.Instance.PlanetContendTeamRefresh, () =>
        {
            if (_actionType == FLEET_ACTION_TYPE.PLANET_CONTEND)
            {
                _nextContendRefreshTs = TimeManager.ServerTimestamp + 1;
            }
        });
        // The same refresh as for shipyard changes, limited to actions that use the activity's own
        // team list.
        _eventRemover.AddEvent(EventCenter.Instance.Update2108Teams, () =>
        {
            if (!IsBattleInCircleRuins())
            {
                return;
            }
            if (gameObject != null && gameObject.activeInHierarchy)
            {
                if (_inActionFleet.Count == 0)
                {
                    CheckSetDefaultAttack();
                }
                RefreshFleetInfo();
            }
        });
        // Runs every second but does work only in the exact second stored in
        // _nextContendRefreshTs.
        _eventRemover.AddTimePassSecondEvent((ts) =>
        {
            if (gameObject != null && gameObject.activeInHierarchy)
            {
                if (TimeManager.ServerTimestamp != _nextContendRefreshTs)
                {
                    return;
                }
                // Cleared before the rebuild so the same schedule can't fire twice.
                _nextContendRefreshTs = 0;
                // Rebuilds the key list the same way InitBaseBtns does: one entry per base, plus
                // one more for each further block of three fleets. 7 fleets give i = 3 and 6, so
                // three entries; 4 give two; 3 give one.
                List<int> baseIds = new List<int>();
                foreach (var item in Singleton<PlanetContendBattle>.Instance.FleetDic)
                {
                    if (!baseIds.Contains(item.Key))
                    {
                        baseIds.Add(item.Key);
                        if (item.Value.Count > 3)
                        {
                            for (int i = 3; i < item.Value.Count; i += 3)
                            {
                                baseIds.Add(item.Key);
                            }
                        }
                    }
                }
                // If any usable base no longer appears in the contend data, the buttons, usable
                // fleets and selection are rebuilt, and the dialog closes when no base can be
                // selected.
                bool refreshBases = false;
                for (int i = 0; i < _enableBase.Count; i++)
                {
                    if (!baseIds.Contains(_enableBase[i]))
                    {
                        refreshBases = true;
                        break;
                    }
                }
                if (refreshBases)
                {
                    InitBaseBtns();
                    GetEnableFleets();
                    SelectDefaultBase();
                    if (_selectedBaseBtn == null)
                    {
                        _mainDialog.Close();
                        return;
                    }
                }
                // If the selected button now lists a contend team that isn't usable yet, the slots
                // are redrawn.
                List<P_PlanetContendTeam> teams = Singleton<PlanetContendBattle>.Instance.GetContendFleets(_selectedBaseBtn.BaseId, _selectedBaseBtn.BtnSeq);
                for (int i = 0; i < teams.Count; i++)
                {
                    int teamId = teams[i].team_id;
                    if (!_allEnableFleets.Contains(teamId))
                    {
                        if (_inActionFleet.Count == 0)
                        {
                            this.CheckSetDefaultAttack();
                        }
                        this.RefreshFleetInfo();
                        break;
                    }
                }
            }
        });
        // Ties removal of every listener above to the destruction of the root object.
        JDBehaviourManager.RegisterOnDestroy(gameObject, go => _eventRemover.RemoveAllEvents());
        _txtNoFleet = UI.Get<Text>("_txtNoFleet");
        _txtNoFleet.gameObject.SetActive(false);
        _baseTabs = UI.Get<ObjectGroup>("_baseTabs");
        _enableBase = new List<int>();
        _inActionFleet = new List<int>();
    }

    /// <summary>
    /// Rebuilds the base tab buttons. Contend uses one button per three fleets of each base; the
    /// activity modes use one button with base id 4; other modes use every base type. Repeated ids
    /// are added next to each other, so sameCount gives each a sequence number: ids [0,2,2,2]
    /// become sequences 0,0,1,2. Unused positions are padded to four with locked buttons.
    /// _selectedBaseBtn is cleared because the old button objects are gone.
    /// </summary>
    private void InitBaseBtns()
    {
        if (_baseBtnList == null)
        {
            _baseBtnList = ListView.Create<_FleetGroupBtn>(_baseTabs.Get<Transform>("Scroll View"));
        }
        // The list view is created once and cleared on each rebuild, so buttons are never
        // duplicated.
        _baseBtnList.Clear();

        _selectedBaseBtn = null;
        List<int> baseIds = new List<int>();

        if (_actionType == FLEET_ACTION_TYPE.PLANET_CONTEND)
        {
            foreach (var item in Singleton<PlanetContendBattle>.Instance.FleetDic)
            {
                if (!baseIds.Contains(item.Key))
                {
                    baseIds.Add(item.Key);
                    if (item.Value.Count > 3)
                    {
                        for (int i = 3; i < item.Value.Count; i += 3)
                        {
                            baseIds.Add(item.Key);
                        }
                    }
                }
            }
        }
        else if (IsBattleInCircleRuins())
        {
            baseIds.Add(4);
        }
        else
        {
            foreach (var item in GameRules.AllBaseType)
            {
                int baseId = (int)item;
                baseIds.Add(baseId);
            }
        }

        int preBaseId = -1;
        int sameCount = 0;
        for (int i = 0; i < baseIds.Count; i++)
        {
            int baseId = baseIds[i];
            if (baseId == preBaseId)
            {
                sameCount++;
            }
            else
            {
                sameCount = 0;
            }
            _baseBtnList.AddItem<_FleetGroupBtn>().Refresh(_baseTabs, baseId, sameCount, SelectBase);

            preBaseId = baseId;
        }

        // Pads up to four buttons; with four or more already present nothing is added.
        for (int i = _baseBtnList.ItemCount; i < 4; i++)
        {
            _baseBtnList.AddItem<_FleetGroupBtn>().RefreshLock(_baseTabs);
        }
    }

    //选择出发基地，计算发兵时间，设置舰队被锁定点击
    private void SelectBase(_FleetGroupBtn selectBtn)
    {
        if(selectBtn == null)
        {
            return;
        }

        if (_enableBase.Contains(selectBtn.BaseId))
        {
            _selectedBaseBtn = selectBtn;

            for (int i = 0; i < _baseBtnList.ItemCount; i++)
            {
                ((_FleetGroupBtn)_baseBtnList._listItems[i]).OnSelectBase(_selectedBaseBtn);
            }

            UpdateBtnReachTime();

            if (selectBtn != null)
            {
                _mainPage.RefreshFleetTime(selectBtn.GetReachTime());
            }
        }
        // For these types, switching bases drops every earlier pick, so the fleets sent all come
        // from the newly chosen base.
        switch (_actionType)
        {
            case FLEET_ACTION_TYPE.MSTATION_ATK:
            case FLEET_ACTION_TYPE.MSTATIONWild_ATK:
            case FLEET_ACTION_TYPE.MSTATION_GARRISON:
            case FLEET_ACTION_TYPE.PLANET_REBEL:
            case FLEET_ACTION_TYPE.PIRATE:
            case FLEET_ACTION_TYPE.URGENT_MONSTER:
            case FLEET_ACTION_TYPE.WANDER_ROBOT:
            case FLEET_ACTION_TYPE.OBSOLETE_BASE:
            case FLEET_ACTION_TYPE.PLANET_CONTEND:
            case FLEET_ACTION_TYPE.STAR_SPAWN:
            case FLEET_ACTION_TYPE.ACT_2071_REBEL:
            case FLEET_ACTION_TYPE.ACT_2108_PIRATE:
                {
                    _inActionFleet.Clear();
                    RefreshInActionFleetCount();
                    break;
                }
            case FLEET_ACTION_TYPE.OBSOLETE_STAR:
                {
                    if (_playerWarType == PlayerWarType.Blitz)
                    {
                        _inActionFleet.Clear();
                        RefreshInActionFleetCount();
                    }
                    break;
                }
            default:
                break;
        }
        if (_actionType == FLEET_ACTION_TYPE.CREATE_PLAYERATTACK)
        {
            if (_playerWarType == PlayerWarType.Blitz || _playerWarType == PlayerWarType.NewBlitz)
            {
                _inActionFleet.Clear();
                RefreshInActionFleetCount();
            }
        }
        // Re-arms the auto-pick before the slots are reset and redrawn, so the new base gets a
        // default selection when the type allows one.
        CheckSetDefaultAttack();
        ResetAllFleetItem();
        RefreshFleetInfo();
        RefreshActionCost();
        this.Update(TimeManager.ServerTimestamp);
    }

    //创建舰队信息并实例UI预制物
    public void InitFleets(DialogFleetAction f, Dialog f2)
    {
        _mainPage = f;
        _mainDialog = f2;

        GameObject fleetPrefab = JDResources.Load<GameObject>("pfb_Action_Fleet");
        _fleets = new List<_Action_Fleet>();

        _fleetRoot0 = UI.Get<GameObject>("FleetRoot");
        // The template is hidden; only the clones made by AddFleetRoot are shown.
        _fleetRoot0.gameObject.SetActive(false);
        _fleetRoots = new List<_FleetAnchor>();
        if (f is _D_FleetAction_blackHole)
        {
            _touchPanel.enabled = false;
        }
        else if (f is _D_FleetAction_PlanetContend)
        {
            _touchPanel.enabled = false;
        }
        else if (IsBattleInCircleRuins())
        {
            _touchPanel.enabled = false;
        }

        GameObject item;
        int maxFleetCount = 0;
        foreach (var fleetIds in GameRules.AllBaseFleetIDs)
        {
            maxFleetCount = Mathf.Max(maxFleetCount, fleetIds.Value.Length);
        }
        for (int i = 0; i < maxFleetCount; i++)
        {
            AddFleetRoot();
            _fleetRoots[i].gameObject.SetActive(true);
            item = GameObject.Instantiate(fleetPrefab);
            item.transform.SetParent(_fleetRoots[i].gameObject.transform, false);
            _fleets.Add(new _Action_Fleet());
            _fleets[i].Init(item.GetComponent<ObjectGroup>(), i, _mainDialog.Canvas.worldCamera);
            _fleets[i].CreateShipItemList(this, i);
        }
    }

    /// <summary>
    /// Returns the text for a locked fleet slot. A positive unlock tech id gives a text naming that
    /// tech and its level. Otherwise the base to build is taken from team ids 1, 1001, 2001 and
    /// 3001; any other id uses BaseType.Undefined for the base name.
    /// </summary>
    public string GetFleetLockedDesc(int teamID)
    {
        string title = GameText.GetFleetCustomDefaultName(teamID);
        int techId = GameRules.AllFleetUnlockTechID[teamID];
        if (techId > 0)
        {
            return string.Format(Lang.Get("研发科技 {0} 解锁{1}"), string.Format(Lang.Get("{0}Lv.{1}"), Cfg.Tech.GetTechName(techId), Cfg.Tech.GetTechLv(techId)), title);
        }

        BaseType moon = BaseType.Undefined;
        switch (teamID)
        {
            case 1:
                moon = BaseType.MainBase;
                break;
            case 1001:
                moon = BaseType.Moon1;
                break;
            case 2001:
                moon = BaseType.Moon2;
                break;
            case 3001:
                moon = BaseType.DeadStar;
                break;
        }
        return string.Format(Lang.Get("建造 {0} 解锁{1}"), GameText.GetBaseName(moon), title);
    }

    /// <summary>
    /// Clones the hidden template under the list content with an empty lock text and adds it to
    /// _fleetRoots.
    /// </summary>
    private void AddFleetRoot()
    {
        _FleetAnchor newItem = new _FleetAnchor(GameObject.Instantiate(_fleetRoot0));
        newItem.gameObject.transform.SetParent(_listContent, false);
        newItem.txtLvLock.text = "";
        _fleetRoots.Add(newItem);
    }

    //获取出征基地
    public List<int> GetAtkBase()
    {
        List<int> baseList = new List<int>();
        int baseId;
        for (int i = 0; i < _inActionFleet.Count; i++)
        {
            baseId = Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(_inActionFleet[i], _actionType == FLEET_ACTION_TYPE.PLANET_CONTEND, IsBattleInCircleRuins());
            if (!baseList.Contains(baseId))
            {
                baseList.Add(baseId);
            }
        }
        return baseList;
    }

    /// <summary>
    /// Reused between calls and cleared at the start of each GetAtkList, so results from an earlier
    /// call never carry over.
    /// </summary>
    private Dictionary<int, List<int>> _atkListDic = new Dictionary<int, List<int>>();
    //按从基地统计出击舰队队号：这种返回格式是为了对应预约接口格式
    public string GetAtkList(bool onlyOneBase = false)
    {
        _atkListDic.Clear();
        int baseId;
        for (int i = 0; i < _inActionFleet.Count; i++)
        {
            // In the activity modes every fleet belongs to base 4, matching the single button
            // InitBaseBtns creates.
            baseId = IsBattleInCircleRuins() ? 4 : Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(_inActionFleet[i], _actionType == FLEET_ACTION_TYPE.PLANET_CONTEND, IsBattleInCircleRuins());
            if (!_atkListDic.ContainsKey(baseId))
            {
                _atkListDic.Add(baseId, new List<int>());
            }
            _atkListDic[baseId].Add(_inActionFleet[i]);
        }

        string listString = null;
        bool isFirstItem;
        foreach (var item in _atkListDic)
        {
            if (!onlyOneBase || item.Key == _selectedBaseBtn.BaseId)
            {
                if (!IsBattleInCircleRuins())
                {
                    // Ordered by team_seq within each base; activity groups stay in the ascending
                    // id order of _inActionFleet.
                    SortFleetBySeq(item.Value);
                }
                if (!string.IsNullOrEmpty(listString))
                {
                    listString += ";";
                }

                isFirstItem = true;
                for (int j = 0; j < item.Value.Count; j++)
                {
                    if (isFirstItem)
                    {
                        listString += item.Value[j];
                    }
                    else
                    {
                        listString += "," + item.Value[j];
                    }
                    isFirstItem = false;
                }
            }
        }
        return listString;
    }

    //获取参与计算的舰队
    public List<_Action_Fleet> GetAtkFleetItem()
    {
        List<_Action_Fleet> fleetItems = new List<_Action_Fleet>();
        for (int i = 0; i < _fleets.Count; i++)
        {
            if (_fleets[i].GetInAction())
            {
                fleetItems.Add(_fleets[i]);
            }
        }
        return fleetItems;
    }

    public int AtkFleetCount
    {
        get
        {
            if (_inActionFleet == null)
            {
                return 0;
            }
            return _inActionFleet.Count;
        }
    }

    //挤掉已出征的舰队
    public void TeamIndexChange(int teamId, int index)
    {
        int removeIndex = -1;
        int removePos = -1;
        int baseId = Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(teamId, _actionType == FLEET_ACTION_TYPE.PLANET_CONTEND, IsBattleInCircleRuins());
        for (int i = index - 1; i >= 0; i--)
        {
            if (baseId != Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(_fleets[i].GetTeamId(), _actionType == FLEET_ACTION_TYPE.PLANET_CONTEND, IsBattleInCircleRuins()))
            {
                break;
            }
            if (_fleets[i].Busy == 0 || _workType == FleetGroupWorkingType.ChangeIndex)
            {
                removeIndex = _fleets[i].GetTeamId();
                removePos = i;
                break;
            }
        }
        // No slot to swap with, so nothing changes and no request is sent.
        if (removeIndex < 0)
        {
            return;
        }
        //出战状态调整
        if (_workType != default(FleetGroupWorkingType))
        {
            if (_inActionFleet.Contains(removeIndex) && !_inActionFleet.Contains(teamId))
            {
                _inActionFleet.Add(teamId);
                _inActionFleet.Remove(removeIndex);
            }
            else if (!_inActionFleet.Contains(removeIndex) && _inActionFleet.Contains(teamId))
            {
                _inActionFleet.Add(removeIndex);
                _inActionFleet.Remove(teamId);
            }
            // Sorts ascending; the comparer never returns 0, which team ids that are all different
            // don't need.
            _inActionFleet.Sort((a, b) => a >= b ? 1 : -1);
        }
        //调整队伍编号
        List<int> _fleetIdIndex = ListPool<int>.Get();
        for (int i = 0; i < _fleets.Count; i++)
        {
            int _id = _fleets[i].GetTeamId();
            if (_id >= 0)
            {
                _fleetIdIndex.Add(_id);
            }
        }
        JDDebug.Dump(_allEnableFleets);
        _fleetIdIndex[removePos] = teamId;
        _fleetIdIndex[index] = removeIndex;
        JDDebug.Dump(_fleetIdIndex, "_fleetIdIndex");
        ChangeFleetTeamId(_fleetIdIndex, () =>
        {
            for (int i = 0; i < _fleets.Count; i++)
            {
                if (_inActionFleet.Contains(_fleets[i].GetTeamId()))
                {
                    this.SetFleetInAction(_fleets[i].GetTeamId(), true, true);
                }
                else
                {
                    this.SetFleetInAction(_fleets[i].GetTeamId(), false, true);
                }
            }
        });
        ListPool<int>.Release(_fleetIdIndex);
    }

    //改变舰队ID
    void ChangeFleetTeamId(List<int> fleetIds, Action callback = null)
    {
        string[] teamIds = new string[4];
        JDDebug.Dump(fleetIds);
        for (int i = 0; i < fleetIds.Count; i++)
        {
            int fleetId = fleetIds[i];
            P_ShipTeamInfo teamInfo = Singleton<ShipYardInfo>.Instance.GetTeamInfoByTeamId(fleetId);
            int pos = teamInfo.pos / 1000;
            int index = teamInfo.team_seq;
            if (string.IsNullOrEmpty(teamIds[pos]))
            {
                teamIds[pos] = index + "";
            }
            else
            {
                teamIds[pos] += "," + index;
            }
        }

        if (_workType == FleetGroupWorkingType.ChangeIndex)
        {
            Rpc.SendWithTouchBlocking("saveRebelBattleOrder", Json.ToJsonString(new object[] { teamIds[0] }),
                (string data) =>
                {
                    Uinfo.Instance.Stage.RebelInfo.battle_order = data;
                    RefreshData();
                });
        }
        else
        {
            string _teamIds = "";
            for (int i = 0; i < teamIds.Length; i++)
            {
                if (string.IsNullOrEmpty(teamIds[i]))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(_teamIds))
                {
                    _teamIds += ";";
                }
                _teamIds += i + "|" + teamIds[i];
            }
            Rpc.SendWithTouchBlocking("changeShipTeamSeq", Json.ToJsonString(new object[] { _teamIds }),
                (P_None data) =>
                {
                    Singleton<ShipYardInfo>.Instance.Refresh(() =>
                    {
                        EventCenter.Instance.ShipTeamNameChange.Broadcast();
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                });
        }
    }

    public FLEET_ACTION_TYPE ActionType
    {
        get { return _actionType; }
    }

    public int ReachTimeLimit
    {
        get
        {
            return _reachTimeLimit;
        }
    }

    public long ReachTimeEndline
    {
        get
        {
            return _reachTimeEndline;
        }
    }

    /// <summary>
    /// Negative values clamp to 0, which turns off auto-pick; Refresh resets the cap to -1, so this
    /// has to be called after Refresh.
    /// </summary>
    public void SetMaxJoinFleet(int maxJoinFleetCount)
    {
        _maxJoinFleetCount = Mathf.Max(0, maxJoinFleetCount);
    }

    /// <summary>
    /// Clears touch state and resets every slot before a new fill.
    /// </summary>
    private void ResetAllFleetItem()
    {
        ResetTouch();
        for (int i = 0; i < _fleets.Count; i++)
        {
            _fleets[i].Reset();
        }
    }

    //依赖自己的fleetActionType类型设定计划表数据和舰队可以锁定状态
    private void RefreshData()
    {
        switch (_actionType)
        {
            case FLEET_ACTION_TYPE.PLAYER:
            case FLEET_ACTION_TYPE.REINFORCE:
            case FLEET_ACTION_TYPE.CREATE_PLAYERATTACK:
                {
                    _targetLandtype = PlanetType.Player;
                    break;
                }
            case FLEET_ACTION_TYPE.PLANET:
            case FLEET_ACTION_TYPE.BLACKHOLE:
                {
                    _targetLandtype = PlanetType.NPC;
                    break;
                }
            case FLEET_ACTION_TYPE.PIRATE_LEGEND:
            case FLEET_ACTION_TYPE.PIRATE_LEGEND_JOIN:
                {
                    _targetLandtype = PlanetType.PirateLegend;
                    break;
                }
            case FLEET_ACTION_TYPE.GUARD:
                {
                    _targetLandtype = PlanetType.NPC_Guard;
                    break;
                }
            case FLEET_ACTION_TYPE.MSTATIONWild_ATK:
                {
                    if (_targetData != null)
                    {
                        switch (_targetData.land_type)
                        {
                            case 807:
                                {
                                    _targetLandtype = PlanetType.GNRemnant;
                                    break;
                                }
                            case 809:
                                {
                                    _targetLandtype = PlanetType.TNRemnant;
                                    break;
                                }
                            case 808:
                                {
                                    _targetLandtype = PlanetType.SNRemnant;
                                    break;
                                }
                            case 810:
                                {
                                    _targetLandtype = PlanetType.GeneralRemnant;
                                    break;
                                }
                            case 296:
                                {
                                    _targetLandtype = PlanetType.GNFission;
                                    break;
                                }
                            case 297:
                                {
                                    _targetLandtype = PlanetType.SNFission;
                                    break;
                                }
                            case 298:
                                {
                                    _targetLandtype = PlanetType.TNFission;
                                    break;
                                }
                            case 299:
                                {
                                    _targetLandtype = PlanetType.GeneralFission;
                                    break;
                                }
                            default:
                                {
                                    _targetLandtype = PlanetType.GeneralFission;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        _targetLandtype = PlanetType.GeneralFission;
                    }
                    break;
                }
            case FLEET_ACTION_TYPE.MSTATION_ATK:
                {
                    if (_targetData != null)
                    {
                        switch (_targetData.land_type)
                        {
                            case 1205:
                                {
                                    _targetLandtype = PlanetType.GeneralM;
                                    break;
                                }
                            case 1204:
                                {
                                    _targetLandtype = PlanetType.TNM;
                                    break;
                                }
                            case 1203:
                                {
                                    _targetLandtype = PlanetType.SNM;
                                    break;
                                }
                            case 1202:
                                {
                                    _targetLandtype = PlanetType.GNM;
                                    break;
                                }
                            default:
                                {
                                    _targetLandtype = PlanetType.GeneralM;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        _targetLandtype = PlanetType.GeneralM;
                    }
                    break;
                }
            default:
                {
                    _targetLandtype = PlanetType.Pirate;
                    break;
                }
        }
        switch (_actionType)
        {
            case FLEET_ACTION_TYPE.BLACKHOLE:
                {
                    _fleet_mode = FLEET_MODE.ENTIRE;
                    break;
                }
            case FLEET_ACTION_TYPE.PIRATE:
                {
                    // _targetData is never null after Refresh, so this reads land_lv 0 from the
                    // placeholder when no target was given.
                    if (_targetData.land_lv >= WorldUtils.Inst.GetEnableAttackPritateLv())
                    {
                        _fleet_mode = FLEET_MODE.ENTIRE;
                    }
                    else
                    {
                        _fleet_mode = FLEET_MODE.SINGLE;
                    }
                    break;
                }
            case FLEET_ACTION_TYPE.GEMINI_BOSS:
            case FLEET_ACTION_TYPE.NpcPlanetGarrisonOrRepair:
            case FLEET_ACTION_TYPE.LIMIT_TIME_LOCATION:
            case FLEET_ACTION_TYPE.ACT_2108_PIRATE_BOSS:
            case FLEET_ACTION_TYPE.ACT_2110_PIRATE_BOSS:
            case FLEET_ACTION_TYPE.ACT_AURORA_PIRATE:
                {
                    _fleet_mode = FLEET_MODE.ALWAYS_SINGLE;
                    break;
                }
            case FLEET_ACTION_TYPE.PLANET_REBEL:
            case FLEET_ACTION_TYPE.MSTATION_GARRISON:
            case FLEET_ACTION_TYPE.MSTATION_ATK:
            case FLEET_ACTION_TYPE.MSTATIONWild_ATK:
            case FLEET_ACTION_TYPE.URGENT_MONSTER:
            case FLEET_ACTION_TYPE.STAR_SPAWN:
            case FLEET_ACTION_TYPE.ACT_2071_REBEL:
                {
                    _fleet_mode = FLEET_MODE.SINGLE;
                    break;
                }
            default:
                {
                    if (_workType == FleetGroupWorkingType.ChangeIndex)
                    {
                        _fleet_mode = FLEET_MODE.ENTIRE;
                    }
                    else
                    {
                        _fleet_mode = FLEET_MODE.SINGLE;
                    }
                    break;
                }
        }
        ResetAllFleetItem();
        InitBaseBtns();
        GetEnableFleets();
        ResetActionStatus();
        CheckSetDefaultAttack();
        SelectDefaultBase();
    }

    /// <summary>
    /// Among usable bases, skips those that would miss the deadline or the limit, then picks the
    /// base with the shortest reach time that has at least one fleet not already in an action.
    /// Without a match it takes the first usable base, and with none it asks for base 0, which
    /// SelectBase ignores when that button doesn't exist.
    /// </summary>
    private void SelectDefaultBase()
    {
        int earliestReachTime = -1;
        actionDct = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetActionS();
        if (_enableBase.Count > 0)
        {
            int shipInBase;
            int baseId;
            _FleetGroupBtn baseBtn;
            int curReachTime;
            for (int i = 0; i < _enableBase.Count; i++)
            {
                baseBtn = GetBaseBtnById(_enableBase[i]);
                if (baseBtn == null)
                {
                    continue;
                }
                curReachTime = baseBtn.GetReachTime();
                // Deadline 5000, now 4800 and reach 200 give 5000 <= 5000, so that base is
                // skipped.
                if (_reachTimeEndline > 0 && _reachTimeEndline <= curReachTime + TimeManager.ServerTimestamp)
                {
                    continue;
                }
                if (_reachTimeLimit > 0 && _reachTimeLimit < curReachTime)
                {
                    continue;
                }
                // Only a strictly shorter reach time replaces the current pick, so on a tie the
                // base earlier in _enableBase wins.
                if (earliestReachTime >= 0 && earliestReachTime <= curReachTime)
                {
                    continue;
                }
                List<P_ShipTeamInfo> teamInfo;

                baseId = _enableBase[i];
                if (_actionType != FLEET_ACTION_TYPE.PLANET_CONTEND)
                {
                    int basePos = GameRules.BaseTypeToBasePos((BaseType)baseId);
                    teamInfo = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(basePos);
                    // Only the first teams up to the base's fleet cap count.
                    shipInBase = Mathf.Min(teamInfo.Count, Singleton<ShipYardInfo>.Instance.GetBaseMaxFleetCount((BaseType)baseId));
                }
                else
                {
                    List<P_PlanetContendTeam> teams = Singleton<PlanetContendBattle>.Instance.GetContendFleets(baseId, -1);
                    teamInfo = new List<P_ShipTeamInfo>();
                    if (teams.Count == 0)
                    {
                        shipInBase = 0;
                    }
                    else
                    {
                        int maxFleetCount;
                        // Contend base ids up to 3 use the shipyard's fleet cap; larger ids use
                        // PlanetContendBattle.MaxFleetCountInStronghold.
                        if (baseId <= 3)
                        {
                            maxFleetCount = Singleton<ShipYardInfo>.Instance.GetBaseMaxFleetCount((BaseType)baseId);
                        }
                        else
                        {
                            maxFleetCount = Singleton<PlanetContendBattle>.Instance.MaxFleetCountInStronghold;
                        }
                        shipInBase = Mathf.Min(teams.Count, maxFleetCount);
                        teams.ForEach((P_PlanetContendTeam info) =>
                        {
                            teamInfo.Add(new P_ShipTeamInfo { team_id = info.team_id });
                        });
                    }
                }

                // The base qualifies as soon as one of its counted teams has no running action.
                for (int j = 0; j < shipInBase; j++)
                {
                    if (!actionDct.ContainsKey(teamInfo[j].team_id))
                    {
                        earliestReachTime = curReachTime;
                        _selectedBaseBtn = GetBaseBtnById(_enableBase[i]);
                        break;
                    }
                }
            }
            if (earliestReachTime >= 0 && _selectedBaseBtn != null)
            {
                SelectBase(_selectedBaseBtn);
            }
            else
            {
                _FleetGroupBtn chooseBtn = GetBaseBtnById(_enableBase[0]);
                SelectBase(chooseBtn);
            }
        }
        else
        {
            SelectBase(GetBaseBtnById(0));
        }
    }

    //打开这个页面的时候
    public void Refresh(FLEET_ACTION_TYPE type, P_WorldUnitInfo targetInfo
        , int reachTimeLimit, long reachTimeEndline = 0
        , PlayerWarType playerWarType = PlayerWarType.Undefine)
    {
        if (targetInfo != null)
        {
            _targetData = targetInfo;
            _targetPos = _targetData.planet_id;
        }
        else
        {
            _targetData = _emptyTaget;
        }
        _targetPos = _targetData.planet_id;
        _playerWarType = playerWarType;
        _maxJoinFleetCount = -1;
        _actionType = type;
        _reachTimeLimit = reachTimeLimit;
        _reachTimeEndline = reachTimeEndline;
        RefreshData();
    }

    public int GetJammerCount()
    {
        return _mainPage.GetJammerCount();
    }

    /// <summary>
    /// Adds saved battle order entries that are not above the main base's fleet count, then fills
    /// with main base fleet ids after the last accepted position. Count 4 with order [2,1] adds 2
    /// and 1, giving lastIndex 1, then adds AllBaseFleetIDs[MainBase][2] and [3].
    /// </summary>
    public void AddFleetWithBattleOrder()
    {
        int count = Uinfo.Instance.ShipYard.GetBaseMaxFleetCount(BaseType.MainBase);
        List<int> battleList = Uinfo.Instance.Stage.RebelInfo.BattleOrder;
        int lastIndex = 0;

        for (int index = 0; index < battleList.Count; index++)
        {
            if (battleList[index] <= count)
            {
                _allEnableFleets.Add(battleList[index]);
                lastIndex = index;
            }
        }

        //补未放置到battleOrder列表里面的队伍
        if (lastIndex < (count - 1))
        {
            for (int j = lastIndex + 1; j < count; j++)
            {
                _allEnableFleets.Add(GameRules.AllBaseFleetIDs[BaseType.MainBase][j]);
            }
        }
    }

    //获取可用舰队信息（不含正在出战的）
    private void GetEnableFleets()
    {
        _enableBase.Clear();
        _inActionFleet.Clear();
        for (int j = 0; j < _baseBtnList.ItemCount; j++)
        {
            ((_FleetGroupBtn)_baseBtnList._listItems[j]).HideTimeOutTag();
        }
        _allEnableFleets = new List<int>();
        MoonsInSpace moons = Uinfo.Instance.Moon;
        _txtNoFleet.gameObject.SetActive(false);
        _is2108Action = false;

        // ChangeIndex lists one base's fleets, at most the base's fleet cap.
        if (_workType == FleetGroupWorkingType.ChangeIndex)
        {
            int count = Uinfo.Instance.ShipYard.GetBaseMaxFleetCount(_changeIndex_BaseType);
            int index = 0;

            switch (_changeIndex_BaseType)
            {
                case BaseType.MainBase:
                    {
                        AddFleetWithBattleOrder();
                        break;
                    }
                case BaseType.Moon1:
                case BaseType.Moon2:
                case BaseType.DeadStar:
                    {
                        if (moons.CheckMoonExists(_changeIndex_BaseType))
                        {
                            List<P_ShipTeamInfo> team = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(_changeIndex_BaseType));
                            foreach (P_ShipTeamInfo info in team)
                            {
                                if (index < count)
                                {
                                    _allEnableFleets.Add(info.team_id);
                                }
                                index++;
                            }
                        }

                        break;
                    }
            }
        }
        else
        {
            // isCrossPlayerUniverse is true when the player's area index equals the target's.
            int posAreaIndex = WorldPositionCul.GetAreaIndex(_targetPos);

            int curPosAreaIndex = WorldPosition.GetPlayerAreaIndex();
            bool isCrossPlayerUniverse = curPosAreaIndex == posAreaIndex;
            int mainAreaIndex;
            foreach (var item in GameRules.AllBaseType)
            {
                // When attacking a player, a base that sits on the target planet is left out.
                if (_actionType == FLEET_ACTION_TYPE.PLAYER)
                {
                    if (item == BaseType.MainBase)
                    {
                        if (Uinfo.Instance.Player.Info.castle_id == _targetPos)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (moons.MoonList[item] == _targetPos)
                        {
                            continue;
                        }
                    }
                }
                // index counts every team of the base, so only the first _count teams are added.
                int _count = Uinfo.Instance.ShipYard.GetBaseMaxFleetCount(item);
                int index = 0;
                int planetId;
                if (item == BaseType.MainBase)
                {
                    planetId = Uinfo.Instance.Player.Info.castle_id;
                }
                else
                {
                    planetId = moons.MoonList[item];
                }
                // For the black hole only the base stored in _BHB_MainMod.Inst.baseType sends
                // fleets.
                if (_actionType == FLEET_ACTION_TYPE.BLACKHOLE)
                {
                    if (_BHB_MainMod.Inst.baseType == item)
                    {
                        List<P_ShipTeamInfo> team = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(item));
                        for (int i = 0; i < team.Count; i++)
                        {
                            if (index < _count)
                            {
                                _allEnableFleets.Add(team[i].team_id);
                            }
                            index++;
                        }
                    }
                }
                else if (_actionType != FLEET_ACTION_TYPE.PLANET_CONTEND)
                {
                    // Transport and limited-time location actions send only from the main base and
                    // the dead star.
                    if (_actionType == FLEET_ACTION_TYPE.TRANSPORT_SHIP || _actionType == FLEET_ACTION_TYPE.LIMIT_TIME_LOCATION)
                    {
                        if (item == BaseType.MainBase || item == BaseType.DeadStar)
                        {
                            List<P_ShipTeamInfo> team = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(item));
                            for (int i = 0; i < team.Count; i++)
                            {
                                if (index < _count)
                                {
                                    _allEnableFleets.Add(team[i].team_id);
                                }
                                index++;
                            }
                        }
                    }
                    else if ((_actionType != FLEET_ACTION_TYPE.REINFORCE && _actionType != FLEET_ACTION_TYPE.PLAYER) || _targetPos != planetId)
                    {
                        if (item == BaseType.MainBase)
                        {
                            if (WorldUtils.Inst.CheckFleetCrossArea(item, _actionType, _targetPos, isCrossPlayerUniverse, curPosAreaIndex == posAreaIndex, Singleton<PlayerInfo>.Instance.Info.castle_id))
                            {
                                List<P_ShipTeamInfo> team = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(item));
                                for (int i = 0; i < team.Count; i++)
                                {
                                    if (index < _count)
                                    {
                                        _allEnableFleets.Add(team[i].team_id);
                                    }
                                    index++;
                                }
                            }
                        }
                        else if (item == BaseType.Moon1 || item == BaseType.Moon2 || item == BaseType.DeadStar)
                        {
                            mainAreaIndex = WorldPositionCul.GetAreaIndex(moons.MoonList[item]);

                            if (moons.CheckMoonExists(item))
                            {
                                // A moon in the target's area that isn't the target adds its
                                // fleets directly; otherwise CheckFleetCrossArea decides.
                                if (_actionType == FLEET_ACTION_TYPE.BLACKHOLE || ((WorldPositionCul.GetAreaIndex(moons.GetMoonPlanetID(item)) == posAreaIndex) && (_targetPos != moons.MoonList[item])))
                                {
                                    List<P_ShipTeamInfo> team = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(item));
                                    for (int i = 0; i < team.Count; i++)
                                    {
                                        if (index < _count)
                                        {
                                            _allEnableFleets.Add(team[i].team_id);
                                        }
                                        index++;
                                    }
                                }
                                else if (WorldUtils.Inst.CheckFleetCrossArea(item, _actionType, _targetPos, isCrossPlayerUniverse, mainAreaIndex == posAreaIndex, moons.MoonList[item]))
                                {
                                    List<P_ShipTeamInfo> team = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(item));
                                    for (int i = 0; i < team.Count; i++)
                                    {
                                        if (index < _count)
                                        {
                                            _allEnableFleets.Add(team[i].team_id);
                                        }
                                        index++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Contend adds each contend base's teams once, when that base is in the target's area
            // and isn't the target itself; base ids up to 3 get their planet id from the moon
            // list.
            if (_actionType == FLEET_ACTION_TYPE.PLANET_CONTEND)
            {
                foreach(var item in Singleton<PlanetContendBattle>.Instance.FleetDic)
                {
                    int bId = item.Key;
                    int mainId;
                    if (bId <= 3)
                    {
                        mainId = moons.GetMoonPlanetID((BaseType)bId);
                    }
                    else
                    {
                        mainId = bId;
                    }
                    mainAreaIndex = WorldPositionCul.GetAreaIndex(mainId);
                    int contendAction = ((_D_FleetAction_PlanetContend)_mainPage).ContendCommandType;

                    List<P_PlanetContendTeam> teams = Singleton<PlanetContendBattle>.Instance.GetContendFleets(bId, -1);
                    if (teams.Count > 0)
                    {
                        for (int j = 0; j < teams.Count; j++)
                        {
                            P_PlanetContendTeam team = teams[j];
                            if (!_allEnableFleets.Contains(team.team_id))
                            {
                                if (mainId != _targetPos && mainAreaIndex == posAreaIndex)
                                {
                                    _allEnableFleets.Add(team.team_id);
                                }
                            }
                        }
                    }
                }
            }
            else if (IsBattleInCircleRuins())
            {
                _allEnableFleets = ActInfo_2108.Instance.SelectTeamIds;
            }
            if (_allEnableFleets.Count == 0)
            {
                _txtNoFleet.gameObject.SetActive(true);
                _txtNoFleet.text = Lang.Get("当前区域无可用舰队");
            }
        }

        // Base ids are gathered once each, in the order their first usable team appears.
        for (int i = 0; i < _allEnableFleets.Count; i++)
        {
            int baseId = Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(_allEnableFleets[i], _actionType == FLEET_ACTION_TYPE.PLANET_CONTEND, IsBattleInCircleRuins());
            if (!_enableBase.Contains(baseId))
            {
                _enableBase.Add(baseId);
            }
        }
        // Runs backwards because RemoveItem shortens the list inside the loop.
        for (int j = _baseBtnList.ItemCount - 1; j >= 0; j--)
        {
            _FleetGroupBtn option = ((_FleetGroupBtn)_baseBtnList._listItems[j]);
            if (option.IsUnlock)
            {
                if (_enableBase.Contains(option.BaseId))
                {
                    option.Refresh(_baseTabs, option.BaseId, option.BtnSeq, SelectBase);
                    int basePos;
                    if (IsBattleInCircleRuins())
                    {
                        basePos = ActInfo_2108.Instance.BaseInfo.castle_id;
                    }
                    else
                    {
                        basePos = Singleton<PlanetContendBattle>.Instance.GetBasePos(option.BaseId);
                    }
                    if (_actionType == FLEET_ACTION_TYPE.PLANET_CONTEND)
                    {
                        option.SetReachTime(WorldUtils.Inst.GetPlanetContendReachTime(option, _fleets, basePos, _targetPos));
                    }
                    else
                    {
                        // Reach time is the base-to-target time plus 60 seconds per jammer: 300
                        // with two jammers gives 420.
                        option.SetReachTime(WorldUtils.Inst.GetReachTimeFromBaseToBase(basePos, _targetPos, _targetLandtype, _playerWarType) + _mainPage.GetJammerCount() * 60);
                    }
                    if (_reachTimeLimit > 0 && option.GetReachTime() > _reachTimeLimit)
                    {
                        option.ShowTimeOutTag();
                    }
                }
                else
                {
                    _baseBtnList.RemoveItem(option, true);
                }
            }
        }
        for (int i = _baseBtnList.ItemCount; i < 4; i++)
        {
            _baseBtnList.AddItem<_FleetGroupBtn>().RefreshLock(_baseTabs);
        }

        // Black hole and raid hide the base tabs; transport sets the main base reach time to zero.
        switch (_actionType)
        {
            case FLEET_ACTION_TYPE.BLACKHOLE:
            case FLEET_ACTION_TYPE.RAID:
                {
                    _baseTabs.gameObject.SetActive(false);
                    break;
                }
            case FLEET_ACTION_TYPE.TRANSPORT_SHIP:
                {
                    _FleetGroupBtn mainBase = GetBaseBtnById(0);
                    if (mainBase != null)
                    {
                        mainBase.SetReachTime(0);//运送物资离达的时间为0
                    }
                    break;
                }
            default:
                {
                    _baseTabs.gameObject.SetActive(true);
                    break;
                }
        }
        JDDebug.Dump(_enableBase, "_enableBase");
        JDDebug.Dump(_allEnableFleets, "_allEnableFleets");
        // With no usable base the dialog closes first, then the message is chosen: the activity
        // flag, then contend phase and distance checks, otherwise a distance message.
        if (_enableBase.Count <= 0)
        {
            _mainDialog.Close();

            if (_is2108Action)
            {
                MessageManager.Show(Lang.Get("所有舰队正在战斗中"));
            }
            else if (_actionType == FLEET_ACTION_TYPE.PLANET_CONTEND)
            {
                var actInfo = ActInfo_2087.Instance;
                if (actInfo == null)
                {
                    MessageManager.Show(Lang.Get("黑洞争夺战已结束"));
                    return;
                }
                var step = actInfo.Step;
                // Step values below 2 and above 2 get separate phase messages; only step 2 goes on
                // to the distance check.
                if (step != 2)
                {
                    if (step < 2)
                    {
                        MessageManager.Show(Lang.Get("战斗阶段未开始"));
                    }
                    else
                    {
                        MessageManager.Show(Lang.Get("领奖阶段不可进行战斗"));
                    }
                }
                else
                {
                    int arealv = WorldPositionCul.GetAreaIndex(_targetPos);
                    int lKPID = moons.GetMoonPlanetID(BaseType.MainBase);
                    int mBPID = moons.GetMoonPlanetID(BaseType.DeadStar);
                    int lv = WorldPositionCul.GetAreaIndex(lKPID);
                    int mb = WorldPositionCul.GetAreaIndex(mBPID);
                    // The distance message appears only when the target is outside the main base's
                    // area or is that planet, and also outside the dead star's area or is that
                    // planet.
                    if (arealv != lv || _targetPos == lKPID)
                    {
                        if (arealv != mb || _targetPos == mBPID)
                        {
                            MessageManager.Show(Lang.Get("距离过远，无法出征"));
                            return;
                        }
                    }
                    MessageManager.Show(Lang.Get("所有舰队正在战斗中"));
                }
            }
            else
            {
                MessageManager.Show(Lang.Get("距离过远，无法出征"));
            }
        }
    }

    /// <summary>
    /// True for the listed activity types and for reinforcing the two Act2108 planet types. These
    /// modes take fleets and ships from ActInfo_2108 and use base 4.
    /// </summary>
    public bool IsBattleInCircleRuins()
    {
        return _actionType == FLEET_ACTION_TYPE.ACT_2108_PIRATE
            || _actionType == FLEET_ACTION_TYPE.ACT_2108_LEGEND_PIRATE
            || _actionType == FLEET_ACTION_TYPE.CREATE_SIMULATE_BASE
            || _actionType == FLEET_ACTION_TYPE.OBSOLETE_BASE
            || _actionType == FLEET_ACTION_TYPE.OBSOLETE_STAR
            || _actionType == FLEET_ACTION_TYPE.STAR_GATE_JOIN
            || _actionType == FLEET_ACTION_TYPE.SIMULATE_BASE_JOIN
            || _actionType == FLEET_ACTION_TYPE.ACT_2108_LEGEND_PIRATE_JOIN
            || (_actionType == FLEET_ACTION_TYPE.REINFORCE && _targetData.GetPlanetType() == PlanetType.Act2108CopyBase)
            || (_actionType == FLEET_ACTION_TYPE.REINFORCE && _targetData.GetPlanetType() == PlanetType.Act2108StarGate)
            || _actionType == FLEET_ACTION_TYPE.CIRCLE_RUINS
            || _actionType == FLEET_ACTION_TYPE.ACT_2108_PIRATE_BOSS
            ;
    }

    /// <summary>
    /// Clears every pick and hides all timeout tags.
    /// </summary>
    public void ResetActionStatus()
    {
        _inActionBaseId.Clear();
        _inActionFleet.Clear();
        for (int j = 0; j < _baseBtnList.ItemCount; j++)
        {
            ((_FleetGroupBtn)_baseBtnList._listItems[j]).HideTimeOutTag();
        }
    }

    /// <summary>
    /// Exposes whether the next RefreshFleetInfo will auto-pick.
    /// </summary>
    public bool InitFleetInfo
    {
        get
        {
            return _setDefaultAttack;
        }
    }

    /// <summary>
    /// Team id to running action, filled by SelectDefaultBase and again by RefreshFleetInfo; a team
    /// in it is shown busy.
    /// </summary>
    private Dictionary<int, P_FleetAction_common> actionDct;

    public bool ShouldShowHealTween()
    {
        return ShowHealing;
    }

    /// <summary>
    /// Fills the slots for the selected base. It builds the action map for the mode, lists that
    /// base's teams, and refreshes one slot per usable team in that order, setting busy levels and
    /// tracking candidates for auto-pick. The remaining slots are closed, given lock text or
    /// hidden. Finally it either auto-picks or reapplies _inActionFleet. Outside the activity modes
    /// _selectedBaseBtn must be set.
    /// </summary>
    public void RefreshFleetInfo()
    {
        JDDebug.Dump(_allEnableFleets, "RefreshFleetInfo");
        // With no usable fleet, every slot is reset and hidden.
        if (_allEnableFleets.Count == 0)
        {
            ResetAllFleetItem();
            for (int i = 0; i < _fleetRoots.Count; i++)
            {
                _fleetRoots[i].gameObject.SetActive(false);
            }
            return;
        }
        JDDebug.Dump(_allEnableFleets, "RefreshFleetInfo._allEnableFleets");

        int earliestReachTime = -1;//最快出发到达时间（有人选择最快出发则取这个值）
        int earliestCheckTeamId = -1;//默认出战开启时候，最快出发的队伍id（但是有步数限制）
        int earliestTeamIdMainBase = -1;//最快出发的队伍id
        int playerInMainBaseAttackEarliestTime = -1;//玩家在对敌攻击的时候出发最短时间
        int playerAtkEarliestTeamId = 0;

        actionDct = null;
        if (_actionType == FLEET_ACTION_TYPE.PLANET_CONTEND)
        {
            List<P_PlanetContendTeam> planetContendInaction = Singleton<PlanetContendBattle>.Instance.GetContendFleets(_selectedBaseBtn.BaseId, _selectedBaseBtn.BtnSeq);
            if (planetContendInaction != null)
            {
                actionDct = new Dictionary<int, P_FleetAction_common>();
                for (int ind = 0; ind < planetContendInaction.Count; ind++)
                {
                    var actionInfo = planetContendInaction[ind];
                    // Only contend teams with b_status other than 0 and 3 count as in action; only
                    // their arrival time is filled in.
                    if (actionInfo.b_status != 0 && actionInfo.b_status != 3)
                    {
                        actionDct.Add(actionInfo.team_id, new P_FleetAction_common { ts_arrive = actionInfo.arrive_ts });
                    }
                }
            }
        }
        else if (IsBattleInCircleRuins())
        {
            actionDct = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetActionIn2108(false);
        }
        else
        {
            actionDct = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetActionS();
        }

        List<int> teamIds = new List<int>();
        if (_actionType == FLEET_ACTION_TYPE.PLANET_CONTEND)
        {
            List<P_PlanetContendTeam> teams = Singleton<PlanetContendBattle>.Instance.GetContendFleets(_selectedBaseBtn.BaseId, _selectedBaseBtn.BtnSeq);
            for (int i = 0; i < teams.Count; i++)
            {
                int teamId = teams[i].team_id;
                if (!teamIds.Contains(teamId))
                {
                    teamIds.Add(teamId);
                }
            }
        }
        else if (IsBattleInCircleRuins())
        {
            teamIds = ActInfo_2108.Instance.SelectTeamIds;
        }
        else
        {
            List<P_ShipTeamInfo> teams = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos((BaseType)_selectedBaseBtn.BaseId));
            for (int i = 0; i < teams.Count; i++)
            {
                int teamId = teams[i].team_id;
                if (!teamIds.Contains(teamId))
                {
                    teamIds.Add(teamId);
                }
            }
        }

        // Counts filled slots; a base's usable teams must not outnumber the slots made in
        // InitFleets.
        int fleetRootIndex = 0;
        int allIdleFleetId = 0;
        foreach (int item in teamIds)
        {
            if (_allEnableFleets.Contains(item))
            {
                List<P_ShipInfo> ships;
                if (IsBattleInCircleRuins())
                {
                    ships = ActInfo_2108.Instance.GetTeamShipsByTeamId(item);
                }
                else
                {
                    ships = Singleton<ShipYardInfo>.Instance.FillShipsFromTeam(item, new List<P_ShipInfo>(6), null);
                }
                P_FleetAction_common action;
                if (actionDct != null && actionDct.ContainsKey(item))
                {
                    action = actionDct[item];
                }
                else
                {
                    action = null;
                }
                _fleets[fleetRootIndex].Refresh(ships, item, action, _actionType);
                // In ChangeIndex every slot is free. Otherwise a running action gives busy 2 for a
                // DefenseFriend action and 1 for others, a positive ship status from WorldUtils
                // gives that value (except black hole and contend), and anything else gives 0.
                if (_workType == FleetGroupWorkingType.ChangeIndex)
                {
                    _fleets[fleetRootIndex].SetBusy(0);
                }
                else
                {
                    if (actionDct != null && actionDct.ContainsKey(_fleets[fleetRootIndex].GetTeamId()))
                    {
                        if (actionDct[_fleets[fleetRootIndex].GetTeamId()].GetActionType() == FleetActionType.DefenseFriend)
                        {
                            _fleets[fleetRootIndex].SetBusy(2);
                        }
                        else
                        {
                            _fleets[fleetRootIndex].SetBusy(1);
                        }
                    }
                    else if (ships.Count > 0 && WorldUtils.GetFleetStatu(ships) > 0 && _actionType != FLEET_ACTION_TYPE.BLACKHOLE && _actionType != FLEET_ACTION_TYPE.PLANET_CONTEND)
                    {
                        _fleets[fleetRootIndex].SetBusy(WorldUtils.GetFleetStatu(ships));
                    }
                    else
                    {
                        _fleets[fleetRootIndex].SetBusy(0);
                        // Keeps the first free team id for the modes that send any idle fleet.
                        if (allIdleFleetId < 1 && !_fleets[fleetRootIndex].CheckBusy(false))
                        {
                            allIdleFleetId = item;
                        }
                    }
                }

                // With auto-pick armed, the slot's old flag is cleared so the pick starts from
                // nothing.
                if (InitFleetInfo)
                {
                    _fleets[fleetRootIndex].SetInAction(false);
                }

                // Only free slots are candidates. Reach times 150, 90 and 60 make the 60 team the
                // earliest and the 90 team the first under 120 seconds.
                if (!_fleets[fleetRootIndex].CheckBusy(false))
                {
                    if (earliestReachTime < 0 || earliestReachTime > _fleets[fleetRootIndex].GetReachTime())
                    {
                        earliestReachTime = _fleets[fleetRootIndex].GetReachTime();
                        earliestTeamIdMainBase = _fleets[fleetRootIndex].GetTeamId();
                    }

                    if (earliestCheckTeamId < 1 && _fleets[fleetRootIndex].GetReachTime() < 120)
                    {
                        earliestCheckTeamId = _fleets[fleetRootIndex].GetTeamId();
                    }

                    if (_actionType == FLEET_ACTION_TYPE.PLAYER)
                    {
                        // For player attacks the war rules in _D_CreateAttackPlayer give the total
                        // time, and the smallest total wins.
                        int atkToPlayerTime = _D_CreateAttackPlayer.GetActionTimeEnable(_playerWarType, _fleets[fleetRootIndex].GetReachTime()).totalTime;
                        if (playerInMainBaseAttackEarliestTime < 0 || atkToPlayerTime < playerInMainBaseAttackEarliestTime)
                        {
                            playerInMainBaseAttackEarliestTime = atkToPlayerTime;
                            playerAtkEarliestTeamId = item;
                        }
                    }
                }
                _fleetRoots[fleetRootIndex].gameObject.SetActive(true);
                fleetRootIndex++;
            }
        }

        //没有激活的战舰变灰
        for (int i = fleetRootIndex; i < _fleets.Count; i++)
        {
            _fleets[i].CloseMod();
        }
        //未开启的舰队队伍兵营
        int[] lockedFleetIds;
        if (_actionType == FLEET_ACTION_TYPE.PLANET_CONTEND)
        {
            lockedFleetIds = new int[0];
        }
        else if (IsBattleInCircleRuins())
        {
            lockedFleetIds = new int[0];
        }
        else
        {
            lockedFleetIds = GameRules.AllBaseFleetIDs[(BaseType)_selectedBaseBtn.BaseId];
        }
        // Lock text continues from the first unfilled slot: with 5 fleet ids and 3 filled, slots 3
        // and 4 explain how to unlock ids [3] and [4].
        for (int i = fleetRootIndex; i < lockedFleetIds.Length; i++)
        {
            _fleetRoots[i].txtLvLock.text = GetFleetLockedDesc(lockedFleetIds[i]);
            _fleetRoots[i].gameObject.SetActive(true);
            fleetRootIndex++;
        }
        for (int i = fleetRootIndex; i < _fleetRoots.Count; i++)
        {
            _fleetRoots[i].gameObject.SetActive(false);
        }
        // A join cap of 0 stops auto-pick.
        if (_setDefaultAttack && _maxJoinFleetCount != 0)
        {
            switch (_fleet_mode)
            {
                case FLEET_MODE.ENTIRE:
                    {
                        //全军出动
                        for (int i = 0; i < _fleets.Count; i++)
                        {
                            // Busy fleets are refused inside SetFleetInAction.
                            if (_fleets[i].GetTeamId() > 0)
                            {
                                SetFleetInAction(_fleets[i].GetTeamId(), true, false);
                            }
                        }
                        break;
                    }
                case FLEET_MODE.SINGLE:
                case FLEET_MODE.ALWAYS_SINGLE:
                    {
                        //最近的舰队出击
                        if (_actionType == FLEET_ACTION_TYPE.BLACKHOLE)
                        {
                            SetFleetInAction(allIdleFleetId, true, false);
                        }
                        else if (_actionType == FLEET_ACTION_TYPE.TRANSPORT_SHIP)
                        {
                            SetFleetInAction(allIdleFleetId, true, false);
                        }
                        else if (_actionType == FLEET_ACTION_TYPE.PLAYER)
                        {
                            SetFleetInAction(playerAtkEarliestTeamId, true, false);
                        }
                        else if (_actionType == FLEET_ACTION_TYPE.PIRATE)
                        {
                            SetFleetInAction(earliestTeamIdMainBase, true, false);
                        }
                        else if (_actionType == FLEET_ACTION_TYPE.PLANET_REBEL
                            || _actionType == FLEET_ACTION_TYPE.MSTATION_GARRISON
                            || _actionType == FLEET_ACTION_TYPE.MSTATION_ATK
                            || _actionType == FLEET_ACTION_TYPE.MSTATIONWild_ATK
                            || _actionType == FLEET_ACTION_TYPE.URGENT_MONSTER
                            || _actionType == FLEET_ACTION_TYPE.LIMIT_TIME_LOCATION)
                        {
                            SetFleetInAction(earliestTeamIdMainBase, true, false);
                        }
                        else if (earliestCheckTeamId > 0)
                        {
                            SetFleetInAction(earliestCheckTeamId, true, false);
                        }
                        else if (earliestTeamIdMainBase > 0)
                        {
                            //没有步数限制
                            SetFleetInAction(earliestTeamIdMainBase, true, false);
                        }
                        break;
                    }
                default:
                    {
                        if (allIdleFleetId > 0)
                        {
                            //其他行动
                            SetFleetInAction(allIdleFleetId, true, false);
                        }
                        break;
                    }
            }
        }
        else
        {
            // Without auto-pick the existing picks are applied to the redrawn slots, with busy
            // alerts on.
            foreach (_Action_Fleet item in _fleets)
            {
                if (_inActionFleet.Contains(item.GetTeamId()))
                {
                    this.SetFleetInAction(item.GetTeamId(), true, true);
                }
                else
                {
                    this.SetFleetInAction(item.GetTeamId(), false, true);
                }
            }
        }

        // Disarmed so later refreshes keep the player's choices.
        _setDefaultAttack = false;
        RefreshActionCost();
    }

    /// <summary>
    /// Adds or removes teamId from the picks and redraws slot states. It does nothing during a
    /// confirmed long press, for ids of 0 or less, or for deselection in ChangeIndex, and it
    /// refuses a busy team (CheckBusy may show an alert). ALWAYS_SINGLE empties the picks first, so
    /// one team stays picked.
    /// </summary>
    public void SetFleetInAction(int teamId, bool inAction, bool _showAlert = true)
    {
        if (_touchDurTime >= TouchConfirmTimeValue)
        {
            return;
        }
        if (teamId <= 0)
        {
            return;
        }
        if (_workType == FleetGroupWorkingType.ChangeIndex)
        {
            if (!inAction)
            {
                return;
            }
        }
        if (inAction)
        {
            foreach (_Action_Fleet item in _fleets)
            {
                if (item.GetTeamId() == teamId)
                {
                    if (item.CheckBusy(_showAlert))
                    {
                        return;
                    }
                }
            }
        }
        if (inAction)
        {
            if (_fleet_mode == FLEET_MODE.ALWAYS_SINGLE)
            {
                _inActionFleet.Clear();
            }
            if (!_inActionFleet.Contains(teamId))
            {
                _inActionFleet.Add(teamId);
            }
        }
        else
        {
            if (_inActionFleet.Contains(teamId))
            {
                _inActionFleet.Remove(teamId);
            }
        }

        // Only adding records the base; removing leaves it until RefreshFleetsInActionStates finds
        // no slot in action.
        int baseId = Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(teamId, _actionType == FLEET_ACTION_TYPE.PLANET_CONTEND, IsBattleInCircleRuins());
        if (inAction)
        {
            if (!_inActionBaseId.Contains(baseId))
            {
                _inActionBaseId.Add(baseId);
            }
        }

        _inActionFleet.Sort((a, b) => a >= b ? 1 : -1);
        RefreshFleetsInActionStates();

        // Contend reach times depend on which slots are picked, so buttons are updated after every
        // change.
        UpdateBtnReachTime();
    }

    /// <summary>
    /// Sorts ids by their shipyard team_seq, ascending.
    /// </summary>
    private void SortFleetBySeq(List<int> _fleetList)
    {
        int a_seq = 0;
        int b_seq = 0;

        ShipYardInfo shipyard = Singleton<ShipYardInfo>.Instance;
        _fleetList.Sort((int a, int b) =>
        {
            a_seq = shipyard.GetTeamInfoByTeamId(a).team_seq;
            b_seq = shipyard.GetTeamInfoByTeamId(b).team_seq;
            if (a_seq < b_seq)
            {
                return -1;
            }
            return 1;
        });
    }

    /// <summary>
    /// Zeroes every button's count, then adds one per picked team to the first button of its base;
    /// extra contend buttons for the same base never get counts.
    /// </summary>
    private void RefreshInActionFleetCount()
    {
        int baseId;
        for (int i = 0; i < _baseBtnList.ItemCount; i++)
        {
            ((_FleetGroupBtn)_baseBtnList._listItems[i]).SetFleetCount(0);
        }
        for (int i = 0; i < _inActionFleet.Count; i++)
        {
            baseId = Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(_inActionFleet[i], _actionType == FLEET_ACTION_TYPE.PLANET_CONTEND, IsBattleInCircleRuins());
            _FleetGroupBtn btn = GetBaseBtnById(baseId);
            if (btn != null)
            {
                btn.AddFleetCount();
            }
        }
    }

    /// <summary>
    /// Copies the picks onto active slots, reports cost and reach time, then numbers the visible
    /// picked slots in slot order: picks in slots 0 and 2 get 0 and 1, and unpicked slots get -1.
    /// _reachTime ends up as the last picked slot's reach time.
    /// </summary>
    public void RefreshFleetsInActionStates()
    {
        RefreshInActionFleetCount();

        bool inAction = false;
        for (int i = 0; i < _fleets.Count; i++)
        {
            if (_fleets[i].IsActive())
            {
                _fleets[i].SetInAction(_inActionFleet.Contains(_fleets[i].GetTeamId()));
                if (_fleets[i].GetInAction())
                {
                    _reachTime = _fleets[i].GetReachTime();
                }
                inAction = inAction || _fleets[i].GetInAction();
            }
        }

        if (!inAction)
        {
            _inActionBaseId.Clear();
        }

        //检查操作指令条件
        RefreshActionCost();
        int befX = 0;
        for (int i = 0; i < _fleets.Count; i++)
        {
            if (_fleets[i].gameObject.activeSelf)
            {
                if (_fleets[i].GetInAction())
                {
                    _fleets[i].SetFirstAttack(befX);
                    befX++;
                }
                else
                {
                    _fleets[i].SetFirstAttack(-1);
                }
            }
        }
    }

    /// <summary>
    /// Adds up GetActionSoldierNumber over picked slots (3 and 5 give 8) and passes the sum with
    /// _reachTime to the page.
    /// </summary>
    public void RefreshActionCost()
    {
        int steps = 0;
        for (int i = 0; i < _fleets.Count; i++)
        {
            if (_fleets[i].GetInAction())
            {
                steps += _fleets[i].GetActionSoldierNumber();
            }
        }
        _mainPage.RefreshActionCost(steps, _reachTime);
    }

    /// <summary>
    /// Shows the heal state until either callback of the single-fleet heal runs.
    /// </summary>
    public void CallHealFleet(int teamId)
    {
        ShowHealing = true;
        WorldNetwork.Inst.HealOneFleet(teamId,
              () =>
              {
                  ShowHealing = false;
              }, () =>
              {
                  ShowHealing = false;
              }, IsBattleInCircleRuins());
    }

    /// <summary>
    /// When _healAll is set and auto-fill is on, collects picked teams with any ship below full hp
    /// and heals them one by one, except for black hole and contend. The first completion callback
    /// reports true and the second false; with nothing to heal, callback gets false at once.
    /// </summary>
    public void GetReadyForBattle(Action<bool> callback = null, bool _healAll = false)
    {
        //加满部队
        List<P_ShipInfo> ships;
        List<int> needHealTeamIds = new List<int>();
        if (_healAll && GameSetting.GetAutoAddSoldierOpen())
        {
            for (int i = 0; i < _inActionFleet.Count; i++)
            {
                ships = Singleton<ShipYardInfo>.Instance.GetShipsByTeam(_inActionFleet[i]);
                if (ships != null)
                {
                    for (int j = 0; j < ships.Count; j++)
                    {
                        // One damaged ship is enough, and the break stops the team from being
                        // added twice.
                        if (ships[j].hp < ships[j].hp_max)
                        {
                            needHealTeamIds.Add(_inActionFleet[i]);
                            break;
                        }
                    }
                }
            }
        }

        if (needHealTeamIds.Count > 0 && _actionType != FLEET_ACTION_TYPE.BLACKHOLE && _actionType != FLEET_ACTION_TYPE.PLANET_CONTEND)
        {
            ShowHealing = true;
            WorldNetwork.Inst.HealFleetOneByOne(needHealTeamIds,
                    () =>
                    {
                        if (callback != null)
                        {
                            callback(true);
                        }
                        ShowHealing = false;
                    }, () =>
                    {
                        if (callback != null)
                        {
                            callback(false);
                        }
                        ShowHealing = false;
                    }, false, false);
        }
        else
        {
            //恢复点击监听
            if (callback != null)
            {
                callback(false);
            }
        }
    }

    //遍历对应id的人口列表，选出那个基地的按钮
    private _FleetGroupBtn GetBaseBtnById(int baseId, int btnSeq = 0)
    {
        int index = 0;
        for (int i = 0; i < _baseBtnList.ItemCount; i++)
        {
            _FleetGroupBtn btn = ((_FleetGroupBtn)_baseBtnList._listItems[i]);
            if (btn.BaseId == baseId)
            {
                if (btnSeq == index)
                {
                    return btn;
                }
                index++;
            }
        }
        return null;
    }

    /// <summary>
    /// Needs a selected base button.
    /// </summary>
    public int GetSelectBasePos()
    {
        return Singleton<PlanetContendBattle>.Instance.GetBasePos(_selectedBaseBtn.BaseId);
    }

    /// <summary>
    /// For contend only, recomputes each usable button's reach time, because it depends on which
    /// slots are picked, and removes unlocked buttons whose base has no usable fleet, going
    /// backwards so removal doesn't skip items.
    /// </summary>
    private void UpdateBtnReachTime()
    {
        if (_actionType != FLEET_ACTION_TYPE.PLANET_CONTEND)
        {
            return;
        }
        for (int j = _baseBtnList.ItemCount - 1; j >= 0; j--)
        {
            _FleetGroupBtn option = ((_FleetGroupBtn)_baseBtnList._listItems[j]);
            if (option.IsUnlock)
            {
                if (_enableBase.Contains(option.BaseId))
                {
                    int basePos = Singleton<PlanetContendBattle>.Instance.GetBasePos(option.BaseId);
                    if (_actionType == FLEET_ACTION_TYPE.PLANET_CONTEND)
                    {
                        option.SetReachTime(WorldUtils.Inst.GetPlanetContendReachTime(option, _fleets, basePos, _targetPos));
                    }
                    else
                    {
                        option.SetReachTime(WorldUtils.Inst.GetReachTimeFromBaseToBase(basePos, _targetPos, _targetLandtype, PlayerWarType.Undefine) + _mainPage.GetJammerCount() * 60);
                    }
                    if (_reachTimeLimit > 0 && option.GetReachTime() > _reachTimeLimit)
                    {
                        option.ShowTimeOutTag();
                    }
                }
                else
                {
                    _baseBtnList.RemoveItem(option, true);
                }
            }
        }
    }
}
