/*
 * Drives the main screen's quick-button strip. Awake finds the buttons by hierarchy path. Start
 * sets Instance, registers EventCenter listeners, wires the clicks and adds ObjectOnOff
 * behaviours, then runs OnShow. This order matters because OnShow's unlock checks read those
 * behaviours. Events then keep visibility, red dots and labels current: the activity button
 * features a reminding activity, the gift text alternates every six seconds on the per-second
 * timer, and the season dot combines three sources. OnDestroy detaches everything.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class _QuickButtons : JDBehaviour
{
	private const string PirateButtonEffectName = "QuickEffect";
	private const string PirateButtonEffectPath = "PFB_Eff_piratebutton_02";
	private const int ButtonEffectLayer = 11;

	private const int RowMaxBtnCount = 4;

	[Tooltip("礼包按钮")][SerializeField] private Button _btnGift;
    GameObject _giftEffect;
    GameObject _giftEffectSpecial;
    Sprite _giftSpr1;
    Sprite _giftSpr2;
    Text _timeText;
    [Tooltip("奥德赛计划按钮")][SerializeField] Button _btnOdyssey;
    GameObject _odysseyEffect;
    [Tooltip("活动按钮")][SerializeField] Button _btnActivity;
    Image _iconActBack;
    Image _iconActivity;
    JDText _textActivity;
    GameObject _objActEffect;
    /// <summary>
    /// Activity the activity button currently features, with 0 meaning none; it is passed to the
    /// calendar dialog on click.
    /// </summary>
    int _curActId = 0;
    Button _strategyBtn;
    Button _btnSeason;

	Button _btnPlanetWar;
    
    private GameObject _tagWar;
    private Text _txtWarNum;

	private RectTransform _rectExpandContent;
    private Button _btnFold;
    private Button _btnExpand;

	private Transform _btnList;
	private RectTransform _rectBtnListBg;
	private GameObject _objExpandBtnTips;
    
	/// <summary>
	/// Set in Start rather than Awake, so it stays null until the first Start has run.
	/// </summary>
	public static _QuickButtons Instance = null;

    #region 显示小红点
    bool _nubActivityShow = false;
    bool _nubOdysseyShow = false;
    #endregion

    Color _giftTextColor1 = new Color(1f, 0.8f, 0.2f);
    Color _giftTextColor2 = new Color(0.85f, 0.62f, 1f);

    /// <summary>
    /// True while _gift holds a special or random gift; only then does OnTimePass write the gift
    /// text.
    /// </summary>
    bool _showPayGiftEffct = false;
    /// <summary>
    /// Chooses which of the two gift texts OnTimePass writes; it flips once more than _duration
    /// seconds of real time have passed since _lastTime.
    /// </summary>
    bool _showPayGiftTime = false;
    P_Gift _gift;
    private float _duration = 6f;
    float _lastTime = 0f;
    GameObject _remindActivity;
    GameObject _remindOdyssey;
    GameObject _btnSeasonTips;
    /// <summary>
    /// Feeds the season button's red dot; it is mirrored into the player flag
    /// FissionQuickInstallNeedTip as 1 for on and 2 for off.
    /// </summary>
    public bool NeedShowQuickInstallTip { get; private set; }
    // The EventCenter listeners of InitEvents, removed in OnDestroy.
    private readonly JDEventRemover _eventRemover = new JDEventRemover();
	public override void Awake()
    {
        _btnActivity = UguiExtension.Find<Button>(transform, "List_01/BtnList/ActivityButton");
        _iconActBack = _btnActivity.GetComponent<Image>();
        _iconActivity = UguiExtension.Find<Image>(_btnActivity.transform, "ActIcon");
        _textActivity = UguiExtension.Find<JDText>(_btnActivity.transform, "Text");
        _objActEffect = UguiExtension.Find<GameObject>(_btnActivity.transform, "Effect");
        // Transform.Find returns null for a missing child, so these lookups require the exact
        // prefab hierarchy.
        _remindActivity = _btnActivity.transform.Find("Nub").gameObject;

        _btnGift = UguiExtension.Find<Button>(transform, "List_01/BtnList/GiftButton");
        _btnOdyssey = UguiExtension.Find<Button>(transform, "List_01/BtnList/OdysseyButton");
        _remindOdyssey = _btnOdyssey.transform.Find("Nub").gameObject;

        _giftEffect = UguiExtension.Find<GameObject>(_btnGift.transform, "Effect");
        _giftEffectSpecial = UguiExtension.Find<GameObject>(_btnGift.transform, "SpecialEffect");
        _btnSeason = UguiExtension.Find<Button>(transform, "List_01/BtnList/SeasonButton");

        _btnExpand = UguiExtension.Find<Button>(transform, "List_01/_btnShow");
        _objExpandBtnTips = _btnExpand.transform.Find("Tips").gameObject;
        _btnSeasonTips = _btnSeason.transform.Find("Image").gameObject;
        _btnFold = UguiExtension.Find<Button>(transform, "List_01/_btnHide");
        _rectExpandContent = UguiExtension.Find<RectTransform>(transform, "List_01");
        _btnList = _rectExpandContent.Find("BtnList");
        _rectBtnListBg = _btnList.GetComponent<RectTransform>();

        _strategyBtn = UguiExtension.Find<Button>(transform, "List_01/BtnList/Strategy");
        _btnPlanetWar = UguiExtension.Find<Button>(transform, "List_01/BtnList/PlanetWar");
        _tagWar = UguiExtension.Find<GameObject>(_btnPlanetWar.transform, "_tagWar");
        _txtWarNum = UguiExtension.Find<Text>(_tagWar.transform, "_txtWarNum");
        // The tag starts hidden, and UpdateWarNumTxt then shows it only for a count above zero.
        _tagWar.gameObject.SetActive(false);

        UpdateWarBtnVisible();
        UpdateWarNumTxt();
        _timeText = _btnGift.transform.Find("Text").GetComponent<Text>();
        _giftSpr2 = JDResources.Load<Sprite>("Button/btnRUS_04");
        _giftSpr1 = JDResources.Load<Sprite>("Button/btn_334");
    }

	public void Start()
	{
		Instance = this;
		InitEvents();
        InitButtons();
        OnShow();
	}
	private void InitEvents()
	{
        // Only ids that FindBtnById maps react to an unlock. Id 13 also depends on the server's
        // gift_open being above 0.
        _eventRemover.AddEvent(EventCenter.Instance.OnIconUnlock, (unlockId) =>
        {
            var btn = FindBtnById(unlockId);
            if (btn != null)
            {
                bool isOn = true;
                if (unlockId == 13)
                {
                    isOn = Singleton<ServerInfoOpen>.Instance.Info.gift_open > 0;
                }
                btn.gameObject.GetBehaviour<ObjectOnOff>().SetActive(isOn);
                // The effect is spawned on the button only if its GameObject is active at this
                // point.
                if (FindBtnById(unlockId).activeSelf)
                {
                    new QuickBtnUnlockEffect(FindBtnById(unlockId).transform);
                }
            }
        });
        // The RemindActivity arguments are unused; both events rerun the same checks and refresh
        // the expand button's dot.
        _eventRemover.AddEvent(EventCenter.Instance.UpdateAllActivity, () =>
        {
            CheckActivityBtnUnlock();
            CheckCalendarBtnUnlock();
            RefreshNubExpandBtn();
        });
        _eventRemover.AddEvent(EventCenter.Instance.RemindActivity, (aid, remind) =>
        {
            CheckActivityBtnUnlock();
            CheckCalendarBtnUnlock();
            RefreshNubExpandBtn();
        });
        _eventRemover.AddEvent(EventCenter.Instance.UpdateGiftEffect, (isOpen) =>
        {

            // A closed gift state only hides the two effects; the button and its text are left as
            // they are.
            if (isOpen)
            {
                RefreshGift();
            }
            else
            {
                _giftEffect.SetActive(false);
                _giftEffectSpecial.SetActive(false);
            }
        });
        _eventRemover.AddEvent(EventCenter.Instance.UpdateAllGifts, () =>
        {
            RefreshGift();
        });
        _eventRemover.AddEvent(EventCenter.Instance.UpdateGiftPoint, RefreshGift);
        _eventRemover.AddEvent(EventCenter.Instance.SeasonInfoUpdated, () =>
        {
            CheckSeasonBtnUnlock();
        });
        _eventRemover.AddEvent(EventCenter.Instance.PlayerLvUp, () =>
        {
            CheckSeasonBtnUnlock();
        });
        _eventRemover.AddEvent(EventCenter.Instance.UpdateMatrixPlan, () =>
        {
            // Season dot updates apply only while the button is visible; CheckSeasonBtnUnlock
            // recomputes the dot when the button is shown again.
            if(_btnSeason.gameObject.activeSelf)
            {
                _btnSeasonTips.SetActive(NeedShowSeasonBtnTips());
            }
        });
        // PlayerLvUp has three listeners here, covering the season, strategy and war buttons.
        _eventRemover.AddEvent(EventCenter.Instance.PlayerLvUp, () =>
        {
            CheckStrategyBtn();
        });
        _eventRemover.AddEvent(EventCenter.Instance.RemainsUpdate, () =>
        {
            CheckStrategyBtn();
        });
        _eventRemover.AddEvent(EventCenter.Instance.UpdateOdyssey, () =>
        {
            CheckOdysseyBtn();
            RefreshNubOdyssey();
        });
        //活动状态变化 更新活动btn
        _eventRemover.AddEvent(EventCenter.Instance.UpdateActPriority, RefreshBtnActivity);
        _eventRemover.AddEvent(EventCenter.Instance.PlanetWarChange, UpdateWarNumTxt);
        _eventRemover.AddEvent(EventCenter.Instance.PlayerLvUp, UpdateWarBtnVisible);
        // TimePassSecond is a plain event that _eventRemover does not track, so OnDestroy
        // unsubscribes it separately.
        TimeManager.Instance.TimePassSecond += OnTimePass;
        _eventRemover.AddEvent(EventCenter.Instance.Update2109KeyNum, () =>
        {
            if (_btnSeason.gameObject.activeSelf)
            {
                _btnSeasonTips.SetActive(NeedShowSeasonBtnTips());
            }
        });
        _eventRemover.AddEvent(EventCenter.Instance.Get2109WeekRewards, () =>
        {
            if (_btnSeason.gameObject.activeSelf)
            {
                _btnSeasonTips.SetActive(NeedShowSeasonBtnTips());
            }
        });
        _eventRemover.AddEvent(EventCenter.Instance.ActivityOverdue, (actId) =>
        {
            if (_btnSeason.gameObject.activeSelf && actId == 2109)
            {
                _btnSeasonTips.SetActive(NeedShowSeasonBtnTips());
            }
        });
        _eventRemover.AddEvent(EventCenter.Instance.FissionQuickInstallCanUse, (canUse) =>
        {
            // A positive value turns the tip on and stores 1; zero or below goes through
            // SetQuickInstallTipOff, which stores 2.
            if(canUse > 0)
            {
                NeedShowQuickInstallTip = true;
                Singleton<PlayerFlagsInfo>.Instance.AddOrUpdateKey("FissionQuickInstallNeedTip", (NeedShowQuickInstallTip ? 1 : 2).ToString());
                if(_btnSeason.gameObject.activeSelf)
                {
                    _btnSeasonTips.SetActive(NeedShowSeasonBtnTips());
                }
            }
            else
            {
                SetQuickInstallTipOff();
            }
        });

        //是否不再提示服务器跨0点本地逻辑的隔天提示
        _eventRemover.AddEvent(EventCenter.Instance.ServerRefreshHour, (hour) =>
        {
            // At server hour 0 the flag becomes 0, which is neither 1 nor 2, so
            // ReloadQuickInstallTip then reads the tip as off.
            if (hour == 0)
            {
                Singleton<PlayerFlagsInfo>.Instance.AddOrUpdateKey("FissionQuickInstallNeedTip", 0.ToString());
            }
        });
    }
    /// <summary>
    /// 是否有 开服七日奖励的密钥没领取
    /// </summary>
    /// <returns></returns>
    bool HaveSecretKeyRewardToGet()
    {
        // While activity 2109 is outside its duration, ActInfo_2109 is not consulted at all.
        if (!Singleton <ActivityManager>.Instance.IsActDuration(2109))
        {
            return false;
        }
        return ActInfo_2109.Instance.CheckUnGetReward() || ActInfo_2109.Instance.HaveFreeKeyToGet();
    }
    /// <summary>Icon入口点击默认是走常规功能弹窗 ，但有些会餐妹的会让餐妹有额外红点，此情况需使用该方法判断这些红点
    /// 捕获策略、赛季计划icon唯一可用
    /// </summary>
    bool NeedShowSeasonBtnTips()
    {
        // Any one of the three sources turns the dot on.
        return Singleton<MatrixPlanInfo>.Instance.IsAvailable() || HaveSecretKeyRewardToGet() || NeedShowQuickInstallTip;
    }
    public void SetQuickInstallTipOff()
    {
        NeedShowQuickInstallTip = false;
        Singleton<PlayerFlagsInfo>.Instance.AddOrUpdateKey("FissionQuickInstallNeedTip", (NeedShowQuickInstallTip ? 1 : 2).ToString());
        if (_btnSeason.gameObject.activeSelf)
        {
            _btnSeasonTips.SetActive(NeedShowSeasonBtnTips());
        }
    }
    public void ReloadQuickInstallTip()
    {
        NeedShowQuickInstallTip = false;
        // Only a stored 1 turns the tip on, while 2, 0 or an absent flag leave it off. Unlike the
        // other callers, the dot is then set whether or not the season button is visible.
        if (Singleton<PlayerFlagsInfo>.Instance.GetFlagInt("FissionQuickInstallNeedTip") == 1)
        {
            NeedShowQuickInstallTip = true;
        }
        else
        {
            NeedShowQuickInstallTip = false;
        }
        _btnSeasonTips.SetActive(NeedShowSeasonBtnTips());
    }
    private void InitButtons()
    {
        _btnActivity.onClick.AddListener(() =>
        {
            // With no activities, the click alerts and stops. Otherwise the calendar opens on the
            // featured activity, that activity's priority is lowered, and the button is refreshed
            // with changeAid 0.
            if (Singleton<ActivityManager>.Instance.GetActivityList().Count <= 0)
            {
                Alert.Ok(Lang.Get("没有活动！"));
                return;
            }
            DialogManager.Show<_D_ActCalendar>().OnShow(_curActId);
            if (_curActId > 0)
            {
                Singleton<ActivityManager>.Instance.ReduceActPriority(_curActId);
            }
            RefreshBtnActivity(0);
        });
        _btnGift.onClick.AddListener(() =>
        {
            // When a gift is being shown on the button, a fresh gift of the same kind is fetched,
            // special for Pay3 and random otherwise, and opened by id. If none is found, or no
            // gift is shown, the general gift dialog opens.
            if (_showPayGiftEffct && _gift != null)
            {
                if (_gift.Type == GiftType.Pay3)
                {
                    _gift = Singleton<GiftManager>.Instance.GetSpecialGift();
                }
                else
                {
                    _gift = Singleton<GiftManager>.Instance.GetRandomGift();
                }
                if (_gift != null)
                {
                    DialogManager.Show<_D_Gift>().OnShowById(_gift.gift_id);
                }
                else
                {
                    DialogManager.Show<_D_Gift>().OnShow();
                }
            }
            else
            {
                DialogManager.Show<_D_Gift>().OnShow();
            }
        });

        _btnSeason.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SW_Season>().OnShow();
        });

        _btnExpand.onClick.AddListener(() =>
        {
            SetButtonListExpand(true);
        });

        _btnFold.onClick.AddListener(() =>
        {
            SetButtonListExpand(false);
        });
        _strategyBtn.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_RemainsOverView>().OnShow();
        });

        UguiExtension.SetListener(_btnOdyssey.onClick, () =>
        {
            DialogManager.Show<_D_Odyssey>().OnShow();
        });

        _btnPlanetWar.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StateWar>().OnShow(0);
        });

        // CheckBtnUnlock and the unlock checks call GetBehaviour<ObjectOnOff> on these buttons, so
        // these must be added before OnShow runs, as Start does.
        _btnGift.gameObject.AddBehaviour<ObjectOnOff>();
        _btnActivity.gameObject.AddBehaviour<ObjectOnOff>();
        _btnOdyssey.gameObject.AddBehaviour<ObjectOnOff>();
        _btnSeason.gameObject.AddBehaviour<ObjectOnOff>();
    }

    public void OnShow(bool switchNewScene = true)
    {
        gameObject.SetActive(true);
        CheckBtnUnlock();
        // Clearing the dot first makes RefreshBtnActivity see it off, so if any activity reminds,
        // it takes the needShow branch and features an activity.
        _remindActivity.SetActive(false);
        FreshNubNum();
        CheckActivityBtnUnlock();
        CheckCalendarBtnUnlock();
        // Shown only when gift_open is 1 and icon 13 is unlocked. The plain effect turns on once
        // per new day-of-month compared with PlayerPrefs "Day": a stored 14 on day 15 turns it on
        // and stores 15.
        if (MainContext.GetModule<ServerInfoOpen>().Info.gift_open == 1
            && Cfg.IconOpen.IsUnlock(13))
        {
            _btnGift.gameObject.SetActive(true);
            int day = System.DateTime.Now.Day;
            if (PlayerPrefs.GetInt("Day", 0) != day)
            {
                PlayerPrefs.SetInt("Day", day);
                _giftEffect.SetActive(true);
                _giftEffectSpecial.SetActive(false);
            }
        }
        else
        {
            _btnGift.gameObject.SetActive(false);
        }

        CheckSeasonBtnUnlock();
        // The list always opens expanded when shown.
        SetButtonListExpand(true);
        RefreshGift();
    }
    void CheckSeasonBtnUnlock()
    {
        bool haveActiveService = Singleton<ServerStateList>.Instance.SeasonActive;
        bool isServerNotOpenLongEnough = Singleton<ServerStateList>.Instance.ShouldShowSeasonButton();
        bool isButtonStateOK = FindBtnById(38).GetBehaviour<ObjectOnOff>().Value;
        // Visible when a season is active or ShouldShowSeasonButton is true, and only if the
        // ObjectOnOff value for icon 38 is on.
        _btnSeason.gameObject.SetActive((haveActiveService || isServerNotOpenLongEnough) && isButtonStateOK);
        //生成小红点
        _btnSeasonTips.SetActive(Singleton<MatrixPlanInfo>.Instance.IsAvailable() || HaveSecretKeyRewardToGet());
    }
    void CheckActivityBtnUnlock()
    {
        // Needs at least one activity as well as the ObjectOnOff value for icon 9.
        _btnActivity.gameObject.SetActive(Singleton<ActivityManager>.Instance.GetActivityList().Count > 0 && FindBtnById(9).GetBehaviour<ObjectOnOff>().Value);

    }

    void CheckCalendarBtnUnlock()
    {
    }
	private void CheckBtnUnlock()
	{
		// Applies the IconOpen unlock state to each area-2 entry that FindBtnById maps; other ids
		// return null and are skipped. The strategy and Odyssey buttons use their own rules.
		foreach (var item in Cfg.IconOpen.Data.Values)
		{
			if (item.area == 2)
			{
                GameObject btn = FindBtnById(item.id);
                if (btn != null)
                {
                    btn.gameObject.GetBehaviour<ObjectOnOff>().SetActive(Cfg.IconOpen.IsUnlock(item.id));
                }
            }					
		}
        CheckStrategyBtn();
		CheckOdysseyBtn();
	}

    public GameObject FindBtnById(int id)
    {
        // Only ids 9, 13 and 38 are mapped; any other id gives null.
        switch (id)
        {
            case 9:
                return _btnActivity.gameObject;
            case 13:
                return _btnGift.gameObject;
            case 38:
                return _btnSeason.gameObject;
            default:
                return null;
        }
    }
    void CheckStrategyBtn()
    {
        var pInfo = Singleton<PlayerInfo>.Instance;
        // The button keeps its current state until player info exists.
        if (pInfo.Info == null)
            return;

        bool isLvSatisfy = pInfo.Info.ulevel >= 45;
        var rInfo = Singleton<RemainsInfo>.Instance;
        bool needShow = rInfo.ExitUseRemainInStrategy();
        // Shown at level 45 or above, or whenever ExitUseRemainInStrategy is true; the
        // non-short-circuit | always calls ExitUseRemainInStrategy.
        _strategyBtn.gameObject.SetActive(isLvSatisfy | needShow);
    }
	public void CheckOdysseyBtn()
	{
		_btnOdyssey.gameObject.SetActive(Singleton<OdysseyInfo>.Instance.IsDuration);
	}


	public void OnHide()
    {
        gameObject.SetActive(false);
    }


	public void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
	}

    public void FreshNubNum()
    {
        RefreshBtnActivity(0);
        RefreshNubExpandBtn();
        RefreshNubOdyssey();
    }
    //活动状态发生改变 刷新 活动btn显示
    private void RefreshBtnActivity(int changeAid)
    {
        _nubActivityShow = false;
        var actMgr = Singleton<ActivityManager>.Instance;
        var acts = actMgr.GetActivityList();
        // The flag ends up true if any activity is available or has a daily reminder.
        for (int i = 0; i < acts.Count; i++)
        {
            var act = acts[i];
            if (actMgr.IsActivityAvailable(act) || act.DoDailyRemind())
            {
                _nubActivityShow = true;
            }
                
        }

        // Computed before the dot is updated, so needShow is true only when the dot was off and
        // now turns on.
        bool needShow = !_remindActivity.activeSelf && _nubActivityShow;

        _remindActivity.SetActive(_nubActivityShow);
        if (!_nubActivityShow)//没有任何界面 将恢复最初样子
        {
            _iconActivity.gameObject.SetActive(false);
            _textActivity.text = Lang.Get("活动");
            _objActEffect.SetActive(false);
            _iconActBack.sprite = JDResources.Load<Sprite>("Button/btn_289");
            _curActId = 0;
            return;
        }

        if (needShow)
        {//小红点不显示的状态下面点击才最优先弹出
            _iconActivity.gameObject.SetActive(true);
            _iconActBack.sprite = JDResources.Load<Sprite>("Button/btn_469");
            _objActEffect.SetActive(true);
            // A positive changeAid, which comes from UpdateActPriority, features that activity,
            // and 0 uses GetPriorityRemindActivity. If the activity info is null, the highlighted
            // background and effect stay but the icon, text and _curActId are left unchanged.
            if (changeAid > 0)
            {//有改变id
                var actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(changeAid);
                if (actInfo != null)
                {
                    _iconActivity.sprite = actInfo._icon;
                    _textActivity.text = actInfo._name;
                    _curActId = changeAid;
                    return;
                }
            }
            else
            {
                int aid = Singleton<ActivityManager>.Instance.GetPriorityRemindActivity();
                var actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(aid);
                if (actInfo != null)
                {
                    _iconActivity.sprite = actInfo._icon;
                    _textActivity.text = actInfo._name;
                    _curActId = aid;
                    return;
                }
            }        
        }
        else
        {
            // With the dot already on, the priority activity decides the look: a positive id shows
            // its icon and configured act_title, and otherwise the plain look returns.
            int aid = Singleton<ActivityManager>.Instance.GetPriorityRemindActivity();
            if (aid > 0)
            {//没有改变，但是有优先级最高的 活动
                _iconActivity.gameObject.SetActive(true);
                _iconActBack.sprite = JDResources.Load<Sprite>("Button/btn_469");
                _iconActivity.sprite = Singleton<ActivityManager>.Instance.GetActivityInfo(aid)._icon;
                _objActEffect.SetActive(true);
                _curActId = aid;
                _textActivity.text = Cfg.Act.GetData(_curActId).act_title;
                return;
            }     
            //没有改变,也没有优先级最高的活动
            _iconActivity.gameObject.SetActive(false);
            _iconActBack.sprite = JDResources.Load<Sprite>("Button/btn_289");
            _objActEffect.SetActive(false);
            _textActivity.text = Lang.Get("活动");
            _curActId = 0;
        } 
    }
    private void RefreshNubExpandBtn()
    {
        // RefreshNubOdyssey also updates the Odyssey dot as a side effect; _nubActivityShow is
        // whatever RefreshBtnActivity last computed.
        _objExpandBtnTips.SetActive(_nubActivityShow || RefreshNubOdyssey());
    }
    private bool RefreshNubOdyssey()
    {
        if (Singleton<OdysseyInfo>.Instance.IsDuration && Singleton<OdysseyInfo>.Instance.IsAvailable())
        {
            _remindOdyssey.SetActive(true);
            _nubOdysseyShow = true;
        }
        else
        {
            _remindOdyssey.SetActive(false);
            _nubOdysseyShow = false;
        }
        return _nubOdysseyShow;
    }
 
    private void UpdateWarBtnVisible()
    {
        _btnPlanetWar.gameObject.SetActive(Singleton<PlayerInfo>.Instance.Info.ulevel >= 40);
    }
    public void UpdateWarNumTxt()
    {
        int warCount = Singleton<StateWarInfo>.Instance.GetTotalCount();
        _tagWar.SetActive(warCount > 0);
        // Counts above 9 show "9+", so 12 shows 9+ while 7 shows 7.
        if (warCount > 9)
        {
            _txtWarNum.text = "9+";
        }
        else
        {
            _txtWarNum.text = warCount.ToString();
        }
    }
    private void SetButtonListExpand(bool expand)
    {
        // The expand and fold buttons never show together: folded shows only the expand button,
        // and expanded shows the fold button and the list.
        if (!expand)
        {
            _btnExpand.gameObject.SetActive(true);
            _btnFold.gameObject.SetActive(false);
            _btnList.gameObject.SetActive(false);
        }
        else
        {
            _btnExpand.gameObject.SetActive(false);
            _btnFold.gameObject.SetActive(true);
            _btnList.gameObject.SetActive(true);
        }
    }

    private void OnClickPirateBtn()
    {
        AudioManager.Instace.PlaySound(AudioType.UI, 9);
        // Blocks the dialog once today's kills reach the limit for the VIP shop level, unless
        // GetStatus returns 2.
        if (Singleton<KillPirateInfo>.Instance.GetTodayKillCount() >= Cfg.Vip.GetAutoKillPirateCount(Uinfo.Instance.VipShop.GetShopInfo().shop_level) &&
            Singleton<KillPirateInfo>.Instance.GetStatus() != 2)
        {
            Alert.Ok(Lang.Get("今日可挂机攻打海盗次数已达上限，提升VIP等级增加次数。"));
            return;
        }

        DialogManager.Show<_D_KillPirate>().OnShow();
    }

    void RefreshGift()
    {
        // Does nothing while gift_open is 0, so the button keeps its previous look.
        if (MainContext.GetModule<ServerInfoOpen>().Info.gift_open == 0)
        {
            return;
        }
        // A special gift takes precedence and uses _giftTextColor2 with the special effect;
        // otherwise a random gift uses _giftTextColor1 with the plain effect.
        _gift = Singleton<GiftManager>.Instance.GetSpecialGift();
        if (_gift != null)
        {
            _showPayGiftEffct = true;
            _timeText.color = _giftTextColor2;
            _giftEffect.gameObject.SetActive(false);
            _giftEffectSpecial.gameObject.SetActive(true);
        }
        else
        {
            _timeText.color = _giftTextColor1;
            _gift = Singleton<GiftManager>.Instance.GetRandomGift();
            if (_gift != null)
            {
                _showPayGiftEffct = true;
                _giftEffect.gameObject.SetActive(true);
                _giftEffectSpecial.gameObject.SetActive(false);
            }
            else
            {
                // With no gift, the button shows btn_334 and a fixed label, and clearing
                // _showPayGiftEffct stops OnTimePass from overwriting it.
                _btnGift.GetComponent<Image>().sprite = _giftSpr1;
                _timeText.text = Lang.Get("礼包");
                _showPayGiftEffct = false;
            }
        }
        // Writes the gift text at once instead of waiting for the next second tick.
        OnTimePass(0);
    }

    void OnTimePass(long time)
    {
        if (MainContext.GetModule<ServerInfoOpen>().Info.gift_open == 0)
        {
            return;
        }
        if (!_showPayGiftEffct || _gift == null)
        {
            return;
        }
        // The time argument is unused; real time since startup drives the alternation. With
        // _lastTime 0, a call at 10s flips to countdown mode without writing text, and the call at
        // 11s shows the countdown.
        if (Time.realtimeSinceStartup - _lastTime <= _duration)
        {
            if (_showPayGiftTime)
            {
                _timeText.text = Lang.Get("{0}", WorldUtils.getLastTime_DHMS_shortD(_gift.limit_ts));
            }
            else
            {
                _timeText.text = Lang.Get("限时礼包");
            }
        }
        else
        {
            _showPayGiftTime = !_showPayGiftTime;
            _lastTime = Time.realtimeSinceStartup;
        }
    }

    public override void OnDestroy()
    {
        // Removes the per-second handler and the event listeners so they stop calling into this
        // destroyed component.
        TimeManager.Instance.TimePassSecond -= OnTimePass;
        _eventRemover.RemoveAllEvents();
    }
}
