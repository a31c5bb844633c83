/*
 * Plays back a recorded battle report as an animated scene. A Show overload or Replay hands the
 * report to OnShow, which resets all state, sets up the skip and speed buttons and turns on the
 * per-frame Update. Update ticks a node tree built in InitBattleLoop, then LogicUpdate, then each
 * ship's own Update. Rounds step through entry and exit animations, while a fire loop walks each
 * round's fire entries and ParseFireArrs turns their integer arrays into AttackInfo objects. Those
 * objects are linked through relatedAttackDic so that one waits for another's start or hit, and
 * LogicUpdate starts, resolves and removes them. Ships live in curShips keyed by uuid, and when
 * the top-level sequence completes, FinishBattle tears everything down and opens the result
 * dialog.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _Battle
{
    /// <summary>
    /// Time.timeScale values indexed by the speed level: level 0 plays at normal speed and level 1
    /// at double speed. The array length also bounds the level cycling in OnClickAccelerate and the
    /// clamp in InitSkipAndAccel.
    /// </summary>
    private static readonly float[] TimeScaleArr = new float[] {1, 2};
    /// <summary>
    /// Fighting infos for escape ships that are built at runtime and so are not in the battle log.
    /// GetShipInfoByUuid searches this list before the log, and Reset empties it.
    /// </summary>
    private readonly List<P_ShipFightingInfo> _allEscapeShipInfo = new List<P_ShipFightingInfo>();
    /// <summary>
    /// Indexed by the Accel, NextRound and Skip constants. SetBtnBg treats a lower index as coming
    /// before a higher one when it picks arrow sprites.
    /// </summary>
    private readonly UnityEngine.UI.Button[] _btns = new UnityEngine.UI.Button[3];
    private Transform _battleBgPve;
    private Transform _battleBgPvp;
    private Transform _battleBgEffect;
    private Transform _battleMidEffect;
    private Transform _battleUI;
    private Transform _rootSkip;
    /// <summary>
    /// Switched off and then on again in OnShow so the effect restarts at the start of every
    /// battle.
    /// </summary>
    [Tooltip("入场加速特效")]
    private GameObject _speedLine;
    private ObjectGroup _btnGroup;
    /// <summary>
    /// Slot indices into _btns. The numeric order matters to SetBtnBg.
    /// </summary>
    private const int Accel = 0;
    private const int NextRound = 1;
    private const int Skip = 2;

    /// <summary>
    /// Action ids, read from element 0 of every fire array. ParseFireArrs, LogicUpdate and
    /// OnShootingStart dispatch on them. Ids that ParseFireArrs has no case for, such as 2, 5, 6
    /// and 18, fall into its default branch and are dropped from the queue.
    /// </summary>
    private const int ID_NORMAL_ATTACK = 0;
    private const int ID_SCATTER = 1;
    private const int ID_BUFF = 3;
    private const int ID_HEAL = 4;
    private const int ID_ADVANCE = 7;
    private const int ID_ENERGY = 8;
    private const int ID_EXPLODE = 9;
    private const int ID_SAT_ATTACK = 10;
    private const int ID_SHIELD = 11;
    private const int ID_STRAFE_ATTACK = 12;
    private const int ID_SCENE_ACTION = 13;
    private const int ID_ESCAPE_SHIP = 14;
    private const int ID_SHIELD_BREAKER = 15;
    private const int ID_SUMMON = 16;
    private const int ID_REDUCEHP = 17;
    private const int ID_EXCHANGE_POS = 19;
    private const int ID_EXPLODE_SCATTER = 20;
    private const int ID_EXTRA_DMG = 21;
    private const int ID_BLACK_HOLE = 22;
    private const int ID_CONNECT = 23;
    private const int ID_HPMAX = 24;
    private const int ID_HEROHEAD = 25;
    private const int ID_SHOW_ONCE = 26;
    private const int ID_SHOW_EFFECT = 27;
    private const int ID_MS = 28;
    private const int ID_SHOW_SUPPORT = 29;
    private const int ID_SHOW_DEFENCE_GUN = 30;

    private Text _textAccel;
    private Image _nextRoundImg;
    /// <summary>
    /// Time.time before which the next-round button is locked, unless skipping is allowed. Reset
    /// and round 0 set it 15 s ahead; later rounds set it 5 s ahead.
    /// </summary>
    private float _canNextRoundTs;
    /// <summary>
    /// Set by the next-round click and cleared by every SetNextRound. While true, WaitForFireCD
    /// counts down 50 times faster and LogicUpdate forces every pending attack to start and hit in
    /// the same frame.
    /// </summary>
    private bool _accelToNextRound;

    public Transform BattleUI => _battleUI;
    private _CameraMove _cameraMove;

    /// <summary>
    /// Gates Update and CheckNextRoundBtnActive. OnShow sets it to true; Reset and a caught
    /// exception in Update set it to false.
    /// </summary>
    private bool enableUpdate;
    /// <summary>
    /// Exit sets this to null, and both button handlers test for null before using it.
    /// </summary>
    private P_Battle _battleLog; //战报
    private int _ownerUid;
    /// <summary>
    /// Called once by ReturnToPreScene and then cleared, so a second return does not invoke it
    /// again.
    /// </summary>
    private System.Action _onFinish;
    private System.Action _onVipGift;
    private _BattleAnimationSystem _battleAnimationSystem;
    public Transform transform { get; set; }
    /// <summary>
    /// Both indices start at -1 so that the first increment in SetNextRound or SetNextFire lands on
    /// 0. Reset restores them to -1.
    /// </summary>
    private int _currentRoundIndex = -1;
    private int _currentFireIndex = -1;
    /// <summary>
    /// Passed to the result dialog and exposed through IsWatchDefSide.
    /// </summary>
    private bool _watchDefSide;
    /// <summary>
    /// True only when the battle was started through Replay. ShowSkipBtn and CanSkipBattle allow
    /// skipping for certain battle types only on a replay.
    /// </summary>
    private bool _isReplay;
    /// <summary>
    /// Array snapshot of curShips.Values, built lazily by curShipsCache. Every add to or remove
    /// from curShips must set it to null so the next read rebuilds it.
    /// </summary>
    private ShipUnit[] _curShipsCache;

    /// <summary>
    /// Rebuilds from the dictionary only when the field is null. Loops that index this array keep
    /// iterating the old snapshot even if ships are removed from curShips during the loop, which
    /// DestroyDeadShips relies on.
    /// </summary>
    public ShipUnit[] curShipsCache
    {
        get
        {
            if (_curShipsCache == null)
            {
                _curShipsCache = new ShipUnit[curShips.Count];
                var i = 0;
                foreach (var value in curShips.Values)
                {
                    _curShipsCache[i] = value;
                    ++i;
                }
            }

            return _curShipsCache;
        }
    }

    public UnityEngine.Camera camera { get; private set; }
    /// <summary>
    /// Live ship units keyed by ship uuid. Entries come from SetVsFormation, CreateEscapeShip and
    /// CreateSummonShip, and leave through DestroyDeadShips and DestroyAllShips.
    /// </summary>
    private readonly Dictionary<int, ShipUnit> curShips = new Dictionary<int, ShipUnit>();
    /// <summary>
    /// Reused result list for SetVsFormation, cleared on each call. Callers must not hold on to it
    /// across rounds.
    /// </summary>
    private readonly List<int> _entrySides = new List<int>(2);

    /// <summary>
    /// Side numbers. SetVsFormation takes a ship's side as uuid / 10000 and the opposite side as 3
    /// - side, which maps 1 to 2 and 2 to 1.
    /// </summary>
    public class VsSide
    {
        public const int Atk = 1;
        public const int Def = 2;
    }

    _BattleEffectSystem _battleEffectSystem;
    // 状态机
    SequenceNode battleStateLoop;
    ParallelNode battleEnterRound;
    SeqFailExitNode battleClearEnergy;
    LoopNode battleRoundLoop;
    LoopNode battleFightLoop;

    #region 加速，跳过

    /// <summary>
    /// PlayerPrefs key that keeps the chosen speed level across battles and scene changes.
    /// </summary>
    private const string KeyTimeScaleLevel = "Key_TimeScaleLevel";
    private int _timeScaleLevel;
    /// <summary>
    /// Copied from the report's mid. For battle types 100 and 101, a value of 8 or less hides the
    /// skip button (unless replaying) and the accel button.
    /// </summary>
    private int _mid;
    private int _arenaPoint;

    #endregion

    /// <summary>
    /// Seconds left before the current fire entry's arrays are parsed. SetNextFire sets it from the
    /// entry's cd, forcing 0 for the first entry, and WaitForFireCD counts it down.
    /// </summary>
    private float _cd;
    /// <summary>
    /// Seconds left of the round's entry animation. A value of 0 or less tells RoundEntrying to
    /// start a new entry. SetEnergyClearCd also reads it to pace the energy-clear phase.
    /// </summary>
    private float _waitForEntryTime;

    /// <summary>
    /// Set in the constructor and cleared in OnDestroy.
    /// </summary>
    public static _Battle Instance { get; set; }
    /// <summary>
    /// Counter behind OnlyEffId, which hands out 100000, then 100001 and so on, as ids for
    /// auto-removed scene effects.
    /// </summary>
    private int onlyEffId = 100000;

    /// <summary>
    /// Looks up every child object by a path under the battle root. The camera and the _CameraMove
    /// component are checked explicitly and throw if absent. It also subscribes
    /// CheckNextRoundBtnActive to TimeManager.TimePass, and OnDestroy removes that subscription.
    /// </summary>
    private void InitRef()
    {
        var t = transform;
        _battleBgPve = t.Find<Transform>("Background/PveBg", true);
        _battleBgPvp = t.Find<Transform>("Background/PvpBg", true);
        _battleBgEffect = t.Find<Transform>("Background/EffectBg", true);
        _battleMidEffect = t.Find<Transform>("Background/MidEffect", true);
        _speedLine = t.Find("Effects/SpeedLine").gameObject;
        _battleUI = t.Find<Transform>("BattleUI", true);
        _rootSkip = _battleUI.Find<Transform>("Root_Skip", true);
        _btnGroup = _battleUI.Find<ObjectGroup>("Root_Skip/Btns", true);
        _btns[Skip] = _rootSkip.FindButton("Btns/Btn_Skip", true);
        _btns[Accel] = _rootSkip.FindButton("Btns/Btn_Accel", true);
        _btns[NextRound] = _rootSkip.FindButton("Btns/Btn_nextRound", true);

        _textAccel = _rootSkip.FindText("Btns/Btn_Accel/Text", true);
        _nextRoundImg = _rootSkip.FindImage("Btns/Btn_nextRound/Img_nextRound", true);

        var runtime = t.Find<GameObject>("BattleRuntime", true);
        // The _BattleEffectSystem created here is not installed as the static instance until
        // OnShow calls SetInstance.
        _battleEffectSystem = runtime.AddBehaviour<_BattleEffectSystem>();
        runtime.AddBehaviour<BattleEffectSystem>();
        _battleAnimationSystem = new _BattleAnimationSystem(t);

        camera = t.Find<UnityEngine.Camera>("Camera/Camera_rotate_manu/Camera_rotate_auto/Camera_battle", true);
        if (camera == null) throw new Exception("find no _battle camera path=Camera/Camera_rotate_manu/Camera_rotate_auto/Camera_battle");
        _cameraMove = t.GetComponent<_CameraMove>();
        if (_cameraMove == null)
        {
            throw new Exception("_battle must have _CameraMove component!");
        }

        // 注册事件
        _btns[Skip].onClick.AddListener(OnClickSkipBattle);
        _btns[Accel].onClick.AddListener(OnClickAccelerate);
        _btns[NextRound].onClick.AddListener(OnClickNextRound);
        TimeManager.Instance.TimePass += CheckNextRoundBtnActive;
    }

    /// <summary>
    /// Builds the playback tree. Each round runs SetNextRound, AnimationBeforeRound,
    /// battleEnterRound, battleFightLoop and AnimationAfterRound. battleEnterRound pairs the entry
    /// animation with battleClearEnergy. CheckFirstRound returns Failure unless the round's first
    /// fire entry holds only energy or ms clear arrays; when it passes, that entry is advanced and
    /// parsed early and its display is paced by SetEnergyClearCd and WaitForEnergyClear.
    /// SetNextRound returns Failure once all rounds are used.
    /// </summary>
    void InitBattleLoop()
    {
        battleStateLoop = new SequenceNode();
        battleClearEnergy = new SeqFailExitNode();
        battleEnterRound = new ParallelNode();
        battleRoundLoop = new LoopNode();
        battleFightLoop = new LoopNode();

        battleStateLoop.AddChild(battleRoundLoop);
        // Completion of the top-level sequence is the normal end of playback and leads to the
        // result dialog.
        battleStateLoop.SetOnComplete(FinishBattle);

        battleClearEnergy.AddChild(ActionNode.Update(CheckFirstRound));
        battleClearEnergy.AddChild(ActionNode.Update(SetNextFire));
        battleClearEnergy.AddChild(ActionNode.Update(ParseFireArrs));
        battleClearEnergy.AddChild(ActionNode.Update(SetEnergyClearCd));
        battleClearEnergy.AddChild(ActionNode.Update(WaitForEnergyClear));

        battleEnterRound.AddChild(ActionNode.Update(RoundEntrying));
        battleEnterRound.AddChild(battleClearEnergy);

        battleRoundLoop.AddChild(ActionNode.Update(SetNextRound));
        battleRoundLoop.AddChild(ActionNode.Update(AnimationBeforeRound));
        battleRoundLoop.AddChild(battleEnterRound);
        battleRoundLoop.AddChild(battleFightLoop);
        battleRoundLoop.AddChild(ActionNode.Update(AnimationAfterRound));

        battleFightLoop.AddChild(ActionNode.Update(SetNextFire));
        battleFightLoop.AddChild(ActionNode.Update(WaitForFireCD));
        battleFightLoop.AddChild(ActionNode.Update(ParseFireArrs));
    }

    /// <summary>
    /// Reset runs first, so updates stop and ships are destroyed before the result dialog opens.
    /// </summary>
    void FinishBattle()
    {
        Reset();
        ShowBattleResult();
    }

    /// <summary>
    /// Cycles the speed level modulo the array length, so with two entries it goes 0, 1, 0. Level 1
    /// needs VIP level 1 or higher here; otherwise the level falls back to 0. Example: level 0 at
    /// VIP 0 gives next level 1, the check 0 &gt;= 1 fails, and SetAccel(0) keeps normal speed.
    /// </summary>
    private void OnClickAccelerate()
    {
        var level = (_timeScaleLevel + 1) % TimeScaleArr.Length;
        switch (level)
        {
            case 0: SetAccel(level); break;
            case 1:
                var targetLv = 1;
                var lv = Singleton<VipShopInfo>.Instance.GetVipLevel();
                if (lv >= targetLv)
                {
                    SetAccel(level);
                }
                else
                {
                    SetAccel(0);
                }

                break;
        }
    }

    /// <summary>
    /// Registers itself as Instance first, then resolves scene references and builds the node tree.
    /// Show or Replay must still be called before Update does anything.
    /// </summary>
    public _Battle(Transform t)
    {
        Instance = this;
        transform = t;
        InitRef();
        InitBattleLoop();
    }

    /// <summary>
    /// With no report loaded, the button simply leaves the scene. When skipping is allowed, the
    /// battle jumps straight to the result. Otherwise a message names the VIP level needed, but
    /// only when the VIP config denies skipping for the current level.
    /// </summary>
    private void OnClickSkipBattle()
    {
        if (_battleLog == null) //逃生舱直接退出
        {
            Exit();
            return;
        }

        if (CanSkipBattle())
        {
            FinishBattle();
        }
        else
        {
            var vipLv = Singleton<VipShopInfo>.Instance.GetVipLevel();
            if (!Cfg.Vip.GetSkipFight(vipLv))
            {
                var targetLevel = Cfg.Vip.GetNeedLvForSkip();
                MessageManager.Show(Lang.Get("VIP{0}解锁跳过战斗", targetLevel));
            }
        }
    }

    /// <summary>
    /// Returns false only for battle type 100 outside a replay when the VIP config denies skipping;
    /// every other type can be skipped. It reads _battleLog.btype, so a report must be loaded
    /// first.
    /// </summary>
    private bool CanSkipBattle()
    {
        switch (_battleLog.btype)
        {
            case 106: //自动匹配野怪
                return true;
            case 100: //叛军战斗
                if (_isReplay)
                {
                    return true;
                }

                var vipLv = Singleton<VipShopInfo>.Instance.GetVipLevel();
                if (Cfg.Vip.GetSkipFight(vipLv))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            default: return true;
        }
    }

    /// <summary>
    /// The tree ticks first, so attacks queued by ParseFireArrs this frame are processed by
    /// LogicUpdate in the same frame, and ship units update last. Any exception shows an alert that
    /// exits on confirmation and turns updates off so the error is not raised every frame.
    /// </summary>
    public void Update()
    {
        if (!enableUpdate) return;
        try
        {
            battleStateLoop.Invoke();

            LogicUpdate();
            // The property is read on every pass, so a null cache is rebuilt on demand.
            for (int i = 0; i < curShipsCache.Length; i++)
            {
                curShipsCache[i].Update();
            }
        }
        catch (Exception e)
        {
            Alert.Ok(Lang.Get("战斗发生错误：") + e, null).SetCallback(Exit);
            enableUpdate = false;
        }
    }

    /// <summary>
    /// Unsubscribes the timer callback, destroys ship units, clears both effect systems if they
    /// still exist, and drops the static instance.
    /// </summary>
    public void OnDestroy()
    {
        TimeManager.Instance.TimePass -= CheckNextRoundBtnActive;
        DestroyAllShips();
        if (_BattleEffectSystem.Instance != null)
        {
            _BattleEffectSystem.Instance.Clear();
        }

        if (BattleEffectSystem.Instance != null)
        {
            BattleEffectSystem.Instance.Clear();
        }

        Instance = null;
    }

    /// <summary>
    /// Battle type 98 uses the PvP background root; every other type uses the PvE root. Exactly one
    /// child of the chosen root is left active. Random.Range with ints excludes the upper bound, so
    /// the index lies in [0, childCount); with no children the loop does nothing.
    /// </summary>
    private void ChooseRandomBattleBg()
    {
        if (_battleLog.btype != 98)
        {
            _battleBgPve.gameObject.SetActive(true);
            _battleBgPvp.gameObject.SetActive(false);
            //根据配置随机选择一个背景
            var childCout = _battleBgPve.childCount;
            var index = UnityEngine.Random.Range(0, childCout);
            for (var i = 0; i < childCout; i++)
            {
                _battleBgPve.GetChild(i).gameObject.SetActive(i == index);
            }
        }
        else
        {
            _battleBgPve.gameObject.SetActive(false);
            _battleBgPvp.gameObject.SetActive(true);
            //根据配置随机选择一个背景
            var childCout = _battleBgPvp.childCount;
            var index = UnityEngine.Random.Range(0, childCout);
            for (var i = 0; i < childCout; i++)
            {
                _battleBgPvp.GetChild(i).gameObject.SetActive(i == index);
            }
        }
    }

    /// <summary>
    /// Switches back to the previous scene only when the scene manager reports all scenes loaded.
    /// Each callback then runs at most once because it is cleared after the call.
    /// </summary>
    private void ReturnToPreScene()
    {
        //如果已经存在战斗场景，则加载上一个场景
        if (_GameSceneManager.Instance.HasAllSceneLoaded())
        {
            _GameSceneManager.Instance.SwitchToLastScene();
        }

        if (_onFinish != null)
        {
            _onFinish();
            _onFinish = null;
        }

        if( _onVipGift != null )
        {
            _onVipGift();
            _onVipGift = null;
        }
    }

    /// <summary>
    /// Shows each button by battle type and VIP level, and shows the root only if at least one
    /// button is visible. It then restores the saved speed level: the value is clamped to [0, array
    /// length] and then capped by GetMaxEnableAccelLevel. Example: a saved 1 with VIP below the
    /// accel requirement becomes 0.
    /// </summary>
    private void InitSkipAndAccel()
    {
        var isShowSkip = ShowSkipBtn();
        var isShowAccel = ShowAccelBtn();
        var isShowNextRound = ShowAccelToNextRoundBtn();
        _btns[Skip].gameObject.SetActive(isShowSkip);
        _btns[Accel].gameObject.SetActive(isShowAccel);
        _btns[NextRound].gameObject.SetActive(isShowNextRound);
        CheckNextRoundBtnActive(-1);
        _rootSkip.gameObject.SetActive(isShowSkip || isShowAccel || isShowNextRound);

        SetBtnBg();
        //跳转回来依旧能保持加速状态
        var accelLevel = Mathf.Clamp(PlayerPrefs.GetInt(KeyTimeScaleLevel, 0), 0, TimeScaleArr.Length);
        //如果最大可启用的加速等级大于记录的加速等级
        var maxLevel = GetMaxEnableAccelLevel();
        accelLevel = Mathf.Min(accelLevel, maxLevel);
        SetAccel(accelLevel);
    }

    /// <summary>
    /// For each active button, it checks whether any active button sits at a lower index (front) or
    /// a higher index (back). With only itself active it gets DoubleArrow; with only back buttons
    /// active, RightArrow turned 180°; with both, NoArrow; with only front buttons active,
    /// RightArrow unrotated. Example: Accel and Skip active and NextRound hidden gives Accel the
    /// turned arrow and Skip the unrotated one.
    /// </summary>
    private void SetBtnBg()
    {
        //跳过(最上)，加速(中)，下一轮(下),判定箭头方向
        for (var i = 0; i < _btns.Length; i++)
        {
            if (_btns[i].gameObject.activeSelf)
            {
                bool isFrontActive = false;
                bool isBackActive = false;

                for (var j = 0; j < _btns.Length; j++)
                {
                    if (j != i)
                    {
                        if (j < i && _btns[j].gameObject.activeSelf)
                            isFrontActive = true;

                        if (j > i && _btns[j].gameObject.activeSelf)
                            isBackActive = true;
                    }
                }

                if (!isFrontActive && !isBackActive)
                    _btns[i].transform.Find<Image>("Img_bg", true).sprite = _btnGroup.Ref<Sprite>("DoubleArrow");
                else if (!isFrontActive & isBackActive)
                {
                    var downarrow = _btns[i].transform.Find<Image>("Img_bg", true);
                    downarrow.sprite = _btnGroup.Ref<Sprite>("RightArrow");
                    downarrow.transform.localEulerAngles = new Vector3(0, 0, 180);
                }
                else if (isFrontActive & isBackActive)
                    _btns[i].transform.Find<Image>("Img_bg", true).sprite = _btnGroup.Ref<Sprite>("NoArrow");
                else if (isFrontActive && !isBackActive)
                {
                    var uparrow = _btns[i].transform.Find<Image>("Img_bg", true);
                    uparrow.sprite = _btnGroup.Ref<Sprite>("RightArrow");
                    uparrow.transform.localEulerAngles = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// Tints the next-round image with the same rule OnClickNextRound enforces: white when skipping
    /// is allowed, gray until _canNextRoundTs passes, then white. It runs on every TimePass tick,
    /// and the timestamp argument is not read.
    /// </summary>
    void CheckNextRoundBtnActive(long ts)
    {
        if (!enableUpdate) return;
        if (ShowSkipBtn() && CanSkipBattle())
        {
            _nextRoundImg.color = Color.white;
        }
        else if (Time.time < _canNextRoundTs)
        {
            _nextRoundImg.color = Color.gray;
        }
        else
        {
            _nextRoundImg.color = Color.white;
        }
    }

    /// <summary>
    /// Highest speed level the player may use: 1 when VIP meets the configured need for level 1,
    /// otherwise 0.
    /// </summary>
    private int GetMaxEnableAccelLevel()
    {
        if (Singleton<VipShopInfo>.Instance.GetVipLevel() >= Cfg.Vip.GetNeedLvForAccel(1))
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Stores the level, applies it to the global Time.timeScale and updates the label, for example
    /// "x 2" at level 1. Every deltaTime-based countdown in this class speeds up with it.
    /// </summary>
    private void SetAccel(int scaleLevel)
    {
        PlayerPrefs.SetInt(KeyTimeScaleLevel, scaleLevel);
        _timeScaleLevel = scaleLevel;
        Time.timeScale = TimeScaleArr[_timeScaleLevel];
        var TextAccel = "x " + TimeScaleArr[_timeScaleLevel];
        _textAccel.text = TextAccel;
    }

    #region 根据战报决定是否可以跳过/加速

    /// <summary>
    /// Battle types 106 and 111 hide the button. Types 100 and 101 show it on a replay, and
    /// otherwise only when mid is above 8. Every other type shows it.
    /// </summary>
    private bool ShowSkipBtn()
    {
        switch (_battleLog.btype)
        {
            case 106: //自动匹配野怪
            case 111: //社团无畏战
                return false;
            case 100: //叛军战斗
            case 101: // 活动战斗
                if (_isReplay)
                {
                    return true;
                }

                if (_mid <= 8)
                {
                    return false;
                }

                return true;
            default: return true;
        }
    }

    /// <summary>
    /// Shares the accel rules, so the next-round and accel buttons are shown or hidden together.
    /// </summary>
    private bool ShowAccelToNextRoundBtn()
    {
        return ShowAccelBtn();
    }

    /// <summary>
    /// The VIP requirement is checked before the battle type. For types 100 and 101 mid must also
    /// be above 8, and, unlike skip, a replay does not lift this.
    /// </summary>
    private bool ShowAccelBtn()
    {
        var needLv = Cfg.Vip.GetNeedLvForAccel(1);
        if (Singleton<VipShopInfo>.Instance.GetVipLevel() < needLv)
        {
            return false;
        }

        switch (_battleLog.btype)
        {
            case 100 ://叛军战斗
            case 101: // 活动战斗
                if (_mid <= 8)
                {
                    return false;
                }

                return true;
            default: return true;
        }
    }

    #endregion

    #region 战斗结算弹窗

    /// <summary>
    /// Clears effects and ships, stops the camera's auto-rotation, brings back the dialogs that
    /// Show(P_Battle) hid, and opens the contrast dialog with the report and owner.
    /// </summary>
    private void ShowBattleResult()
    {
        _BattleEffectSystem.Instance.Clear();
        DestroyAllShips();
        _battleAnimationSystem.StopCameraAutoRotateAnimation();
        DialogManager.SetAllDialogsVisible(true);
        DialogManager.Show<_D_BattleContrast>().OnShow(_ownerUid, _battleLog, _watchDefSide, "", "");
    }

    #endregion

    /// <summary>
    /// Destroys only dead ships whose side is in the list. Each is removed from curShips by uuid
    /// while the loop still walks the old cache array, and the cache is dropped once afterwards,
    /// only if something was removed.
    /// </summary>
    void DestroyDeadShips(List<int> sides)
    {
        bool hasDead = false;
        for (int i = 0; i < curShipsCache.Length; i++)
        {
            var unit = curShipsCache[i];
            int side = unit.ShipProperty.Info.Side;
            if (unit.ShipProperty.IsDead() && sides.Contains(side))
            {
                unit.InternalDestroy();
                curShips.Remove(unit.ShipProperty.Info.ship_uuid);
                hasDead = true;
            }
        }
        
        if(hasDead)
            _curShipsCache = null;
    }

    /// <summary>
    /// Destroys every ship unit and empties both the dictionary and the cache.
    /// </summary>
    void DestroyAllShips()
    {
        for (int i = 0; i < curShipsCache.Length; i++)
        {
            curShipsCache[i].InternalDestroy();
        }

        curShips.Clear();
        _curShipsCache = null;
    }

    /// <summary>
    /// Plays the currently loaded report again with the same finish callback, marking it as a
    /// replay so the replay-only skip rules apply. It needs _battleLog to be set.
    /// </summary>
    public void Replay()
    {
        _isReplay = true;
        OnShow(_battleLog, _onFinish);
    }

    /// <summary>
    /// Switches to the battle scene, then fetches the report over RPC: mail types 700 to 740 use
    /// getTransportBattleLog and the rest use getBattleLog. On success the parsed report goes to
    /// OnShow; on error an alert returns to the previous scene.
    /// </summary>
    public void Show(P_MailDetail mailInfo, Action onFinish, bool watchDefSide = false)
    {
        _isReplay = false;
        _ownerUid = mailInfo.owner;
        _watchDefSide = watchDefSide;
        _GameSceneManager.Instance.SwitchScene("Battle");

        var mtype = mailInfo.mtype;
        if (mtype >= 700 && mtype <= 740)
        {
            Rpc.SendWithTouchBlocking("getTransportBattleLog", Json.ToJsonString(mailInfo.report_id), (string data) =>
            {
                OnShow(ParseBattleLog(data), onFinish);
            }, (string errorMsg) =>
            {
                Alert.Ok(errorMsg, null).SetCallback(ReturnToPreScene);
            });
        }
        else
        {
            Rpc.SendWithTouchBlocking("getBattleLog", Json.ToJsonString(mailInfo.report_id), (string data) =>
            {
                OnShow(ParseBattleLog(data), onFinish);
            }, (string errorMsg) =>
            {
                Alert.Ok(errorMsg, null).SetCallback(ReturnToPreScene);
            });
        }
    }

    /// <summary>
    /// Deserializes the report JSON into P_Battle with LitJson.
    /// </summary>
    private P_Battle ParseBattleLog(string battleLog)
    {
        return LitJson.JsonMapper.ToObject<P_Battle>(battleLog);
    }

    /// <summary>
    /// Sets the owner to the current user, hides all dialogs (ShowBattleResult shows them again),
    /// switches scene and starts a fresh, non-replay playback.
    /// </summary>
    public void Show(P_Battle battleLog, System.Action onFinish = null, bool watchDefSide = false)
    {
        _mid = battleLog.mid;
        _ownerUid = User.Uid;
        _watchDefSide = watchDefSide;
        DialogManager.SetAllDialogsVisible(false);
        _GameSceneManager.Instance.SwitchScene("Battle");

        _isReplay = false;
        OnShow(battleLog, onFinish);
    }

    /// <summary>
    /// Stores the arena point, then starts normally.
    /// </summary>
    public void ShowArena(P_Battle battleLog, System.Action onFinish, bool watchDefSide, int point)
    {
        _arenaPoint = point;
        Show(battleLog, onFinish, watchDefSide);
    }

    /// <summary>
    /// Parses a raw JSON report and plays it without a finish callback.
    /// </summary>
    public void Show(string battleBuffer, bool watchDefSide = false)
    {
        var battleLog = ParseBattleLog(battleBuffer);
        Show(battleLog, null, watchDefSide);
    }

    public void ShowNameText()
    {
        for (int i = 0; i < curShipsCache.Length; i++)
        {
            curShipsCache[i].ShipUI.OnShowNameText();
        }
    }

    public void HideNameText()
    {
        for (int i = 0; i < curShipsCache.Length; i++)
        {
            curShipsCache[i].ShipUI.OnHideShipText();
        }
    }

    #region

    /// <summary>
    /// Returns every piece of playback state to its starting point and stops updates. _animRound
    /// becomes -2 and _animRoundIndex -1, so round 0's entry and before-round animation both count
    /// as not yet played. Time scale drops to 1 without being saved, and InitSkipAndAccel later
    /// reapplies the stored level.
    /// </summary>
    void Reset()
    {
        _allEscapeShipInfo.Clear();
        DestroyAllShips();
        _BattleEffectSystem.Instance.Clear();
        BattleEffectSystem.Instance.Clear();
        ResetSceneEffect();
        _battleAnimationSystem.Reset();
        for (int i = 0; i < _btns.Length; i++)
        {
            _btns[i].gameObject.SetActive(false);
        }

        enableUpdate = false;
        attackInfos.Clear();
        relatedAttackDic.Clear();
        battleStateLoop.Reset();
        battleRoundLoop.Reset();
        battleFightLoop.Reset();
        battleEnterRound.Reset();
        battleClearEnergy.Reset();
        _currentRoundIndex = -1;
        _currentFireIndex = -1;
        _animRound = _currentRoundIndex - 1;
        _animRoundIndex = -1;
        _animRoundIndex2 = -1f;
        _cd = 0;
        _waitForEntryTime = 0;
        Time.timeScale = TimeScaleArr[0];
        _canNextRoundTs = Time.time + 15.0f;
    }

    /// <summary>
    /// The first round (no ships yet) brings in both sides. For each uuid in the round's ship list,
    /// side = uuid / 10000: new uuids get a ship built and added, and existing ones set otherSide
    /// to their opposite side. In later rounds only otherSide is returned. Example: list {10001
    /// existing, 20007 new} gives otherSide 3 - 1 = 2, so [2] is returned.
    /// </summary>
    List<int> SetVsFormation()
    {
        _entrySides.Clear();
        var newEnterUuids = _battleLog.group_round_infos[_currentRoundIndex].ships;
        
        //第一轮增加双方舰船
        if (curShips.Count == 0)
        {
            _entrySides.Add(VsSide.Atk);
            _entrySides.Add(VsSide.Def);
        }

        int otherSide = VsSide.Atk;
        for (int i = 0; i < newEnterUuids.Length; i++)
        {
            int uuid = newEnterUuids[i];
            int side = uuid / 10000;
            if (GetShipByUuid(uuid) != null)
            {
                otherSide = 3 - side;
            }
            else
            {
                var shipInfo = _battleLog.GetShipByUuid(uuid);
                var unit = CreateNewShipByShipInfo(side, shipInfo);
                curShips.Add(uuid, unit);
                _curShipsCache = null;
            }
        }

        if (_entrySides.Count == 0)
        {
            _entrySides.Add(otherSide);
        }

        return _entrySides;
    }

    /// <summary>
    /// Builds an escape ship that is not in the report: actionArr[3] is its uuid and actionArr[4]
    /// is both its current and max hp. Owner, quality and grid cell come from the original ship. It
    /// is placed at the given world position and hidden until its start event shows it.
    /// </summary>
    public ShipUnit CreateEscapeShip(P_ShipFightingInfo oldInfo, int[] actionArr, Vector3 pos)
    {
        var shipUUid = actionArr[3];
        var escapeShipInfo = new P_ShipFightingInfo()
        {
            uid = oldInfo.uid,
            ship_uuid = shipUUid,
            display = "taoshengting_1",
            hp_before = actionArr[4],
            hp_max = actionArr[4],
            energy_need = 0,
            type = 1,
            qua = oldInfo.qua,
            name = "逃生舰",
            row = oldInfo.row,
            col = oldInfo.col,
        };
        _allEscapeShipInfo.Add(escapeShipInfo);
        var unit = CreateNewShipByShipInfo(escapeShipInfo.Side, escapeShipInfo);
        unit.ShipObject.transform.position = pos;

        curShips.Add(shipUUid, unit);
        _curShipsCache = null;
        unit.ShipObject.HideShip();
        unit.ShipUI.DelayFrameCount = -1;
        return unit;
    }

    /// <summary>
    /// The summoned ship's info comes from the report under uuid actionArr[4]. It is created
    /// hidden, and OnShootingStart shows it when the summon starts, if it is not dead.
    /// </summary>
    public ShipUnit CreateSummonShip(P_ShipFightingInfo oldInfo, int[] actionArr)
    {
        var shipUuid = actionArr[4];
        var shipInfo = _battleLog.GetShipByUuid(shipUuid);
        var unit = CreateNewShipByShipInfo(shipInfo.Side, shipInfo);
        curShips.Add(shipUuid, unit);
        _curShipsCache = null;
        unit.ShipObject.HideShip();
        unit.ShipUI.DelayFrameCount = -1;
        return unit;
    }

    /// <summary>
    /// Picks the attacker or defender node array by side and instantiates the display prefab.
    /// Offsets are set on localPosition before SetParent(..., false), so they end up relative to
    /// the chosen node. Rows 0 and 100 use the second-to-last node, and row 200 uses the last node
    /// with the ship inactive. Otherwise the node index is (row-1)*3 + col-1; for example row 2,
    /// col 3 gives node 5. The two special ids are forced to row 1, col 2, which is node 1.
    /// </summary>
    private ShipUnit CreateNewShipByShipInfo(int vsSide, P_ShipFightingInfo shipInfo)
    {
        var nodes = vsSide == VsSide.Atk ? _battleAnimationSystem.AtkShipNodes : _battleAnimationSystem.DefShipNodes;
        var shipObject = GameObject.Instantiate(Cfg.Ship.GetShipPfb(shipInfo.display));
        //鲲星特处理
        if (shipInfo.ship_id == 170450 || shipInfo.ship_id == 170451)
        {
            shipInfo.row = 1;
            shipInfo.col = 2;
            if (shipInfo.ship_id == 170450)
            {
                shipObject.transform.localPosition -= new Vector3(0, 0, 3.5f);
            }
            else
            {
                shipObject.transform.localPosition += new Vector3(0, 0, 3.5f);
            }
        }
        
        if (shipInfo.ship_id == 170851)
        {
            shipObject.transform.localPosition += new Vector3(10, -5, 0);
            shipObject.transform.localEulerAngles = new Vector3(0, -180, -10);
        }
        
        //孢子冥河皇后左右偏移
        if (shipInfo.ship_id >= 601000 && shipInfo.ship_id <= 601029)
        {
            shipObject.transform.localPosition += new Vector3(5, 3.5f, 0);
        }
        
        //根据位置放置船只
        if (shipInfo.row == 100 || shipInfo.row == 0)
        {
            shipObject.transform.SetParent(nodes[nodes.Length - 2], false);
        }
        else if (shipInfo.row == 200)
        {
            shipObject.transform.SetParent(nodes[nodes.Length - 1], false);
            shipObject.SetActive(false);
        }
        else
        {
            shipObject.transform.SetParent(nodes[(shipInfo.row - 1) * 3 + shipInfo.col - 1], false);
        }

        // Each ship gets its own UI instance under ShipUILayer, handed to the ShipUnit with the
        // ship transform.
        var shipUI = JDResources.LoadInstance<GameObject>("BattlePfb/pfb_BattleShipUI");
        shipUI.transform.SetParent(_battleUI.Find<Transform>("ShipUILayer", true), false);

        return new ShipUnit(shipInfo, shipObject.transform, shipUI);
    }

    /// <summary>
    /// Advances the round and clears fast-forward. Past the last round it returns Failure, which
    /// ends the round loop. Otherwise it rewinds the fire index and resets the entry and
    /// energy-clear nodes so they run afresh for this round.
    /// </summary>
    InvokeResult SetNextRound()
    {
        _currentRoundIndex++;
        _accelToNextRound = false;

        SetGoNextRoundTs(_currentRoundIndex);

        if (_currentRoundIndex >= _battleLog.group_round_infos.Count)
            return InvokeResult.Failure;

        _currentFireIndex = -1;
        battleEnterRound.Reset();
        battleClearEnergy.Reset();
        return InvokeResult.Success;
    }

    /// <summary>
    /// The first round locks the next-round button for 15 s; later rounds lock it for 5 s.
    /// </summary>
    private void SetGoNextRoundTs(int currentRoundIndex)
    {
        if (currentRoundIndex == 0)
        {
            _canNextRoundTs = Time.time + 15.0f;
        }
        else
        {
            _canNextRoundTs = Time.time + 5.0f;
        }
    }

    /// <summary>
    /// Post-increment, so each read yields a new id.
    /// </summary>
    private int OnlyEffId
    {
        get { return onlyEffId++; }
    }

    /// <summary>
    /// Round guards: _animRoundIndex and _animRoundIndex2 record which round the before and after
    /// animations were started for, and _animRound records which round's entry finished. A mismatch
    /// with _currentRoundIndex means the step has not yet run for that round.
    /// </summary>
    private int _animRoundIndex = -1;
    private float _animRoundIndex2 = -1;
    int _animRound = -2;

    /// <summary>
    /// On the first call for a round, a zero transition_animation succeeds at once. Otherwise it
    /// starts an auto-removed scene effect, takes its duration from the out parameter, and stays
    /// Running while ABRWaitTs counts down by scaled deltaTime.
    /// </summary>
    public InvokeResult AnimationBeforeRound()
    {
        if (_animRoundIndex != _currentRoundIndex)
        {
            _animRoundIndex = _currentRoundIndex;
            if (_battleLog.group_round_infos[_currentRoundIndex].transition_animation == 0)
            {
                return InvokeResult.Success;
            }

            float time;
            BattleEffectSystem.Instance.ShowSceneEffectAutoRemove(32, OnlyEffId, 3, out time);
            ABRWaitTs = time;
            return InvokeResult.Running;
        }

        if (ABRWaitTs > 0f)
        {
            ABRWaitTs -= Time.deltaTime;
            return InvokeResult.Running;
        }

        return InvokeResult.Success;
    }

    /// <summary>
    /// Same pattern as AnimationBeforeRound, using the round's exit_transition_animation. The
    /// duration comes from PlayLeaveAnimation.
    /// </summary>
    public InvokeResult AnimationAfterRound()
    {
        if (_animRoundIndex2 != _currentRoundIndex)
        {
            _animRoundIndex2 = _currentRoundIndex;
            //先判断是否有动画
            int anim = _battleLog.group_round_infos[_currentRoundIndex].exit_transition_animation;
            if (anim == 0)
            {
                return InvokeResult.Success;
            }

            AnimTs = _battleAnimationSystem.PlayLeaveAnimation(anim);
            return InvokeResult.Running;
        }

        if (AnimTs > 0f)
        {
            AnimTs -= Time.deltaTime;
            return InvokeResult.Running;
        }

        return InvokeResult.Success;
    }

    /// <summary>
    /// Prefab paths loaded by SetSceneEffect for scene ids 1 and 2.
    /// </summary>
    const string SceneAuroraAssetPath = "Battle/PFB_Scene_aurora";
    const string SceneAuroraAssetPath2 = "Battle/PFB_Scene_aurora2";

    float ABRWaitTs = 0;
    float AnimTs = 0;

    /// <summary>
    /// Once the round's entry has finished (_animRound equals the round), it succeeds right away,
    /// so later ticks of the parallel node do not replay the entry. Otherwise, with no wait
    /// running, it places the new ships, removes dead ships on the entering sides, starts the entry
    /// animation and keeps its duration. When the countdown ends it stops the animation and turns
    /// on camera movement; round 0 also starts auto-rotation.
    /// </summary>
    InvokeResult RoundEntrying()
    {
        if (FinishRoundAnim())
        {
            return InvokeResult.Success;
        }

        //放到每轮的开始
        if (_waitForEntryTime <= 0f)
        {
            // SetEnergyClearCd reads _waitForEntryTime, so the energy-clear pacing depends on the
            // duration stored here.
            List<int> upShips = SetVsFormation(); //取得当轮更新的舰船，每一轮进行更新
            DestroyDeadShips(upShips);
            _waitForEntryTime = _battleAnimationSystem.PlayEntryAnimation(upShips, _currentRoundIndex);
            return InvokeResult.Running;
        }

        _waitForEntryTime -= Time.deltaTime;
        if (_waitForEntryTime <= 0f)
        {
            _battleAnimationSystem.StopEntryAnimation();
            _cameraMove.enabled = true;
            if (_currentRoundIndex == 0)
            {
                _battleAnimationSystem.PlayCameraAutoRotateAnimation();
            }
            _animRound = _currentRoundIndex;
            return InvokeResult.Success;
        }

        return InvokeResult.Running;
    }

    private bool FinishRoundAnim()
    {
        return _animRound == _currentRoundIndex;
    }

    /// <summary>
    /// Fails when the round index is out of range, when the round has no fire entries, or when any
    /// array in the first entry is not an energy or ms clear. That keeps the early clear phase to
    /// rounds that open with such clears.
    /// </summary>
    InvokeResult CheckFirstRound()
    {
        if (_currentRoundIndex >= _battleLog.group_round_infos.Count)
            return InvokeResult.Failure;

        var curRoundDetailList = _battleLog.group_round_infos[_currentRoundIndex].round_detail;
        if (curRoundDetailList.Count == 0)
            return InvokeResult.Failure;

        foreach (var theFiArr in curRoundDetailList[0].fire)
        {
            if (!IsClearEnOrMs(theFiArr))
                return InvokeResult.Failure;
        }

        return InvokeResult.Success;
    }

    /// <summary>
    /// True for action 8 (ID_ENERGY) or 28 (ID_MS) whose element 6 equals 2.
    /// </summary>
    private bool IsClearEnOrMs(int[] arr)
    {
        if (arr[0] == 8 && arr[6] == 2) return true;

        if (arr[0] == 28 && arr[6] == 2) return true;

        return false;
    }

    /// <summary>
    /// Stays Running while a support or defence-gun tip pause lasts. It then steps to the next fire
    /// entry, loading its cd, with 0 for the first entry. The step past the last entry returns
    /// Running once. After that it waits for all queued attacks to clear, lingers for _lastWaitTime
    /// (1 s), and returns Failure to end the fight loop. Example: with 3 entries, index 2 becomes
    /// 3, which is not below 3, so Running; the next call takes the else branch.
    /// </summary>
    InvokeResult SetNextFire()
    {
        if (_pauseBattleTime > 0)
        {
            _pauseBattleTime -= Time.deltaTime;
            return InvokeResult.Running;
        }

        var curRoundDetailList = _battleLog.group_round_infos[_currentRoundIndex].round_detail;
        if (_currentFireIndex < curRoundDetailList.Count)
        {
            _currentFireIndex++;
            if (_currentFireIndex < curRoundDetailList.Count)
            {
                _cd = curRoundDetailList[_currentFireIndex].cd;
                if (_currentFireIndex == 0)
                {
                    _cd = 0;
                }

                return InvokeResult.Success;
            }

            return InvokeResult.Running;
        }
        else
        {
            if (attackInfos.Count > 0) //轮次攻击已结束但还有残存的攻击请求,等待残存的攻击结束后
            {
                return InvokeResult.Running;
            }
            else
            {
                _lastWaitTime -= Time.deltaTime;
                if (_lastWaitTime < 0)
                {
                    _lastWaitTime = 1f;
                    return InvokeResult.Failure;
                }
                else
                {
                    return InvokeResult.Running;
                }
            }
        }
    }

    /// <summary>
    /// The countdown runs 50 times faster under fast-forward. Once the cd has run out and attacks
    /// are still pending, it waits until the cd falls below -1, at most one more scaled second,
    /// before moving on anyway. Example: cd 0.5 with attacks outstanding continues after 1.5 s at
    /// most.
    /// </summary>
    InvokeResult WaitForFireCD()
    {
        if (IsAccToNextRound())
        {
            _cd -= Time.deltaTime * 50;
        }
        else
        {
            _cd -= Time.deltaTime;
        }

        if (_cd <= 0f)
        {
            if (attackInfos.Count > 0)
            {
                if (_cd < -1)
                {
                    _cd = 0;
                    return InvokeResult.Success;
                }

                return InvokeResult.Running;
            }

            return InvokeResult.Success;
        }

        return InvokeResult.Running;
    }

    /// <summary>
    /// Finds the most negative element 4 among the queued energy and ms clear arrays; starting from
    /// 0 means positive values are ignored. The number display steps at 80% of the entry time
    /// divided by (|decrease| + 1). Example: entry 2.5 s and decrease -9 give waitTs 2 s and an
    /// interval of 2 / 10 = 0.2 s. The phase lasts waitTs.
    /// </summary>
    InvokeResult SetEnergyClearCd()
    {
        int maxEnergyDecrease = 0;
        for (var i = 0; i < attackInfos.Count; ++i)
        {
            var info = attackInfos[i].FireInfo;
            if (info[0] == 8 && info[6] == 2)
                maxEnergyDecrease = Mathf.Min(info[4], maxEnergyDecrease);
            if (info[0] == 28 && info[6] == 2)
                maxEnergyDecrease = Mathf.Min(info[4], maxEnergyDecrease);
        }

        float waitTs = _waitForEntryTime * 0.8f;
        //计算能源变化步进频率
        float changeInternal = waitTs / (Mathf.Abs(maxEnergyDecrease) + 1);
        BattleShipUI.SetEnergyNumChangeInterval(changeInternal);
        BattleShipUI.SetMsNumChangeInterval(changeInternal);

        _energyClearCd = waitTs;
        return InvokeResult.Success;
    }

    float _energyClearCd = 0;

    /// <summary>
    /// Counts down the clear phase, then restores the default step intervals for the energy and ms
    /// numbers.
    /// </summary>
    InvokeResult WaitForEnergyClear()
    {
        if (_energyClearCd > 0)
        {
            _energyClearCd -= Time.deltaTime;
            return InvokeResult.Running;
        }

        BattleShipUI.ResetEnergyNumChangeInterval();
        BattleShipUI.ResetMsNumChangeInterval();
        return InvokeResult.Success;
    }

    /// <summary>
    /// Returns null when no ship has that uuid; callers that dereference the result assume the
    /// report only names ships already created.
    /// </summary>
    public ShipUnit GetShipByUuid(int uuid)
    {
        ShipUnit unit;
        curShips.TryGetValue(uuid, out unit);
        return unit;
    }

    #region 被集中攻击

    /// <summary>
    /// Counts queued attacks not yet hit that target the uuid. The target's position in the array
    /// depends on the action: element 4 for normal, strafe and id-10 attacks, element 5 for the two
    /// scatter kinds, and element 2 for heal, explode and reduce-hp.
    /// </summary>
    public int GetAimedCount(int tarUuid)
    {
        int count = 0;
        for (int i = 0; i < attackInfos.Count; i++)
        {
            var effInfo = attackInfos[i];
            if (effInfo.IsHit) continue;
            var arr = effInfo.FireInfo;
            switch (arr[0])
            {
                case 0: //普通攻击 
                    if (arr[4] == tarUuid) count++;
                    break;
                case 12: //扫射
                    if (arr[4] == tarUuid) count++;
                    break;
                case 1: //普通散弹
                    if (arr[5] == tarUuid) count++;
                    break;
                case 4: //治疗
                    if (arr[2] == tarUuid) count++;
                    break;
                case 9: //舰船爆炸
                    if (arr[2] == tarUuid) count++;
                    break;
                case 17: //减少能量
                    if (arr[2] == tarUuid) count++;
                    break;
                case 10: //卫星炮连击， 扣血
                    if (arr[4] == tarUuid) count++;
                    break;
                case 20: //爆炸散弹，扣血
                    if (arr[5] == tarUuid) count++;
                    break;
            }
        }

        return count;
    }

    #region 使用战斗逻辑

    /// <summary>
    /// Every pending attack, in the order it was parsed, across fire entries and rounds;
    /// LogicUpdate removes them once hit. relatedAttackDic maps element 1, the attack id, of
    /// waitable actions to their AttackInfo; a later array with the same id replaces the earlier
    /// one.
    /// </summary>
    private readonly List<AttackInfo> attackInfos = new List<AttackInfo>(12);
    readonly Dictionary<int, AttackInfo> relatedAttackDic = new Dictionary<int, AttackInfo>(20);

    AttackInfo FindRelatedAttact(int uuid)
    {
        AttackInfo info;
        if (relatedAttackDic.TryGetValue(uuid, out info))
        {
            return info;
        }

        return null;
    }

    /// <summary>
    /// Actions other arrays may wait on. Only these are registered in relatedAttackDic, and only
    /// these are removed from it when they finish.
    /// </summary>
    bool ActIdCanBeWait(int actId)
    {
        if (actId == ID_NORMAL_ATTACK ||
            actId == ID_SCATTER ||
            actId == ID_STRAFE_ATTACK ||
            actId == ID_SAT_ATTACK ||
            actId == ID_BLACK_HOLE
         || actId == ID_CONNECT
         || actId == ID_SUMMON
        )
            return true;
        return false;
    }

    /// <summary>
    /// For each pending attack: advance its delay timer, force it ready and hit under fast-forward,
    /// and on readiness run OnStart and the start handler. Outside fast-forward it also starts the
    /// visual shot. A hit applies damage, energy or ms to the target and queues the entry for
    /// removal. Removal then runs in reverse index order so earlier indices stay valid, and each
    /// AttackInfo goes back to the pool.
    /// </summary>
    private void LogicUpdate()
    {
        if (attackInfos.Count == 0)
            return;
        List<int> needRemoveList = ListPool<int>.Get();
        float deltaTime = Time.deltaTime;

        for (int i = 0; i < attackInfos.Count; i++)
        {
            //攻击队列向前移动
            AttackInfo info = attackInfos[i];

            // 先更新子弹的时间
            if (info.DelayTime > 0f)
            {
                info.UpdateTime(deltaTime);
            }

            //加速到下一轮，立刻射击
            if (_accelToNextRound)
            {
                // Fast-forward sends every attack through both the start and hit paths in this
                // frame, so all effects still apply with no projectile visuals.
                info.ReadyForShooting = true;
                info.IsHit = true;
            }

            if (info.ReadyForShooting)
            {
                info.OnStart();
                OnShootingStart(info);
                info.ReadyForShooting = false;

                int[] arr = info.FireInfo;
                int actId = arr[0];
                // Visual firing is skipped under fast-forward, and the hit branch below applies
                // the outcome directly.
                if (!_accelToNextRound)
                {
                    if (actId == ID_NORMAL_ATTACK)
                    {
                        var targetTransAttack = GetShipByUuid(arr[3]);
                        targetTransAttack.DoAttack(info);
                    }
                    else if (actId == ID_STRAFE_ATTACK)
                    {
                        var targetTransAttack = GetShipByUuid(arr[3]);
                        targetTransAttack.DoAttack(info);
                    }
                    else if (actId == ID_SCATTER)
                    {
                        var sourceShip = GetShipByUuid(arr[4]);
                        var targetShip = GetShipByUuid(arr[5]);
                        // A scatter reports its hit from the scatter system's callback when the
                        // projectile arrives, not from this loop.
                        _BattleEffectSystem.Instance.ScatterSystem.Fire(sourceShip.ShipObject.transform,
                            targetShip.ShipObject.transform, info.RelateEffectLevel, (scatter) =>
                            {
                                info.OnHit();
                            });
                    }
                    else if (actId == ID_ENERGY)
                    {
                        var targetShip = GetShipByUuid(arr[3]);
                        targetShip.DoEnergy(info);
                    }
                    else if (actId == ID_MS)
                    {
                        var targetShip = GetShipByUuid(arr[3]);
                        targetShip.DoMs(info);
                    }
                    else if (actId == ID_SAT_ATTACK)
                    {
                        // Element 2 names the attack whose fire group supplies the damage data.
                        // With no such attack registered, the hit is marked at once.
                        var riskAttackInfo = FindRelatedAttact(arr[2]);
                        if (riskAttackInfo != null)
                        {
                            //类卫星攻击从fireGroup中获取伤害信息
                            info.DoSatAttackFire(riskAttackInfo.FireGroup);
                        }
                        else
                        {
                            info.OnHit();
                        }
                    }
                    else if (actId == ID_SHIELD_BREAKER)
                    {
                        var targetShip = GetShipByUuid(arr[2]);
                        if (targetShip != null)
                        {
                            targetShip.DoShieldBreaker(info);
                        }
                    }
                }
            }

            // Hit handling here covers normal, strafe, scatter, energy, ms and id-10 attacks; any
            // hit entry, of any action, is queued for removal.
            if (info.IsHit)
            {
                int[] arr = info.FireInfo;
                int actId = arr[0];
                if (actId == ID_NORMAL_ATTACK)
                {
                    var targetShip = GetShipByUuid(arr[4]);
                    targetShip.OnHitByAttack(info);
                }
                else if (actId == ID_STRAFE_ATTACK)
                {
                    var targetShip = GetShipByUuid(arr[4]);
                    targetShip.OnHitByAttack(info);
                }
                else if (actId == ID_SCATTER)
                {
                    var targetShip = GetShipByUuid(arr[5]);
                    targetShip.OnHittedByScatter(info);
                }
                else if (actId == ID_ENERGY)
                {
                    var targetShip = GetShipByUuid(arr[3]);
                    targetShip.ShipProperty.AddEnergy(arr);
                }
                else if (actId == ID_MS)
                {
                    var targetShip = GetShipByUuid(arr[3]);
                    targetShip.ShipProperty.AddMs(arr);
                }
                else if (actId == ID_SAT_ATTACK)
                {
                    var targetShip = GetShipByUuid(arr[4]);
                    targetShip.OnHittedBySatAttack(info);
                }

                needRemoveList.Add(i);
            }
        }

        // Reverse order keeps the stored indices valid while RemoveAt shifts later entries down.
        for (int i = needRemoveList.Count - 1; i >= 0; i--)
        {
            var index = needRemoveList[i];
            var fireInfo = attackInfos[index];
            var relatedActId = fireInfo.FireInfo[0];
            var relatedAttackId = fireInfo.FireInfo[1];
            // Returns the object to the AttackInfo pool before it is dropped from the list, so
            // nothing else should keep a reference to it.
            AttackInfo.PushAttackInfo(fireInfo);
            attackInfos.RemoveAt(index);
            if (ActIdCanBeWait(relatedActId))
            {
                //移除引用
                relatedAttackDic.Remove(relatedAttackId);
            }
        }

        ListPool<int>.Release(needRemoveList);
    }

    /// <summary>
    /// Effects that take hold when an attack starts rather than when it lands. Most branches call
    /// info.OnHit first, so LogicUpdate can finish them as hits. The support and defence-gun tips
    /// set _pauseBattleTime to the effect's duration plus 1 s, and SetNextFire holds off the next
    /// fire entry until it runs out.
    /// </summary>
    void OnShootingStart(AttackInfo info)
    {
        var arr = info.FireInfo;
        int actId = arr[0];
        if (actId == ID_SHIELD_BREAKER)
        {
            var willShow = GetShipByUuid(arr[2]);//被破盾的舰船
            var src = GetShipByUuid(arr[2]);
            int shipId = src.ShipProperty.Info.ship_id;
            int captainHeroId = src.ShipProperty.Info.captain_id;
            // The shield amount is negated for a shield breaker, while ID_SHIELD passes element 4
            // unchanged.
            willShow.OnShield(-arr[4], shipId, captainHeroId);
        }
        else if (actId == ID_EXCHANGE_POS)
        {
            info.OnHit();
            var src = GetShipByUuid(arr[2]);
            var tar = GetShipByUuid(arr[3]);
            src.EffectHelper.ShowEffectByEffId(ID_SAT_ATTACK, 1.0f); //先显示效果再切换，切换后父节点也会被切换
            tar.EffectHelper.ShowEffectByEffId(ID_SAT_ATTACK, 1.0f);
            Transform pa = src.ShipObject.transform;
            Transform pb = tar.ShipObject.transform;
            Transform temp = pa.parent;
            // worldPositionStays is false, so each ship keeps its local offset and lands at the
            // other's node.
            pa.SetParent(pb.parent, false);
            pb.SetParent(temp, false);
        }
        else if (actId == ID_SUMMON)
        {
            info.OnHit();
            var summonerShip = GetShipByUuid(arr[3]);
            var summonShip = GetShipByUuid(arr[4]);
            var summonerId = summonerShip.ShipProperty.Info.ship_id;
            var summonedId = summonShip.ShipProperty.Info.ship_id;

            summonShip.EffectHelper.ShowOnSummon(summonShip.ShipObject.transform, summonerId, summonedId);
            if (summonShip != null && !summonShip.ShipProperty.IsDead())
            {
                summonShip.ShipObject.ShowShip();
                summonShip.ShipUI.ShowShipUI();
            }
        }
        else if (actId == ID_ADVANCE)
        {
            info.OnHit(); //前置型技能效果在开始射击前生效
            var target = GetShipByUuid(arr[2]);
            target.OnAdvacnceAttack(info.FireInfo);
        }
        else if (actId == ID_SCENE_ACTION)
        {
            info.OnHit(); //换肤技能，修改全局战局，故生效时机在开始
            SetSceneEffect(arr[3]);
            var target = GetShipByUuid(arr[2]);
            if (target != null)
            {
                target.DoSceneAction(arr);
            }
        }
        else if (actId == ID_ESCAPE_SHIP)
        {
            info.OnHit(); //逃生舱赋值置型技能效果在开始射击前生效
            // The escape ship was already built, hidden, by ParseFireArrs, so here it only needs
            // revealing.
            var escapeShipUUid = arr[3]; //此id为新增逃生舱id，也由attacker持有
            var target = GetShipByUuid(escapeShipUUid);
            if (target != null && !target.ShipProperty.IsDead())
            {
                target.ShipObject.ShowShip();
                target.ShipUI.ShowShipUI();
            }
        }
        else if (actId == ID_BLACK_HOLE)
        {
            info.OnHit();
            //黑洞
            float time;
            BattleEffectSystem.Instance.ShowSceneEffectAutoRemove(300, 1000002, 3, out time);
        }
        else if (actId == ID_CONNECT)
        {
            info.OnHit();
            ReleaseChain(info);
        }
        else if (actId == ID_SHOW_ONCE)
        {
            info.OnHit();
            var targetTransInstant = GetShipByUuid(arr[2]);
            int effId = arr[3];
            targetTransInstant.EffectHelper.ShowEffectByEffId(effId, 1);
        }
        else if (actId == ID_SHOW_EFFECT)
        {
            info.OnHit();
            int effId = arr[5];
            int FireId = arr[6];
            var lv = arr[4];
            // Element 7 equal to 1 shows a scene effect under the id in element 6; any other value
            // removes the effect with that id, so show and remove arrays pair up through element
            // 6.
            if (arr[7] == 1)
            {
                var tar = GetShipByUuid(arr[3]);
                BattleEffectSystem.Instance.ShowSceneEffect(effId, FireId, lv);
            }
            else
            {
                BattleEffectSystem.Instance.RemoveSceneEffect(FireId);
            }
        }
        else if (actId == ID_EXPLODE)
        {
            info.OnHit();
            GetShipByUuid(arr[2]).OnExplode(arr);
        }
        else if (actId == ID_SHIELD)
        {
            info.OnHit();
            var willShow = GetShipByUuid(arr[3]);
            var src = GetShipByUuid(arr[2]);
            int shipId = src.ShipProperty.Info.ship_id;
            int captainHeroId = src.ShipProperty.Info.captain_id;
            willShow.OnShield(arr[4], shipId, captainHeroId);
        }
        else if (actId == ID_BUFF)
        {
            info.OnHit();
            GetShipByUuid(arr[2]).OnBuff(arr);
        }
        else if (actId == ID_HEROHEAD)
        {
            info.OnHit();
            var willShow = GetShipByUuid(arr[2]);
            int captainId = arr[3];
            // Element 2 is used both to find the ship and as the shipId argument.
            int shipId = arr[2];
            willShow.OnHeroHeadAppear(willShow.ShipObject.transform, captainId, shipId);
        }
        else if (actId == ID_REDUCEHP)
        {
            info.OnHit();
            GetShipByUuid(arr[2]).OnReduceHp(arr);
        }
        else if (actId == ID_EXTRA_DMG)
        {
            info.OnHit();
            GetShipByUuid(arr[3]).OnExtraDmg(arr);
        }
        else if (actId == ID_HPMAX)
        {
            info.OnHit();
            GetShipByUuid(arr[3]).OnHpMax(arr);
        }
        else if (actId == ID_EXPLODE_SCATTER)
        {
            info.OnHit();
            GetShipByUuid(arr[5]).OnScatterExplode(arr);
        }
        else if (actId == ID_HEAL)
        {
            info.OnHit();
            GetShipByUuid(arr[2]).OnHeal(arr[3]);
        }
        else if (actId == ID_SHOW_SUPPORT)
        {
            info.OnHit();
            var caster = arr[2];
            var index = arr[3];
            var skillId = arr[4];

            float time;
            var go = BattleEffectSystem.Instance.ShowSceneEffectAutoRemove(303, OnlyEffId, caster, out time);
            var tips = go.GetBehaviour<SupportSkillTips>();
            if (tips == null)
            {
                tips = go.AddBehaviour<SupportSkillTips>();
            }

            tips.Refresh(caster, index, skillId);
            // Holds back further fire entries until the tip has finished, plus 1 s.
            _pauseBattleTime = time + 1f;
        }
        else if (actId == ID_SHOW_DEFENCE_GUN)
        {
            info.OnHit();
            var caster = arr[2];

            float time;
            var go = BattleEffectSystem.Instance.ShowSceneEffectAutoRemove(303, OnlyEffId, caster, out time);
            var tips = go.GetBehaviour<SupportSkillTips>();
            if (tips == null)
            {
                tips = go.AddBehaviour<SupportSkillTips>();
            }

            var desc1 = Lang.Get("基地自动防御系统启动");
            var desc2 = Lang.Get("防御离子炮");
            tips.Refresh(caster, 1, desc1, desc2);
            _pauseBattleTime = time + 1f;
        }
    }

    #endregion

    #endregion

    #endregion

    public bool IsWatchDefSide()
    {
        return _watchDefSide;
    }

    /// <summary>
    /// Linger time after a round's last fire entry; SetNextFire sets it back to 1 s after each use.
    /// </summary>
    float _lastWaitTime = 1;

    /// <summary>
    /// Runs in two passes. The first wraps each array of the current fire entry, appends it to
    /// attackInfos and registers waitable ones, so that in the second pass any array can link to
    /// another in the same entry or to one still pending. The second pass sets each attack's
    /// trigger by action type. Unhandled actions are taken out of the list and the map again, and
    /// deleteCount tracks how many.
    /// </summary>
    InvokeResult ParseFireArrs()
    {
        var roundInfo = _battleLog.group_round_infos[_currentRoundIndex];
        var curRoundDetailList = roundInfo.round_detail;
        int[][] fireArrs = curRoundDetailList[_currentFireIndex].fire;
        List<AttackInfo> curAttackInfos = ListPool<AttackInfo>.Get();
        // lastCount + (i - deleteCount) is the index of the entry just before the current array in
        // attackInfos. Example: with 5 pending (lastCount 4), i = 2 and one earlier array removed,
        // the search starts at index 5, which sits just before the current array at index 6.
        var lastCount = attackInfos.Count - 1;
        var deleteCount = 0;
        for (int i = 0; i < fireArrs.Length; i++)
        {
            int[] fireInfo = fireArrs[i];
            AttackInfo info = AttackInfo.CreateAttackInfo(fireInfo);
            attackInfos.Add(info);
            curAttackInfos.Add(info);

            int actId = fireInfo[0];
            if (ActIdCanBeWait(actId))
            {
                int attackId = fireInfo[1];
                relatedAttackDic[attackId] = info; //没有被等待的攻击无需引用缓存
            }
        }

        for (int i = 0; i < curAttackInfos.Count; i++)
        {
            var attackInfo = curAttackInfos[i];
            var fireInfo = attackInfo.FireInfo;

            switch (attackInfo.FireInfo[0])
            {
                case ID_NORMAL_ATTACK: //普通攻击
                    // Element 8 selects the weapon effect type.
                    attackInfo.WeaponType = (WeaponEffectType)fireInfo[8];
                    CheckAttackTrigger2(attackInfo, fireInfo[2]);
                    break;
                case ID_STRAFE_ATTACK: //扫射攻击
                    int targetUuidStrafe = fireInfo[3];
                    var shipStrafe = GetShipByUuid(targetUuidStrafe).ShipProperty.Info;
                    attackInfo.WeaponType = (WeaponEffectType)fireInfo[8];
                    // The ship at element 3, which LogicUpdate also has fire the shot, decides the
                    // timing. Id 170000 fires as soon as its trigger is met; other ships add a
                    // delay of element 9 × 0.3 s. Example: element 9 = 3 gives 0.9 s.
                    if (shipStrafe.ship_id == 170000)
                    {
                        CheckAttackTrigger2(attackInfo, fireInfo[2]);
                    }
                    else
                    {
                        CheckAttackTrigger2(attackInfo, fireInfo[2], fireInfo[9] * 0.3f);
                    }

                    break;
                case ID_SCATTER: //散弹等待普通攻击
                    // Waits for the attack named in element 2 and copies that attack's element 7
                    // as the effect level used by the scatter projectile. With no registered
                    // attack it fires at once.
                    var riskAttackInfo = FindRelatedAttact(fireInfo[2]);
                    if (riskAttackInfo == null)
                    {
                        attackInfo.SetReadyForShooting();
                    }
                    else
                    {
                        attackInfo.RelateEffectLevel = riskAttackInfo.FireInfo[7];
                        riskAttackInfo.WaitForHit(attackInfo.SetReadyForShooting); //检查此散弹依赖的攻击
                    }

                    break;

                case ID_BUFF: //buff技能等待相应的buff效果
                    int attackerUuid = fireInfo[2];
                    int captainUuid = fireInfo[3];
                    AttackInfo delayBuffAttackInfo = null;
                    // Looks backward from the entry just before this array for an earlier buff
                    // with the same attacker and captain. If one is found, this buff waits for
                    // that hit; otherwise the usual trigger rule in element 5 applies.
                    int tempIndex = i - deleteCount;
                    for (int j = lastCount + tempIndex; j >= 0; --j)
                    {
                        var temp = attackInfos[j];
                        var fireInfoTemp = temp.FireInfo;
                        if (fireInfoTemp[0] == 3 && fireInfoTemp[3] == captainUuid && fireInfoTemp[2] == attackerUuid)
                        {
                            delayBuffAttackInfo = temp;
                            break;
                        }
                    }

                    if (delayBuffAttackInfo != null)
                    {
                        delayBuffAttackInfo.WaitForHit(attackInfo.SetReadyForShooting);
                    }
                    else
                    {
                        CheckAttackTrigger(attackInfo, fireInfo, 1, 5);
                    }

                    break;
                case ID_HEAL: //修复技能等待普通攻击
                    CheckAttackTrigger(attackInfo, fireInfo, 1, 4);
                    break;
                case ID_ADVANCE: //前置型技能 立刻生效
                    CheckAttackTrigger(attackInfo, fireInfo, 1, 4);
                    break;
                case ID_ENERGY:
                    CheckAttackTrigger(attackInfo, fireInfo, 1, 5);
                    break;
                case ID_MS:
                    CheckAttackTrigger(attackInfo, fireInfo, 1, 5);
                    break;
                case ID_EXPLODE: //爆炸等待普通攻击
                    CheckAttackTrigger(attackInfo, fireInfo, 1, 4);
                    break;
                case ID_REDUCEHP: //爆炸等待普通攻击
                    CheckAttackTrigger(attackInfo, fireInfo, 1, 4);
                    break;
                case ID_SAT_ATTACK: //类卫星炮
                    // Unlike CheckAttackTrigger2, this waits on the related attack even if it has
                    // already been hit, and only fires at once when none is registered.
                    var sat = FindRelatedAttact(fireInfo[2]);
                    if (sat == null)
                    {
                        attackInfo.SetReadyForShooting();
                    }
                    else
                    {
                        sat.WaitForHit(attackInfo.SetReadyForShooting); //检查依赖的攻击
                    }

                    break;
                case ID_SHIELD: //被破盾等待
                    CheckAttackTrigger(attackInfo, fireInfo, 1, 5);
                    break;
                case ID_SCENE_ACTION:
                    attackInfo.SetReadyForShooting();
                    break;
                case ID_ESCAPE_SHIP:
                    // 预生成逃生舱
                    var ship = GetShipByUuid(fireInfo[2]);
                    // Builds the escape ship, hidden, at the original ship's current position
                    // before its start event, so the ship exists when OnShootingStart shows it.
                    CreateEscapeShip(ship.ShipProperty.Info, fireInfo, ship.ShipObject.transform.position);
                    CheckAttackTrigger(attackInfo, fireInfo, 1, 5);
                    break;
                case ID_SHIELD_BREAKER:
                    attackInfo.SetReadyForShooting();
                    break;
                case ID_SUMMON:
                    var summoner = GetShipByUuid(fireInfo[3]);
                    //召唤舰船
                    CreateSummonShip(summoner.ShipProperty.Info, fireInfo);
                    CheckAttackTrigger2(attackInfo, fireInfo[2]);
                    break;
                case ID_EXCHANGE_POS:
                    attackInfo.SetReadyForShooting();
                    break;
                case ID_EXPLODE_SCATTER: //散弹等待普通攻击
                    CheckAttackTrigger2(attackInfo, fireInfo[2]);

                    break;

                case ID_EXTRA_DMG: //额外伤害等待普通攻击
                    var etxtraDmgWaitId = fireInfo[1];
                    CheckAttackTrigger2(attackInfo, etxtraDmgWaitId);
                    break;

                case ID_BLACK_HOLE:
                    CheckAttackTrigger2(attackInfo, fireInfo[2]);
                    break;

                case ID_CONNECT:
                    CheckAttackTrigger2(attackInfo, fireInfo[2]);
                    break;
                case ID_HPMAX: //增加血上限 等待普攻
                    var hpMaxWaitId = fireInfo[1];
                    CheckAttackTrigger2(attackInfo, hpMaxWaitId);
                    break;
                case ID_HEROHEAD:
                    var heroHeadWaitId = fireInfo[1];
                    CheckAttackTrigger3(attackInfo, heroHeadWaitId);
                    break;
                case ID_SHOW_ONCE:
                    var instantId = fireInfo[1];
                    CheckAttackTrigger2(attackInfo, instantId);
                    break;
                case ID_SHOW_EFFECT:
                    var ShowId = fireInfo[1];
                    CheckAttackTrigger2(attackInfo, ShowId);
                    break;

                case ID_SHOW_SUPPORT:
                    var supportWaitetId = fireInfo[1];
                    CheckAttackTrigger3(attackInfo, supportWaitetId);
                    break;

                case ID_SHOW_DEFENCE_GUN:
                    var def_waitId = fireInfo[1];
                    CheckAttackTrigger3(attackInfo, def_waitId);
                    break;
                default:
                {
                    // Drops the just-queued info from both the list and the map; deleteCount keeps
                    // the buff search index aligned.
                    attackInfos.Remove(attackInfo);
                    relatedAttackDic.Remove(fireInfo[1]);
                    deleteCount++;
                }
                    break;
            }
        }

        ListPool<AttackInfo>.Release(curAttackInfos);
        return InvokeResult.Success;
    }

    /// <summary>
    /// 检查
    /// </summary>
    /// <param name="info"></param>
    /// <param name="arr"></param>
    /// <param name="relatedAttackIndex"></param>
    private void CheckAttackTrigger(AttackInfo info, int[] arr, int relatedAttackIndex, int triggerIndex)
    {
        // Trigger rule taken from arr[triggerIndex]. If that element is missing or 1, the attack
        // is ready now. If it is 2 and the related id is positive, the attack waits for the hit of
        // that attack while it is pending and not yet hit. Any other value means ready now.
        // Example: a heal with element 4 = 2 and element 1 = 57 waits for attack 57; with element
        // 4 = 1 it fires at once.
        if (arr.Length <= triggerIndex || arr[triggerIndex] == 1)
        {
            info.SetReadyForShooting();
        }
        else if (arr[triggerIndex] == 2 && arr[relatedAttackIndex] > 0)
        {
            // 等待相关攻击，可能被某些原因dodge掉
            var riskAttackInfo = FindRelatedAttact(arr[relatedAttackIndex]);
            if (riskAttackInfo != null && !riskAttackInfo.IsHit)
                riskAttackInfo.WaitForHit(info.SetReadyForShooting); //检查依赖的攻击
            else
                info.SetReadyForShooting();
        }
        else
        {
            info.SetReadyForShooting();
        }
    }

    /// <summary>
    /// An id of 0 or less means no dependency. Otherwise the attack waits for the named attack's
    /// hit if it is still pending and not yet hit. A positive shootDelay is applied once the
    /// trigger is met instead of readiness being immediate.
    /// </summary>
    private void CheckAttackTrigger2(AttackInfo info, int waitFireId, float shootDelay = -1f)
    {
        if (waitFireId <= 0)
        {
            if (shootDelay > 0)
            {
                info.SetShootDelay(shootDelay);
            }
            else
            {
                info.SetReadyForShooting();
            }

            return;
        }

        AttackInfo riskAttackInfo = FindRelatedAttact(waitFireId);
        if (riskAttackInfo != null && !riskAttackInfo.IsHit)
        {
            // 等待命中时才可以进入射击
            riskAttackInfo.WaitForHit(() =>
            {
                if (shootDelay > 0)
                {
                    info.SetShootDelay(shootDelay);
                }
                else
                {
                    info.SetReadyForShooting();
                }
            });
        }
        else
        {
            info.SetReadyForShooting();
        }
    }

    /// <summary>
    /// Like CheckAttackTrigger2 but keyed to the related attack's start, not its hit, so hero heads
    /// and tips appear when the linked attack begins.
    /// </summary>
    private void CheckAttackTrigger3(AttackInfo info, int waitFireId, float shootDelay = -1f)
    {
        if (waitFireId <= 0)
        {
            if (shootDelay > 0)
            {
                info.SetShootDelay(shootDelay);
            }
            else
            {
                info.SetReadyForShooting();
            }

            return;
        }

        AttackInfo riskAttackInfo = FindRelatedAttact(waitFireId);
        if (riskAttackInfo != null && !riskAttackInfo.IsStart)
        {
            // 等待开始时才可以进入射击
            riskAttackInfo.WaitForStart(() =>
            {
                if (shootDelay > 0)
                {
                    info.SetShootDelay(shootDelay);
                }
                else
                {
                    info.SetReadyForShooting();
                }
            });
        }
        else
        {
            info.SetReadyForShooting();
        }
    }

    /// <summary>
    /// Element 6 equal to 1 links and any other value unlinks. Element 7 selects the chain type: 2,
    /// 1 and 3 map to effect ids 301, 302 and 34 on both ships, shown with duration -1 and taken
    /// off again on unlink, and the line effect between the two ships is added or removed with the
    /// same type.
    /// </summary>
    public void ReleaseChain(AttackInfo atkInfo)
    {
        var fireInfo = atkInfo.FireInfo;
        var isLink = fireInfo[6] == 1; //连接还有断开，isLink为true的时候需要挂接特效，播放连接动画， 为false的时候需要 停止特效动画

        var attackerUuid = fireInfo[4];
        var defenderUuid = fireInfo[5];
        var chainType = fireInfo[7]; //1红色 2蓝色
        var attacker = GetShipByUuid(attackerUuid);
        var defender = GetShipByUuid(defenderUuid);
        if (isLink)
        {
            //显示在两个飞机上
            if (chainType == 2)
            {
                attacker.EffectHelper.ShowEffectByEffId(301, -1f);
                defender.EffectHelper.ShowEffectByEffId(301, -1f);
            }
            else if (chainType == 1)
            {
                attacker.EffectHelper.ShowEffectByEffId(302, -1f);
                defender.EffectHelper.ShowEffectByEffId(302, -1f);
            }
            else if (chainType == 3)
            {
                attacker.EffectHelper.ShowEffectByEffId(34, -1f);
                defender.EffectHelper.ShowEffectByEffId(34, -1f);
            }

            //播放连线动画
            BattleEffectSystem.Instance.ShowLineEffect(chainType, attacker.ShipObject.transform, defender.ShipObject.transform);
        }
        else
        {
            if (chainType == 2)
            {
                attacker.EffectHelper.RemoveByEffId(301);
                defender.EffectHelper.RemoveByEffId(301);
            }
            else if (chainType == 1)
            {
                attacker.EffectHelper.RemoveByEffId(302);
                defender.EffectHelper.RemoveByEffId(302);
            }
            else if (chainType == 3)
            {
                attacker.EffectHelper.RemoveByEffId(34);
                defender.EffectHelper.RemoveByEffId(34);
            }

            //停止
            BattleEffectSystem.Instance.RemoveLineEffect(chainType, attacker.ShipObject.transform, defender.ShipObject.transform);
        }
    }

    /// <summary>
    /// Anchor transform for the black-hole effect.
    /// </summary>
    public Transform GetBlackHole()
    {
        return _battleMidEffect;
    }

    /// <summary>
    /// Clears the background effect layer, then loads the aurora prefab for scene id 1 or 2; any
    /// other id leaves the layer empty. SetParent with true keeps the prefab's world placement.
    /// </summary>
    public void SetSceneEffect(int sceneID)
    {
        ResetSceneEffect();
        if (sceneID == 1)
        {
            var arora = JDResources.LoadInstance<GameObject>(SceneAuroraAssetPath);
            arora.transform.SetParent(_battleBgEffect, true); //在战斗界面显示极光
        }

        if (sceneID == 2)
        {
            var arora2 = JDResources.LoadInstance<GameObject>(SceneAuroraAssetPath2);
            arora2.transform.SetParent(_battleBgEffect, true);
        }
    }

    /// <summary>
    /// Removes every background scene effect; Reset and SetSceneEffect rely on it.
    /// </summary>
    private void ResetSceneEffect()
    {
        if (_battleBgEffect.childCount > 0)
        {
            _battleBgEffect.DestroyChildren();
        }
    }

    /// <summary>
    /// The effect system instance is installed before Reset, because Reset clears
    /// _BattleEffectSystem.Instance. The report must be stored before InitSkipAndAccel, whose
    /// checks read its battle type. Updates are enabled last, after the background is chosen.
    /// </summary>
    void OnShow(P_Battle battleLog, System.Action onFinish = null)
    {
        _BattleEffectSystem.SetInstance(_battleEffectSystem);
        Reset();
        _speedLine.SetActive(false);
        _speedLine.SetActive(true);
        _onFinish = onFinish;
        _battleLog = battleLog;

        _mid = _battleLog.mid;
        InitSkipAndAccel();

        if (_battleLog != null)
        {
            if (_battleLog.btype == 100)
            {
                EventCenter.Instance.RebelBattleEnd.Broadcast(_battleLog);
            }
        }

        ChooseRandomBattleBg();
        enableUpdate = true;
    }

    /// <summary>
    /// Escape ships are looked up in the runtime list before the report, since only the list holds
    /// them. It returns null when no report is loaded.
    /// </summary>
    public P_ShipFightingInfo GetShipInfoByUuid(int shipUuid)
    {
        if (_battleLog == null)
            return null;
        for (int i = 0; i < _allEscapeShipInfo.Count; i++)
        {
            if (_allEscapeShipInfo[i].ship_uuid == shipUuid)
            {
                return _allEscapeShipInfo[i];
            }
        }

        return _battleLog.GetShipByUuid(shipUuid);
    }

    /// <summary>
    /// Stops playback, drops the report and leaves the scene, running the finish callback once.
    /// </summary>
    public void Exit()
    {
        Reset();
        _battleLog = null;
        ReturnToPreScene();
    }


    /// <summary>
    /// Unless skipping is allowed, the button is locked until _canNextRoundTs and shows the
    /// remaining whole seconds rounded up; for example 3.2 s left shows 3. Otherwise it turns on
    /// fast-forward until the next SetNextRound and clears live effects. With no report loaded it
    /// exits.
    /// </summary>
    private void OnClickNextRound()
    {
        if (!(ShowSkipBtn() && CanSkipBattle()) && Time.time < _canNextRoundTs)
        {
            var coolDownSec = Mathf.CeilToInt(_canNextRoundTs - Time.time);
            MessageManager.Show(Lang.Get("{0}秒后可跳过本轮战斗", coolDownSec));
            return;
        }

        _accelToNextRound = true;

        if (_battleLog == null)
        {
            Exit();
            return;
        }

        MessageManager.Show(Lang.Get("正在快进到下一轮"));
        ClearAllFireInfo();
    }

    public bool IsAccToNextRound()
    {
        return _accelToNextRound;
    }

    /// <summary>
    /// Only visual effects are cleared here; the queued attacks are flushed by LogicUpdate while
    /// fast-forward is on.
    /// </summary>
    private void ClearAllFireInfo()
    {
        _BattleEffectSystem.Instance.Clear();
    }

    /// <summary>
    /// Seconds to hold before the next fire entry; set by support and defence-gun tips and counted
    /// down in SetNextFire.
    /// </summary>
    private float _pauseBattleTime;

    class RowAndCol
    {
        public int row;
        public int col;

        public RowAndCol(int row, int col)
        {
            this.row = row;
            this.col = col;
        }
    }
}
