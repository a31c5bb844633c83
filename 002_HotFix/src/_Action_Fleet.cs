/*
 * Drives one fleet card in a fleet-selection panel: six ship slots, status tags, a countdown line
 * and buttons for toggling action, moving forward, healing and clearing cooldown. Init binds the
 * UI and listeners, CreateShipItemList then clones the six slot items and stores the owning
 * _Action_FleetGroup, and only after that can Refresh, SetOutPostMode and the touch methods run.
 * Refresh filters the ships, lays them into slots by battle order and sums their hp, then
 * CheckBusy decides the lock. SetBusy and CheckAvalble pick the tags. The group calls Update with
 * the server time to redraw the countdown, and Update may pull the fleet back out of action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
 
public class _Action_Fleet
{
    private int _teamId;
    private int _index;
    /// <summary>
    /// Number of localized tag text pairs; one set of the _tagCN/_tagEN children is shown and the
    /// other hidden, chosen by language.
    /// </summary>
    private int EN_TextCount = 9;
    /// <summary>
    /// Slot count, which sizes both _shipItems and _shipRoots and matches the length of allPos.
    /// </summary>
    private int SHIP_MaxCount = 6;
    private List<P_ShipInfo> _fleetInfo = new List<P_ShipInfo>();
    /// <summary>
    /// The unfiltered list handed to Refresh; _fleetInfo keeps only its main-force ships.
    /// </summary>
    private List<P_ShipInfo> _fleetInfoAll;
    private FLEET_ACTION_TYPE _actionType;
    private RectTransform _rect;
    private Camera _camera;
    private _FleetAction_ShipItem[] _shipItems;
    private _Action_FleetGroup _fleetGroup;


    public int Index
    {
        get
        {
            return _index;
        }
    }

    public GameObject gameObject
    {
        get
        {
            return UI.gameObject;
        }
    }
    public RectTransform Rect
    {
        get
        {
            return _rect;
        }
    }
    private bool _isActive;
    private bool _inAction;
    private int hp_gen;
    private int hpMax_gen;
    /// <summary>
    /// Holds a FleetBusy value cast to int; any value above zero counts as busy in CheckBusy and
    /// CheckAvalble.
    /// </summary>
    private int _busy;
    /// <summary>
    /// Set only by CheckAvalble, so CheckBusy sees the hp result from the most recent SetBusy call.
    /// </summary>
    private bool _hpLow;
    static private float _durTime = 0.6f;
    static int[] frontPos = { 1, 0, 2 };
    static int[] secondPos = { 3, 4, 5 };
    /// <summary>
    /// Maps battle order to slot index: the first two ships swap places (order 0 goes to slot 1,
    /// order 1 to slot 0), and the rest stay in place.
    /// </summary>
    static int[] allPos = { 1, 0, 2, 3, 4, 5 };

    /// <summary>
    /// Local x of the ship row: entry 0 for the ready layout, entry 1 for the in-action layout.
    /// </summary>
    private float[] _localX;

    /// <summary>
    /// Arrival timestamp of the current action; zero means Update shows cooling or reach info
    /// instead of a travel countdown.
    /// </summary>
    private int _actionReachTs;
    private bool _isReturn;
    //ui
    private Transform _shipItemRoot;
    private Transform[] _shipRoots;
    private GameObject _effetRoot;
    private GameObject _tagInAction;
    private GameObject _tagReady;
    private GameObject _tagBusy;
    private GameObject _tagAction;
    private GameObject _tagHpLow;
    private GameObject _tagDefense;
    private GameObject _tagCantReach;
    private GameObject _tagInTunnel;
    private GameObject _tagCooling;
    private GameObject _effectAddSoldier;
    private GameObject _shipItem0;
    private GameObject _fleetLock;
    private Text _txtIndexTitle;
    private Text _txtTimeTag;
    private Text _txtNotInAction;
    private Text[] _tagCN;
    private Text[] _tagEN;
    private Button _btnInAction;
    private Button _btnMoveForward;
    private Button _btnAddSoldier;
    private Button _btnIndex;
    private Button _btnClearCooling;

    private string _fleetName;
    private string _timeTag;
    private int _reachTime;
    private ObjectGroup UI;
    private P_FleetAction_common _fleetAction;
    private bool _isOutPostMode;

    private bool _NeedHeal = false;


    /// <summary>
    /// Must run before CreateShipItemList because it reads the slot anchors and the template that
    /// the list uses. The camera is kept for the screen-point hit tests.
    /// </summary>
    public void Init(ObjectGroup a, int index, Camera camera)
    {
        UI = a;
        _rect = UI.GetComponent<RectTransform>();
        _camera = camera;
        _index = index;
        _shipItems = new _FleetAction_ShipItem[SHIP_MaxCount];
        _localX = new float[] { -74, -7 };

        //ui
        _shipItemRoot = UI.Get<Transform>("_shipItemRoot");
        _shipRoots = new Transform[SHIP_MaxCount];
        for (int i = 0; i < SHIP_MaxCount; i++)
        {
            _shipRoots[i] = UI.Get<Transform>("position" + i);
        }
        _effetRoot = UI.Get<Transform>("_effetRoot").gameObject;
        _tagInAction = UI.Get<Transform>("_tagInAction").gameObject;
        _tagReady = UI.Get<Transform>("_tagReady").gameObject;
        _tagBusy = UI.Get<Transform>("_tagBusy").gameObject;
        _tagHpLow = UI.Get<Transform>("_tagHpLow").gameObject;
        _tagAction = UI.Get<Transform>("_tagAction").gameObject;
        _tagDefense = UI.Get<Transform>("_tagDef").gameObject;
        _tagCantReach = UI.Get<Transform>("_tagCantReach").gameObject;
        _tagInTunnel = UI.Get<Transform>("_tagInTunnel").gameObject;
        _shipItem0 = UI.Get<Transform>("_shipItem0").gameObject;
        _fleetLock = UI.Get<Transform>("_fleetLock").gameObject;
        _tagCooling = UI.Get<Transform>("_tagCooling").gameObject;

        _txtIndexTitle = UI.Get<Text>("_txtIndexTitle");
        _txtTimeTag = UI.Get<Text>("_txtTimeTag");
        _tagCN = new Text[EN_TextCount];
        for (int i = 0; i < _tagCN.Length; i++)
        {
            _tagCN[i] = UI.Get<Text>("_tagCN" + i);
        }
        _tagEN = new Text[EN_TextCount];
        for (int i = 0; i < _tagEN.Length; i++)
        {
            _tagEN[i] = UI.Get<Text>("_tagEN" + i);
        }

        _btnInAction = UI.Get<Button>("_btnInAction");
        _btnMoveForward = UI.Get<Button>("_btnMoveForward");
        _btnAddSoldier = UI.Get<Button>("_btnAddSoldier");
        _btnIndex = UI.Get<Button>("_btnIndex");
        _btnClearCooling = UI.Get<Button>("_btnClearCooling");
        _effectAddSoldier = UI.Get<GameObject>("pfb_uieff_btn_addsolider");

        // For Chinese, Korean and Japanese the CN text set is shown, and for every other code the
        // EN set. _txtNotInAction is then the sixth text of whichever set is visible.
        string langCode = LangManager.GetCurrentLangCode();
        if (langCode == "zh"
        || langCode == "zh-HK"
        || langCode == "zh-TW"
        || langCode == "ko"
        || langCode == "ja"
        )
        {
            for (int i = 0; i < _tagCN.Length; i++)
            {
                _tagCN[i].gameObject.SetActive(true);
                _tagEN[i].gameObject.SetActive(false);
            }
            _txtNotInAction = UI.Get<Text>("_tagCN5");
        }
        else
        {
            for (int i = 0; i < _tagEN.Length; i++)
            {
                _tagCN[i].gameObject.SetActive(false);
                _tagEN[i].gameObject.SetActive(true);
            }
            _txtNotInAction = UI.Get<Text>("_tagEN5");
        }

        _tagInAction.SetActive(true);
        _tagReady.SetActive(true);
        _btnInAction.onClick.AddListener(CallInActive);
        _btnAddSoldier.onClick.AddListener(() =>
        {
            CallHealShip();
        });
        _btnMoveForward.onClick.AddListener(() =>
        {
            _fleetGroup.TeamIndexChange(_teamId, _index);
        });
        
        _btnClearCooling.onClick.AddListener(()=> {
            // The cost argument, 20, is filled into the localized confirmation text.
            _AlertYesNo alert = Alert.YesNo(Lang.Get("是否花费{0}氪晶消除出征冷却？", 20), null);
            alert.SetYesCallback(
                delegate ()
                {
                    // The group reloads its fleet info only once the cooling clear reports back,
                    // and the alert closes right after the request is sent.
                    Singleton<PlanetContendBattle>.Instance.ClearCooling(_teamId,delegate() {
                        _fleetGroup.RefreshFleetInfo();
                    });
                    alert.Close();
                }
                );
        });

        // This fires for every fleet action update, so the match test keeps a card from taking
        // another fleet's action. After the swap, the reach timestamp is recomputed and the
        // countdown redrawn at once.
        EventCenter.Instance.FleetActionStatusUpdate.AddListener((P_FleetAction_common actionInfo) =>
        {
            if (WorldFleetInfo.IsSameFleetAction(_fleetAction, actionInfo))
            {
                _fleetAction = actionInfo;
                RefreshFleetAction();
                Update(TimeManager.ServerTimestamp);
            }
        });
    }

    /// <summary>
    /// index 0 shows the index button, and a positive index may show the move-forward button. A
    /// negative index leaves both buttons hidden and the not-in-action text visible.
    /// </summary>
    public void SetFirstAttack(int index)
    {
        _btnIndex.gameObject.SetActive(false);
        _btnMoveForward.gameObject.SetActive(false);
        _txtNotInAction.gameObject.SetActive(true);
        if (index == 0)
        {
            _btnIndex.gameObject.SetActive(true);
            _txtNotInAction.gameObject.SetActive(false);
        }
        else if (index > 0)
        {
            //查找舰队前移逻辑
            bool isMainFleet = Singleton<ShipYardInfo>.Instance.GetTeamInfoByTeamId(_teamId).team_seq == 1;
            // Move-forward appears for a non-main fleet (team_seq other than 1) that is in action,
            // outside planet contend and not fighting in circle ruins. It also appears whenever
            // the group is reordering fleets.
            _btnMoveForward.gameObject.SetActive(
                 (
                 !isMainFleet &&
                 _inAction
                 && _actionType != FLEET_ACTION_TYPE.PLANET_CONTEND
                 && !_fleetGroup.IsBattleInCircleRuins()
                 ) || (_fleetGroup != null && _fleetGroup._workType == FleetGroupWorkingType.ChangeIndex)
                 );
            _txtNotInAction.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Outpost cards ignore the toggle. Otherwise the group is asked to flip the current state, and
    /// it decides whether to call SetInAction back.
    /// </summary>
    public void CallInActive()
    {
        if (_isOutPostMode)
            return;

        _fleetGroup.SetFleetInAction(_teamId, !GetInAction());
    }

    public int GetTeamId()
    {
        return _teamId;
    }

    public bool GetInAction()
    {
        return _inAction;
    }

    public FLEET_ACTION_TYPE GetActionType()
    {
        return _actionType;
    }

    /// <summary>
    /// Snaps to the ready layout with no animation: the in-action tag is transparent, the ready tag
    /// opaque, and the ship row is at the ready x. Setting _teamId to -1 detaches the card from any
    /// team.
    /// </summary>
    public void Reset()
    {
        _inAction = false;
        _teamId = -1;
        TagFade(_tagInAction, 0, 0);
        TagFade(_tagReady, 1, 0);
        _shipItemRoot.DOKill();
        _shipItemRoot.DOLocalMoveX(_localX[0], 0);
        _fleetLock.gameObject.SetActive(false);
        _btnMoveForward.gameObject.SetActive(false);
    }
    public void SetInAction(bool x)
    {
        //防止基地位置没固定住的时候不停设置基地的状态
        _effetRoot.SetActive(false);
        // Repeated calls with the same state return here, so tweens are not restarted each frame.
        if (_inAction == x)
        {
            return;
        }
        //inaction
        _inAction = x;
        // Old tweens are killed before new ones start, so rapid toggling cannot leave two moves
        // fighting over the row position.
        _shipItemRoot.DOKill();
        if (_inAction)
        {
            TagFade(_tagReady, 0, _durTime);
            TagFade(_tagInAction, 1, _durTime);
            _shipItemRoot.DOLocalMoveX(_localX[1], _durTime);

            _effetRoot.transform.DOKill();
            // With _durTime 0.6 the effect root arrives after 0.54 s, shortly before the row
            // finishes, and only then is it shown.
            _effetRoot.transform.DOLocalMoveX(0, _durTime*0.9f).OnComplete(delegate() {
                _effetRoot.SetActive(true);
            });
        }
        else
        {
            TagFade(_tagInAction, 0, _durTime);
            TagFade(_tagReady, 1, _durTime);
            _shipItemRoot.DOLocalMoveX(_localX[0], _durTime);
        }
    }

    /// <summary>
    /// fadein is 1 to show and 0 to hide. With a duration, every graphic first jumps to the
    /// opposite alpha and then tweens, so a fade-in always starts from fully transparent. A zero
    /// duration sets the final alpha directly.
    /// </summary>
    private void TagFade(GameObject tag, int fadein, float durTime)
    {
        foreach (var item in tag.GetComponentsInChildren<MaskableGraphic>())
        {
            item.DOKill();
            if (durTime > 0)
            {
                item.color = new Color(item.color.r, item.color.g, item.color.b, 1 - fadein);
                item.DOFade(fadein, durTime);
            }
            else
            {
                item.color = new Color(item.color.r, item.color.g, item.color.b, fadein);
            }
        }
    }

    /// <summary>
    /// Also stores the owning group, which CallInActive, the buttons and most checks depend on, so
    /// this must run before any refresh. The index parameter is not read.
    /// </summary>
    public void CreateShipItemList(_Action_FleetGroup fleetGroup,int index)
    {
        _fleetGroup = fleetGroup;
        _FleetAction_ShipItem shipItem;
        GameObject item;
        Vector2 rootPos = new Vector2();
        for (int i = 0; i < SHIP_MaxCount; i++)
        {
            // Each slot is a clone of the hidden template, placed at the anchored position of its
            // matching positionN marker under the ship row, so the row tween moves every slot
            // together.
            item = GameObject.Instantiate(_shipItem0);
            item.SetActive(true);
            rootPos.x = _shipRoots[i].transform.localPosition.x;     // 为了挪 X 下去
            rootPos.y = _shipRoots[i].transform.localPosition.y;
            RectTransform rt = item.gameObject.GetComponent<RectTransform>();
            rt.SetParent(_shipItemRoot);
            rt.anchoredPosition3D = new Vector3(rootPos.x, rootPos.y, 0);
            rt.localScale = new Vector3(1, 1, 1);

            shipItem = new _FleetAction_ShipItem();
            shipItem.Init(item.GetComponent<ObjectGroup>(), i, _camera);
            _shipItems[i] = shipItem;
            _shipItems[i].gameObject.name = "SHIP" + i;
            // Starts the slot with the no-argument SetInfo, the same call later used for slots
            // that receive no ship.
            shipItem.SetInfo();
        }
    }

    public int GetActionSoldierNumber()
    {
        int sum = 0;
        for(int i = 0; i< _shipItems.Length; i++)
        {
            sum += _shipItems[i].GetSoldierNum();
        }
        return sum;
    }

    private void CallHealShip()
    {
        _fleetGroup.CallHealFleet(_teamId);
    }

    /// <summary>
    /// Clamps first, so out-of-range orders fall on the end slots. Example: seq_battle 0 gives -1,
    /// clamped to 0, which maps to slot 1; seq_battle 9 gives 8, clamped to 5, which maps to slot
    /// 5.
    /// </summary>
    public static int GetIndexPos(int index)
    {
        index = Mathf.Max(0, Mathf.Min(allPos.Length - 1, index));
        return allPos[index];
    }


    /// <summary>
    /// Rebuilds slot contents and hp totals from _fleetInfo, then derives the heal button, fleet
    /// name and reach time, and finishes with CheckBusy so the lock matches the new numbers.
    /// </summary>
    private void RefreshFleetInfo_new()
    {
        bool needhealFlag = false;
        hp_gen = 0;
        hpMax_gen = 0;
        Dictionary<int, List<P_ShipInfo>> ShipPos = new Dictionary<int, List<P_ShipInfo>>();
        // Ships are bucketed by battle weight in the order Mainforce, Minor, Barrage. A ship of
        // any other weight class is left out of the slots and the hp totals.
        foreach (int type in new int[] { (int)BattleWeightClass.Mainforce, (int)BattleWeightClass.Minor, (int)BattleWeightClass.Barrage })
        {
            ShipPos.Add(type, new List<P_ShipInfo>());
            foreach (P_ShipInfo ship in _fleetInfo)
            {
                if (Cfg.Ship.GetPlayerShipData(ship.ship_id).battle_weight == type)
                {
                    ShipPos[type].Add(ship);
                }
            }
            // Within each bucket ships are ordered by ascending ship_id.
            ShipPos[type].Sort((a, b) =>
            {
                return a.ship_id >= b.ship_id ? 1 : -1;
            });
        }
        // When the group is loading fresh info, every slot is cleared first so no ship from a
        // previous team stays visible.
        if (_fleetGroup != null && _fleetGroup.InitFleetInfo)
        {
            for (int i = 0; i < _shipItems.Length; i++)
            {
                _shipItems[i].SetInfo();
            }
        }
        
        int index;
        // 获得排位的那一块装配舰船排位
        _updatePos.Clear();
        List<P_ShipInfo> tlist;
        bool atFlag = false;
        foreach (KeyValuePair<int,List<P_ShipInfo>>  DictItem in ShipPos)
        {
            tlist = DictItem.Value;
            for (int i = 0; i < DictItem.Value.Count; i++)
            {
                if (i < tlist.Count && tlist[i] != null )
                {
                    hp_gen += tlist[i].hp;
                    hpMax_gen += tlist[i].hp_max;
                    // seq_battle is 1-based, so it is shifted to 0-based before mapping through
                    // allPos. If two ships map to the same slot the later one is displayed, but
                    // both still add to the hp totals.
                    index = GetIndexPos(tlist[i].seq_battle - 1);
                    _updatePos.Add(index);
                    _shipItems[index].SetInfo(tlist[i],
                        _fleetGroup != null && _fleetGroup._workType == FleetGroupWorkingType.ChangeIndex,
                        _fleetGroup != null && _fleetGroup.ShouldShowHealTween());
                    _FleetAction_ShipItem s = _shipItems[index];
                    if (s.NeedHeal())
                    {
                        needhealFlag = true;
                    }
                    if (s.ShipExist() && s.GetShipInfo().in_attack != 0)
                    {
                        atFlag = true;
                    }
                }
            }
        }
        // Any slot that received no ship in this pass is cleared.
        for (int i = 0; i < _shipItems.Length; i++)
        {
            if (!_updatePos.Contains(i))
            {
                _shipItems[i].SetInfo();
            }
        }

        // Healing is offered only when some slot needs it and no placed ship is currently
        // attacking.
        _NeedHeal = needhealFlag && !atFlag;
        if (_NeedHeal && _fleetGroup != null && _fleetGroup._workType != FleetGroupWorkingType.ChangeIndex)
        {
            _btnAddSoldier.gameObject.SetActive(true);
        }
        else
        {
            _btnAddSoldier.gameObject.SetActive(false);
        }
        //fleetName
        _fleetName = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_teamId);
        //time tag
        if (_Action_FleetGroup._targetPos > 0)
        {
            _timeTag = "";
            if (_actionType == FLEET_ACTION_TYPE.PLANET_CONTEND)
            {
                _reachTime = WorldUtils.Inst.GetPlanetContendReachTime(_teamId, _Action_FleetGroup._targetPos);
            }
            else if (_isOutPostMode)
            {
                _reachTime = 0;
            }
            else
            {
                // 计算传送时间
                _reachTime = WorldUtils.Inst.GetReachTimeFromBaseToBase(
                    Singleton<MoonsInSpace>.Instance.GetStrongholdPlanetID(
                        Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(
                            _teamId,false, _fleetGroup.IsBattleInCircleRuins()
                        )
                    ),
                    _Action_FleetGroup._targetPos, _Action_FleetGroup._targetLandtype, PlayerWarType.Undefine
                )
                + (_fleetGroup != null ? _fleetGroup.GetJammerCount() * 60 : 0);
            }
        }
        else
        {
            _timeTag = "";
        }
        _txtIndexTitle.text = _fleetName;
        CheckBusy();
    }

    /// <summary>
    /// Shows a team as an outpost base. Busy comes from the fleet action map: a DefenseFriend
    /// action gives the defense busy state, any other action the plain in-action state, and no
    /// entry gives not busy. _isOutPostMode is only set here, and no method of this class sets it
    /// back to false.
    /// </summary>
    public void SetOutPostMode(List<P_ShipInfo> p_ShipInfos,int teamId) {
        _isOutPostMode = true;
        Refresh(p_ShipInfos, teamId, null, FLEET_ACTION_TYPE.SIMULATE_BASE);
        _txtNotInAction.gameObject.SetActive(false);
        var  actionInfos = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetActionIn2108(_sort: false);
        if (actionInfos.ContainsKey(_teamId))
        {
            if (actionInfos[_teamId].GetActionType() == FleetActionType.DefenseFriend)
            {
                SetBusy((int)FleetBusy.Busy_InActioning_def);
            }
            else {
                SetBusy((int)FleetBusy.Busy_InActioning);
            }
        }
        else {
            SetBusy((int)FleetBusy.Busy_None);
        }
        RefreshShipHpStatus();
        TouchEnd();
        // Reset runs after the setup so the card ends in its ready layout with no tweens and the lock hidden.
        Reset();
        // Reset has just set _teamId to -1, so it is restored here.
        _teamId = teamId;
    }

    /// <summary>
    /// Unlike RefreshFleetInfo_new, this ignores whether ships are attacking and offers healing
    /// only when the fleet is not busy.
    /// </summary>
    private void RefreshShipHpStatus() {
        bool needHeal = false;
        for (int i = 0; i < _shipItems.Length; i++)
        {
            if (_shipItems[i].NeedHeal())
            {
                needHeal = true;
            }
        }
        _NeedHeal = needHeal;
        if (needHeal && _busy == (int)FleetBusy.Busy_None)
        {
            _btnAddSoldier.gameObject.SetActive(true);
        }
        else
        {
            _btnAddSoldier.gameObject.SetActive(false);
        }
    }

    public bool NeedHeal()
    {
        return _NeedHeal;
    }

    /// <summary>
    /// Hides the card and detaches it from its team; IsActive reports false until the next Refresh.
    /// </summary>
    public void CloseMod()
    {
        _isActive = false;
        _teamId = -1;
        UI.gameObject.SetActive(false);
    }

    private void RefreshFleetAction()
    {
        // Without an action, or while fleets are being reordered, the reach timestamp is zeroed so
        // Update shows reach or cooling info instead of a travel countdown.
        if (_fleetAction == null || (_fleetGroup != null && _fleetGroup._workType == FleetGroupWorkingType.ChangeIndex))
        {
            _actionReachTs = 0;
            _isReturn = false;
        }
        else
        {
            _actionReachTs = _fleetAction.GetReachTs();
            // A status of 1 is treated as returning to base.
            _isReturn = _fleetAction.GetStu() == 1;
        }
    }
    /// <summary>
    /// Entry point for showing a team. The order matters: the action is read first so Update has
    /// its reach timestamp, and RefreshFleetInfo_new computes _reachTime before Update checks it.
    /// </summary>
    public void Refresh(List<P_ShipInfo> fleetInfo, int teamId, P_FleetAction_common actionInfo, FLEET_ACTION_TYPE actionType)
    {
        JDDebug.Dump(actionInfo,"actionInfo");
        _isActive = true;
        _teamId = teamId;
        _actionType = actionType;
        _fleetAction = actionInfo;
        _fleetInfoAll = fleetInfo;
        RefreshFleetAction();
        UI.gameObject.SetActive(true);
        _fleetInfo.Clear();
        for (int i = 0; i < _fleetInfoAll.Count; i++)
        {
            P_ShipInfo p = _fleetInfoAll[i];
            // Only main-force ships are kept; the rest of fleetInfo stays only in _fleetInfoAll.
            if (p.IsMainForce)
            {
                if (actionType != FLEET_ACTION_TYPE.BLACKHOLE)
                _fleetInfo.Add(p);
                else
                {
                    // For the blackhole action the changes go to the object returned by Clone()
                    // rather than the list entry. Marking it attacking with full hp keeps the heal
                    // button hidden and prevents the low-hp state.
                    var newinfo = p.Clone();
                    //黑洞特殊处理
                    newinfo.in_attack = 1;
                    newinfo.hp = newinfo.hp_max;
                    _fleetInfo.Add(newinfo);
                }
            }
        }
        RefreshFleetInfo_new();
        Update(TimeManager.ServerTimestamp);
    }

    public int Busy
    {
        get
        {
            return _busy;
        }
    }

    /// <summary>
    /// While the group reorders fleets, this reports not blocked and leaves the lock untouched.
    /// Otherwise, with _showAlert, only the first matching reason is shown, in the order busy, low
    /// hp, reach, cooling. The lock overlay mirrors the returned value.
    /// </summary>
    public bool CheckBusy(bool _showAlert = false)
    {

        if (_fleetGroup != null && _fleetGroup._workType == FleetGroupWorkingType.ChangeIndex)
        {
            return false;
        }
        if (_showAlert)
        {
            if (_busy > 0)
            {
                MessageManager.Show(string.Format(Lang.Get("{0}出征中"), Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_teamId)));
            }
            else if (_hpLow)
            {
                MessageManager.Show(string.Format(Lang.Get("{0}兵力不足"), Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_teamId)));
            }
            else if ((!CheckReachTimeEndLine() || !CheckReachTimeLimit()))
            {
                MessageManager.Show(string.Format(Lang.Get("{0}距离过远，无法及时抵达"), Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_teamId)));
            }
            else if (CheckContendCooling())
            {
                MessageManager.Show(Lang.Get("冷却时间未结束，无法出征"));
            }
        }
        bool isBlocked = _busy > 0 || _hpLow || (!CheckReachTimeEndLine() || !CheckReachTimeLimit()) || CheckContendCooling();
        _fleetLock.gameObject.SetActive(isBlocked);
        return isBlocked;
    }
    /// <summary>
    /// Out-of-range checks apply only outside outpost mode, and with no group the check fails. An
    /// endline of 0 means no deadline. Example: endline 1000, now 900, reach 120 gives 1020, which
    /// is past the deadline, so the check fails.
    /// </summary>
    private bool CheckReachTimeEndLine() //是否满足时间结束线
    {
        if (_isOutPostMode) return true;
        return _fleetGroup != null && (_fleetGroup.ReachTimeEndline == 0
            || !(_fleetGroup.ReachTimeEndline < _reachTime + TimeManager.ServerTimestamp));
    }
    /// <summary>
    /// A limit of 0 means unlimited; otherwise the reach time must not exceed it. Example: limit
    /// 300 with reach 300 passes, while reach 301 fails.
    /// </summary>
    private bool CheckReachTimeLimit() //是否是允许的最远的距离
    {
        if (_isOutPostMode) return true;
        return _fleetGroup != null && (_fleetGroup.ReachTimeLimit == 0
               || !(_fleetGroup.ReachTimeLimit < _reachTime));
    }

    /// <summary>
    /// Uses the group's action type, not this card's. Cooling counts only while the stored cooling
    /// timestamp is still after the server time.
    /// </summary>
    private bool CheckContendCooling() {
        if (_fleetGroup !=null && _fleetGroup.ActionType == FLEET_ACTION_TYPE.PLANET_CONTEND && Singleton<PlanetContendBattle>.Instance.GetFleetCoolingTs(_teamId) - TimeManager.ServerTimestamp > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hides every status tag, then shows one state by priority: tunnel, low hp (not while
    /// reordering), contend cooling, and otherwise busy, defense, ready or cannot-reach. The tunnel
    /// and cooling branches leave _hpLow as it was.
    /// </summary>
    public void CheckAvalble()
    {
        _tagCantReach.SetActive(false);
        _tagInTunnel.SetActive(false);
        _tagHpLow.SetActive(false);
        _tagAction.SetActive(false);
        _tagDefense.SetActive(false);
        _tagBusy.SetActive(false);
        _tagReady.SetActive(false);
        _tagInAction.SetActive(false);
        _tagCooling.SetActive(false);
        _btnClearCooling.gameObject.SetActive(false);
        if (_busy == (int)FleetBusy.Busy_InTunnel)
        {
            _tagHpLow.gameObject.SetActive(false);
            _effectAddSoldier.SetActive(false);

            _tagAction.gameObject.SetActive(true);
            _tagInTunnel.gameObject.SetActive(true);
            TagFade(_tagInTunnel, 1, 0);
        }
        else if ((hpMax_gen == 0 || hp_gen < hpMax_gen * 0.1f)//暂时用0.1的hp来判定是否可以出征
            && (_fleetGroup == null || _fleetGroup._workType != FleetGroupWorkingType.ChangeIndex))
        {
            _hpLow = true;
            _tagHpLow.gameObject.SetActive(true);
            _effectAddSoldier.SetActive(true);
            _tagAction.gameObject.SetActive(false);
        }
        //行星拉锯赛专门冷却时间判定
        else if (CheckContendCooling())
        {
            _effectAddSoldier.SetActive(false);
            _tagCooling.SetActive(true);
            _btnClearCooling.gameObject.SetActive(true);
        }
        else
        {
            _hpLow = false;
            _tagHpLow.gameObject.SetActive(false);
            _effectAddSoldier.SetActive(false);

            _tagAction.gameObject.SetActive(true);
            if (_busy > 0)
            {
                // Both defensive busy states share the defense tag, and any other busy value shows
                // the generic busy tag.
                if (_busy == (int)FleetBusy.Busy_InActioning_def
                    || _busy == (int)FleetBusy.Busy_InActioning_parallelDef)
                {
                    _tagDefense.gameObject.SetActive(true);
                    TagFade(_tagDefense, 1, 0);
                }
                else
                {
                    _tagBusy.gameObject.SetActive(true);
                    TagFade(_tagBusy, 1, 0);
                }
            }
            else
            {
                _tagInAction.gameObject.SetActive(true);
                if (CheckReachTimeEndLine() && CheckReachTimeLimit())
                {
                    _tagReady.gameObject.SetActive(true);
                }
                else
                {
                    _tagCantReach.gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Stores the busy state and redraws the tags at once. SetBusy is what refreshes _hpLow for
    /// CheckBusy.
    /// </summary>
    public void SetBusy(int x)
    {
        _busy = x;
        CheckAvalble();
    }

    public bool IsActive()
    {
        return _isActive;
    }

    /// <summary>
    /// serverTime only decides between heading to the target and arrived. The cooling and reach
    /// checks read TimeManager.ServerTimestamp directly.
    /// </summary>
    public void Update(long serverTime)
    {
        if (_actionReachTs > 0)
        {
            if (_isReturn) {
                _txtTimeTag.text = string.Format(Lang.Get("<color={1}>[返回基地{0}]</color>"), WorldUtils.getLastTime(_actionReachTs), "#00ffccff");
            }
            else if(serverTime <= _actionReachTs)
            {
                _txtTimeTag.text = string.Format(Lang.Get("<color={1}>[前往目标{0}]</color>"), WorldUtils.getLastTime(_actionReachTs), "#00ffccff");
            }
            else
            {
                _txtTimeTag.text = Lang.Get("[到达目标]");
            }
        }
        else
        {
            if (CheckContendCooling())
            {
                long cd = Singleton<PlanetContendBattle>.Instance.GetFleetCoolingTs(_teamId)- TimeManager.ServerTimestamp;
                 _txtTimeTag.text = string.Format(Lang.Get("<color={1}>出征冷却时间 {0}</color>"), GLobal.TimeFormat(cd), "#ff9900");
            }
            else if (CheckReachTimeEndLine() && CheckReachTimeLimit())
            {
                _txtTimeTag.text = _timeTag;
            }
            else
            {

                // When the fleet can no longer arrive in time, the card is locked, the tag is
                // marked as over time, and a fleet that is in action is taken out through the
                // group.
                _fleetLock.gameObject.SetActive(true);
                _txtTimeTag.text = string.Format(Lang.Get("{0}(超时)"), _timeTag);
                if (_inAction)
                {
                    _fleetGroup?.SetFleetInAction(_teamId, false);
                }
            }
        }
    }
    public int GetReachTime()
    {
        return _reachTime;
    }

    /// <summary>
    /// Slots filled in the latest RefreshFleetInfo_new pass; the list is reused and cleared on each
    /// refresh.
    /// </summary>
    private List<int> _updatePos = new List<int>();


    /// <summary>
    /// The card hit test uses the current mouse position, while inputPos goes to the slots. Returns
    /// the first active slot's SetTouch result that is at least zero, or -1. The drag and halo
    /// parameters are not read.
    /// </summary>
    public int CheckTouch(Vector2 inputPos, bool drag = true, bool halo = false)
    {
        if (RectTransformUtility.RectangleContainsScreenPoint(_rect, Input.mousePosition, _camera))
        {
            for (int i = 0; i < _shipItems.Length; i++)
            {
                if (_shipItems[i].isActive)
                {
                    touchShip = _shipItems[i].SetTouch(inputPos);//拖拽舰船
                    if (touchShip >= 0)
                    {
                        return touchShip;
                    }
                }
            }
        }
        return -1;
    }
    private int touchShip;
    /// <summary>
    /// Finds a drop target other than the dragged slot: the first slot that reports a touch gets
    /// its halo, and every other slot loses its halo. Returns -1 when none matches or the pointer
    /// is outside the card.
    /// </summary>
    public int CheckChangeShip(int selectShip)
    {
        touchShip = -1;
        if (RectTransformUtility.RectangleContainsScreenPoint(_rect, Input.mousePosition, _camera))
        {
            for (int i = 0; i < _shipItems.Length; i++)
            {
                if (selectShip != i)
                {
                    if (touchShip < 0)
                    {
                        touchShip = _shipItems[i].SetTouch(Input.mousePosition, false);  //选择基础舰船（为了交换夹具）                  
                        _shipItems[i].halo.SetActive(touchShip >= 0);
                    }
                    else
                    {
                        _shipItems[i].halo.SetActive(false);
                    }
                }
            }
        }
        return touchShip;
    }
    public void SetDrag(int index)
    {
        _shipItems[index].SetDrag();
    }

    public void SetSelected(int index, Vector2 inputPos)
    {
        _shipItems[index].SetSelected(inputPos);
    }

    /// <summary>
    /// Swaps the displayed ships of two slots. Both infos are read before either write, so neither
    /// slot overwrites the other's source.
    /// </summary>
    public void ChangeShipInfo(int index0, int index1)
    {
        P_ShipInfo firstInfo = _shipItems[index0].GetShipInfo();
        P_ShipInfo secondInfo = _shipItems[index1].GetShipInfo();
        _shipItems[index0].SetInfo(secondInfo,
            _fleetGroup != null && _fleetGroup._workType == FleetGroupWorkingType.ChangeIndex,
            _fleetGroup != null && !_fleetGroup.InitFleetInfo
            );
        _shipItems[index1].SetInfo(firstInfo,
            _fleetGroup != null && _fleetGroup._workType == FleetGroupWorkingType.ChangeIndex,
            _fleetGroup != null && !_fleetGroup.InitFleetInfo
            );
    }
    public void TouchEnd()
    {
        for (int i = 0; i < _shipItems.Length; i++)
        {
            _shipItems[i].TouchEnd();
        }
    }

    /// <summary>
    /// Returns the title text, which RefreshFleetInfo_new fills with the team's custom name.
    /// </summary>
    public string fleetName
    {
        get
        {
            return _txtIndexTitle.text;
        }
    }

    /// <summary>
    /// Out-of-range indexes return null instead of throwing.
    /// </summary>
    public _FleetAction_ShipItem ShipItem(int index)
    {
        if (index >= 0 && index < _shipItems.Length)
        {
            return _shipItems[index];
        }
        return null;
    }
}
