/*
 * Shows the player's league panel. It covers the league name and notice, the level bar and the
 * prosperity bar, function buttons with red-point reminders, a rotating daily mission bar, a
 * dissolve countdown and a toggle to translate the notice. OnCreate wires the buttons and events
 * once. OnShow either sends a player with no league to the join list or hides the main area and
 * asks LeagueInfo to refresh, and OnRefresh then repaints everything in a fixed order. EventCenter
 * events and a per-second TimeManager tick trigger partial repaints, and several refresh methods
 * first check that the dialog is shown because events can arrive while it is hidden.
 * RefreshStateMissionInfo fills _stateMissions, and LoopStateMission walks it with the _index
 * cursor. _showExpMode picks which of the two experience bars is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using DG.Tweening;

public class _D_Country : Dialog
{
    
    #region UI
    
    /// <summary>
    /// Visible only outside a season and while the league's hdmb_count is above zero.
    /// RefreshBlackHoleGold sets this and also drives the effect below.
    /// </summary>
    private Button _btnBlackHoleGold;      // 领黑洞金币
    /// <summary>
    /// Lit only while hdmb_count has reached the limit and get_hdmb_reward is still zero.
    /// </summary>
    private GameObject _effectBlackHoleGold;// 领黑洞金币 特效

    private GameObject _objRanks;
    private Button _btnRankList;           //联盟排行榜
    private Button _btnRankLock;           //锁

    private Button _btnBuild;              //联合建设

    private Button _btnOffice;             //官职
    
    private GameObject _objStateMission;
    private Button _btnStateMission;       //国家任务
    private GameObject _objStateMissionLock;
    private JDText _textStateMissionLock;  //锁

    private GameObject _objBattles;
    private Button _btnBattle;             //联盟战斗
    private Button _btnBattleLock;         //锁

    private GameObject _objGifts;
    private Button _btnGift;               //国宴
    private Button _btnGiftLock;           //锁

    private Button _btnHelp;               //帮助外部联盟
    /// <summary>
    /// The index order is fixed by the array built in InitRef: 0 gift, 1 office, 2 rank list, 3
    /// state mission, 4 battle, 5 help, 6 build. This matches the Gift..BtnBuild constants, and
    /// each Refresh*Remind method writes one fixed slot.
    /// </summary>
    private GameObject[] _redPoint;        //所按钮是否有红点提示

    private JDText _textCountryLv;         //国家等级
    private JDText _textExp;               //国家经验
    private Slider _sliderExp;             //国家经验slider
    
    private Button _btnExchangeToGloryExp; //切换为繁荣度经验
    private JDText _textGloryExp;          //繁荣度经验进度 
    private Slider _sliderGlory;           //国家经验slider
    
    private JDText _textGloryLv;           //繁荣度等级 
    private Button _btnGloryTips;          //繁荣度Tips

    private Button _btnExchangeToStateExp; //切换为国家经验
    
    private Button _btnTactic;             //战术面板
    private GameObject _objTactic;         //战术面板可点击提示
    

    private Text _textLeagueName;
    private Text _textStateNotice;         //联盟公告
    private InputField _inputStateNotice;  //联盟公告
    private Button _changeNotic;           //编辑联盟公告按钮
    private Text _textStateLeader;         //联盟领袖
    
    /// <summary>
    /// Built in InitRef around the LeagueBack transform. RefreshLeagueInfo passes it the league's
    /// icon value.
    /// </summary>
    private _StateFlag _icon;              //联盟icon 10027

    private Button _btnPromotion;          //军阶升迁
    private GameObject _officeLvUpEffect;  //官职升级特效

    private GameObject _stateMissionBarEffect;

    private GameObject _objMainLeague;
    private Button _btnTransferCommander;
    private Button _btnLeaveLeague;
    private Button _btnTempLeague;
    private GameObject _objDissolveCountDown;
    private Text _textDissolveCountDown;
    private GameObject _objNoticePanel;
    private JDText _textCommander;
    private JDText _textMemberCount;
    private JDText _textPower;
    private JDText _textMainLang;
    private Button _btnLeagueSetting;
    
    private Button _btnRepairStation;     //港口维修站
    private GameObject _objRepairStationRemind;     //港口维修站
    
    private _LeagueGradeUpTip _gradeUpTip;
    #endregion
    /// <summary>
    /// While true, the next SetStateMissionEffect recomputes the mission red point and then clears
    /// the flag. OnCreate and the RefreshStateMission event set it again.
    /// </summary>
    private bool _stateMissionInitOrPush; //国家任务需要第一次刷新红点
    
    private GameObject _stateMissionBar; //联盟任务进度条
    private Text _textStateMissionInfo;           //任务
    private Button _btnGetStateMissionReward;    //领取任务按钮
    private Slider _sliderMissionExp; //联盟任务的进度条
    /// <summary>
    /// Holds one entry per child of the mission Icon root. RefreshStateMissionInfo feeds them by
    /// index from the process reward list.
    /// </summary>
    private List<_StateMissionProcessReward> _processRewardIcons;
    private Transform _stateMissionProcessCursor;    //光标的位置
    /// <summary>
    /// Read once in InitRef and used to turn the slider's normalized value into a local x offset
    /// for the cursor.
    /// </summary>
    private float _stateMissionSliderWidth;
    /// <summary>
    /// Counts per-second ticks. Every tenth tick resets it and advances the mission bar.
    /// </summary>
    private float _ts;
    /// <summary>
    /// Cursor into _stateMissions for the entry shown on the mission bar. It wraps back to 0 at the
    /// list count.
    /// </summary>
    private int _index;

    // 是否启用翻译功能
    private bool _enableTrans;
    private Button _transBtn;
    private Text _transNote;
    // 是否未翻译，与translateBtn交互是否改变事件相关
    private bool _rawText;
    /// <summary>
    /// True while a translation request is pending. SetStateNotice ignores clicks during that time.
    /// </summary>
    private bool _translating;
    
    /// <summary>
    /// Target language code passed with every translation request. It is read once in OnCreate.
    /// </summary>
    private string _langCode;

    private const int Gift = 0;
    private const int Office = 1;
    private const int RankList = 2;
    private const int StateMission = 3;
    private const int BtnBattle = 4;
    private const int BtnStateHelp = 5;
    private const int BtnBuild = 6;
    /// <summary>
    /// Player level thresholds. RefreshFunctionShow and RefreshShowButton gate the battle, rank and
    /// gift buttons with them, and the lock buttons show them in their messages.
    /// </summary>
    private const int UnLock_Lv30 = 30;
    private const int UnLock_Lv40 = 40;
    private const int UnLock_Lv42 = 42;
    private const int UnLock_Lv45 = 45;
    private const int UnLock_Lv50 = 50;

    /// <summary>
    /// Set by the ActiveLeaveLeague event while the dialog is showing. The LeagueChange handler
    /// reads it to close silently instead of raising the left-league alert, then resets it.
    /// </summary>
    private bool _activeLeave;
    
   
    public override DialogDestroyPattern DestroyPattern
    {
        get
        {
            return DialogDestroyPattern.DelayGroup;
        }
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    /// <summary>
    /// Flags are reset before InitButtons and InitEvents run. RefreshStateMissionInfo and
    /// LoopStateMission then draw from whatever StateMissionInfo holds at this point, because
    /// Refresh is called with no callback. helpType selects the help entry for this dialog.
    /// </summary>
    protected override void OnCreate()
    {
        _enableTrans = GlobalUtils.GetIsOversea();
        _langCode = LangManager.GetCurrentLangCode();
        _stateMissionInitOrPush = true;
        _ts = 0;
        _index = 0;
        _textStateMissionLock.text = Lang.Get("任务第三章完成后开启联盟任务");
        InitButtons();
        InitEvents();
        Singleton<StateMissionInfo>.Instance.Refresh(null);
        RefreshStateMissionInfo();
        LoopStateMission();
        helpType = HelpType.UnionBuild;
    }
    
    /// <summary>
    /// 事件注册
    /// </summary>
    private void InitEvents()
    {
        // A build update repaints the level and experience bar and re-evaluates the build red
        // point at slot 6.
        AddEvent(EventCenter.Instance.UpdateLeagueBuild, () =>
        {
            RefreshStateBuildInfo();
            RefreshBuildRemind();
        });
        AddEvent(EventCenter.Instance.UpdatePlayerHonor, RefreshPlayerInfo);
        // Raising the flag first makes RefreshStateMission recompute the mission red point,
        // instead of keeping the previous one.
        AddEvent(EventCenter.Instance.RefreshStateMission, () =>
        {
            _stateMissionInitOrPush = true;
            RefreshStateMission();
        });
        AddEvent(EventCenter.Instance.RefreshStateReward, RefreshStateRewardEffect);
        AddEvent(EventCenter.Instance.StateGiftList, RefreshStateGiftRemind);
        AddEvent(EventCenter.Instance.RefreshStateHelpOtherInfo, RefreshStateHelpRemind);
        AddEvent(EventCenter.Instance.PlanetWarChange, RefreshStateWarRemind);
        AddEvent(EventCenter.Instance.UpdateNewApproval, RefreshStateOfficeRemind);
        AddEvent(EventCenter.Instance.OfficeCanLvUp, CheckOfficeCanLvUp);

        // A server push with this opcode re-fetches LeagueInfo and repaints the league texts
        // through RefreshLeagueInfo once it completes.
        AddPushEvent(2064, (int opcade, string data) =>
        {
            Singleton<LeagueInfo>.Instance.Refresh(RefreshLeagueInfo);
        });
        
        // The next four handlers all repaint the full panel only while the player is still in a
        // league. Losing the league is handled by the LeagueChange handler below.
        AddEvent(EventCenter.Instance.UpdatePlayerInfo, () =>
        {
            if(Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                OnRefresh();
            }
        });
        AddEvent(EventCenter.Instance.LeaguePromotion, () =>
        {
            if(Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                OnRefresh();
            }
        });
        AddEvent(EventCenter.Instance.UpdateLeagueMemberInfo, () =>
        {
            if(Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                OnRefresh();
            }
        });
        //主线战役完成红点检测
        this.AddEvent<int>(EventCenter.Instance.ChapterFinish, (id) =>
        {
            if (Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                OnRefresh();
            }
        });
        // When the player is no longer in a league and the dialog is showing, there are two paths.
        // If the player did not leave by their own action, an OK alert tagged "League" is shown
        // first and closing waits for its callback. Otherwise the dialog closes at once. Both
        // paths close the other league dialogs and destroy the alerts tagged "League".
        AddEvent(EventCenter.Instance.LeagueChange, () =>
        {
            if (Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                OnRefresh();
            }
            else
            {
                if (IsShowing == false)
                    return;
                if (!_activeLeave)
                {
                    Alert.Ok(Lang.Get("已离开联盟"), "League").SetCallback(() =>
                    {
                        Close();
                        EventCenter.Instance.CloseAllLeagueDialog.Broadcast();
                        Alert.DestroyAlertsByName(name => name == "League");
                    });
                }
                else
                {
                    _activeLeave = false;
                    Close();
                    EventCenter.Instance.CloseAllLeagueDialog.Broadcast();
                    Alert.DestroyAlertsByName(name => name == "League");
                }
            }
        });

        // The flag is recorded only while showing, so a leave that happens while the dialog is
        // hidden never sets it.
        AddEvent(EventCenter.Instance.ActiveLeaveLeague, () =>
        {
            if (IsShowing == false)
                return;
            _activeLeave = true;
        });
        AddEvent(EventCenter.Instance.UpdateLeagueInfo, OnRefresh);
        
        
        AddEvent(EventCenter.Instance.BHGoldGet, RefreshBlackHoleGold);
        AddEvent(EventCenter.Instance.RefreshGloryInfo, RefreshGlory);
        
        //添加港口维修事件
        this.AddEvent<int>(EventCenter.Instance.ActivityOverdue, (id) =>
        {
            RefreshRepairStation();
        });
        AddEvent(EventCenter.Instance.Update2112Info, RefreshRepairStation);
        
        // OnDestroy removes this subscription, so the tick handler stops running once the dialog
        // is destroyed.
        TimeManager.Instance.TimePassSecond += OnTimePassSecondHandler;
    }
    
    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= OnTimePassSecondHandler;
    }
    
    /// <summary>
    /// 每秒进入
    /// </summary>
    /// <param name="ts">秒</param>
    private void OnTimePassSecondHandler(long ts)
    {
        // These two run every second: the temp-league buttons and the dissolve countdown both
        // depend on live time or bag state.
        RefreshTempLeagueTips();
        LeagueDissolveCountDown();
        // Example: starting from 0, calls one through nine only increment. The tenth call reaches
        // 10, resets to 0 and rotates the mission bar, so the bar changes about every ten seconds.
        _ts++;
        if (_ts < 10)
        {
            return;
        }

        _ts = 0;
        LoopStateMission();
    }
    
    /// <summary>
    /// 按钮事件注册
    /// </summary>
    private void InitButtons()
    {
        _btnHelp.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StateHelp>().OnShow();
        });
        _btnGift.onClick.AddListener(() =>
        {
            // The unlock level is read from the IconOpen config entry at click time. Below it,
            // only a message is shown and the gift dialog is not opened.
            int needLv = Cfg.IconOpen.GetData(24).user_lv;
            if (Singleton<PlayerInfo>.Instance.Info.ulevel < needLv)
            {
                MessageManager.Show(string.Format(Lang.Get("联盟礼物功能{0}级开启"),needLv));
                return;
            }
            DialogManager.Show<_D_StateGift>().OnShow();
        });
        _btnStateMission.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StateMission>().OnShow();
        });
        _btnRankList.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_Country_Rank>().OnShow();
        });
        _btnBuild.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_CountryBuild>().OnShow();
        });
        _btnOffice.onClick.AddListener(() =>
        {
            // LeagueInfo is refreshed before the office dialog opens, so that dialog is built from
            // newly fetched league data.
            Singleton<LeagueInfo>.Instance.Refresh(() =>
            {
                DialogManager.Show<_D_Top_Country_Official>().OnShow();
            });
           
        });
        _btnBattle.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StateWar>().OnShow(0);
        });
        
        _btnPromotion.onClick.AddListener(() =>
        {
            DialogManager.Show<_Dialog_MilitaryRank>().OnShow();
        });
        _changeNotic.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ChangeNotice>().OnShow(RefreshLeagueInfo);
        });
        _btnGetStateMissionReward.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_StateMission>().OnShow();
        });
        _transBtn.onClick.AddListener(SetStateNotice);
        _btnTransferCommander.onClick.AddListener(() =>
        {
            if (!Singleton<LeagueInfo>.Instance.HaveMemberToInherit())
            {
                Alert.Ok(Lang.Get("没有可转让的联盟成员"), "League");
            }
            DialogManager.Show<_D_Top_LeaderInherit>().OnShow();
        });
        _btnLeaveLeague.onClick.AddListener(() =>
        {
            // While WorldFleetInfo reports the player is in a planet war, leaving is refused with
            // an alert and the leave dialog is not opened.
            if (Singleton<WorldFleetInfo>.Instance.IsInPlanetWar())
            {
                Alert.Ok(Lang.Get("参与星球战、传奇海盗战、黑洞争夺战以及攻打空间站的指挥官暂时不能离开联盟"), (string)null);
                return;
            }
            
            DialogManager.Show<_D_Top_LeaveLeague>();
        });
        _btnTempLeague.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_PromotionTips>().OnShowTempLeagueTip();
        });
        _btnLeagueSetting.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_CountrySetting>();
        });
        
        // The three lock buttons only show the unlock level. They sit in place of the real buttons
        // that RefreshShowButton hides below the threshold.
        _btnGiftLock.onClick.AddListener(() =>
        {
            MessageManager.Show(Lang.Get("需要指挥官{0}级解锁", UnLock_Lv30));
        });
        _btnBattleLock.onClick.AddListener(() =>
        {
            MessageManager.Show(Lang.Get("需要指挥官{0}级解锁", UnLock_Lv40));
        });
        _btnRankLock.onClick.AddListener(() =>
        {
            MessageManager.Show(Lang.Get("需要指挥官{0}级解锁", UnLock_Lv45));
        });
        
        _btnGloryTips.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.Glory, _btnGloryTips.transform.position, Direction.LeftDown, 400);
        });
        // Switching to prosperity mode needs GloryInfo. Without it the click does nothing, so mode
        // 1 is never set with no data to show.
        _btnExchangeToGloryExp.onClick.AddListener(() =>
        {
            if (Singleton<LeagueInfo>.Instance.GloryInfo != null)
            {
                _showExpMode = 1;
                RefreshExpSliderShow();
            }
        });
        _btnExchangeToStateExp.onClick.AddListener(() =>
        {
            _showExpMode = 0;
            RefreshExpSliderShow();
        });
        _btnTactic.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StateGlory>().OnShow(0);
        });
        _btnRepairStation.onClick.AddListener(() =>
        {
            // Prompt 84 is one of the two inputs to the repair station red point in
            // RefreshRepairStation, so opening the station clears that input.
            Singleton<PromptInfo>.Instance.SetPrompt(84, false);
            DialogManager.Show<_D_RepairStation>().OnShow();
        });
    }

    /// <summary>
    /// With no league, the join list is shown and this dialog closes. Otherwise the main area and
    /// the bottom buttons stay hidden until LeagueInfo.Refresh calls back into OnRefresh, which
    /// reveals them with fresh data.
    /// </summary>
    public void OnShow()
    {
        if (!Singleton<LeagueInfo>.Instance.IsInLeague())
        {
            DialogManager.Show<_D_JoinLeagueList>().OnShow();
            Close();
            return;
        }
        
        //黑洞领取金币按钮
        RefreshBlackHoleGold();
        _objMainLeague.SetActive(false);
        _btnLeaveLeague.gameObject.SetActive(false);
        _btnTransferCommander.gameObject.SetActive(false);
        _btnTactic.gameObject.SetActive(false);
        Singleton<LeagueInfo>.Instance.Refresh(OnRefresh);
        RefreshRepairStation();
    }
    
    /// <summary>
    /// 黑洞领取金币按钮
    /// </summary>
    private void RefreshBlackHoleGold()
    {
        //赛季期间不开启
        _btnBlackHoleGold.gameObject.SetActive(!Singleton<ServerStateList>.Instance.IsInSeason && Singleton<LeagueInfo>.Instance.Info.hdmb_count > 0);
        // Example: hdmb_count 3 and max_hdmb 0 give a limit of 1 through Mathf.Max. Since 3 >= 1,
        // the effect lights unless get_hdmb_reward is above zero.
        if (_btnBlackHoleGold.gameObject.activeSelf)
        {
            var count = Singleton<LeagueInfo>.Instance.Info.hdmb_count;
            var limit = Mathf.Max(1, Singleton<LeagueInfo>.Instance.Info.max_hdmb);
            var isReward = Singleton<LeagueInfo>.Instance.get_hdmb_reward > 0;
            if (count >= limit && !isReward)
            {
                _effectBlackHoleGold.SetActive(true);
            }
            else
            {
                _effectBlackHoleGold.SetActive(false);
            }
        }
        else
        {
            _effectBlackHoleGold.SetActive(false);
        }
    }
    
    /// <summary>
    /// 港口维修活动
    /// </summary>
    private void RefreshRepairStation()
    {
        // Events can reach this handler while the dialog is hidden, so it does nothing then.
        if (!IsShowing)
        {
            return;
        }
        var iact = ActInfo_2112.Instance;
        // The button exists only while ActInfo_2112.Instance is non-null. Its red point combines
        // prompt 84 with the harvest red point check.
        _btnRepairStation.gameObject.SetActive(iact != null);
        if (iact != null)
        {
            _objRepairStationRemind.SetActive(Singleton<PromptInfo>.Instance.GetValue(84) || iact.NeedShowRepairHarvestRedPoint());
        }
    }

    private void OnRefresh()
    {
        // Checked through DialogManager because LeagueInfo.Refresh callbacks and events can land
        // after the dialog has closed.
        if (DialogManager.IsDialogShown<_D_Country>() == false)
        {
            return;
        }
        
        if (Singleton<LeagueInfo>.Instance.IsInLeague() == false)
        {
            _objMainLeague.SetActive(false);
            _btnLeaveLeague.gameObject.SetActive(false);
            _btnTransferCommander.gameObject.SetActive(false);
            _btnTactic.gameObject.SetActive(false);
            _textLeagueName.text = Lang.Get("联盟");
        }
        else
        {
            // Order matters here. RefreshGlory runs before RefreshExpSliderShow so _showExpMode is
            // forced to 0 when GloryInfo is null. RefreshFunctionShow runs last; it decides
            // whether the transfer button shows and re-places the tactic and transfer buttons
            // after RefreshGlory has placed them.
            _objMainLeague.SetActive(true);
            _btnLeaveLeague.gameObject.SetActive(true);
            ShowGradeUpTip();
            SetTransGameObj();
            RefreshPlayerInfo();
            RefreshStateRewardEffect();
            RefreshStateGiftRemind();
            RefreshStateHelpRemind();
            RefreshStateWarRemind();
            RefreshBuildRemind();
            RefreshStateOfficeRemind();
            CheckOfficeCanLvUp();
            RefreshStateMission();
            RefreshGlory();
            RefreshExpSliderShow();
            RefreshLeagueInfo();
            RefreshFunctionShow();
        }
    }
    
    /// <summary>
    /// 设置是否支持翻译功能
    /// </summary>
    private void SetTransGameObj()
    {
        // Each refresh resets the notice to its original text state, so the next translate click
        // starts a new translation.
        _rawText = true;
        _transBtn.gameObject.SetActive(_enableTrans);
        _transNote.gameObject.SetActive(_enableTrans);
        if (_enableTrans)
        {
            _transNote.text = Lang.Get("原文");
        }
    }
    
    public void RefreshPlayerInfo()
    {
        // Only a player whose uchief is 1 gets the notice edit button.
        _changeNotic.gameObject.SetActive(Singleton<PlayerInfo>.Instance.Info.uchief == 1);
    }

    private void RefreshStateMission()
    {
        // The mission list must be rebuilt before LoopStateMission reads _stateMissions and the
        // mission panel state.
        RefreshStateMissionInfo();
        SetStateMissionEffect();
        LoopStateMission();
    }
    
    /// <summary>
    /// Holds the daily missions whose reward is still unclaimed (get_reward 0). It is rebuilt on
    /// each RefreshStateMissionInfo while missions are open.
    /// </summary>
    private readonly List<P_StateMission> _stateMissions = new List<P_StateMission>();
    /// <summary>
    /// 刷新国家任务进度条
    /// </summary>
    private void RefreshStateMissionInfo()
    {
        // When missions are closed, the list, slider and reward icons are left as they were.
        // LoopStateMission hides the bar on its own through _objStateMission.
        if (!Singleton<StateMissionInfo>.Instance.IsStateMissinOpen())
        {
            return;
        }

        _stateMissions.Clear();
        StateMissionInfo missionInfo = Singleton<StateMissionInfo>.Instance;
        foreach (var mission in missionInfo.GetDailyMission())
        {
            if (mission.get_reward == 0)
                _stateMissions.Add(mission);
        }
        // Example: exp 30 of exp_limit 120 gives 0.25. An exp of 150 would give 1.25 and is capped
        // to 1.
        _sliderMissionExp.normalizedValue = Mathf.Min((float) missionInfo.DailyInfo.exp / missionInfo.DailyInfo.exp_limit, 1);
        var processRewards = missionInfo.GetProcessRewardList();
        // Icons past the end of the server reward list are refreshed with null, so extra slots are
        // cleared rather than left with old data.
        for (var i = 0; i < _processRewardIcons.Count; ++i)
        {
            var processRewardIcon = _processRewardIcons[i];
            if (processRewards.Count > i)
            {
                processRewardIcon.Refresh(processRewards[i], i);
            }
            else
            {
                processRewardIcon.Refresh(null, i);
            }
        }
        
        //刷新任务奖励进度光标
        _stateMissionProcessCursor.localPosition = new Vector3((_sliderMissionExp.normalizedValue-0.5f)*_stateMissionSliderWidth,_stateMissionProcessCursor.localPosition.y,0);
    }

    /// <summary>
    /// 循环国家任务
    /// </summary>
    private void LoopStateMission()
    {
        var missionCount = _stateMissions.Count;
        // The bar and its effect are hidden for a league of level 0 or when no unclaimed mission
        // remains.
        if (Singleton<LeagueInfo>.Instance.Info.lv == 0 || missionCount <= 0)
        {
            _stateMissionBarEffect.SetActive(false);
            _stateMissionBar.SetActive(false);
            return;
        }
        
        if(_objStateMission.activeSelf == false)
        {
            _stateMissionBarEffect.SetActive(false);
            _stateMissionBar.SetActive(false);
            return;
        }
        
        // The list may have shrunk since the last tick, so the cursor is pulled back into range
        // before indexing.
        if(_index>= missionCount)
        {
            _index = 0;
        }

        // A finished but unclaimed mission overrides the rotation. Because this scan runs on every
        // call, that mission is shown again each time until its reward is claimed. Every entry
        // already has get_reward 0, so finished == 1 is the deciding test.
        for (int i = 0; i < _stateMissions.Count; i++)
        {
            if (_stateMissions[i].finished == 1 && _stateMissions[i].get_reward == 0)
            {
                _index = i;
                break;
            }
        }
        _stateMissionBar.SetActive(true);
        cfg_state_mission curData = Cfg.StateMission.GetData(_stateMissions[_index].tid);
        // The progress count is appended only when the config's need_count is positive. Otherwise
        // the text ends after the description.
        _textStateMissionInfo.text = string.Format("<Color=#00ccff>[{0}]</Color> :  {1}   {2}", Lang.Get("联盟任务"), Lang.Get(curData.mission_desc), curData.need_count > 0 ? $"(<Color=#00ff00>{GLobal.NumFormat(_stateMissions[_index].do_number)}</Color>/{GLobal.NumFormat(curData.need_count)})" : "");
        bool showReward = _stateMissions[_index].finished == 1 && _stateMissions[_index].get_reward == 0;
        _stateMissionBarEffect.SetActive(showReward && _objStateMission.activeSelf);
        
        // Example with three missions and none finished: the calls show index 0, 1, 2 and then
        // wrap to 0.
        _index++;
        if (_index >=missionCount)
        {
            _index = 0;
        }
    }
    
    public void CheckOfficeCanLvUp()
    {
        bool needShowCanLvUp = Singleton<OfficeInfo>.Instance.CanOfficeLvUp();
        
        _officeLvUpEffect.SetActive(needShowCanLvUp);
    }
    
    public void SetStateMissionEffect()
    {
        // The red point at slot 3 is recomputed only while the flag is raised, then the flag
        // drops. Later calls keep the current dot until an event raises the flag again.
        if (_stateMissionInitOrPush)
        {
            _redPoint[3].SetActive(Singleton<StateMissionInfo>.Instance.NeedRemindMission());
            _stateMissionInitOrPush = false;
        }
        // Both Expose calls are deferred one frame through PerformInNextFrame and are given the
        // mission button.
        PerformInNextFrame(() =>
        {
            ExposedUI.Expose<S_StateMissionAhead>(new S_StateMissionAhead(_btnStateMission, -1));
            ExposedUI.Expose<S_StateMissionFinish>(new S_StateMissionFinish(_btnStateMission, -1));
        });
    }

    public void RefreshStateRewardEffect()
    {
        bool show = Singleton<CountryRankInfo>.Instance.HasReward();
        _redPoint[2].SetActive(show);
    }
    
    public void RefreshStateGiftRemind()
    {
        bool show = Singleton<StateGiftInfo>.Instance.HasReward();
        _redPoint[0].SetActive(show);
    }
    
    public void RefreshStateOfficeRemind()
	{
        // Events can arrive while hidden, and this handler then skips the office red point at slot
        // 1. The dot needs both league membership and HaveNewApplications.
        if (DialogManager.IsDialogShown<_D_Country>() == false)
        {
            return;
        }
        bool show = Singleton<LeagueInfo>.Instance.IsInLeague() && Singleton<LeagueInfo>.Instance.HaveNewApplications;
        _redPoint[1].SetActive(show);
	}
    
    private void RefreshStateWarRemind()
    {
        bool show = Singleton<StateWarInfo>.Instance.GetTotalCount() > 0;
        _redPoint[4].SetActive(show);
    }
    
    private void RefreshStateHelpRemind()
    {
        bool show = Singleton<StateHelpInfo>.Instance.DicOtherInfo.Count > 0;
        _redPoint[5].SetActive(show);
    }
    
    public void RefreshBuildRemind()
    {
        bool show = false;
        // A level 0 league checks the bag item also used by RefreshTempLeagueTips. Above level 0,
        // the dot shows for the left-build count check or when grade-up conditions are met.
        if (Singleton<LeagueInfo>.Instance.Info.lv == 0)
        {
            show = Singleton<BagInfo>.Instance.GetItemCount(500103) > 0;
        }
        else
        {
            //每日首次进入联合建设 or 满足升级条件
            show = Singleton<DailyActionInfo>.Instance.GetLeftStateBuildCount() == 11 ||
                   Singleton<LeagueInfo>.Instance.IsMeetGradeUpCondition();
        }
        _redPoint[6].SetActive(show);
    }

    public void RefreshLeagueInfo()
    {
        // With no league info nothing is repainted, including the level bar, which
        // RefreshStateBuildInfo would otherwise update first.
        var info = Singleton<LeagueInfo>.Instance.Info;
        if (info == null)
        {
            return;
        }


        RefreshStateBuildInfo();
        string name = info.name;
        _textLeagueName.text = name;
        _textStateNotice.text = string.Format(Lang.Get("{0}公告"), name);
        _textCommander.text = Lang.Get("司令：<Color={1}>{0}</Color>", Singleton<LeagueInfo>.Instance.Info.commander_name, "#ffcc00");
        // Shows the member list count against the config's max population for the current level,
        // for example 18/30.
        _textMemberCount.text = Lang.Get("成员：<Color={2}>{0}/{1}</Color>", Singleton<LeagueInfo>.Instance.MemberInfoList.Count, Cfg.State.GetMaxPopulation(Singleton<LeagueInfo>.Instance.Info.lv), "#66e0ff");
        _textPower.text = Lang.Get("战力：<Color={1}>{0}</Color>", Singleton<LeagueInfo>.Instance.Info.power, "#66e0ff");
        _textMainLang.text = Lang.Get("主语言：<Color={1}>{0}</Color>", Cfg.State.GetLangName(Singleton<LeagueInfo>.Instance.Info.language), "#66e0ff");

        // Holds the bare title first. When auth_name is set, the branch below appends the name in
        // colour; when it is empty, the line is hidden.
        _textStateLeader.text = $"[{Lang.Get("总司令")}]";
        _icon.SetUnion(info.icon);
        _inputStateNotice.text = info.desc;

        if (!string.IsNullOrEmpty(info.auth_name))
        {
            _textStateLeader.gameObject.SetActive(true);
            _textStateLeader.text = $"[{Lang.Get("总司令")}]<Color=#00FFCC>{info.auth_name}</Color>";
        }
        else
        {
            _textStateLeader.gameObject.SetActive(false);
        }
    }

    private void RefreshStateBuildInfo()
    {
        var info = Singleton<LeagueInfo>.Instance.Info;
        _textCountryLv.text = Lang.Get("国家等级 Lv.{0}", info.lv);
        // A value of 0 from config is treated as the top level, with an infinite sign and a full
        // bar. Example: exp 250 with 1000 needed shows "250/1000" and fills the bar to 0.25.
        var maxPopulation = Cfg.State.GetLvUpNeedExp(info.lv);
        if (maxPopulation != 0)
        {
            _textExp.text = info.exp.ToString() + "/" + maxPopulation;
            _sliderExp.normalizedValue = (float)info.exp / maxPopulation;
        }
        else
        {
            _textExp.text = info.exp.ToString() + "/∞";
            _sliderExp.normalizedValue = 1;
        }
    }

    /// <summary>
    /// Local x positions for the bottom-left buttons: -151 when one is shown. When both show,
    /// tactic goes to -271 and transfer to -151.
    /// </summary>
    private readonly int _leftBottomBtnPos_Single = -151;
    private readonly int[] _leftBottomBtnPos_Double = {-271, -151};
    /// <summary>
    /// -1 means no choice yet, and RefreshExpSliderShow then picks prosperity if GloryInfo exists.
    /// After that the player's toggle persists across refreshes.
    /// </summary>
    private int _showExpMode = -1;
    
    private void RefreshGlory()
    {
        if (IsShowing == false)
            return;
        var info = Singleton<LeagueInfo>.Instance.GloryInfo;
        // Without prosperity data, the tactic button, its red point and the switch button are
        // hidden, and the mode is forced to the level bar.
        if (info == null)
        {
            _btnTactic.gameObject.SetActive(false);
            _btnExchangeToGloryExp.gameObject.SetActive(false);
            _showExpMode = 0;
            _objTactic.SetActive(false);
            return;
        }
        
        _btnTactic.gameObject.SetActive(true);
        // When the transfer button is already visible, the two buttons are laid out side by side
        // at the same y. Otherwise tactic takes the single slot.
        if (_btnTransferCommander.gameObject.activeSelf)
        {
            _btnTactic.transform.localPosition = new Vector3(_leftBottomBtnPos_Double[0], _btnTransferCommander.transform.localPosition.y);
            _btnTransferCommander.transform.localPosition = new Vector3(_leftBottomBtnPos_Double[1], _btnTransferCommander.transform.localPosition.y);
        }
        else
        {
            _btnTactic.transform.localPosition = new Vector3(_leftBottomBtnPos_Single, _btnTactic.transform.localPosition.y);
        }   
            
        _btnExchangeToGloryExp.gameObject.SetActive(true);
        _textGloryLv.text = Lang.Get("国家繁荣度: Lv.{0}", info.p_lv);

        // The tactic red point shows only while build_count is 0.
        _objTactic.SetActive(info.build_count == 0);
        
        // Config turns the prosperity level and value into both the percent text and the slider
        // fraction.
        _textGloryExp.text = Cfg.State.GetGloryExpPercentText(info.p_lv, info.p_value);
        _sliderGlory.normalizedValue = Cfg.State.GetGloryExpPercent(info.p_lv, info.p_value);
    }

    
    private void RefreshExpSliderShow()
    {
        // An unset mode resolves once: 1 when GloryInfo exists, else 0. Explicit player choices
        // are never overridden here.
        if (_showExpMode < 0)
        {
            if (Singleton<LeagueInfo>.Instance.GloryInfo != null)
            {
                _showExpMode = 1;
            }
            else
            {
                _showExpMode = 0;
            }
        }
        
        // The grandparent of the prosperity switch button is the EXP1 group, and the parent of the
        // level switch button is EXP2. Exactly one group is shown for mode 0 or 1.
        _btnExchangeToGloryExp.transform.parent.parent.gameObject.SetActive(_showExpMode == 0);
        _btnExchangeToStateExp.transform.parent.gameObject.SetActive(_showExpMode == 1);
    }
    
    protected override void InitRef()
    {
        _objGifts = transform.Find<GameObject>("Main/Button/BtnGifts", true);
        _btnGift = transform.FindButton("Main/Button/BtnGifts/BtnGift");
        _btnGiftLock = transform.Find<Button>("Main/Button/BtnGifts/BtnGiftLock");
        _objBattles = transform.Find<GameObject>("Main/Button/BtnBattles", true);
        _btnBattle = transform.FindButton("Main/Button/BtnBattles/BtnBattle");
        _btnBattleLock = transform.FindButton("Main/Button/BtnBattles/BtnBattleLock");
        _objRanks = transform.Find<GameObject>("Main/Button/BtnRanks", true);
        _btnRankList = transform.FindButton("Main/Button/BtnRanks/BtnRankList");
        _btnRankLock = transform.FindButton("Main/Button/BtnRanks/BtnRankListLock");
        _objStateMission = transform.Find<GameObject>("Main/StateMission/Busy", true);
        _btnStateMission = transform.Find<Button>("Main/StateMission/Busy/BtnStateMission");
        _objStateMissionLock = transform.Find<GameObject>("Main/StateMission/Free", true);
        _textStateMissionLock = _objStateMissionLock.transform.Find<JDText>("Text");
        _btnOffice = transform.FindButton("Main/Button/BtnOffice");
        _btnHelp = transform.FindButton("Main/Button/BtnHelp");
        _btnBuild = transform.FindButton("Main/Icon/EXP/EXP1/Btn_build");

        // This array order defines the fixed red point slots that the Refresh*Remind methods write
        // by index.
        _redPoint = new[]
        {
            transform.Find("Main/Button/BtnGifts/BtnGift/RedPoint").gameObject,
            transform.Find("Main/Button/BtnOffice/RedPoint").gameObject,
            transform.Find("Main/Button/BtnRanks/BtnRankList/RedPoint").gameObject,
            transform.Find("Main/StateMission/Busy/BtnStateMission/RedPoint").gameObject,
            transform.Find("Main/Button/BtnBattles/BtnBattle/RedPoint").gameObject,
            transform.Find("Main/Button/BtnHelp/RedPoint").gameObject,
            transform.Find("Main/Icon/EXP/EXP1/Btn_build/RedPoint").gameObject,
        };

        _textCountryLv = transform.Find<JDText>("Main/Icon/EXP/EXP1/Layout/TextLv");
        _textExp = transform.Find<JDText>("Main/Icon/EXP/EXP1/TextExp");
        _sliderExp = transform.Find<Slider>("Main/Icon/EXP/EXP1/Slider");
        _textLeagueName = transform.FindText("Title_Main/Text_Title");
        _textStateNotice = transform.FindText("Main/Notice/Notice/Text");
        _textStateLeader = transform.FindText("Main/Notice/Notice/Leader");
        _inputStateNotice = transform.Find<InputField>("Main/Notice/Notice/TextDesc");
        _changeNotic = transform.FindButton("Main/Notice/Notice/Button");
        _icon = new _StateFlag(transform.Find("Main/Icon/LeagueBack"));
        _btnPromotion = transform.FindButton("Main/Button/BtnOfficeLvUp/BtnOfficeLvUp");
        _officeLvUpEffect = transform.Find("Main/Button/BtnOfficeLvUp/BtnOfficeLvUp/RedPoint").gameObject;
        _btnGetStateMissionReward = transform.Find<Button>("Main/StateMission/Busy/inf");
        _textStateMissionInfo = transform.Find<Text>("Main/StateMission/Busy/inf/Text");
        _stateMissionBar = transform.Find("Main/StateMission/Busy/inf").gameObject;
        _stateMissionBarEffect = transform.Find("Main/StateMission/Busy/PFB_re_mission_fin2").gameObject;
        _transBtn = transform.Find<Button>("Main/Notice/Notice/Btn_translate");
        _transNote = transform.Find<Text>("Main/Notice/Notice/Text_country");

        //联盟
        _objMainLeague = transform.Find("Main").gameObject;
        _btnTransferCommander = transform.Find<Button>("BtnTransfer");
        _btnLeaveLeague = transform.Find<Button>("BtnLeave");
        _btnTempLeague = transform.FindButton("Main/Icon/HelpButton");
        _textDissolveCountDown = transform.FindText("Main/Notice/DissolveCountDown");
        _objDissolveCountDown = transform.Find<GameObject>("Main/Notice/DissolveCountDown");
        _objNoticePanel = transform.Find<GameObject>("Main/Notice/Notice");
        _textCommander = transform.Find<JDText>("Main/Icon/Text/TextCommander");
        _textMemberCount = transform.Find<JDText>("Main/Icon/Text/TextMemberCount");
        _textPower = transform.Find<JDText>("Main/Icon/Text/TextPower");
        _textMainLang = transform.Find<JDText>("Main/Icon/Text/TextMainLanguage");
        _btnLeagueSetting = transform.Find<Button>("Main/Icon/Text/TextMainLanguage/BtnSetting");
        var tipsTextObj = transform.Find("Main/Icon/TipsText").gameObject;
        // The grade-up tip behaviour is attached at runtime and initialised here. ShowGradeUpTip,
        // OnClose and Update drive it afterwards.
        _gradeUpTip = tipsTextObj.AddBehaviour<_LeagueGradeUpTip>();
        _gradeUpTip.Init();
        //联盟任务
        _sliderMissionExp = transform.Find<Slider>("Main/StateMission/Busy/MissionExpSlider");
        _processRewardIcons = new List<_StateMissionProcessReward>();
        _stateMissionProcessCursor = transform.Find("Main/StateMission/Busy/MissionExpSlider/Cursor");
        // The width is read once. A later resize of the slider would not move the cursor mapping.
        _stateMissionSliderWidth = _sliderMissionExp.GetComponent<RectTransform>().rect.width;
        var rewardIconRoot = transform.Find("Main/StateMission/Busy/Icon");
        // One process reward behaviour is attached per child, so the icon count follows the
        // prefab.
        for (var i = 0; i < rewardIconRoot.childCount; ++i)
        {
            _processRewardIcons.Add(rewardIconRoot.GetChild(i).gameObject.AddBehaviour<_StateMissionProcessReward>());
        }
        
        // Every red point starts hidden until its refresh method decides.
        foreach (var point in _redPoint)
        {
            point.SetActive(false);
        }


        // The black hole button and its effect are looked up by name through cuh rather than by
        // transform path.
        _btnBlackHoleGold = cuh.Get<Button>("_btnBlackHoleGold");
        _btnBlackHoleGold.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SW_BlackHoleGold>().OnShow();
        });
        _effectBlackHoleGold = cuh.Get<GameObject>("BlackHoleGold_Effect");
            
        _btnTactic = transform.Find<Button>("ButtonTactic");
        _objTactic = transform.Find<GameObject>("ButtonTactic/RedPoint");
        _btnExchangeToGloryExp = transform.Find<Button>("Main/Icon/EXP/EXP1/Layout/BtnChangeExp");
        _sliderGlory = transform.Find<Slider>("Main/Icon/EXP/EXP2/Slider");
        _textGloryExp = transform.Find<JDText>("Main/Icon/EXP/EXP2/TextExp");
        _btnExchangeToStateExp = transform.Find<Button>("Main/Icon/EXP/EXP2/BtnChangeExp");
        _textGloryLv = transform.Find<JDText>("Main/Icon/EXP/EXP2/BtnChangeExp/TextLv");
        _btnGloryTips = transform.Find<Button>("Main/Icon/EXP/EXP2/ButtonGloryTips");
        
        _btnRepairStation = transform.Find<Button>("ButtonRepairStation");
        _objRepairStationRemind = transform.Find<GameObject>("ButtonRepairStation/RedPoint", true);
    }

    #region 联盟公告翻译
    /// <summary>
    /// Marks the request as pending and starts the spinning button before asking LeagueInfo to
    /// translate the current notice into _langCode.
    /// </summary>
    private void TransStateNotice()
    {
        _translating = true;
        StartTranslateAnim();
        Singleton<LeagueInfo>.Instance.TranslateStateInfo(Singleton<LeagueInfo>.Instance.Info.desc, _langCode, transMsg =>
        {
            // A null result clears the pending flag without changing the notice text.
            if (transMsg == null)
            {
                _translating = false;
                return;
            }
            if (_rawText) return;
            _translating = false;
            _inputStateNotice.text = transMsg.trans;
            // The note names the detected source language when one is returned, else it shows the
            // automatic translation label.
            if (!string.IsNullOrEmpty(transMsg.source))
            {
                _transNote.text = Cfg.Lang.GetName(transMsg.source);
            }
            else
            {
                _transNote.text = string.Format(Lang.Get("自动翻译"));
            }

            StopTranslateAnim();
        });
    }
    
    /// <summary>
    /// 原文和翻译来回切换
    /// </summary>
    private void SetStateNotice()
    {
        if (_translating)
        {
            return;
        }
        if (_rawText)
        {
            _rawText = !_rawText;
            TransStateNotice();
        }
        else
        {
            _rawText = !_rawText;
            _inputStateNotice.text = Singleton<LeagueInfo>.Instance.Info.desc;
            _transNote.text = Lang.Get("原文");
        }
    }
    
    Tween _tween = null;
    // 开始翻译按钮动效
    private void StartTranslateAnim()
    {
        // Spins the translate button -720 degrees over five seconds and resets its rotation to
        // zero when done.
        _tween = _transBtn.transform
            .DOLocalRotate(new Vector3(0f, 0f, -720), 5f, RotateMode.FastBeyond360)
            .OnComplete(() =>
            {
                _transBtn.transform.localEulerAngles = Vector3.zero;
            });
    }

    private void StopTranslateAnim()
    {
        // Completing with callbacks runs OnComplete, so an early stop also snaps the button back
        // to zero rotation.
        if (_tween != null && _tween.IsPlaying())
        {
            _tween.Complete(true);
        }
    }
    #endregion

    private void RefreshFunctionShow()
    {
        int playerLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        // A level 0 league is treated as temporary. It hides build, ranks, battles and promotion,
        // and RefreshShowButton skips the battle and rank buttons.
        bool isTemporaryLeague = Singleton<LeagueInfo>.Instance.Info.lv == 0;
        _btnBuild.gameObject.SetActive(!isTemporaryLeague);
        // The ranks group needs level 40 and the battles group level 30. The inner rank and battle
        // buttons have their own 45 and 40 gates in RefreshShowButton.
        _objRanks.SetActive(isTemporaryLeague == false && !(playerLv < UnLock_Lv40));
        _objStateMission.SetActive(Singleton<StateMissionInfo>.Instance.IsStateMissinOpen());
        _objStateMissionLock.SetActive(!_objStateMission.activeSelf);
        _objBattles.SetActive(isTemporaryLeague == false && !(playerLv < UnLock_Lv30));
        _btnPromotion.transform.parent.gameObject.SetActive(isTemporaryLeague == false);

        // This runs after the _btnBuild line above and sets _btnBuild again, so its result is what
        // remains visible.
        RefreshTempLeagueTips();
        LeagueDissolveCountDown();
        // The transfer button shows only for a chief when LeagueInfo reports a member who can
        // inherit. Its x depends on whether the tactic button is visible.
        if (Singleton<PlayerInfo>.Instance.Info.uchief == 1 && Singleton<LeagueInfo>.Instance.HaveMemberToInherit())
        {
            _btnTransferCommander.gameObject.SetActive(true);
            if (_btnTactic.gameObject.activeSelf)
            {
                _btnTactic.transform.localPosition = new Vector3(_leftBottomBtnPos_Double[0], _btnTransferCommander.transform.localPosition.y);
                _btnTransferCommander.transform.localPosition = new Vector3(_leftBottomBtnPos_Double[1], _btnTransferCommander.transform.localPosition.y);
            }
            else
            {
                _btnTransferCommander.transform.localPosition = new Vector3(_leftBottomBtnPos_Single, _btnTransferCommander.transform.localPosition.y);
            }
        }
        else
        {
            _btnTransferCommander.gameObject.SetActive(false);
        }

        RefreshShowButton(isTemporaryLeague);
    }

    /// <summary>
    /// 刷新顶部显示按钮
    /// </summary>
    private void RefreshShowButton(bool isTemporaryLeague)
    {
        int playerLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        // The gifts group is always shown. The level 30 gate swaps between the real gift button
        // and its lock button.
        _objGifts.SetActive(true);  //国宴 开启等级为30 加入联盟就可以打开 然后等级限制
        _btnGift.gameObject.SetActive(playerLv >= UnLock_Lv30);
        _btnGiftLock.gameObject.SetActive(!_btnGift.gameObject.activeSelf);
        // For a temporary league these buttons are left alone, because RefreshFunctionShow has
        // already hidden their parent groups.
        if (isTemporaryLeague == false)
        {
            _btnBattle.gameObject.SetActive(playerLv >= UnLock_Lv40);
            _btnBattleLock.gameObject.SetActive(!_btnBattle.gameObject.activeSelf);
            _btnRankList.gameObject.SetActive(playerLv >= UnLock_Lv45);
            _btnRankLock.gameObject.SetActive(!_btnRankList.gameObject.activeSelf);
        }
    }

    private void RefreshTempLeagueTips()
    {
        if (DialogManager.IsDialogShown<_D_Country>() == false)
        {
            return;
        }
        
        bool isInLeague = Singleton<LeagueInfo>.Instance.IsInLeague();
        // In a level 0 league, a chief holding the bag item sees the build button. Everyone else
        // there sees the temp-league tip button instead.
        if (isInLeague && Singleton<LeagueInfo>.Instance.Info.lv == 0)
        {
            if (Singleton<PlayerInfo>.Instance.Info.uchief == 1 && Singleton<BagInfo>.Instance.GetItemCount(500103) > 0)
            {
                _btnBuild.gameObject.SetActive(true);
                _btnTempLeague.gameObject.SetActive(false);
            }
            else
            {
                _btnBuild.gameObject.SetActive(false);
                _btnTempLeague.gameObject.SetActive(true);
            }
        }
        else
        {
            _btnBuild.gameObject.SetActive(true);
            _btnTempLeague.gameObject.SetActive(false);
        }

    }

    private void LeagueDissolveCountDown()
    {
        if (DialogManager.IsDialogShown<_D_Country>() == false)
        {
            return;
        }
        
        // An auto_remove_ts of 0 means no dissolve is pending, and the notice panel shows instead
        // of the countdown.
        if (!Singleton<LeagueInfo>.Instance.IsInLeague() || Singleton<LeagueInfo>.Instance.Info.auto_remove_ts == 0)
        {
            _objDissolveCountDown.SetActive(false);
            _objNoticePanel.SetActive(true);
        }
        else
        {
            // Example: auto_remove_ts 1000 with server time 400 leaves 600 seconds to format. A
            // past timestamp is clamped to 0.
            long cost = Singleton<LeagueInfo>.Instance.Info.auto_remove_ts - TimeManager.ServerTimestamp;
            _objDissolveCountDown.SetActive(true);
            _objNoticePanel.SetActive(false);
            _textDissolveCountDown.text = GLobal.TimeFormat(cost > 0 ? cost : 0, true, true);
        }
    }

    //联盟升级显示tips

    private void ShowGradeUpTip()
    {
        // When config says the current level needs no grade-up, the tip is closed.
        if (!Cfg.State.IsLeagueNeedGradeUp(Singleton<LeagueInfo>.Instance.Info.lv))
        {
            _gradeUpTip.Close();
            return;
        }

        // Prompt 39 is consumed on first show. The tip appears once at this canvas's sorting
        // order, and later refreshes close it until the prompt is set again.
        var promptType = 39;
        if (Singleton<PromptInfo>.Instance.GetValue(promptType))
        {
            Singleton<PromptInfo>.Instance.SetPrompt(promptType, false);
            _gradeUpTip.Show(Canvas.sortingOrder);
        }
        else
        {
            _gradeUpTip.Close();
        }
    }

    protected override void OnClose()
    {
        // The grade-up tip is closed with the dialog so it does not stay open over other screens.
        _gradeUpTip.Close();
    }
    
    public override void Update()
    {
        // Forwards the dialog's per-frame Update to the grade-up tip.
        _gradeUpTip.Update();
    }
}
