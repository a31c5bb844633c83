/*
 * Runs one row of a fleet-action list in a Unity UI. Init collects named children of an
 * ObjectGroup and wires the row's buttons to WorldFleetInfo calls. SetInfo then takes a
 * P_FleetAction_common and fills the fleet name, action label, icons and the visible buttons, and
 * turns on updating. Each later Update call re-checks arrival against the reach timestamp,
 * rewrites the countdown text and advances the circular progress fill. SetAnimShow and SetAnimHide
 * slide the panel and fade the circle images with DOTween, and AnimState tracks which of these is
 * running. Init must run before any other method, since they all use the references it collects.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _FleetAction_Item
{
    public GameObject gameObject { get; private set; }

    public ObjectGroup UI;
    public Transform transform;


    public const int MAX_FLEET_COUNT = 3;
    /// <summary>
    /// Bounds of the progress ring's fillAmount: progress 0 maps to 0.07 and 1 maps to 0.94, so 0.5
    /// gives 0.07 + 0.5 * 0.87 = 0.505.
    /// </summary>
    static float _circleStart = 0.07f;
    static float _circleEnd = 0.94f;
    /// <summary>
    /// CheckButtonBg uses the long width only when exactly two buttons are active, and the short
    /// width otherwise.
    /// </summary>
    static Vector2 _shortBgSize = new Vector2(227, 70);
    static Vector2 _longBgSize = new Vector2(312, 70);
    static float _animTimeSlow = 0.5f;
    static float _animTimeFast = 0.25f;

    Transform _panel;
    List<Image> _circleImgs;  // 需要在动画中逐级显示的Image
    /// <summary>
    /// Filled by SetShipIcon_List: the key is team id minus one and the value is the best ship id
    /// of that team. It is cleared on every call.
    /// </summary>
    Dictionary<int, int> teamShipId = new Dictionary<int, int>();
    Vector3 _panelLocalPosDefault;
    Vector3 _txtFleetLocalPosDefault;
    /// <summary>
    /// _startTime and _endTime are on the Time.time clock, shifted by server-timestamp differences
    /// in RefreshTime, so the ring can animate between server updates.
    /// </summary>
    float _startTime;
    float _endTime;
    public List<int> team_ids;
    int mainTeamID;
    public Text _txtFleet;
    public Text _txtBattle;
    public Text _txtTime;
    public Image _iconBattle;
    public Image _iconFleet;
    public Image _iconTeam;
    public List<Image> _iconFleets;
    /// <summary>
    /// The key is the number of team icons to show (1 to 3). The value holds one anchor per icon
    /// slot for that layout.
    /// </summary>
    public Dictionary<int, List<Transform>> _anchorFleets;
    public Image _processTime;
    public GameObject _touchBlock;
    public Button _btnCallback;
    public Button _btnCallback2;
    public Button _btnSpeedup;
    public Button _btnLocation;
    public RectTransform _bg;
    public Transform _btnAnchorLeft;
    public Transform _btnAnchorRight;
    P_FleetAction_common _action;
    string _battleTextColor;
    /// <summary>
    /// Raised on each activation and lowered on each deactivation, even if the button was already
    /// in that state. ClearAllButtons sets it back to 0 after its three deactivations.
    /// </summary>
    int _activedButtonCount;

    bool _isReach;
    public float _timeValue;
    /// <summary>
    /// Update does nothing until SetInfo sets this.
    /// </summary>
    bool _callUpdate;

    Color _defaultClrHide = new Color(1, 1, 1, 0);
    Color _defaultClrShow = new Color(1, 1, 1, 1);
    long _lastFrameTs;
    long _thisFrameTs;
    public FleetItemAnimState AnimState;

    /// <summary>
    /// Init must come before SetInfo: InitUI fills every reference used later, and InitButton needs
    /// those buttons.
    /// </summary>
    public virtual void Init(ObjectGroup _ui)
    {
        UI = _ui;
        transform = UI.transform;
        gameObject = UI.gameObject;
        InitUI();
        InitButton();
    }
    public virtual void InitUI()
    {
        _bg = UI.Get<RectTransform>("_bgImg");
        _txtFleet = UI.Get<Text>("_txtFleet");
        // Kept so CheckFleetName can put the name back after stopping its scrolling tween.
        _txtFleetLocalPosDefault = _txtFleet.transform.localPosition;
        _txtBattle = UI.Get<Text>("_txtBattle");
        _txtTime = UI.Get<Text>("_txtTime");
        _iconBattle = UI.Get<Image>("_iconBattle");
        _iconFleet = UI.Get<Image>("_iconFleet");
        _iconTeam = UI.Get<Image>("_iconTeam");
        _processTime = UI.Get<Image>("_processTime");
        _touchBlock = UI.Get<GameObject>("_touchBlock");
        _btnCallback = UI.Get<Button>("_btnCallback");
        _btnCallback2 = UI.Get<Button>("_btnCallback2");
        _btnSpeedup = UI.Get<Button>("_btnSpeedup");
        _btnLocation = UI.Get<Button>("_btnLocation");
        _btnAnchorLeft = UI.Get<Transform>("_btnAnchorLeft");
        _btnAnchorRight = UI.Get<Transform>("_btnAnchorRight");

        _panel = UI.Get<Transform>("_mod");
        _circleImgs = new List<Image>();
        // Index 0 matters: in SetAnimShow, the end of this image's fade starts the panel slide.
        _circleImgs.Add(_btnLocation.GetComponent<Image>());
        _circleImgs.Add(_iconFleet);
        _circleImgs.Add(_processTime);
        _panelLocalPosDefault = _panel.localPosition;

        _iconFleets = new List<Image>();
        _anchorFleets = new Dictionary<int, List<Transform>>();
        // One, two or three anchors, picked by SetShipIcon_List from how many distinct teams the
        // action carries.
        _anchorFleets.Add(1, new List<Transform> { UI.Get<Transform>("_anchorFleet11") });
        _anchorFleets.Add(2, new List<Transform> { UI.Get<Transform>("_anchorFleet21"), UI.Get<Transform>("_anchorFleet22") });
        _anchorFleets.Add(3, new List<Transform> { UI.Get<Transform>("_anchorFleet31"), UI.Get<Transform>("_anchorFleet32"), UI.Get<Transform>("_anchorFleet33") });
    }
    public virtual void InitButton()
    {
        // The handlers read _action when clicked, so they act on whatever action SetInfo last
        // assigned.
        _btnCallback2.onClick.AddListener(delegate
        {
            WorldFleetInfo.Return(_action);
        });
        _btnCallback.onClick.AddListener(delegate
        {
            WorldFleetInfo.Return(_action);
        });
        _btnSpeedup.onClick.AddListener(delegate
        {
            WorldFleetInfo.SpeedUp(_action);
        });
        _btnLocation.onClick.AddListener(delegate
        {
            WorldFleetInfo.GotoLocation(_action);
        });
    }

    /// <summary>
    /// Same rule as CheckFleetName: with at most one team the main team id is used, otherwise the
    /// fixed id 10. A null team_ids also yields 10.
    /// </summary>
    public int team_id
    {
        get
        {
            if (team_ids != null && team_ids.Count <= 1)
            {
                return mainTeamID;
            }
            else
            {
                return 10;
            }
        }
    }

    /// <summary>
    /// Anchor is dereferenced when isActive is true, so callers must pass it in that case.
    /// </summary>
    public void SetButtonActive(Button button, bool isActive, Transform Anchor = null)
    {
        button.gameObject.SetActive(isActive);
        if (isActive)
        {
            button.transform.localPosition = Anchor.localPosition;
            _activedButtonCount = _activedButtonCount + 1;
        }
        else
        {
            _activedButtonCount = _activedButtonCount - 1;
        }
    }

    /// <summary>
    /// The label starts as outbound with icon_226. A status of 1 or more overrides it to returning.
    /// Otherwise the action type picks the label and icon, and types not listed in the switch keep
    /// the defaults.
    /// </summary>
    void RefreshUI(List<int> teamids, FleetActionType actionType, int actionStatu = 0, P_FleetAction_common actionInfo = null)
    {
        CheckFleetName(_isReach);

        _battleTextColor = "FFCC00";
        string dispatchmode = "<color=#00CCFF>" + Lang.Get("出征");
        string bg = "Icon/icon_226";
        int team_atk_state = 1;
        // Without actionInfo, uid_atk stays 0 and atk_state stays 1. These feed the attacker
        // checks in the PlayerBase and NpcPlanet cases.
        int uid_atk = 0;
        if (actionInfo != null)
        {
            team_atk_state = actionInfo.atk_state;
            uid_atk = actionInfo.uid_atk;
        }
        if (actionStatu >= 1)
        {
            dispatchmode = "<color=#00CCFF>" + Lang.Get("返航");
            _battleTextColor = "00FFCC";
            bg = "Icon/icon_260";
        }
        else
        {
            switch (actionType)
            {
                case FleetActionType.BlackHole:
                    dispatchmode = "<color=#00CCFF>" + Lang.Get("黑洞争夺战");
                    bg = "Icon/icon_224";
                    _battleTextColor = "FFCC00";
                    break;
                case FleetActionType.Docked://待命
                    dispatchmode = "<color=#00CCFF>" + Lang.Get("待命");
                    // A null bg hides _iconBattle below.
                    bg = null;
                    break;
                case FleetActionType.PlayerBase://作战
                    dispatchmode = "<color=#00CCFF>" + Lang.Get("基地战");
                    _battleTextColor = "FFCC00";

                    // icon_224 is used when the current user is the attacker, or when IsMyLeague
                    // accepts the attack state. Any other case gets icon_225.
                    if (uid_atk == User.Uid || Uinfo.Instance.Player.IsMyLeague(team_atk_state))
                    {
                        bg = "Icon/icon_224";
                    }
                    else
                    {
                        bg = "Icon/icon_225";
                    }
                    break;
                case FleetActionType.NpcPlanet:
                    dispatchmode = "<color=#00CCFF>" + Lang.Get("星球战");
                    _battleTextColor = "FFCC00";

                    if (uid_atk == User.Uid || Uinfo.Instance.Player.IsMyLeague(team_atk_state))
                    {
                        bg = "Icon/icon_224";
                    }
                    else
                    {
                        bg = "Icon/icon_225";
                    }
                    break;
                case FleetActionType.DefenseFriend://驻防
                    dispatchmode = "<color=#00CCFF>" + Lang.Get("驻防中");
                    _battleTextColor = "FFCC00";
                    bg = "Icon/icon_225";
                    break;
                case FleetActionType.DefenseFriend_onway://前往驻防
                    dispatchmode = "<color=#00CCFF>" + Lang.Get("前往驻防");
                    _battleTextColor = "FFCC00";
                    bg = "Icon/icon_225";
                    break;
                case FleetActionType.GarrisonOrRepair:
                    dispatchmode = "<color=#00CCFF>" + Lang.Get("修复中");
                    _battleTextColor = "FFCC00";
                    bg = "Icon/icon_225";
                    break;
                case FleetActionType.GarrisonOrRepair_onway:
                    dispatchmode = "<color=#00CCFF>" + Lang.Get("前往修复");
                    _battleTextColor = "FFCC00";
                    bg = "Icon/icon_225";
                    break;
            }
        }
        // Every branch above opens a color tag, and it is closed once here.
        _txtBattle.text = dispatchmode + "</color>";

        if (string.IsNullOrEmpty(bg))
        {
            _iconBattle.gameObject.SetActive(false);
        }
        else
        {
            _iconBattle.gameObject.SetActive(true);
            _iconBattle.sprite = JDResources.Load<Sprite>(bg);
        }
    }
    /// <summary>
    /// 最高评分的舰船种类的舰船图标
    /// </summary>
    /// <param name="shipIds"></param>
    void SetShipIcon(string shipIds)
    {
        // Hides the per-team icons and shows the single _iconFleet instead. Because index is fixed
        // at 1, every ship competes for slot 1, which ends with the highest GetShipType value. The
        // final loop then takes the first nonzero slot.
        for (int i = 0; i < _iconFleets.Count; i++)
        {
            _iconFleets[i].gameObject.SetActive(false);
        }
        if (string.IsNullOrEmpty(shipIds))
        {
            _iconFleet.gameObject.SetActive(false);
        }
        else
        {
            _iconFleet.gameObject.SetActive(true);
            List<int> maxType = new List<int> { 0, 0, 0 };
            foreach (string s in shipIds.Split(','))//取战力最高的
            {
                int shipId = int.Parse(s);
                int type = Cfg.Ship.GetShipType(shipId);
                int index = 1;

                if (maxType[index] == 0)
                {
                    maxType[index] = shipId;
                }
                else if (type > Cfg.Ship.GetShipType(maxType[index]))
                {
                    maxType[index] = shipId;
                }
            }
            for (int i = 0; i < maxType.Count; i++)
            {
                if (maxType[i] != 0)
                {
                    _iconFleet.sprite = Cfg.Ship.GetShipIcon(maxType[i]);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 增加舰队头像到列表中
    /// </summary>
    public void AddItemShip()
    {
        // Clones the _iconFleet template under the same parent, unscaled, hidden and tinted white,
        // ready for SetShipIcon_List to fill and re-parent.
        _iconFleets.Add(UnityEngine.Object.Instantiate(_iconFleet));
        _iconFleets[_iconFleets.Count - 1].transform.SetParent(_iconFleet.transform.parent, false);
        _iconFleets[_iconFleets.Count - 1].transform.localScale = Vector3.one;
        _iconFleets[_iconFleets.Count - 1].gameObject.SetActive(false);
        _iconFleets[_iconFleets.Count - 1].color = Color.white;
    }

    /// <summary>
    /// Shows one icon per distinct team among the ship ids, and hides the single _iconFleet. Each
    /// entry must parse as an int, or int.Parse throws. The number of distinct teams must be 1 to
    /// 3, or the _anchorFleets lookup fails.
    /// </summary>
    void SetShipIcon_List(string shipIds, bool isIn2108 = false)
    {
        //初始化
        for (int i = 0; i < _iconFleets.Count; i++)
        {
            _iconFleets[i].gameObject.SetActive(false);
        }
        if (string.IsNullOrEmpty(shipIds))
        {
            _iconFleet.gameObject.SetActive(false);
            return;
        }
        _iconFleet.gameObject.SetActive(false);

        teamShipId.Clear();
        foreach (string s in shipIds.Split(','))//取战力最高的
        {
            int shipId = int.Parse(s);
            int type = Cfg.Ship.GetShipType(shipId);
            // The parallel-universe flag passed in from SetInfo selects which shipyard data the
            // team id is looked up in.
            int teamId = Uinfo.Instance.ShipYard.GetShipTeamId(shipId, isIn2108);

            int index = teamId - 1;
            // The icon shows the team's best ship, not the ship id just parsed. Only the first
            // ship seen for a team adds an entry.
            var newinfo = Singleton<ShipYardInfo>.Instance.GetBestShipByTeamId(teamId, false, isIn2108);

            if (!teamShipId.ContainsKey(index))
            {
                teamShipId.Add(index, newinfo.ship_id);
            }
        }
        JDDebug.Dump(teamShipId,"teamShipId");

        //赋值
        int iconIndex = 0;
        // Example: ids whose ships fall into teams 1 and 3 give keys 0 and 2. So teamShipId.Count
        // is 2, and the icons go to _anchorFleet21 and _anchorFleet22.
        foreach (var item in teamShipId)
        {
            // The icon pool grows on demand, so icons made for earlier, larger fleets are reused
            // and only hidden.
            if (iconIndex >= _iconFleets.Count)
            {
                AddItemShip();
            }
            _iconFleets[iconIndex].sprite = Cfg.Ship.GetShipIcon(item.Value);
            _iconFleets[iconIndex].transform.SetParent(_anchorFleets[teamShipId.Count][iconIndex], false);
            _iconFleets[iconIndex].gameObject.SetActive(true);
            iconIndex++;
        }
    }
    /// <summary>
    /// 检查是否需要行进姓名动画
    /// </summary>
    /// <param name="isReach"></param>
    void CheckFleetName(bool isReach)
    {
        // A merged action (more than one team) reads the custom name stored under id 10.
        int index;
        if (team_ids.Count > 1)
        {
            index = 10;
        }
        else
        {
            index = mainTeamID;
        }
        _txtFleet.text = "<color=#00CCFF>" + Singleton<ShipYardInfo>.Instance.GetTeamCustomName(index, GameRules.MultiFleetAction_TeamName) + "</color>";
        // Names wider than 155 scroll as a marquee. The text starts at x = 60 and moves linearly
        // to -(width + 60) over 6 seconds, and SetLoops(-1) restarts it forever. Killing first
        // keeps repeated checks from stacking tweens.
        if (_txtFleet.preferredWidth > 155f)
        {
            DOTween.Kill(_txtFleet.transform);
            _txtFleet.rectTransform.localPosition = new Vector2(60, _txtFleet.transform.localPosition.y);
            _txtFleet.transform.DOLocalMoveX(-_txtFleet.preferredWidth - 60, 6f, true)
                .SetEase(Ease.Linear)
                .SetLoops(-1);
        }
        else
        {
            DOTween.Kill(_txtFleet.transform);
            _txtFleet.transform.localPosition = _txtFleetLocalPosDefault;
        }
    }
    /// <summary>
    /// _btnLocation is not touched here, so it keeps whatever state it had.
    /// </summary>
    public void ClearAllButtons()
    {
        SetButtonActive(_btnCallback, false);
        SetButtonActive(_btnCallback2, false);
        SetButtonActive(_btnSpeedup, false);
        _activedButtonCount = 0;
    }
    public void CheckButtonBg()
    {
        if (_activedButtonCount == 2)
        {
            _bg.sizeDelta = _longBgSize;
        }
        else
        {
            _bg.sizeDelta = _shortBgSize;
        }
    }
    /// <summary>
    /// The first match wins, in this order: returning, garrisoned, on the way to garrison, the
    /// three listed battle types, then the rest by arrival. Every branch starts from
    /// ClearAllButtons, so the count and the background width are rebuilt from scratch.
    /// </summary>
    public virtual void CheckButtonState(bool isReach)
    {
        ClearAllButtons();

        if (_action.GetStu() >= 1)//返航
        {
            SetButtonActive(_btnSpeedup, true, _btnAnchorLeft);
        }
        else if (_action.GetActionType() == FleetActionType.DefenseFriend)//驻防
        {
            SetButtonActive(_btnCallback, true, _btnAnchorLeft);
        }
        else if (_action.GetActionType() == FleetActionType.DefenseFriend_onway)//前往驻防
        {
            SetButtonActive(_btnCallback, true, _btnAnchorLeft);
        }
        else if (_action.GetBattleType() == 25 || _action.GetBattleType() == 27 || _action.GetBattleType() == 123)//基地战
        {
            SetButtonActive(_btnCallback2, true, _btnAnchorLeft);
            // The counter goes to 1 for _btnCallback2, then this deactivation takes it back to 0,
            // so CheckButtonBg picks the short width.
            SetButtonActive(_btnSpeedup, false);
        }
        else
        {
            long now = TimeManager.ServerTimestamp;
            if (!isReach)
            {
                SetButtonActive(_btnCallback, true, _btnAnchorLeft);

                // Speedup is shown only for battle types up to 90, and only while the fleet is
                // still en route.
                if (_action.GetBattleType() <= 90)
                {
                    SetButtonActive(_btnSpeedup, true, _btnAnchorRight);
                }
            }
            else
            {
                SetButtonActive(_btnCallback2, true, _btnAnchorLeft);
            }
        }
        CheckButtonBg();
    }
    public virtual void RefreshTime()
    {
        // Moves the server start time onto the Time.time clock. Example: with Time.time 100 and a
        // start 10 before the server's now, _startTime is 90. A show span of 40 then gives
        // _endTime 130.
        _startTime = Time.time + (_action.GetStartTs() - TimeManager.ServerTimestamp);
        _endTime = _startTime + (_action.GetShowEndTs() - _action.GetStartTs());
    }
    public void SetInfo(P_FleetAction_common info)
    {
        _action = info;
        // This first value compares against the show end. Update compares against GetReachTs and
        // rebuilds the buttons and name whenever that result differs.
        _isReach = TimeManager.ServerTimestamp > _action.GetShowEndTs();

        team_ids = Singleton<WorldFleetInfo>.Instance.GetActionTeamID(_action);

        mainTeamID = Singleton<WorldFleetInfo>.Instance.GetUnitedFleetMainID(team_ids);
        // A non-positive main id falls back to the first entry of the base fleet list.
        if(mainTeamID <= 0)
        {
            mainTeamID = GameRules.AllBaseFleetIDList[0];
        }
        RefreshUI(team_ids, _action.GetActionType(), _action.GetStu(), _action);
        // The action's parallel_universe being positive is passed on as a flag to the base-type
        // lookup, and again to SetShipIcon_List below.
        _iconTeam.sprite = WorldUtils.Inst.GetBaseIcon(Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(mainTeamID, false, (info.parallel_universe > 0)));
        SetShipIcon_List(_action.ship_ids, (_action.parallel_universe > 0));
        CheckButtonState(_isReach);
        // The flag is set before the direct Update call so that call does its work. The first
        // Update after a long gap sees a timestamp jump over 2, so it resyncs through RefreshTime
        // rather than filling the ring.
        _callUpdate = true;
        transform.gameObject.SetActive(true);
        RefreshTime();
        Update();
    }
    public virtual void Update()
    {
        if (_callUpdate)
        {
            _thisFrameTs = TimeManager.ServerTimestamp;
            // Acts only when the reach result changes, so the buttons and name are rebuilt once
            // per transition, not every call.
            if (_isReach != (_thisFrameTs > _action.GetReachTs()))
            {
                _isReach = (_thisFrameTs > _action.GetReachTs());
                CheckButtonState(_isReach);
                CheckFleetName(_isReach);
            }
            // After the show end, these battle types show a status word instead of a countdown.
            // Note that 22/123 use a strict comparison, while 117/125 also match at the exact end
            // timestamp.
            if ((_action.b_type == 22 || _action.b_type == 123) && _action.GetShowEndTs() < TimeManager.ServerTimestamp)
            {
                _txtTime.text = Lang.Get("驻防中");
            }
            else if ((_action.b_type == 117 || _action.b_type == 125) && _action.GetShowEndTs() <= TimeManager.ServerTimestamp)
            {
                _txtTime.text = Lang.Get("战斗队列中");
            }
            else
            {
                _txtTime.text = "<color=#" + _battleTextColor + ">" + WorldUtils.GetLaseTime_HMS_v(_action.GetShowEndTs()) + "</color>";
            }

            // A server-time jump over 2 (first call, pause, lag) recomputes the Time.time mapping
            // and skips the fill for this call. Smaller steps advance the ring smoothly from the
            // stored bounds.
            if (_thisFrameTs - _lastFrameTs > 2)//直接更新时间
            {
                RefreshTime();
            }
            else//动画更新时间，动画卡顿则立马更新
            {
                ShowProcessingTimeSmooth(_startTime, _endTime);
            }
            _lastFrameTs = _thisFrameTs;
        }
    }
    /// <summary>
    /// Progress comes straight from server timestamps. _timeValue is not clamped, so an action past
    /// its end gives a value over 1 before mapping into the ring bounds.
    /// </summary>
    public void ShowProcessingTime(long startTime, long endTime)
    {
        _timeValue = (float)(TimeManager.ServerTimestamp - startTime) / (-startTime + endTime);
        _processTime.fillAmount = (_circleStart + _timeValue * (_circleEnd - _circleStart));
    }
    public void ShowProcessingTimeSmooth(float startTime, float endTime)
    {
        // Same mapping as ShowProcessingTime, but on the Time.time clock prepared by RefreshTime.
        // Example: with bounds 90 and 130 at Time.time 110, progress is 0.5.
        _timeValue = (float)(Time.time - startTime) / (-startTime + endTime);
        _processTime.fillAmount = (_circleStart + _timeValue * (_circleEnd - _circleStart));
    }
    /// <summary>
    /// Hides the row at once, with no tweens and no change to AnimState.
    /// </summary>
    public void SetNull()
    {
        transform.gameObject.SetActive(false);
    }
    // 隐藏显示动画
    Vector3 _v3Param = Vector3.zero;
    /// <summary>
    /// Snaps to the hidden pose: the panel is moved left by the current background width, and the
    /// circle images are made transparent, with their tweens killed first.
    /// </summary>
    void ResetAnimHide()
    {
        AnimState = FleetItemAnimState.CLOSE;
        _panel.DOKill();
        _v3Param.x = _panelLocalPosDefault.x - _bg.sizeDelta.x;
        _v3Param.y = _panelLocalPosDefault.y;
        _v3Param.z = _panelLocalPosDefault.z;
        _panel.localPosition = _v3Param;
        for (int i = 0; i < _circleImgs.Count; i++)
        {
            _circleImgs[i].DOKill();
            _circleImgs[i].color = _defaultClrHide;
        }
    }
    /// <summary>
    /// Snaps to the shown pose and kills running tweens on the row, the panel and the circle
    /// images, so no earlier animation's completion can fire afterwards.
    /// </summary>
    void ResetAnimShow()
    {
        AnimState = FleetItemAnimState.SHOW;
        UI.transform.DOKill();
        _panel.DOKill();
        _v3Param.x = _panelLocalPosDefault.x;
        _v3Param.y = _panelLocalPosDefault.y;
        _v3Param.z = _panelLocalPosDefault.z;
        _panel.localPosition = _v3Param;
        for (int i = 0; i < _circleImgs.Count; i++)
        {
            _circleImgs[i].DOKill();
            _circleImgs[i].color = _defaultClrShow;
        }
    }
    /// <summary>
    /// Ignored while SHOW, which lasts until the scale tween completes, so repeated calls during
    /// the animation do nothing. All images fade in over 0.25 seconds. When the first one finishes,
    /// the panel slides back over another 0.25 seconds.
    /// </summary>
    public void SetAnimShow(Action callback = null)
    {
        if (AnimState == FleetItemAnimState.SHOW)
        {
            return;
        }
        ResetAnimHide();
        UI.transform.DOKill();
        AnimState = FleetItemAnimState.SHOW;
        transform.gameObject.SetActive(true);
        for (int i = 0; i < _circleImgs.Count; i++)
        {
            if (i == 0)
                _circleImgs[i].DOFade(1, _animTimeFast).OnComplete(delegate ()
                {
                    _panel.DOLocalMoveX(_panelLocalPosDefault.x, _animTimeFast);
                });
            else
                _circleImgs[i].DOFade(1, _animTimeFast);
        }
        // Tweening the X scale to 1 over _animTimeSlow times the whole sequence. Its completion
        // marks DEFAULT and runs the callback.
        UI.transform.DOScaleX(1f, _animTimeSlow).OnComplete(delegate()
        {
            AnimState = FleetItemAnimState.DEFAULT;
            if (callback != null)
            {
                callback();
            }
        });
    }
    Action callbackSetAnimHide;
    /// <summary>
    /// The state ends as DEFAULT, not CLOSE, so the early return only applies after ResetAnimHide
    /// has set CLOSE.
    /// </summary>
    public void SetAnimHide(Action callback = null)
    {
        if (AnimState == FleetItemAnimState.CLOSE)
        {
            return;
        }
        ResetAnimShow();
        AnimState = FleetItemAnimState.DEFAULT;
        // Kept in a field that the completion reads when it fires, so a newer call's callback
        // replaces an older one.
        callbackSetAnimHide = callback;
        // The panel slides left by the background width in 0.25 seconds, then the images fade out
        // in 0.25 seconds. This matches the 0.5-second scale tween that deactivates the row.
        _panel.DOLocalMoveX(_panelLocalPosDefault.x - _bg.sizeDelta.x, _animTimeFast).OnComplete(delegate ()
        {
            for (int i = 0; i < _circleImgs.Count; i++)
            {
                _circleImgs[i].DOFade(0, _animTimeFast);
            }
        });
        UI.transform.DOScaleX(1f, _animTimeSlow).OnComplete(delegate ()
        {
            AnimState = FleetItemAnimState.DEFAULT;
            transform.gameObject.SetActive(false);
            if (callbackSetAnimHide != null)
            {
                callbackSetAnimHide();
            }
        });
    }
    /// <summary>
    /// Kills only the row's scale tween, so its completion (state change, deactivation, callback)
    /// never runs. Panel and image tweens keep playing.
    /// </summary>
    public void StopAction()
    {
        UI.transform.DOKill();
        AnimState = FleetItemAnimState.DEFAULT;
    }
}
