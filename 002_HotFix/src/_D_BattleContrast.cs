/*
 * Shows the post-battle result dialog: a defeat or victory banner, rewards, commander experience
 * and challenge score, per-team ship experience bars, and tabs for fleet, damage comparison and
 * power promotion. OnShow (for a battle log) and OnShowSweep (which builds its own winning log)
 * both call Reset, then ShowPrize, ShowTab1, SetFailPromote, SetButtons and SetContrastShow in
 * that order. These steps share _battleLog, rebelState and _tabIndex. Panels appear after
 * staggered delays that run as coroutines, and Update animates ship experience gains frame by
 * frame once _showExpAnimation is set. OnClose resets the per-show flags, leaves the battle scene
 * unless a replay was requested, and broadcasts a reward event for btype 100.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_BattleContrast : Dialog
{
    /// <summary>
    /// True only when shown through OnShow from a battle; OnClose then calls _Battle.Instance.Exit
    /// unless a replay was started. OnShowSweep and DontReturnBeforScene clear it.
    /// </summary>
    private bool _inBattleScene;

    //Root图片
    private GameObject[] _views;

    //经验值显示
    private Text _textExp;

    //头像
    private Image _imgHeadIcon;

    //右上角的舰队信息
    private Transform _ships;

    //右下角的获得奖励
    private Transform _prizes;

    //底部的按钮们
    private Transform _buttons;

    //重来按钮
    private Button _btnReplay;

    //下一关
    private Button _btnNext;
    /// <summary>
    /// Slot counts of the prize grid and the ship panel; InitPrizeList and InitShipExpList read
    /// this many children, and every per-slot list below is indexed in parallel by slot number.
    /// </summary>
    private const int MaxPrizes = 8;
    private const int MaxShips = 6;

    /// <summary>
    /// Semi-transparent white that ShowPrize gives every prize frame before filling; filled slots
    /// switch to opaque white, so empty slots stay dimmed.
    /// </summary>
    private readonly Color _colorTrans = new Color(1, 1, 1, 0.19607843f);

    //奖励Icon框中的图片
    private readonly List<Image> _prizeIcons = new List<Image>(MaxPrizes);

    //奖励数字
    private readonly List<Text> _prizeTexts = new List<Text>(MaxPrizes);
    /// <summary>
    /// Frame images of the prize slots, tinted by ShowPrize to mark used and empty slots.
    /// </summary>
    private readonly List<Image> _prizeIconBgs = new List<Image>(MaxPrizes);

    //舰船品质背景
    private readonly List<Image> _prizeIconQuas = new List<Image>(MaxPrizes);

    /// <summary>
    /// Click targets of the prize slots; the same child also supplies _prizeIcons, and ShowPrize
    /// replaces each listener with one opening the tooltip for that slot's reward.
    /// </summary>
    private readonly List<Button> _itemBtn = new List<Button>();
    /// <summary>
    /// Per-slot parts of the ship panel, filled by InitShipExpList; ShipLvUpInfo.ShipIndex indexes
    /// all of these lists.
    /// </summary>
    private readonly List<GameObject> _shipObjects = new List<GameObject>(MaxShips);
    private readonly List<Image> _shipIcons = new List<Image>(MaxShips);
    private readonly List<Image> _shipTypeIcons = new List<Image>(MaxShips);
    private readonly List<Text> _shipNames = new List<Text>(MaxShips);
    private readonly List<Slider> _shipExpSliders = new List<Slider>(MaxShips);
    private readonly List<Text> _shipExpTexts = new List<Text>(MaxShips);

    //结果对话框的头Tab
    private Transform _resultTabTransform;

    //当前Tab页
    private int _tabIndex = TabIndex.NoneTab;

    /// <summary>
    /// Seconds each part waits before it appears, passed to Delay; prizes and buttons come last,
    /// and ship experience animation starts after _expShowTime.
    /// </summary>
    private readonly float _shipsShowTime = 0.5f;
    private readonly float _blockShowTime = 0.5f;
    private readonly float _scoreShowTime = 0.5f;
    private readonly float _prizeShowTime = 0.9f;
    private readonly float _expShowTime = 0.8f;
    private readonly float _btnShowTime = 0.9f;

    //这些是Tab切换按钮所在的状态
    //队伍信息
    private Button _btnTeamNext;
    private Button _btnTeamLast;
    private Text _textShipTeam;

    //经验值变动条
    private Slider _playerSliderExp;

    //TAB内容集
    private GameObject[] _tabRoot;

    //三个标签页
    private HorizontalLayoutGroup _layoutGroup;

    // 底下的 tab 按钮
    private Button[] _tabBtns;
    private UnityEngine.UI.Text[] _tabBtnText;
    private Image[] _tabBtnImage;

    // 伤害对比面板1上方
    private Slider _sliderMyDamage;
    private Slider _sliderEnemyDamage;

    // 伤害对比面板2上方
    private Slider _sliderMyKill;
    private Slider _sliderEnemyKill;

    // 详细信息面板
    private GameObject _objContrastDetailPanel;
    private ListView _listviewDetail;
    private _BattleContrastPanel _damagePanel;

    //显示 挑战积分
    private Text _textScore;
    private Image _imgScoreHeadIcon;
    private Slider _sliderScore;

    private GameObject _objDetail;
    private readonly Vector3 _originPercentTextPos = new Vector3(-285f, 34f, 0f);

    /// <summary>
    /// Set by a delayed callback in ShowShipExp; while false, Update returns at once, so the
    /// experience bars hold their starting values.
    /// </summary>
    private bool _showExpAnimation;

    /// <summary>
    /// Ship bars still animating; Update removes an entry once its whole gain has been shown, and
    /// switching teams clears and refills the list.
    /// </summary>
    private readonly List<ShipLvUpInfo> _shipLvUpInfos = new List<ShipLvUpInfo>(MaxShips);
    /// <summary>
    /// Set by the replay button before Close so that OnClose keeps the battle scene; OnClose clears
    /// it afterwards.
    /// </summary>
    private bool _doReplay;
    private P_Battle _battleLog;
    /// <summary>
    /// True for OnShowSweep; OnClose passes it with the log in the reward broadcast.
    /// </summary>
    private bool _isSweep;
    /// <summary>
    /// Fallback side names handed to the damage panel when it computes the comparison.
    /// </summary>
    private string _leftDefaultName;
    private string _rightDefaultName;
    /// <summary>
    /// _hasShownDamageSliderAnime makes RefreshTab compute and animate the damage comparison only
    /// the first time that tab opens per showing; OnClose clears both flags.
    /// </summary>
    private bool _hasShownDamageSliderAnime;
    private bool _hasShownKillSliderAnime;
    private _PromotePowerUi _PowerUI;
    private GameObject _bgGo;
    /// <summary>
    /// Stage state read by OnShow at index mid - 1 when btype is 100, null for other battle types
    /// there; its power_up chooses between the damage tab and the power-promotion tab after a loss.
    /// </summary>
    private P_Rebel_state rebelState;

    /// <summary>
    /// Fraction of the current level's span added per second; at 0.5 a bar takes about two seconds
    /// to fill one level.
    /// </summary>
    private const float ExpAnimationSpeed = 0.5f;//经验动画速度

    /// <summary>
    /// The owner's ships grouped by team_id, with _teamIds keeping the order in which teams first
    /// appear in ship_info; the team switch buttons step through that order.
    /// </summary>
    private readonly Dictionary<int, List<P_ShipFightingInfo>> _shipsByTeam = new Dictionary<int, List<P_ShipFightingInfo>>();
    /// <summary>
    /// Team name entries belonging to the owner, keyed by team_id, used to label the team currently
    /// shown.
    /// </summary>
    private readonly Dictionary<int, P_RelateTeamInfo> _teamInfosDict = new Dictionary<int, P_RelateTeamInfo>();
    public List<int> _teamIds = new List<int>(3);

        
    /// <summary>
    /// Tab numbers match indices into _tabRoot, _tabBtns, _tabBtnText and _tabBtnImage; NoneTab
    /// marks that no tab has been shown yet in this showing.
    /// </summary>
    internal static class TabIndex
    {
        public static int NoneTab = -1;
        public static int TabFleet = 0;
        public static int TabDamageConstrast = 1;
        public static int TabPowerPromote = 2;
    }

    /// <summary>
    /// Local positions for the close and next buttons: centred when only one button shows, split
    /// left and right when next is shown.
    /// </summary>
    internal static class ButtonPos
    {
        public static Vector3 Center = Vector3.zero;
        public static Vector3 Left = new Vector3(-140f, 0f, 0f);
        public static Vector3 Right = new Vector3(140f, 0f, 0f);
    }

    private Text _textNubPercent;
    private Slider _sliderProcess;
    //星级动画关键步骤度量值
    private readonly float _starSeqTime = 2.0f;
    private readonly float _starSeqFinishTime = 0.5f;
    private readonly float _firstStepPercent = 100.0f;
    private readonly float _secondStepPercent = 150.0f;
    private readonly float _maxHpPercent = 200.0f;
    private readonly float _firstStepSliderValue = 0.25f;
    private readonly float _secondStepSliderValue = 0.75f;
    private Sequence _seq;
    private readonly float _starDelayTime;
    /// <summary>
    /// team_id whose ships fill the panel; 0 means the owner had no team in the log, which makes
    /// team switching do nothing.
    /// </summary>
    private int _curTeamId;
    private GameObject _promoteUi;
    /// <summary>
    /// Looks up every widget by name or path. _views holds the defeat banner at 0 and the victory
    /// banner at 1, so a result of 0 or 1 picks its banner directly.
    /// </summary>
    protected override void InitRef()
    {
        _inBattleScene = false;
        _views = new GameObject[]{cuh.Get<GameObject>("Defeat"), cuh.Get<GameObject>("Victory")};

        _textExp = cuh.Get<Text>("TextExp");
        _imgHeadIcon = cuh.Get<Image>("ImageHeadIcon");

        _ships = cuh.Get<Transform>("01Root");
        _prizes = cuh.Get<Transform>("Root_Prizes");
        _buttons = cuh.Get<Transform>("Root_Btns");

        _btnReplay = cuh.Get<Button>("ButtonPlay");
        _btnNext = cuh.Get<Button>("ButtonNextStage");
        _textNubPercent = cuh.Get<Text>("NubWin");
        _sliderProcess = cuh.Get<Slider>("SliderMe");
        _promoteUi = cuh.Get<GameObject>("Root_PromoteUI");


        _btnTeamNext = cuh.Button("Btn_NextTeam");
        _btnTeamLast = cuh.Button("Btn_LastTeam");
        _textShipTeam = cuh.Text("Text_ShipTeam");

        _textScore = cuh.Get<Text>("TextScore");
        _imgScoreHeadIcon = cuh.Get<Image>("ScoreHeadIcon");
        _sliderScore = cuh.Get<Slider>("SliderScore");

        // The first root is the same 01Root object as _ships, so the fleet tab and the ship panel
        // hide and show together.
        _tabRoot = new GameObject[]{cuh.Get<GameObject>("01Root"), cuh.Get<GameObject>("02Root"), cuh.Get<GameObject>("04Root")};

        _layoutGroup = transform.Find<HorizontalLayoutGroup>("Main/Detail/Button", true);
        _tabBtns = new Button[]
        {
            transform.Find<Button>("Main/Detail/Button/01", true),
            transform.Find<Button>("Main/Detail/Button/02", true),
            transform.Find<Button>("Main/Detail/Button/04", true)
        };

        // The text elements are found as JDText and stored in the Text array that RefreshTab
        // recolours.
        _tabBtnText = new JDText[]
        {
            _tabBtns[0].transform.Find<JDText>("Text", true)
            , _tabBtns[1].transform.Find<JDText>("Text", true)
            , _tabBtns[2].transform.Find<JDText>("Text", true)
        };

        _tabBtnImage = new Image[]
        {
            _tabBtns[0].transform.GetComponent<Image>()
            , _tabBtns[1].transform.GetComponent<Image>()
            , _tabBtns[2].transform.GetComponent<Image>()
        };

        _sliderMyDamage = transform.Find<Slider>("Main/Detail/02Root/02Title_Inf/SliderMyDamage", true);
        _sliderEnemyDamage = transform.Find<Slider>("Main/Detail/02Root/02Title_Inf/SliderEnemyDamage", true);
        _sliderMyKill = transform.Find<Slider>("Main/Detail/03Root/03Title_Inf/SliderMyKill", true);
        _sliderEnemyKill = transform.Find<Slider>("Main/Detail/03Root/03Title_Inf/SliderEnemyKill", true);
        _objContrastDetailPanel = cuh.Get<GameObject>("ContrastDetailPanel");
        _listviewDetail = ListView.Create<_BattleContrastDetailItem>(_objContrastDetailPanel.transform.Find("Main/Scroll View"));

        _spriteSelectTabBtn = cuh.Sprite("SelectBtnSprite");
        _spriteUnselectTabBtn = cuh.Sprite("UnselectBtnSprite");

        // The damage panel receives both damage sliders plus the shared detail panel and list
        // view; RefreshTab later feeds it the battle log.
        _damagePanel = new _BattleContrastPanel();
        _damagePanel.PerItemHeight = 42f;
        _damagePanel.InitDamagePanel(
            transform.Find("Main/Detail/02Root/Inf/Scroll View"), _sliderMyDamage, _sliderEnemyDamage,
            _objContrastDetailPanel, _listviewDetail, this, 5);
        _playerSliderExp = cuh.Get<Slider>("SliderExp");

        _objDetail = cuh.Get<GameObject>("Detail");
        _bgGo = transform.Find<GameObject>("Main/Bg1", true);

        // The power-promotion behaviour lives on the third tab root, so selecting that tab shows
        // what ShowTab1 filled in after a loss.
        _PowerUI = _tabRoot[2].gameObject.AddBehaviour<_PromotePowerUi>();

    }

    private bool CloseFailPromote = true;
    public override bool IsFullScreen()
    {
        return true;
    }

    public override bool ShouldHideScene()
    {
        return false;
    }

    /// <summary>
    /// Builds the per-slot lists from the transforms InitRef found; each list gets its entries only
    /// here, so later code indexes them directly.
    /// </summary>
    protected override void OnCreate()
    {
        InitButtons();
        InitPrizeList();
        InitShipExpList();
    }

    /// <summary>
    /// Order matters: _doReplay is read before it is cleared, so a replay started from this dialog
    /// keeps the battle running, while any other close exits the battle when the dialog came from
    /// one.
    /// </summary>
    protected override void OnClose()
    {
        _showExpAnimation = false;
        _hasShownDamageSliderAnime = false;
        _hasShownKillSliderAnime = false;
        if(_inBattleScene && !_doReplay)
        {
            _Battle.Instance.Exit();
        }

        _doReplay = false;
        _damagePanel.StopSlidersAnime();
        if(_battleLog != null && _battleLog.btype == 100)//黑雾要塞战斗后才会触发_e_rebel_battle_get_rewards
        {
            EventCenter.Instance.RebelBattleGetRewards.Broadcast(_battleLog, _isSweep);
        }

        // Resetting to NoneTab lets the next RefreshTab treat the fleet tab as opened for the
        // first time.
        _tabIndex = TabIndex.NoneTab;
    }

    void InitButtons()
    {
        // Replay marks _doReplay before Close so that OnClose skips Exit, then hides every dialog
        // and restarts the battle.
        _btnReplay.onClick.AddListener(() =>
        {
            _doReplay = true;
            Close();
            DialogManager.SetAllDialogsVisible(false);
            _Battle.Instance.Replay();
        });

        _btnNext.onClick.AddListener(() =>
        {
            Close();
            // Only stages below Cfg.Rebel.MaxMid mark a next stage to open.
            if(_battleLog.mid < Cfg.Rebel.MaxMid)
            {
                //显示下一关通知
                int pos = _battleLog.mid + 1;
                // Example: closing after stage mid 5 sets NeedOpenNextStage to 6.
                Singleton<StageInfo>.Instance.NeedOpenNextStage = pos;
            }
        });

        _btnTeamNext.onClick.AddListener(() =>
        {
            ShowShipExpSwitchTeam(1);
        });

        _btnTeamLast.onClick.AddListener(() =>
        {
            ShowShipExpSwitchTeam(-1);
        });

        // curTabIndex copies i so each listener keeps its own tab number rather than the loop
        // variable's final value.
        for(int i = 0, size = _tabBtns.Length; i < size; i++)
        {
            var curTabIndex = i;
            _tabBtns[i].onClick.AddListener(() =>
            {
                RefreshTab(curTabIndex);
            });
        }
    }

    /// <summary>
    /// Each of the MaxShips children of 01Root/Main is one ship slot whose children 1 to 5 hold
    /// icon, exp slider, type icon, name and exp text, in that order.
    /// </summary>
    void InitShipExpList()
    {
        var tranFind = _ships.Find("Main");
        for(int i = 0; i < MaxShips; i++)
        {
            var tran = tranFind.GetChild(i);
            if(tran)
            {
                _shipObjects.Add(tran.gameObject);
                _shipIcons.Add(tran.GetChild(1).GetComponent<Image>());
                _shipExpSliders.Add(tran.GetChild(2).GetComponent<Slider>());
                _shipTypeIcons.Add(tran.GetChild(3).GetComponent<Image>());
                _shipNames.Add(tran.GetChild(4).GetComponent<Text>());
                _shipExpTexts.Add(tran.GetChild(5).GetComponent<Text>());
            }
        }
    }

    /// <summary>
    /// Each prize slot's child 0 is the frame, child 1 both the icon and its button, child 2 the
    /// quality frame and child 3 the count text.
    /// </summary>
    void InitPrizeList()
    {
        //战斗结束后影响奖励显示
        var tranFind = _prizes.Find("Main");
        for(int i = 0; i < MaxPrizes; i++)
        {
            var tran = tranFind.GetChild(i);
            _prizeIconBgs.Add(tran.GetChild(0).GetComponent<Image>());
            _itemBtn.Add(tran.GetChild(1).GetComponent<Button>());
            _prizeIcons.Add(tran.GetChild(1).GetComponent<Image>());
            _prizeIconQuas.Add(tran.GetChild(2).GetComponent<Image>());
            _prizeTexts.Add(tran.GetChild(3).GetComponent<Text>());
        }
    }

    /// <summary>
    /// Builds a winning log (win 1, btype 100, three stars) around the given rewards and ships,
    /// with only the current user in relate_uinfo, then runs the same display steps as OnShow.
    /// _inBattleScene stays false, so closing does not exit a battle.
    /// </summary>
    public void OnShowSweep(List<P_RobInfo> _rob_info, List<P_ShipFightingInfo> ship_info, Action<int> _callback)
    {
        Reset();
        _isSweep = true;
        _battleLog = null;
        _inBattleScene = false;
        P_Battle log = new P_Battle
        {
            win = 1,
            btype = 100,
            rob_info = _rob_info,
            ship_info = ship_info,
            star = 3,
            relate_uinfo = new Dictionary<string, P_RelateUinfo>
            {
                {
                    User.Uid.ToString(), new P_RelateUinfo
                    {
                        uid = User.Uid, uphoto = Uinfo.Instance.Player.Info.uphoto, uname = Uinfo.Instance.Player.Info.uname
                    }
                }
            }
        };
        _battleLog = log;

        // Since win is 1 here, b is 1: the else-branch sound plays, the victory banner shows, and
        // SetButtons in sweep mode hides replay and next.
        var b = log.win;
        if(b == 0)
        {
            Game.Instance.AudioManager.PlaySound(AudioType.SoundEffect, 37);
        }
        else
        {
            Game.Instance.AudioManager.PlaySound(AudioType.SoundEffect, 36);
        }

        _views[b].SetActive(true);
        _views[1 - b].SetActive(false);

        ShowPrize(User.Uid, log);
        ShowTab1(User.Uid, log, b);
        SetFailPromote(b, log);
        SetButtons(log, true);
        //设置战斗界面中间的对比细节
        SetContrastShow(false, b);
    }

    /// <summary>
    /// result is 1 for a win as seen by the viewer and 0 otherwise; watchDefSide flips the log's
    /// win so a defender sees its own outcome.
    /// </summary>
    public void OnShow(int owner, P_Battle battleLog, bool watchDefSide = false, string leftDefaultName = "", string rightDefaultName = "")
    {
        Reset();
        this._battleLog = battleLog;
        _leftDefaultName = leftDefaultName;
        _rightDefaultName = rightDefaultName;

        _isSweep = false;
        _btnReplay.gameObject.SetActive(true);
        _btnNext.gameObject.SetActive(false);

        _inBattleScene = true;
        var result = battleLog.win;
        if (watchDefSide)
        {
            result = 1 - result;
        }

        // For btype 100 the stage state is read at mid - 1, so mid is used as a 1-based stage
        // number.
        if(battleLog.btype == 100)
        {
            rebelState = Singleton<StageInfo>.Instance.RebelStatesInfo[battleLog.mid - 1];
        }
        else
        {
            rebelState = null;
        }

        // A loss opens the damage comparison tab, or the power-promotion tab when the stage has
        // power_up; a win opens the fleet tab. The choice is stored in _tabIndex and applied by
        // SetContrastShow.
        if (result == 0)
        {
            Game.Instance.AudioManager.PlaySound(AudioType.SoundEffect, 37);
            _views[0].SetActive(true);
            _views[1].SetActive(false);
            if(rebelState == null || rebelState.power_up == 0)
            {
                _tabIndex = TabIndex.TabDamageConstrast;
            }
            else
            {
                _tabIndex = TabIndex.TabPowerPromote;
            }
        }
        else
        {
            Game.Instance.AudioManager.PlaySound(AudioType.SoundEffect, 36);
            _views[1].SetActive(true);
            _views[0].SetActive(false);
            _tabIndex = TabIndex.TabFleet;
        }

        ShowPrize(owner, battleLog);
        ShowTab1(owner, battleLog, result);
        SetFailPromote(result, battleLog);
        SetButtons(battleLog);
        //设置战斗界面中间的对比细节
        SetContrastShow(battleLog.round_kill_hp_detail != null && battleLog.round_lost_hp_detail != null, result);
    }

    /// <summary>
    /// Decides which of replay, next and close show and where close sits. Sweeps and btype 101 show
    /// only a centred close. A btype 100 stage won exactly once, with no stage reward, no unlocked
    /// building position and chapter above 3, shows replay and next, with next on the right and
    /// close on the left. Other cases show replay and a centred close.
    /// </summary>
    void SetButtons(P_Battle battleLog, bool isSweep = false)
    {
        if (isSweep)
        {
            _btnReplay.gameObject.SetActive(false);
            _btnNext.gameObject.SetActive(false);
            BtnClose.transform.localPosition = ButtonPos.Center;
        }
        else if (battleLog.btype == 100 && Singleton<StageInfo>.Instance.RebelStatesInfo[battleLog.mid - 1].win_count == 1 &&//黑雾要塞第一次击破 
                Cfg.Rebel.GetRebelReward(battleLog.mid) == null &&
                Cfg.Rebel.GetUnlockBuildingPos(battleLog.mid) == 0 &&
                Cfg.Rebel.GetRebelDugeonData(battleLog.mid).chapter >3)
        {
            _btnReplay.gameObject.SetActive(true);
            _btnNext.gameObject.SetActive(true);
            _btnNext.transform.localPosition = ButtonPos.Right;
            BtnClose.transform.localPosition = ButtonPos.Left;
        }
        else if(battleLog.btype == 101)
        {
            _btnReplay.gameObject.SetActive(false);
            _btnNext.gameObject.SetActive(false);
            BtnClose.transform.localPosition = ButtonPos.Center;
        }
        else
        {
            _btnReplay.gameObject.SetActive(true);
            _btnNext.gameObject.SetActive(false);
            BtnClose.transform.localPosition = ButtonPos.Center;
        }

        if(battleLog.btype == 101)//序列打捞战斗退出按钮特殊提示
        {
            // The clickable effect is added only when none is attached yet and is removed for
            // other battle types, so repeated showings do not stack effects.
            if(EffectManager.FindEffect<EffectDialogClickable>(BtnClose.transform, EffectType.TaskReward) == null)
            {
                new EffectDialogClickable(BtnClose.transform, EffectType.TaskReward);
            }
        }
        else
        {
            var ede = EffectManager.FindEffect<EffectDialogClickable>(BtnClose.transform, EffectType.TaskReward);
            if(ede != null)
            {
                ede.DestroyEffect();
            }
        }

        // The whole button row stays hidden for _btnShowTime, so it cannot be pressed while the
        // other parts are still appearing.
        _buttons.gameObject.SetActive(false);
        Delay(_btnShowTime, () =>
        {
            _buttons.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Waits delay seconds and then runs callback, skipping a null callback; Reset's
    /// StopAllCoroutines cancels waits still pending, so reveals from a previous showing do not
    /// fire during a new one.
    /// </summary>
    IEnumerator DoDelay(float delay, Action callback)
    {
        yield return new _WaitForSeconds(delay);
        if(callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// All staggered reveals go through this, so they all run as coroutines of this behaviour and
    /// are cancelled together by Reset.
    /// </summary>
    public void Delay(float delay, Action callback)
    {
        StartCoroutine(DoDelay(delay, callback));
    }

    /// <summary>
    /// 获取当前显示的队伍在可选队伍中对应的下标，用于切换队伍
    /// </summary>
    /// <returns></returns>
    int GetCurrentIndex()
    {
        for(int i = 0; i < _teamIds.Count; i++)
        {
            if(_curTeamId == _teamIds[i])
            {
                return i;
            }
        }

        // A team id not found in _teamIds, including 0, falls back to index 0.
        return 0;
    }

    //tab1需要解析胜负，视结果显示；tab2和tab3可直接使用  
    void ShowTab1(int owner, P_Battle battleLog, int result)
    {
        // After a loss only the power-promotion UI is filled, and only when the stage has
        // power_up; closing from it closes this dialog. After a win the ship experience panel is
        // built.
        if(result == 0)
        {
            if(rebelState != null && rebelState.power_up != 0)
            {
                _PowerUI.OnShow(battleLog, delegate ()
                {
                    Close();
                });
            }
        }
        else
        {
            ShowShipExp(owner, battleLog);
        }
    }

    /// <summary>
    /// Groups the owner's ships by team, shows up to six ships of the first team met in ship_info,
    /// and queues their experience animation. Ships of another uid or with team_id 0 are ignored;
    /// with no qualifying team the slots stay hidden and no animation is queued.
    /// </summary>
    void ShowShipExp(int owner, P_Battle battleLog)
    {
        JDDebug.Dump(battleLog.ship_info);
        for(int i = 0; i < MaxShips; i++)
        {
            _shipObjects[i].SetActive(false);
        }

        // Clearing all four collections first keeps ships and teams from a previous showing out of
        // this one.
        _shipLvUpInfos.Clear();
        _shipsByTeam.Clear();
        _teamInfosDict.Clear();
        _teamIds.Clear();

        //将在线舰和技术舰按照队伍分开
        List<P_ShipFightingInfo> ships = battleLog.ship_info;

        for(int seq = 0; seq < ships.Count; seq++)
        {
            P_ShipFightingInfo info = ships[seq];
            if(info.uid == owner && info.team_id != 0)
            {
                if(_shipsByTeam.ContainsKey(info.team_id))
                {
                    _shipsByTeam[info.team_id].Add(info);
                }
                else
                {
                    _shipsByTeam.Add(info.team_id, new List<P_ShipFightingInfo> { info });
                    _teamIds.Add(info.team_id);
                }
            }
        }

        // A null team_names is treated as empty, leaving every team with the plain label.
        List<P_RelateTeamInfo> relateTeams = battleLog.team_names ?? new List<P_RelateTeamInfo>();

        for(int teamseq = 0; teamseq < relateTeams.Count; teamseq++)
        {
            P_RelateTeamInfo rinfo = relateTeams[teamseq];
            if(rinfo.uid == owner)
            {
                _teamInfosDict[rinfo.team_id] = rinfo;
            }
        }

        //设置初始队伍，默认选第一支队伍
        _curTeamId = 0;
        if(_teamIds.Count > 0)
        {
            _curTeamId = _teamIds[0];

        }

        if(_curTeamId == 0)
        {
            //没有舰队
            return;
        }

        List<P_ShipFightingInfo> shipsData = _shipsByTeam[_curTeamId];
        for(int i = 0; i < shipsData.Count; i++)
        {
            // Only six slots exist, so ships past index 5 are not shown.
            if(i > 5)
            {
                break;
            }

            P_ShipFightingInfo curShip = shipsData[i];
            _shipObjects[i].SetActive(true);
            _shipIcons[i].sprite = Cfg.Ship.GetShipIcon(curShip.display);
            _shipTypeIcons[i].sprite = Cfg.Ship.GetShipTypeNewIcon(curShip.type);
            string name = curShip.ShipName;
            _shipNames[i].text = string.Format(Lang.Get("Lv.{0} {1}"), curShip.ship_lv, name);
            _shipNames[i].color = _ColorConfig.GetQuaColor(curShip.qua);
            _shipExpTexts[i].text = string.Format("Exp+{0}", curShip.battle_add_exp);

            int shipType = curShip.type;
            // The level span is the difference of two lookups: with 600 for ship_lv and 1000 for
            // ship_lv + 1, NextLvExp is 1000 and NextLvNeedExp is 400.
            long nextLvExp = Cfg.Ship.GetShipLvUpExp(shipType, curShip.ship_lv + 1);
            long nextLvNeedExp = nextLvExp - Cfg.Ship.GetShipLvUpExp(shipType, curShip.ship_lv);
            // CurrentAddedExp starts at 0 and ShipIndex equals the slot, so _shipLvUpInfos[i] is
            // this ship's entry; RefreshExpSlider then overwrites the text set above with Exp+0
            // and Update counts it up.
            _shipLvUpInfos.Add(new ShipLvUpInfo {
                CurrentLv = curShip.ship_lv,
                TotalAddedExp = curShip.battle_add_exp,
                ShipType = shipType,
                CurrentExp = curShip.ship_exp,
                NextLvExp = nextLvExp,
                NextLvNeedExp = nextLvNeedExp,
                ShipName = name,
                CurrentAddedExp = 0,
                ShipIndex = i,
            });

            RefreshExpSlider(_shipLvUpInfos[i]);
        }

        UpdateShipSwitchInfo();

        // The animation flag is set only after _expShowTime, so the bars hold still while the
        // panel appears.
        Delay(_expShowTime, () =>
        {
            _showExpAnimation = true;
        });
    }

    /// <summary>
    /// Labels the current team and enables next and last only where a neighbour exists in _teamIds;
    /// with three teams and the second shown both are enabled, with one team neither is.
    /// </summary>
    void UpdateShipSwitchInfo()
    {
        if(_battleLog == null)
        {
            return;
        }

        if(_battleLog.mid > 0)//黑雾要塞给名字
        {
            _textShipTeam.text = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_curTeamId, Lang.Get("舰队"));
        }
        else//其他地方都是用pos+队伍这个形式
        {
            // Without a team_names entry for this team the plain fleet label is used.
            P_RelateTeamInfo teamInfo;
            if(_teamInfosDict.TryGetValue(_curTeamId, out teamInfo))
            {
                _textShipTeam.text = Lang.Get("舰队-{0}", GameText.GetFleetNameOfPos(teamInfo.pos, teamInfo.team_seq, _curTeamId));
            }
            else
            {
                _textShipTeam.text = Lang.Get("舰队");
            }
        }

        bool hasNext = false;
        bool hasLast = false;

        // 队名按钮
        int index = GetCurrentIndex();
        if(index < _teamIds.Count - 1)
        {
            hasNext = true;
        }

        if(index > 0)
        {
            hasLast = true;
        }

        _btnTeamNext.enabled = hasNext;
        _btnTeamLast.enabled = hasLast;

        // Each button gets one sprite when it can be used and another when it cannot, loaded by
        // path on every call.
        if(hasNext)
        {
            _btnTeamNext.gameObject.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_255");
        }
        else
        {
            _btnTeamNext.gameObject.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_256");
        }

        if(hasLast)
        {
            _btnTeamLast.gameObject.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_257");
        }
        else
        {
            _btnTeamLast.gameObject.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_258");
        }
    }

    /// <summary>
    /// Steps through _teamIds by nextOrLast (+1 or -1) and rebuilds the ship slots for the chosen
    /// team. It does nothing without a log or a team. A target index at or past the end leaves the
    /// current team in place, and the slots are rebuilt anyway.
    /// </summary>
    void ShowShipExpSwitchTeam(int nextOrLast)
    {
        if(_battleLog == null)
        {
            return;
        }

        if(_curTeamId == 0)
        {
            return;
        }

        int curIndex = GetCurrentIndex();
        int nextIndex = curIndex + nextOrLast;
        if(nextIndex < 0)
        {
            if(_teamIds.Count >= 1)
            {
                nextIndex = _teamIds[_teamIds.Count - 1];
            }
        }
        if(nextIndex < _teamIds.Count)
        {
            _curTeamId = _teamIds[nextIndex];
        }

        for(int i = 0; i < MaxShips; i++)
        {
            _shipObjects[i].SetActive(false);
        }

        // Clearing drops any animation still running for the previous team; the new entries
        // animate from their pre-battle values if _showExpAnimation is already set.
        _shipLvUpInfos.Clear();

        List<P_ShipFightingInfo> shipsData = _shipsByTeam[_curTeamId];
        for(int i = 0; i < shipsData.Count; i++)
        {
            if(i > 5)
            {
                break;
            }

            P_ShipFightingInfo curShip = shipsData[i];
            _shipObjects[i].SetActive(true);
            _shipIcons[i].sprite = Cfg.Ship.GetShipIcon(curShip.display);
            _shipTypeIcons[i].sprite = Cfg.Ship.GetShipTypeNewIcon(curShip.type);
            string name = curShip.ShipName;
            _shipNames[i].text = string.Format(Lang.Get("Lv.{0} {1}"), curShip.ship_lv, name);
            _shipNames[i].color = _ColorConfig.GetQuaColor(curShip.qua);
            _shipExpTexts[i].text = string.Format("Exp+{0}", curShip.battle_add_exp);

            int shipType = curShip.type;
            long nextLvExp = Cfg.Ship.GetShipLvUpExp(shipType, curShip.ship_lv + 1);
            long nextLvNeedExp = nextLvExp - Cfg.Ship.GetShipLvUpExp(shipType, curShip.ship_lv);
            _shipLvUpInfos.Add(new ShipLvUpInfo {
                CurrentLv = curShip.ship_lv,
                TotalAddedExp = curShip.battle_add_exp,
                ShipType = shipType,
                CurrentExp = curShip.ship_exp,
                NextLvExp = nextLvExp,
                NextLvNeedExp = nextLvNeedExp,
                ShipName = name,
                CurrentAddedExp = 0,
                ShipIndex = i,
            });

            RefreshExpSlider(_shipLvUpInfos[i]);
        }

        UpdateShipSwitchInfo();
    }

    /// <summary>
    /// Animation state of one ship bar: Update advances CurrentExp, CurrentAddedExp and CurrentLv,
    /// while NextLvExp and NextLvNeedExp describe the level being filled; the entry is done when
    /// CurrentAddedExp reaches TotalAddedExp.
    /// </summary>
    internal class ShipLvUpInfo
    {
        public int ShipType;
        public int CurrentLv;
        public long CurrentExp;
        public long NextLvExp;
        public long NextLvNeedExp;
        public long TotalAddedExp;
        public long CurrentAddedExp;
        public string ShipName;
        public int ShipIndex;
    }

    void RefreshExpSlider(ShipLvUpInfo ship)
    {
        int index = ship.ShipIndex;
        // Fill is the share of the current level already earned: with NextLvExp 1000,
        // NextLvNeedExp 400 and CurrentExp 700, f = 1 - 300/400 = 0.25. Math.Min holds it at 1
        // when experience passes the threshold before Update moves to the next level.
        float f = Math.Min(1.0f, 1.0f - (float)(ship.NextLvExp - ship.CurrentExp) / ship.NextLvNeedExp);
        _shipExpSliders[index].normalizedValue = f;
        _shipExpTexts[index].text = string.Format("Exp+{0}", ship.CurrentAddedExp);
    }

    /// <summary>
    /// Clears every prize slot, then fills slots from the owner's reward: ships first, then parsed
    /// items, with icount as the next free slot. Item 11 updates the commander experience block
    /// instead of a slot, ids 801 and 803 are skipped, and further items are skipped once icount
    /// reaches 8.
    /// </summary>
    void ShowPrize(int owner, P_Battle battleLog)
    {

        for(int i = 0; i < MaxPrizes; i++)
        {
            _prizeIcons[i].gameObject.SetActive(false);
            _prizeTexts[i].gameObject.SetActive(false);
            _prizeIconQuas[i].gameObject.SetActive(false);
            _prizeIconBgs[i].color = _colorTrans;
        }


        // The experience and score blocks are the parents of their texts and stay hidden unless
        // the log carries matching data.
        GameObject expBlock = _textExp.transform.parent.gameObject;
        expBlock.SetActive(false);
        GameObject scoreRoot = _textScore.transform.parent.gameObject;
        scoreRoot.SetActive(false);
        if(battleLog.sirte_wild != null)
        {
            Delay(_scoreShowTime, () =>
            {
                scoreRoot.SetActive(true);
            });
            //显示积分
            _textScore.text = string.Format(Lang.Get("挑战积分 +{0}"), battleLog.sirte_wild.battle_coin);
            P_RelateUinfo relate_info = battleLog.GetUserInfoByUid(owner);
            int photo = relate_info != null ? relate_info.uphoto : Uinfo.Instance.Player.Info.uphoto;
            _imgHeadIcon.sprite = Cfg.Role.GetHeadIcon(photo, 1);

            int straightStarScore = 400;///序列战斗的最大积分，即达到三星需要的积分，写死为400分
            // Example: a final_coin of 200 fills half of the score bar.
            float _value = (float) battleLog.sirte_wild.final_coin / straightStarScore;
            _sliderScore.normalizedValue = _value;
        }


        P_RobInfo prize = battleLog.GetPrize(owner);
        if(prize != null)
        {
            string prizes;
            // For btype 20 the item string is replaced by an empty one, so only ship rewards
            // appear.
            if(_battleLog.btype == 20)
            {
                prizes = string.Empty;
            }
            else
            {
                prizes = prize.item;
            }

            P_Item2[] itemArray = GlobalUtils.ParseItem4(prizes);
            int icount = 0;
            if(prize.get_ships != null)
            {
                for(int i = 0; i < prize.get_ships.Length; i++)
                {
                    P_ShipInfo shipinfo = prize.get_ships[i];
                    // Empty ship entries take no slot.
                    if(!shipinfo.IsEmpty())
                    {
                        _prizeIconBgs[icount].color = Color.white;
                        _prizeIcons[icount].gameObject.SetActive(true);
                        _prizeIcons[icount].sprite = Cfg.Ship.GetShipIcon(shipinfo.display);
                        _prizeIconQuas[icount].gameObject.SetActive(true);
                        _prizeIconQuas[icount].color = _ColorConfig.GetQuaColorHSV(shipinfo.qua);

                        // icount1 copies the slot number so each listener keeps its own slot after
                        // icount moves on.
                        int icount1 = icount;
                        _itemBtn[icount].onClick.SetListener(() =>
                        {
                            ItemHelper.ShowTip(shipinfo.ship_id, 1, _itemBtn[icount1].transform, -1, true);
                        });

                        _prizeTexts[icount].gameObject.SetActive(false);
                        _prizeTexts[icount].text = " ";
                        icount++;
                    }
                }
            }

            // Item parsing reads every entry of itemArray; icount continues after the ship rewards
            // already placed.
            for(int i = 0; i < itemArray.Length; i++)
            {
                P_Item2 item = itemArray[i];
                if(item.id == 11)
                {
                    Delay(_blockShowTime, () =>
                    {
                        expBlock.SetActive(true);
                    });
                    _textExp.text = string.Format(Lang.Get("指挥官经验 +{0}"), item.count);
                    P_RelateUinfo relate_info = battleLog.GetUserInfoByUid(owner);
                    int photo = relate_info != null ? relate_info.uphoto : Uinfo.Instance.Player.Info.uphoto;
                    _imgHeadIcon.sprite = Cfg.Role.GetHeadIcon(photo, 1);
                    P_PlayerInfo player = Uinfo.Instance.Player.Info;
                    int playerNeedExp = Cfg.Role.GetNeedExp(player.ulevel);
                    // The bar shows the player's current uexp from Uinfo against GetNeedExp for
                    // the current level, not values from the log.
                    _playerSliderExp.normalizedValue = (float)player.uexp / playerNeedExp;
                }
                else if(item.id != 801 && item.id != 803 && icount < 8)
                {
                    ItemForShow itemForShow = ItemForShow.Create(item.id, item.count, item.rate);
                    _prizeIconBgs[icount].color = Color.white;
                    _prizeIcons[icount].gameObject.SetActive(true);
                    _prizeIcons[icount].sprite = itemForShow.GetIcon();
                    _prizeIconQuas[icount].gameObject.SetActive(true);
                    _prizeIconQuas[icount].color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua()); ;

                    _prizeTexts[icount].gameObject.SetActive(true);

                    // Item 31 shows a fixed x1, and its tooltip divides count by 60 for the
                    // minutes text, so a count of 150 gives 2 by integer division.
                    if(item.id == 31)
                    {
                        _prizeTexts[icount].text = "x1";
                    }
                    else
                    {
                        _prizeTexts[icount].text = "x" + GLobal.NumFormat(itemForShow.GetCount());
                    }

                    int icount1 = icount;
                    _itemBtn[icount].onClick.SetListener(() =>
                    {
                        if(item.id == 31)
                        {
                            string title = Lang.Get("{0}分钟建造加速", item.count / 60);
                            string desc = Lang.Get("建筑建造加速{0}分钟", item.count / 60);
                            DialogManager.Show<_D_ItemTip>().OnShow(title, itemForShow.GetQua(), desc, _itemBtn[icount1].transform.position, true);
                        }
                        else
                        {
                            ItemHelper.ShowTip(item.id, item.count, _itemBtn[icount1].transform, item.rate, true);
                        }
                    });
                    icount++;
                }
            }
        }

        _prizes.gameObject.SetActive(false);
        // The prize block appears after _prizeShowTime, which equals the button delay, so prizes
        // and buttons show together.
        Delay(_prizeShowTime, () =>
        {
            _prizes.gameObject.SetActive(true);
        });
    }

    void SetFailPromote(int result, P_Battle battleLog)
    {
        //非黑雾 或 胜利时 隐藏 提示
        if((battleLog.btype != 100 && battleLog.btype != 106) || result == 1 || CloseFailPromote)
        {
            _promoteUi.SetActive(false);
            return;
        }

        var mid = battleLog.mid;
        if(mid == 0)
        {
            return;
        }

        var dungeonData = Cfg.Rebel.GetRebelDugeonData(mid);
        if(dungeonData == null)
        {
            return;
        }

        _promoteUi.SetActive(false);
    }

    /// <summary>
    /// 根据伤害和击杀详细是不是可以显示这个判断中间详细对比ui显示
    /// </summary>
    /// <param name="canShow"></param>
    /// <param name="result"></param>
    void SetContrastShow(bool canShow, int result)
    {
        // Without both hp detail lists, as in sweeps, every tab button is hidden and the fleet tab
        // is forced; either way the chosen tab is refreshed and the detail popup starts closed.
        if(canShow)
        {
            ResetTabBtns(result);
        }
        else
        {
            for(int i = 0, size = _tabBtns.Length; i < size; i++)
            {
                _tabBtns[i].gameObject.SetActive(false); ;
            }
            _tabIndex = TabIndex.TabFleet;
            _bgGo.SetActive(true);
        }

        RefreshTab(_tabIndex);
        _objContrastDetailPanel.SetActive(false);
    }

    //根据胜负结果 调整 tab按钮 的 显示
    void ResetTabBtns(int result)
    {
        _tabBtns[1].gameObject.SetActive(true);//胜实力对比按钮默认显示，显示高度不一样，布局不同
        // After a win the fleet and damage buttons share the 700-wide row at 348 each. After a
        // loss the fleet button hides; with power_up the damage and power buttons share the row,
        // otherwise the damage button alone fills 699 and the power tab root is hidden.
        if(result == 0)
        {
            _tabBtns[0].gameObject.SetActive(false);
            _bgGo.SetActive(false);

            if(rebelState == null || rebelState.power_up == 0)//黑雾 战斗中不显示力量提升高度不一样，布局不一样
            {
                _tabBtns[2].gameObject.SetActive(false);
                _tabRoot[2].SetActive(false);
                _layoutGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 52);
                _tabBtns[1].GetComponent<RectTransform>().sizeDelta = new Vector2(699, 52);
            }
            else
            {
                _tabBtns[2].gameObject.SetActive(true);
                _layoutGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 52);
                _tabBtns[1].GetComponent<RectTransform>().sizeDelta = new Vector2(348, 52);
            }
        }
        else
        {
            _tabBtns[0].gameObject.SetActive(true);
            _tabBtns[2].gameObject.SetActive(false);
            _bgGo.SetActive(true);
            _layoutGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 52);
            _tabBtns[1].GetComponent<RectTransform>().sizeDelta = new Vector2(348, 52);
        }
    }

    /// <summary>
    /// Runs first in both show methods: cancels pending delayed reveals and hides both banners
    /// before one is chosen.
    /// </summary>
    void Reset()
    {
        StopAllCoroutines();
        _views[0].SetActive(false);
        _views[1].SetActive(false);
    }

    private Sprite _spriteSelectTabBtn;
    private Sprite _spriteUnselectTabBtn;
    private readonly Color _colorSelectTabText = Color.white;
    private readonly Color _colorUnselectTabText = new Color(0.0f, 0.8f, 1.0f, 1.0f);

    void RefreshTab(int tabIndex)
    {
        // Shows only the root at tabIndex and marks its button; a tabIndex of -1 hides all three
        // roots.
        for(int i = 0, size = _tabRoot.Length; i < size; i++)
        {
            // 切换页卡
            _tabRoot[i].SetActive(i == tabIndex);

            // 切换 tab 按钮的图片及字体颜色
            _tabBtnImage[i].sprite = i == tabIndex ? _spriteSelectTabBtn : _spriteUnselectTabBtn;
            _tabBtnText[i].color = i == tabIndex ? _colorSelectTabText : _colorUnselectTabText;
        }

        // The comparison is computed from _battleLog only the first time its tab opens per
        // showing, so switching back does not replay the slider animation.
        if (tabIndex == TabIndex.TabDamageConstrast && !_hasShownDamageSliderAnime)
        {
            _damagePanel.CalculateDamageDetail(_battleLog, _leftDefaultName, _rightDefaultName);
            _hasShownDamageSliderAnime = true;
            _damagePanel.PlaySlidersAnime();
        }

        // Compares against the previous _tabIndex before it is overwritten below, so the delayed
        // ship reveal runs only when the fleet tab opens while NoneTab is recorded; OnShow and
        // SetContrastShow store _tabIndex before calling here, so their refresh skips this branch.
        if (_tabIndex == TabIndex.NoneTab && tabIndex == TabIndex.TabFleet)
        {
            _ships.gameObject.SetActive(false);
            Delay(_shipsShowTime, () =>
            {
                _ships.gameObject.SetActive(true);
            });
        }

        _tabIndex = tabIndex;
    }

    /// <summary>
    /// Advances every queued ship bar each frame while _showExpAnimation is true. The loop runs
    /// backwards so RemoveAt does not skip the entry after a removed one.
    /// </summary>
    public override void Update()
    {
        if(!_showExpAnimation)
        {
            return;
        }

        float communicationInterval = Time.deltaTime;

        for(int i = _shipLvUpInfos.Count - 1; i >= 0; i--)
        {
            ShipLvUpInfo curInfo = _shipLvUpInfos[i];
            // A finished entry gets a final refresh and is removed; once the list is empty, Update
            // still runs but does nothing.
            if(curInfo.CurrentAddedExp >= curInfo.TotalAddedExp)
            {
                RefreshExpSlider(curInfo);
                _shipLvUpInfos.RemoveAt(i);
                continue;
            }

            // Example: NextLvNeedExp 400, deltaTime 0.02 and speed 0.5 give ceil(4) = 4 experience
            // this frame, capped by what is left of TotalAddedExp so the count ends exactly on it.
            long expToAdd = (long)Mathf.CeilToInt(curInfo.NextLvNeedExp * communicationInterval * ExpAnimationSpeed);
            long remain = curInfo.TotalAddedExp - curInfo.CurrentAddedExp;
            expToAdd = Math.Min(expToAdd, remain);
            curInfo.CurrentAddedExp += expToAdd;
            curInfo.CurrentExp += expToAdd;
            RefreshExpSlider(curInfo);

            // Crossing NextLvExp raises the level by one and recomputes the span, so the bar
            // restarts near the new level's start; a gain covering several levels moves up at most
            // one level per frame.
            if(curInfo.CurrentExp >= curInfo.NextLvExp)
            {
                curInfo.CurrentLv++;
                curInfo.NextLvExp = Cfg.Ship.GetShipLvUpExp(curInfo.ShipType, curInfo.CurrentLv + 1);
                curInfo.NextLvNeedExp = curInfo.NextLvExp - Cfg.Ship.GetShipLvUpExp(curInfo.ShipType, curInfo.CurrentLv);
                _shipNames[curInfo.ShipIndex].text = string.Format(Lang.Get("Lv.{0} {1}"), curInfo.CurrentLv, curInfo.ShipName);
            }
        }
    }

    /// <summary>
    /// Clearing _inBattleScene makes a later OnClose skip _Battle.Instance.Exit.
    /// </summary>
    public void DontReturnBeforScene()
    {
        _inBattleScene = false;
    }
}
