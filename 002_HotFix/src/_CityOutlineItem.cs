/*
 * Builds rows of a city outline panel, each bound to a UI transform that may hold LockTip, Unlock
 * and Free sections. The base class finds these child widgets once in Init. Each subclass then
 * wires its buttons, timer and event subscriptions in its own Init method, which must run after
 * Init because it uses the widgets found there. That Init method calls Update, which reads player
 * state from singletons and turns sections on or off and sets text, slider and sprites. The shared
 * _inCorrectScene flag, changed by each subclass's CheckShowInScene, lets Update skip or hide the
 * row outside the right scenes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the widget references and flags that the outline row subclasses share. Init returns this
/// so a call can be chained.
/// </summary>
public class _CityOutlineItem
{
    public Transform          transform;
    public GameObject         gameObject;
    protected Transform       _tipLock;
    protected Transform       _unlock;
    protected Slider          _slider;
    protected Button          _btnGo;
    protected Image           _imgGo;
    protected Button          _btnFree;
    protected Image           _imgBtnFree;
    protected Text            _textProcess;
    protected Transform       _free;
    protected Text            _textFreeTip;
    protected Button          _btnEnable;
    protected Text            _textLockTip;
    protected JDText          _textTitle;
    protected Image           _imgSpeedUp;
    protected GameObject      _objHelp;
    protected JDText          _textHelpCount;
    /// <summary>
    /// Only OutlineConstructItem.Update writes this flag. It is cleared at the start of each
    /// refresh and set when the row ends up showing its Free section.
    /// </summary>
    protected bool            _freeNotice;
    /// <summary>
    /// Each subclass's Init method assigns its own Update here, so a holder of this delegate can
    /// force a refresh.
    /// </summary>
    public    Action          ActionSwitchBase;
    /// <summary>
    /// Only OutlineConstructItem.Update invokes this. It does so on most of its exits, but not when
    /// the building list is null or empty.
    /// </summary>
    protected Action          _updateCallback;
    protected bool            _isSpeedUpFree;
    protected bool            _isSpeedUpHelp;
    /// <summary>
    /// Starts true, so a row refreshes normally until a CheckShowInScene call turns this off.
    /// </summary>
    protected bool            _inCorrectScene = true;
    
    public bool HaveFreeNotice()
    {
        return _freeNotice;
    }

    public bool IsSpeedUpFree
    {
        get
        {
            return _isSpeedUpFree;
        }
    }

    public bool IsSpeedUpHelp
    {
        get
        {
            return _isSpeedUpHelp;
        }
    }
    
    /// <summary>
    /// Each section is optional. Its children are looked up only when the section exists, so the
    /// fields of a missing section stay null. Update in the subclasses assumes the sections it
    /// touches exist.
    /// </summary>
    public virtual _CityOutlineItem Init(Transform t)
    {
        transform  = t;
        gameObject = t.gameObject;
        // Title is the one child looked up unconditionally, because every subclass writes to it.
        _textTitle = t.Find<JDText>("Title");
        _tipLock = t.Find("LockTip");
        if (_tipLock != null)
        {
            _btnEnable = t.FindButton("LockTip/Button", false);
            _textLockTip = t.FindText("LockTip/Text", false);
        }
        _unlock = t.Find("Unlock");
        if (_unlock != null)
        {
            _slider = t.Find<Slider>("Unlock/Slider", false);
            _btnGo = t.FindButton("Unlock/Button", false);
            _imgGo = t.FindImage("Unlock/Button", false);
            _textProcess = t.FindText("Unlock/ProcessTime", false);
            _imgSpeedUp = t.FindImage("Unlock/Button/SpeedUpIcon", false);
            Transform tHelp = t.Find("Unlock/HelpIcon");
            // The Unity object bool test treats a missing HelpIcon as false, which leaves both
            // help fields null.
            _objHelp = tHelp ? tHelp.gameObject : null;
            _textHelpCount = tHelp ? tHelp.Find<JDText>("HelpCount") : null;
        }

        _free = t.Find("Free");
        if (_free != null)
        {
            _textFreeTip = t.FindText("Free/FreeTip", false);
            _btnFree     = t.FindButton("Free/Button", false);
            _imgBtnFree  = t.FindImage("Free/Button", false);
        }

        return this;
    }

    /// <summary>
    /// Checks activeSelf first so that repeated refreshes do not call SetActive on a row that is
    /// already in that state.
    /// </summary>
    public void ShowItem()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void HideItem()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// There is a single slot, so a new callback replaces the previous one.
    /// </summary>
    public void SetUpdateCallback(Action callback)
    {
        _updateCallback = callback;
    }
}

/// <summary>
/// Shows either building queue 0 or queue 1, chosen by _constructingType. When the league's glory
/// info exists, the row can show a tactic production team for the current base instead. After any
/// Update, at most one of _btInfo and _tacticTeam is non-null, and OnClickBuildSpeedUp branches on
/// which one it is.
/// </summary>
public class OutlineConstructItem : _CityOutlineItem
{
    protected Button _btnBuyBuildingTeam;
    private P_BuildingTeamInfo _btInfo;
    private P_ProduceItem _tacticTeam;
    /// <summary>
    /// Holds 0 or 1. The value selects which building team the row tracks and which tactic team id
    /// it looks up (type + 1 on base 0).
    /// </summary>
    private int _constructingType;
    private Sequence _seq;
    public P_ProduceItem TacticTeam
    {
        get
        {
            return _tacticTeam;
        }
    }

    public P_BuildingTeamInfo BtInfo
    {
        get
        {
            return _btInfo;
        }
    }

    /// <summary>
    /// Queue 1 uses the LockTip button as its hire button, so the base lookup result is aliased
    /// here.
    /// </summary>
    public override _CityOutlineItem Init(Transform t)
    {
        _CityOutlineItem item = base.Init(t);
        _btnBuyBuildingTeam = this._btnEnable;
        return item;
    }

    private void OnClickHireBtn()
    {
        AudioManager.Instace.PlaySound(AudioType.SFX, 77); //商业队列解锁
        DialogManager.Show<_D_BuyProp>().OnShow(PropType.Building);
    }

    private void OnBuyUseConstructTeam()
    {
        Update();
    }

    private void OnBuildingTimePass(long curTime)
    {
        Update();
    }

    /// <summary>
    /// Works in stages: a scene gate, a lock check for queue 1, a tactic branch when glory info
    /// exists, and finally a scan of the current building teams. Any stage that decides the row's
    /// look returns early.
    /// </summary>
    public void Update()
    {
        if (!_inCorrectScene)
        {
            if (_updateCallback != null)
            {
                _updateCallback();
            }
            return;
        }

        var builds      = Uinfo.Instance.BuildingTeam.CurrentBaseInfos;
        var baseType    = (int)_GameSceneManager.Instance.GetCurrentBaseType();

        // Clears the results of the previous refresh, so a queue that has vanished cannot leave
        // stale data for the click handlers.
        _freeNotice     = false;
        _btInfo         = null;
        _tacticTeam     = null;

        // Queue 1 without an enabled second team is hidden unless it can be unlocked and the base
        // type is 0. It shows only its lock tip while the base has at most one team. With more
        // teams it falls through to the normal checks.
        if (!Uinfo.Instance.BuildingTeam.IsSecondTeamEnable() && _constructingType == 1)
        {
            if (!Singleton<BuildingTeamInfo>.Instance.HasSecondTeamUnlock() || baseType != 0)
            {
                HideItem();
                if (_updateCallback != null)
                {
                    _updateCallback();
                }
                return;
            }

            if (Singleton<BuildingTeamInfo>.Instance.CurrentBaseInfos.Count <= 1)
            {
                this.ShowItem();
                _unlock.gameObject.SetActive(false);
                _free.gameObject.SetActive(false);
                _tipLock.gameObject.SetActive(true);
                _textTitle.text = Lang.Get("商用队列");
                if (_updateCallback != null)
                {
                    _updateCallback();
                }
                return;
            }
        }

        if (!gameObject.activeSelf)
        {
            ShowItem();
        }
        // Example: on base type 0, queue 1 gives teamId1 = 1 and teamId2 = 2. On base type 3 both
        // ids become 300 for either queue.
        int teamId1 = baseType == 0 ? 1 : baseType * 100;
        int teamId2 = baseType == 0 ? _constructingType + 1 : baseType * 100;
        var tactics = Singleton<StateTacticInfo>.Instance.GetProduceTeamByBuild(teamId2);
        // The tactic branch runs when glory info exists and either every building in this base is
        // at its level limit or a tactic team was found. It always returns, so the building scan
        // is skipped.
        if (Singleton<LeagueInfo>.Instance.GloryInfo != null)
        {
            if (Singleton<BuildingInfo>.Instance.IsAllBuildingsLvUpToLimit((BaseType)baseType) || tactics != null)
            {
                if (_constructingType == 1)
                {
                    _tipLock.gameObject.SetActive(false);
                }
                // A tactic team that is not Free shows its progress. A missing team or a Free one
                // shows the Free section and raises _freeNotice.
                if (tactics != null && tactics.used != ProduceState.Free)
                {
                    _unlock.gameObject.SetActive(true);
                    _free.gameObject.SetActive(false);
                    _tacticTeam     = tactics;
                    _textProcess.text = GLobal.TimeFormat(tactics.GetLeftTime(), true, true);
                    // A total time of 0 fills the bar. Example: a total of 600 with 150 left gives
                    // 1 - 150/600 = 0.75.
                    _slider.normalizedValue = tactics.total_time == 0 ? 1.0f : 1.0f - (float)tactics.GetLeftTime() / tactics.total_time;
                    // The name index is 1 for TacticByBuild production and 2 for any other type.
                    _textTitle.text = Cfg.StateTactic.GetProduceName((int)(this._tacticTeam.produceType == ProduceType.TacticByBuild ? 1: 2));
                    // A free speed-up needs a Busy team and either no talent free speed-up time
                    // left or at least 60 seconds of other free time.
                    this._isSpeedUpFree = tactics.used == ProduceState.Busy && (tactics.GetCanFreeTalentSpeedUpLeftTime() == 0 || tactics.other_free >= 60);
                    var helpInfo = Singleton<StateHelpInfo>.Instance.GetMyHelpInfo(tactics.place, 1, teamId2);
                    // Help availability is checked with kind 3, the same kind OnClickBuildSpeedUp
                    // passes to NeedStateHelp for tactic teams.
                    _isSpeedUpHelp = tactics.used == ProduceState.Busy && Singleton<StateHelpInfo>.Instance.CanGetStateHelp(tactics.place, 3, teamId2);
                    // The help icon shows only while help cannot be requested. Unlike the building
                    // branches, this one does not check league membership.
                    _objHelp.SetActive(!_isSpeedUpHelp);
                    _textHelpCount.text = helpInfo != null ? $"{helpInfo.help_count}/{helpInfo.max_count}" : "";
                    // Sprite priority is free speed-up first, then help, then the default, using
                    // indices 0, 2 and 1.
                    if (this._isSpeedUpFree)
                    {
                        this._imgSpeedUp.sprite = _CityOutline._spriteItemBtn[0];
                    }
                    else if (this._isSpeedUpHelp)
                    {
                        this._imgSpeedUp.sprite = _CityOutline._spriteItemBtn[2];
                    }
                    else
                    {
                        this._imgSpeedUp.sprite = _CityOutline._spriteItemBtn[1];
                    }
                    if (_updateCallback != null)
                    {
                        _updateCallback();
                    }
                }
                else
                {
                    _freeNotice = true;
                    _unlock.gameObject.SetActive(false);
                    _free.gameObject.SetActive(true);
                    _textTitle.text = Lang.Get("获取战术值");
                    if (_updateCallback != null)
                    {
                        _updateCallback();
                    }
                }
                return;
            }
        }

        // The scan stops at the first matching entry. Queue 0 matches teamId1, while queue 1
        // matches team_id 2 on any base type.
        if (builds != null && builds.Count > 0)
        {
            for (var i = 0; i < builds.Count; i++)
            {
                var info = builds[i];
                if (info.team_id == teamId1 && _constructingType == 0)
                {
                    if (info.used == ProduceState.Free)
                    {
                        // A free queue 0 returns before the final null check, so the row stays
                        // visible with its Free section even though _btInfo is null.
                        _freeNotice = true;
                        _unlock.gameObject.SetActive(false);
                        _free.gameObject.SetActive(true);
                        _textTitle.text = Lang.Get("建筑队列");
                        if (_updateCallback != null)
                        {
                            _updateCallback();
                        }
                        return;
                    }
                    _unlock.gameObject.SetActive(true);
                    _free.gameObject.SetActive(false);
                    _btInfo         = info;
                    _textProcess.text = GLobal.TimeFormat(info.GetLeftTime(), true, true);
                    // Example: 30 seconds left of 120 gives 1 - 30/120 = 0.75.
                    _slider.normalizedValue = 1.0f - (float)info.GetLeftTime() / info.total_time;
                    _textTitle.text = Cfg.Building.GetBuildingName(info.building_pos);
                    // The VIP free speed-up counts once its wait time has reached 0.
                    this._isSpeedUpFree = info.GetCanFreeVipSpeedUpLeftTime() == 0 || info.other_free >= 60;
                    var helpInfo = Singleton<StateHelpInfo>.Instance.GetMyHelpInfo(info.building_pos, 1, 0);
                    _isSpeedUpHelp = Singleton<StateHelpInfo>.Instance.CanGetStateHelp(info.building_pos, 1, 0);
                    // The help icon appears only for a league member who cannot currently request
                    // help.
                    _objHelp.SetActive(Singleton<LeagueInfo>.Instance.IsInLeague() && !_isSpeedUpHelp);
                    _textHelpCount.text = helpInfo != null ? $"{helpInfo.help_count}/{helpInfo.max_count}" : "";
                    if (this._isSpeedUpFree)
                    {
                        this._imgSpeedUp.sprite = _CityOutline._spriteItemBtn[0];
                    }
                    else if (this._isSpeedUpHelp)
                    {
                        this._imgSpeedUp.sprite = _CityOutline._spriteItemBtn[2];
                    }
                    else
                    {
                        this._imgSpeedUp.sprite = _CityOutline._spriteItemBtn[1];
                    }
                    break;
                }

                if (info.team_id == 2 && _constructingType == 1)
                {
                    // Once team 2 exists, the lock tip for queue 1 is hidden for good during this
                    // refresh.
                    _tipLock.gameObject.SetActive(false);
                    if (info.used == ProduceState.Free)
                    {
                        _freeNotice = true;
                        _unlock.gameObject.SetActive(false);
                        _free.gameObject.SetActive(true);
                        // A free queue 1 shows, in its title, the time from the server clock to
                        // GetBuildingEndTime instead of a building name.
                        var time = Uinfo.Instance.BuildingTeam.GetBuildingEndTime() - TimeManager.ServerTimestamp;
                        _textTitle.text = GLobal.TimeFormat(time, true, true);
                        if (_updateCallback != null)
                        {
                            _updateCallback();
                        }
                        return;
                    }
                    _unlock.gameObject.SetActive(true);
                    _free.gameObject.SetActive(false);
                    _btInfo         = info;
                    // Left time is read once so the countdown text and the slider agree.
                    var leftTime    = info.GetLeftTime();
                    _textProcess.text = GLobal.TimeFormat(leftTime, true, true);
                    _slider.normalizedValue = 1.0f - (float)leftTime / info.total_time;
                    _textTitle.text = Cfg.Building.GetBuildingName(info.building_pos);
                    // Like queue 0, this queue needs at least 60 seconds of other free time.
                    this._isSpeedUpFree = info.GetCanFreeVipSpeedUpLeftTime() == 0 || info.other_free >= 60;
                    var helpInfo = Singleton<StateHelpInfo>.Instance.GetMyHelpInfo(info.building_pos, 1, 0);
                    _isSpeedUpHelp = Singleton<StateHelpInfo>.Instance.CanGetStateHelp(info.building_pos, 1, 0);
                    _objHelp.SetActive(Singleton<LeagueInfo>.Instance.IsInLeague() && !_isSpeedUpHelp);
                    _textHelpCount.text = helpInfo != null ? $"{helpInfo.help_count}/{helpInfo.max_count}" : "";
                    if (this._isSpeedUpFree)
                    {
                        this._imgSpeedUp.sprite = _CityOutline._spriteItemBtn[0];
                    }
                    else if (this._isSpeedUpHelp)
                    {
                        this._imgSpeedUp.sprite = _CityOutline._spriteItemBtn[2];
                    }
                    else
                    {
                        this._imgSpeedUp.sprite = _CityOutline._spriteItemBtn[1];
                    }
                    break;
                }
            }

            // No matching busy entry was found, so the row is hidden.
            if (_btInfo == null)
            {
                HideItem();
            }

            if (_updateCallback != null)
            {
                _updateCallback();
            }
        }
    }

    /// <summary>
    /// Tries the actions in this order: a free speed-up, then the building queue, then the tactic
    /// team. A building either requests help or opens the speed-up dialog. A busy tactic team
    /// either requests help or opens the dialog. A finished one opens the tactic point dialog, and
    /// in that branch callback is never called.
    /// </summary>
    public void OnClickBuildSpeedUp(Action callback = null, Action errorCallback = null)
    {
        if (this._isSpeedUpFree)
        {
            RequestFreeSpeedUp(callback, errorCallback);
            return;
        }
        if (_btInfo != null)
        {
            if (_isSpeedUpHelp)
            {
                // Kind 1 with the team id asks for help, and the row refreshes once the request
                // succeeds.
                Singleton<StateHelpInfo>.Instance.NeedStateHelp(1, _btInfo.team_id, () =>
                {
                    Update();
                    if (callback != null)
                    {
                        callback();
                    }
                }, errorCallback);
                return;
            }
            // The camera moves to the building only when the building belongs to the base now
            // being shown. Otherwise the dialog opens directly.
            int place = Cfg.Building.GetBuildingPlaceByPos(this._btInfo.building_pos);
            if ((int)_GameSceneManager.Instance.GetCurrentBaseType() == place)
            {
                _CityMoveHelper.Instance.MoveToTargetBuildingPos(_btInfo.building_pos, () =>
                {
                    DialogManager.Show<_D_SelectSpeedUp>().OnShowBuilding(_btInfo.building_pos);
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                DialogManager.Show<_D_SelectSpeedUp>().OnShowBuilding(_btInfo.building_pos);
                if (callback != null)
                {
                    callback();
                }
            }
        }
        else if (_tacticTeam != null)
        {
            if (_tacticTeam.used == ProduceState.Busy)
            {
                if (_isSpeedUpHelp)
                {
                    Singleton<StateHelpInfo>.Instance.NeedStateHelp(3, _tacticTeam.team_id, () =>
                    {
                        Update();
                        if (callback != null)
                        {
                            callback();
                        }
                    }, errorCallback);
                    return;
                }
                DialogManager.Show<_D_SelectSpeedUp>().OnShowTacticByBuilding(_tacticTeam);
                if (callback != null)
                {
                    callback();
                }
            }
            else if (_tacticTeam.used == ProduceState.Finish)
            {
                BaseType baseType = _GameSceneManager.Instance.GetCurrentBaseType();
                // The team id is built the same way as teamId2 in Update.
                DialogManager.Show<_D_Top_GetTacticPoint>().OnShow(ProduceType.TacticByBuild, (int)baseType == 0 ? _constructingType + 1 : (int)baseType * 100);
            }
        }
    }

    public void OnClickOrderBuilding(int team)
    {
        AudioManager.Instace.PlaySound(AudioType.SFX, 9); //点击基地建造状态
        // Passes _CityOutline.LvUpTargetBuilding along with the team number to the lookup of the
        // first orderable building.
        Singleton<BuildingInfo>.Instance.GetFirstOrderBuildingPos(team, _CityOutline.LvUpTargetBuilding);
    }

    /// <summary>
    /// The tactic path comes first. It uses the other-free speed-up when any other free time exists
    /// and the VIP one otherwise, and it only refreshes without calling callback. The building path
    /// reports errorCallback when there is no building or none of its time is left.
    /// </summary>
    private void RequestFreeSpeedUp(Action callback = null, Action errorCallback = null)
    {
        if (_tacticTeam != null && _tacticTeam.used == ProduceState.Busy)
        {
            if (_tacticTeam.other_free > 0)
            {
                Singleton<StateTacticInfo>.Instance.ProductTacticOtherFreeAccByBuild(_tacticTeam, data =>
                {
                    Update();
                });
            }
            else
            {
                Singleton<StateTacticInfo>.Instance.ProductTacticVipFreeAccByBuild(_tacticTeam, data =>
                {
                    Update();
                });
            }
            return;
        }
        if (_btInfo == null || _btInfo.left_time <= 0)
        {
            if (errorCallback != null)
            {
                errorCallback();
            }
            return;
        }

        // All building speed-up requests are sent after the camera reaches the building, so both
        // the branch choice and the checks read _btInfo at that later moment.
        _CityMoveHelper.Instance.MoveToTargetBuildingPos(_btInfo.building_pos, () =>
        {
            // Other free time of at least 60 seconds is spent before the VIP free speed-up is
            // considered.
            if (_btInfo.other_free >= 60)
            {
                // Copied before the request, so the message shows the amount as it was when the
                // request was sent.
                var freeTime = _btInfo.other_free;
                Uinfo.Instance.Building.BuildSpeedUpOtherFree(_btInfo, () =>
                {
                    MessageManager.ShowFreeSpeedUpTime(freeTime);
                    Update();
                    if (callback != null)
                    {
                        callback();
                    }
                },
                errorCallback);
            }
            else if (_btInfo.GetCanFreeVipSpeedUpLeftTime() == 0)
            {
                // The end-of-build effect runs first, and the VIP free request goes out only from
                // its completion callback.
                _BuildingManager.Instance.DoAfterBuildEndEffect(_btInfo, () =>
                {
                    Uinfo.Instance.Building.BuildSpeedUpVipFree(_btInfo, data =>
                    {
                        Update();
                        if (callback != null)
                        {
                            callback();
                        }
                    }, errorCallback);
                });
            }
            else if (errorCallback != null)
            {
                errorCallback();
            }
        });
    }

    /// <summary>
    /// Must run after Init, because it wires _btnGo, _btnFree and _btnBuyBuildingTeam. Each call
    /// adds the timer and event subscriptions again.
    /// </summary>
    public void InitBuildingTeam(int type)
    {
        this.ActionSwitchBase = Update;
        _constructingType = type;
        _btnGo.onClick.SetListener(delegate ()
        {
            OnClickBuildSpeedUp();
        });

        _btnFree.onClick.SetListener(delegate ()
        {
            OnClickOrderBuilding(_constructingType + 1);
        });

        // The per-second tick keeps the countdown text and the slider moving.
        TimeManager.Instance.TimePassSecond += OnBuildingTimePass;

        EventCenter.Instance.ConstructingStart.AddListener(info => Update());
        EventCenter.Instance.ConstructingFinish.AddListener(info => Update());
        // Production events refresh the row only for TacticByBuild production, the only kind this
        // row shows.
        EventCenter.Instance.ProduceStart.AddListener((pType, team) => {
            if (pType == ProduceType.TacticByBuild)
            {
                Update();
            }
        });
        EventCenter.Instance.ProduceFinish.AddListener((pType, team) => {
            if (pType == ProduceType.TacticByBuild)
            {
                Update();
            }
        });
        EventCenter.Instance.ProduceDisappear.AddListener((pType, team) => {
            if (pType == ProduceType.TacticByBuild)
            {
                Update();
            }
        });

        // Only queue 1 listens for team purchases and scene switches. Its scene is checked before
        // the first Update so the flag is correct on that refresh.
        if (_constructingType == 1)
        {//商用队列
            EventCenter.Instance.BuyUseConstructTeam.AddListener(OnBuyUseConstructTeam);
            _btnBuyBuildingTeam.onClick.SetListener(OnClickHireBtn);
            EventCenter.Instance.SceneSwitch.AddListener((oldScene, newScene) => CheckShowInScene(newScene));
            CheckShowInScene(_GameSceneManager.Instance.CurrentScene.Name);
        }

        Update();
    }

    /// <summary>
    /// The three named scenes hide the row and close the gate, and City reopens it. Any other scene
    /// name leaves the flag unchanged. Reopening does not show the row; the next Update does that.
    /// </summary>
    private void CheckShowInScene(string sceneName)
    {
        if (sceneName == "Asteroid" || sceneName == "Moon" || sceneName == "DeadStar")
        {
            _inCorrectScene = false;
            HideItem();
        }
        else if (sceneName == "City")
        {
            _inCorrectScene = true;
        }
    }
}

/// <summary>
/// Shows the energy points of the ResRobot talent. Its Go button charges that talent.
/// </summary>
public class OutlineTaxRobotItem : _CityOutlineItem
{
    private P_TalentInfo _taxTalent;

    public void InitTaxRobot()
    {
        this.ActionSwitchBase = Update;
        // The talent is read when the button is clicked, so it reflects the latest Update. Nothing
        // happens before one was found.
        _btnGo.onClick.AddListener(() =>
        {
            if (_taxTalent != null)
            {
                Singleton<TalentInfo>.Instance.ChargeTalent(_taxTalent.talent, null);
                Game.Instance.AudioManager.PlaySound(AudioType.SFX, 73, 1, 0, 0, 1);
            }
        });
        TimeManager.Instance.TimePassSecond += time =>
        {
            Update();
        };
        EventCenter.Instance.SceneSwitch.AddListener((oldScene, newScene) => CheckShowInScene(newScene));
        CheckShowInScene(_GameSceneManager.Instance.CurrentScene.Name);
        Update();
    }

    private void CheckShowInScene(string sceneName)
    {
        if (sceneName == "Asteroid" || sceneName == "Moon" || sceneName == "DeadStar")
        {
            _inCorrectScene = false;
            HideItem();
        }
        else if (sceneName == "City")
        {
            _inCorrectScene = true;
        }
    }

    /// <summary>
    /// Hides the row outside the right scenes or while the robot is locked, and also when there is
    /// no talent or its id is 0. Otherwise it shows Unlock with the point count. It never invokes
    /// _updateCallback.
    /// </summary>
    public void Update()
    {
        if (!_inCorrectScene || !Cfg.Talent.IsTexRobotUnlock())
        {
            HideItem();
            return;
        }

        _taxTalent  = Uinfo.Instance.Talent.GetTanlentInfo(BuffBotType.ResRobot);

        if (_taxTalent == null || _taxTalent.id == 0)
        {
            if (gameObject.activeSelf)
            {
                HideItem();
            }
            return;
        }

        if (!gameObject.activeSelf)
        {
            ShowItem();
        }
        // The lock tip is hidden on every visible refresh, since the unlock check above has
        // already passed.
        _tipLock.gameObject.SetActive(false);
        _unlock.gameObject.SetActive(true);
        _textProcess.text = Lang.Get("能量点数: {0}", _taxTalent.point);
    }
}

/// <summary>
/// Shows production progress for one soldier camp. The building position is derived from the camp
/// type and the current base, so the row follows base switches.
/// </summary>
public class OutlineSoldierItem : _CityOutlineItem
{
    private Button _btnToBuilding;
    private int _campType;
    private ProduceTeamInfo _produceTeam;
    private P_ProduceItem _pItem;

    public ProduceTeamInfo ProduceTeam
    {
        get
        {
            return _produceTeam;
        }
    }

    public P_ProduceItem PItem
    {
        get
        {
            return _pItem;
        }
    }

    public override _CityOutlineItem Init(Transform t)
    {
        _CityOutlineItem item = base.Init(t);
        // The Free section's button is reused to open the camp building.
        _btnToBuilding = this._btnFree;
        return item;
    }

    public void Update()
    {
        if (!_inCorrectScene)
        {
            return;
        }

        this._pItem = null;

        // Example: camp type 1 on base 0 gives 21, and camp type 2 on base 1 gives 21 + 1 + 1000 =
        // 1022.
        int buldPos = 21 + _campType - 1 + (int)_GameSceneManager.Instance.GetCurrentBaseType() * 1000;

        P_Soldier bData = Uinfo.Instance.Soldier.GetInfo(buldPos);

        //根据战斗营种类设置队列名称
        this._textTitle.text = Cfg.Building.GetCityOutLineRobotFactoryName(buldPos);

        // The row hides when the building is inactive or has no soldier data.
        if (!Uinfo.Instance.Building.IsBuildingActive(buldPos) || bData == null)
        {
            if (gameObject.activeSelf)
            {
                HideItem();
            }
            return;
        }

        if (!gameObject.activeSelf)
        {
            ShowItem();
        }
        _produceTeam    = Uinfo.Instance.Produce.GetProduceTeam(buldPos);

        var isTeamBusy  = false;

        // With busy teams the row shows the first Busy entry. If the count is positive but no
        // entry is Busy, the row falls back to the same free display as the else branch.
        if (_produceTeam.GetBusyTeamNum() > 0)
        {
            _unlock.gameObject.SetActive(true);
            _free.gameObject.SetActive(false);
            for (var i = 0; i < _produceTeam.Infos.Count; i++)
            {
                var pTeam = this._produceTeam.Infos[i];
                if (pTeam.used == ProduceState.Busy)
                {
                    isTeamBusy = true;
                    this._pItem = pTeam;
                    this._textProcess.text = GLobal.TimeFormat(pTeam.left_time, true, true);
                    // This reads the left_time field directly, while the construction row calls
                    // GetLeftTime.
                    this._slider.normalizedValue = 1.0f - (float)pTeam.left_time / pTeam.total_time;

                    // Uses the same 60-second other-free threshold that SoldierSpeedUp checks, so
                    // the sprite matches what a click will do.
                    if (pTeam.other_free >= 60)
                    {
                        this._imgGo.sprite = _CityOutline._spriteItemBtn[0];
                    }
                    else
                    {
                        this._imgGo.sprite = _CityOutline._spriteItemBtn[1];
                    }

                    break;
                }
            }

            if (!isTeamBusy)
            {
                this._pItem = null;
                _unlock.gameObject.SetActive(false);
                _free.gameObject.SetActive(true);

                var count = bData.soldier_count;

                var cap = Singleton<BuffInfo>.Instance.GetRealRobotCap(this._produceTeam);

                // Below the cap, the tip is hidden and sprite 3 is used. At or above the cap,
                // sprite 9 is used and the full-strength tip is shown.
                if (count < cap)
                {
                    this._textFreeTip.gameObject.SetActive(false);
                    this._imgBtnFree.sprite = _CityOutline._spriteItemBtn[3];
                }
                else
                {
                    this._imgBtnFree.sprite = _CityOutline._spriteItemBtn[9];
                    this._textFreeTip.gameObject.SetActive(true);
                    this._textFreeTip.text = $"<color=#0099FFFF>{Lang.Get("兵力已满")}</color>";
                }
            }
        }
        else
        {
            this._pItem = null;
            _unlock.gameObject.SetActive(false);
            _free.gameObject.SetActive(true);

            var count = bData.soldier_count;

            var cap = Singleton<BuffInfo>.Instance.GetRealRobotCap(this._produceTeam);

            if (count < cap)
            {
                this._textFreeTip.gameObject.SetActive(false);
                this._imgBtnFree.sprite = _CityOutline._spriteItemBtn[3];
            }
            else
            {
                this._imgBtnFree.sprite = _CityOutline._spriteItemBtn[9];
                this._textFreeTip.gameObject.SetActive(true);
                this._textFreeTip.text = $"<color=#0099FFFF>{Lang.Get("兵力已满")}</color>";
            }
        }
    }

    /// <summary>
    /// Must run after Init, because it wires _btnGo and the aliased _btnToBuilding.
    /// </summary>
    public void InitSoldierTeam(int type)
    {
        this.ActionSwitchBase = Update;
        _campType = type;
        this._btnGo.onClick.SetListener(SoldierSpeedUp);

        this._btnToBuilding.onClick.AddListener(() =>
        {
            // The position is recomputed at click time, so it uses the base being shown then.
            _CityOutline.OpenTargetBuilding(21 + _campType - 1 + (int)_GameSceneManager.Instance.GetCurrentBaseType() * 1000, 0);
        });
        TimeManager.Instance.TimePassSecond += time =>
        {
            Update();
        };
        EventCenter.Instance.SceneSwitch.AddListener((oldScene, newScene) => CheckShowInScene(newScene));
        CheckShowInScene(_GameSceneManager.Instance.CurrentScene.Name);
        Update();
    }

    /// <summary>
    /// Only camp types 2 and 3 set the flag, and only to true. Because the flag starts true, the
    /// gate in Update stays open for every camp.
    /// </summary>
    private void CheckShowInScene(string newScene)
    {
        if (_campType == 2 || _campType == 3)
        {
            _inCorrectScene = true;
        }
    }

    /// <summary>
    /// Does nothing without a busy item. With at least 60 seconds of other free time it spends that
    /// time, shows a message and refreshes. Otherwise it opens the speed-up dialog with the team
    /// fetched fresh.
    /// </summary>
    private void SoldierSpeedUp()
    {
        if (_pItem == null)
        {
            return;
        }

        if (_pItem.other_free >= 60)
        {
            var freeTime = _pItem.other_free;
            Uinfo.Instance.Produce.ProduceSpeedUpFree(_pItem.building_pos, time =>
            {
                MessageManager.ShowFreeSpeedUpTime(freeTime);
                this.Update();
            });
        }
        else
        {
            var pTeam = Uinfo.Instance.Produce.GetProduceTeam(_pItem.building_pos);
            DialogManager.Show<_D_SelectSpeedUp>().OnShowSoldier(_pItem, pTeam);
        }
    }
}
