/*
 * A full-screen dialog that shows one captain at a time, chosen by _cid. It shows a portrait, the
 * level and experience bar, the ship-type badge and the skill slots. Owned captains also get one
 * of three bottom panels, and unowned ones get the locked view instead. OnShow stores _cid and the
 * CaptainInfo singleton, and RefreshUi then calls every per-part refresh method; event handlers
 * and left/right navigation mostly change _cid or wait for state changes and call RefreshUi again.
 * A once-per-second timer refreshes whichever countdown the current bottom panel (_nowPanel)
 * shows. Tweens for skills, arrows and the exp bar are started here and killed in OnClose.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Captain : Dialog
{
    GameObject[] _bottomPanel;
    //TempPanel
    JDText _textTempPanel;

    //IntroPanel
    Text _textCaptainDesc;
    Button _btnAppoint;

    //左下角信息
    Slider _sliderExp;
    Text _textExp;
    Text _textLv;
    Button _btnExpTip;

    //右下角舰长种类信息
    Image _iconCaptainType;//舰长种类icon
    Text _textCaptainType;//舰长种类文本

    GameObject _objUniqueAttriAdd;
    JDText _textUniqueAttriAdd;

    //右边信息
    GameObject _objHeroRoot;
    GameObject _objInfoRoot;
    GameObject _emptyTip;

    Canvas _canvasInfo;

    //人物立绘
    private _CaptainStand _captainStand;

    //业务变量
    private CaptainInfo _captainInfo;
    /// <summary>
    /// A value of 0 means there is nothing to show: OnShow then hides the hero and info roots and
    /// shows the empty tip.
    /// </summary>
    private int _cid;//正在显示的舰长cid

    //舰长立绘
    private TouchDrag _dragPanel;

    //箭头
    Image _leftArrow;
    Image _rightArrow;

    //左右切换按钮
    Button _btnLeftCaptain;
    Button _btnRightCaptain;

    //技能栏
    List<_CaptainSkillItem2> _listCaptainSkills;

    //LockView
    _CaptLockView _lockView;
    GameObject _lockViewObj;
    GameObject _unLockViewObj;
    /// <summary>
    /// Key looked up in this dialog's ObjectGroup to get the material applied to the portrait of a
    /// captured or reliving captain.
    /// </summary>
    private readonly string _catchedMat = "_catchedMat";

    //舰长俘获面板
    private _CaptainArrestedPanel _captainArrestedPanel;

    //专精面板
    private _CaptTrainPanel _captTrainPanel;

    //专精扣的舰长经验条Tween
    private Tween _expTween;
    //舰长经验条变动持续时间
    private const float ExpTweenTime = 0.5f;

    private Tween _listMoveTween;

    //正面按钮
    private _CaptFrontBtns _frontBtns;

    /// <summary>
    /// Target local positions for the skill items, by child index under Inf/Skill: first left,
    /// second right, third above; DoSkillItemsAnime slides each item from the centre to its entry
    /// here.
    /// </summary>
    private readonly Vector2[] _posFor5Skills = new Vector2[]
    {
        new Vector2(-268, 0),
        new Vector2(268, 0),
        new Vector2(0, 274)
    };
    /// <summary>
    /// Seconds each skill item takes to fade in and slide out in DoSkillItemsAnime.
    /// </summary>
    private float _tweenTime = 0.4f;
    /// <summary>
    /// Seconds for each half of the arrow pulse, so one full 0.4 to 1 to 0.4 alpha cycle lasts 4
    /// seconds.
    /// </summary>
    private readonly int _arrowTweenTime = 2;

    protected override void InitRef()
    {
        // Both views sit under Inf; RefreshUi activates exactly one of them depending on whether
        // the captain is owned.
        Transform transUnlock = Find("Inf/UnlockedView");
        _lockViewObj = Find("Inf/LockedView").gameObject;
        _unLockViewObj = transUnlock.gameObject;

        Transform transFrontPanel = transUnlock.Find("FrontPanel");
        _frontBtns = transFrontPanel.gameObject.AddBehaviour<_CaptFrontBtns>();

        // The array order must match the Panel enum values (TrainPanel 0, Arrested 1, Temp 2),
        // because SwitchBottomPanel casts the enum to an index here.
        _bottomPanel = new GameObject[3]
        {
            transUnlock.Find("TrainPanel").gameObject,
            transUnlock.Find("ArrestedPanel").gameObject,
            transUnlock.Find("TempPanel").gameObject
        };

        _textTempPanel = transUnlock.Find("TempPanel/Text").FindGrab<JDText>();
        _textCaptainDesc = transUnlock.Find("IntroPanel/Scroll View/Viewport/Text").FindGrab<Text>();
        _btnAppoint = transUnlock.Find("IntroPanel/BtnAssign").FindGrab<Button>();

        _sliderExp = transform.Find("Inf/EXP/Slider").FindGrab<Slider>();
        _textExp = transform.Find("Inf/EXP/Slider/TextExp").FindGrab<Text>();
        _textLv = transform.Find("Inf/EXP/TextLv").FindGrab<Text>();
        _btnExpTip = transform.Find("Inf/EXP/Button").FindGrab<Button>();

        _iconCaptainType = transform.Find("Inf/RightInf/CaptainType/TypeIcon").FindGrab<Image>();
        _textCaptainType = transform.Find("Inf/RightInf/CaptainType/TypeName").FindGrab<JDText>();

        _objHeroRoot = transform.Find("Hero").gameObject;
        _objInfoRoot = transform.Find("Inf").gameObject;
        _canvasInfo = _objInfoRoot.transform.GetComponent<Canvas>();

        _emptyTip = transform.Find("EmptyTip").gameObject;

        _captainStand = new _CaptainStand(transform.Find("Hero/ImageCommander"), this);

        _listCaptainSkills = new List<_CaptainSkillItem2>();
        var transSkillRoot = transform.Find("Inf/Skill");
        for (var s = 0; s < transSkillRoot.childCount; s++)
        {
            // Each skill item gets a click callback that opens the skill tip for (cid, sid) and
            // marks sid as selected on every item; the callback handed to Init resets every item's
            // selection to 0.
            _listCaptainSkills.Add(new _CaptainSkillItem2(transSkillRoot.GetChild(s), (cid, sid) =>
            {
                DialogManager.Show<_D_Top_CaptainSkillTip>().Init(() =>
                {
                    for (int i = 0, count = _listCaptainSkills.Count; i < count; i++)
                    {
                        _listCaptainSkills[i].SetSelected(0);
                    }
                })
                .Show(cid, sid, false);
                for (int i = 0, count = _listCaptainSkills.Count; i < count; i++)
                {
                    _listCaptainSkills[i].SetSelected(sid);
                }
            }));
        }

        // TouchDrag is added at runtime; its left and right callbacks are hooked to the same
        // navigation methods as the arrow buttons in InitEvents.
        _dragPanel = transform.Find("Hero/DragPanel").gameObject.AddComponent<TouchDrag>();

        _leftArrow = transform.Find("Hero/Image/Button_02").FindGrab<Image>();
        _rightArrow = transform.Find("Hero/Image/Button_01").FindGrab<Image>();

        // The arrow images double as buttons; InitButtons wires them to OnDragToLeft and
        // OnDragToRight.
        _btnLeftCaptain = _leftArrow.GetComponent<Button>();
        _btnRightCaptain = _rightArrow.GetComponent<Button>();

        // The lock view behaviour lives on the same LockedView object that _lockViewObj toggles.
        _lockView = Find("Inf/LockedView").gameObject.AddBehaviour<_CaptLockView>();

        _captainArrestedPanel = transUnlock.Find("ArrestedPanel").gameObject.AddBehaviour<_CaptainArrestedPanel>();

        _captTrainPanel = transUnlock.Find("TrainPanel").gameObject.AddBehaviour<_CaptTrainPanel>();

        _objUniqueAttriAdd = transform.Find("Inf/LeftInf").gameObject;

        _textUniqueAttriAdd = transform.Find("Inf/LeftInf/UniqueArrtiAdd/Text").FindGrab<JDText>();
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    /// <summary>
    /// Buttons and events are wired here once; they use fields that InitRef fills, so InitRef has
    /// to have run first.
    /// </summary>
    protected override void OnCreate()
    {
        helpType = HelpType.CaptainHome;
        InitButtons();
        InitEvents();
    }

    private void InitEvents()
    {
        // A quality upgrade only triggers a refresh when it concerns the captain on screen.
        this.AddEvent<int>(EventCenter.Instance.UpgradeCaptainQua, cid =>
        {
            if (DialogManager.IsDialogShown<_D_Captain>() && _cid == cid)
            {
                RefreshUi();
            }
        });

        this.AddEvent<int, int>(EventCenter.Instance.CaptatinLvUp, (cid, lv) =>
        {
            // A level-up refreshes the train panel only when _isTraining is false, leaving that
            // panel untouched while training is in progress.
            if (IsShowing && _cid == cid && !_captTrainPanel._isTraining)
            {
                _captTrainPanel.RefreshTrainPanel(_cid);
            }
        });

        AddEvent(EventCenter.Instance.CaptatinMatchChange, () =>
        {
            if (DialogManager.IsDialogShown<_D_Captain>())
            {
                RefreshUi();
            }
        });

        // Item changes affect an owned captain's patch count on the front buttons, or the locked
        // view of an unowned one; _captainInfo was set by OnShow before IsShowing can be true.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, () =>
        {
            if (!IsShowing)
                return;

            if (_captainInfo.ContainsCapt(_cid))
            {
                _frontBtns.RefreshPatchCount();
            }
            else
            {
                _lockView.Refresh(_cid);
            }

            if (!_captTrainPanel._isTraining)
            {
                _captTrainPanel.RefreshTrainPanel(_cid);
            }
        });

        this.AddEvent<int>(EventCenter.Instance.UnlockCaptain, cid =>
        {
            if (DialogManager.IsDialogShown<_D_Captain>() && _cid == cid)
            {
                RefreshUi();
            }
        });

        AddEvent(EventCenter.Instance.CaptCatchedStatusChange, () =>
        {
            // Captured-state changes are checked with CaptainDic.ContainsKey, bail changes below
            // with ContainsCapt; both refresh only the captain on screen.
            if (IsShowing && Singleton<CaptainInfo>.Instance.CaptainDic.ContainsKey(_cid))
            {
                RefreshUi();
            }
        });

        AddEvent(EventCenter.Instance.CaptBailStatusChange, () =>
        {
            if (IsShowing && Singleton<CaptainInfo>.Instance.ContainsCapt(_cid))
            {
                RefreshUi();
            }
        });

        //计时器刷新时间
        TimeManager.Instance.TimePassSecond += OnTimePassHandler;

        //专精训练次数刷新
        AddEvent(EventCenter.Instance.CaptainTrainCountRefresh, () =>
        {
            // Training count refreshes matter only while the train panel is the active bottom
            // panel.
            if (!IsShowing) return;
            if (_nowPanel != Panel.TrainPanel) return;
            _captTrainPanel.RefreshCountDown();
            if (!_captTrainPanel._isTraining)
            {
                _captTrainPanel.RefreshTrainPanel(_cid);
            }
        });

        //有舰长修改了专精技能连携
        this.AddEvent<int>(EventCenter.Instance.CaptainSyncTrain, RefreshSkills);

        // An experience update for the displayed captain rebuilds the whole view, including the
        // exp bar.
        this.AddEvent<int>(EventCenter.Instance.CaptainExpUpdate, cid =>
        {
            if (cid == _cid)
            {
                RefreshUi();
            }
        });

        // Dragging the portrait area moves to the neighbouring captain just as the arrow buttons
        // do.
        _dragPanel.callbackLeft += OnDragToLeft;
        _dragPanel.callbackRight += OnDragToRight;
    }

    private void InitButtons()
    {
        _btnExpTip.onClick.AddListener(() => { DialogManager.Show<_D_Top_CaptainExpTips>(); });
        _btnLeftCaptain.onClick.AddListener(OnDragToLeft);
        _btnRightCaptain.onClick.AddListener(OnDragToRight);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes the timer handler added in InitEvents, so the singleton TimeManager no
        // longer calls into a destroyed dialog.
        TimeManager.Instance.TimePassSecond -= OnTimePassHandler;
    }

    /// <summary>
    /// Called every second; the timestamp argument is not read, and only the countdown of the
    /// active bottom panel is redrawn.
    /// </summary>
    private void OnTimePassHandler(long ts)
    {
        if (!IsShowing)
            return;

        switch (_nowPanel)
        {
            case Panel.Temp:
                RefreshTempCaptainCountDown();
                break;
            case Panel.Arrested:
                // The arrested panel and the capture time on the front buttons refresh only while
                // the captain is in CaptainDic.
                if (Singleton<CaptainInfo>.Instance.CaptainDic.ContainsKey(_cid))
                {
                    _frontBtns.RefreshCatchedTs(_cid);
                    _captainArrestedPanel.Refresh(_cid);
                }
                break;
            case Panel.TrainPanel:
                _captTrainPanel.RefreshCountDown();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Remaining seconds are the temp captain end time minus server time; when that is negative the
    /// text is left unchanged. Example: 90000 s is at most 172800 (48 h), so it shows 25 hours 0
    /// minutes 0 seconds; 200000 s shows 2 days, since TimeSpan.Days truncates.
    /// </summary>
    private void RefreshTempCaptainCountDown()
    {
        long endleflong = Singleton<CaptainInfo>.Instance.TempCaptainEndTs - TimeManager.ServerTimestamp;
        if (endleflong >= 0)
        {
            TimeSpan leftTime = new TimeSpan(0, 0, (int)endleflong);
            // TotalHours is cast to int so that under 48 hours the hours keep counting past 24
            // instead of rolling into days.
            if (endleflong <= 48 * 60 * 60)
            {
                _textTempPanel.text = Lang.Get(
                    "舰长体验卡将在本赛季结算时失效\n剩余体验时间： {0}小时{1}分{2}秒", (int)leftTime.TotalHours,
                    leftTime.Minutes, leftTime.Seconds);
            }
            else
            {
                _textTempPanel.text = Lang.Get("舰长体验卡将在本赛季结算时失效\n剩余体验时间：<Color=#00ff99ff>{0}天</Color>", leftTime.Days);
            }
        }
    }

    /// <summary>
    /// An enum field starts at 0, which is TrainPanel, until SwitchBottomPanel first sets it.
    /// </summary>
    private Panel _nowPanel;

    /// <summary>
    /// Entry point when the dialog opens. _captainInfo is set before the empty check, so handlers
    /// that read it work even when cid is 0.
    /// </summary>
    public void OnShow(int targetCid)
    {
        _cid = targetCid;
        _captainInfo = Singleton<CaptainInfo>.Instance;

        if (_cid == 0)
        {
            _objHeroRoot.SetActive(false);
            _objInfoRoot.SetActive(false);
            _emptyTip.SetActive(true);
            return;
        }
        //有的才显示
        _objHeroRoot.SetActive(true);
        _objInfoRoot.SetActive(true);
        _emptyTip.SetActive(false);
        RefreshUi();

        // The skill and arrow animations start only on show, not when navigating between captains.
        DoSkillItemsAnime();
        DoArrowAnime();
    }

    public override void OnChangeCanvasSortingOrder(int zorder)
    {
        // The front buttons sit at zorder + 3 and the info canvas at zorder + 4, so the info
        // canvas draws above the front buttons.
        _frontBtns.SetSortingOrder(zorder + 3);
        _canvasInfo.sortingOrder = zorder + 4;
        _lockView.OnChangeCanvasSortingOrder(zorder);
    }

    /// <summary>
    /// Redraws everything for _cid: the owned or locked view first, then the parts shared by both
    /// (type, unique bonus, exp, front buttons, portrait, skills).
    /// </summary>
    public void RefreshUi()
    {
        if (!DialogManager.IsDialogShown<_D_Captain>())
        {
            return;
        }

        if (_captainInfo.ContainsCapt(_cid))
        {
            _unLockViewObj.SetActive(true);
            _lockViewObj.SetActive(false);
            RefreshCaptView(_cid);
        }
        else
        {
            _unLockViewObj.SetActive(false);
            _lockViewObj.SetActive(true);
            _lockView.Refresh(_cid);
        }

        RefreshCaptainType();
        RefreshUniqueAttriAdd();

        RefreshExpView();
        _frontBtns.RefreshStatus(_cid);
        SetCaptainStand(_cid);
        RefreshSkills(_cid);
        // The train countdown is refreshed here whatever bottom panel is active.
        _captTrainPanel.RefreshCountDown();

        // A temp captain's remaining time is written right away rather than waiting for the next
        // timer tick.
        if (Singleton<CaptainInfo>.Instance.IsCaptainTemp(_cid))
        {
            RefreshTempCaptainCountDown();
        }
    }

    //刷新经验信息
    private void RefreshExpView()
    {
        if (_captainInfo.ContainsCapt(_cid))
        {
            Cfg.Captain.GetCaptainData(_cid);
            P_Captain pcapt = _captainInfo.GetCaptInfo(_cid);
            int currentLv = pcapt.captain_lv;
            _textLv.text = Lang.Get("Lv.{0}", currentLv);
            // The percent helper gives the bar fill for this level and experience and is also
            // passed _textExp by reference.
            _sliderExp.normalizedValue = Cfg.Captain.GetTrainExpPercent(currentLv, pcapt.captain_exp, ref _textExp);
        }
        else
        {
            //如果没有该舰长
            _textLv.text = Lang.Get("Lv.{0}", 0);
            // An unowned captain shows level 0, an empty bar and a placeholder count.
            _sliderExp.normalizedValue = 0;
            _textExp.text = $"--/--";
        }
    }

    //刷新该舰长为已经获取时显示的信息
    private void RefreshCaptView(int cid)
    {
        if (!DialogManager.IsDialogShown<_D_Captain>())
        {
            return;
        }

        // Picks the bottom panel by priority: captured or reliving shows Arrested, a temp captain
        // shows Temp, and every other case shows TrainPanel and refreshes it.
        P_Captain pcapt = _captainInfo.GetCaptInfo(_cid);
        _frontBtns.RefreshCid(cid);

        int qua = _captainInfo.GetCaptainQua(_cid);
        // These three values only feed the third branch: enough summon items for the next quality
        // step and quality below its max.
        long summonItemCount = MainContext.GetModule<BagInfo>().GetItemCount(Cfg.Captain.GetCaptainData(_cid).summons_itemid);
        var upPathCost = Cfg.Captain.GetQuaUpPathCost(_cid, qua);
        bool qualityMaxed = Cfg.Captain.GetCaptainQuaMax(_cid) <= Singleton<CaptainInfo>.Instance.GetCaptainQua(_cid);

        if (pcapt.capture_info.status == CaptStatus.Reliving
            || pcapt.capture_info.status == CaptStatus.Catched)
        {
            //舰长被俘状态
            SwitchBottomPanel(Panel.Arrested);
            _captainArrestedPanel.Refresh(_cid);
        }
        else if (_captainInfo.IsCaptainTemp(_cid))
        {
            //临时舰长体验状态
            SwitchBottomPanel(Panel.Temp);
        }
        else if (summonItemCount >= upPathCost && !qualityMaxed)
        {
            //舰长可突破未突破到最高
            SwitchBottomPanel(Panel.TrainPanel);
            _captTrainPanel.RefreshTrainPanel(_cid);
        }
        else if (pcapt.ship_id != 0)
        {
            //舰长已上阵
            SwitchBottomPanel(Panel.TrainPanel);
            _captTrainPanel.RefreshTrainPanel(_cid);
        }
        else
        {
            SwitchBottomPanel(Panel.TrainPanel);
            _captTrainPanel.RefreshTrainPanel(_cid);
        }
    }

    enum Panel
    {
        Undefine = -1,
        TrainPanel,
        Arrested,
        Temp
    }

    /// <summary>
    /// Activates only the panel whose index equals the enum value, e.g. Arrested (1) shows
    /// ArrestedPanel alone; Undefine (-1) would hide all three.
    /// </summary>
    private void SwitchBottomPanel(Panel p)
    {
        _nowPanel = p;
        int pIndex = (int)p;
        for (int i = 0; i < _bottomPanel.Length; i++)
        {
            _bottomPanel[i].SetActive(i == pIndex);
        }
    }

    private void RefreshCaptainType()
    {
        //舰长种类
        int type = Cfg.Captain.GetCaptainData(_cid).ship_type;
        // ship_type indexes the ShipTypeIcon table, and the text width is then set to its
        // preferred width so the label fits its text.
        _iconCaptainType.sprite = SpriteConfig.ShipTypeIcon[type];
        _textCaptainType.text = Lang.Get("{0}舰长", Cfg.Ship.GetShipTypeNameByType(type));
        _textCaptainType.rectTransform.sizeDelta = new Vector2(_textCaptainType.preferredWidth, _textCaptainType.rectTransform.sizeDelta.y);
    }

    private void RefreshUniqueAttriAdd()
    {
        // The exclusive bonus line shows only when the unique ship is available and its attribute
        // bonus is active.
        if (!Singleton<CaptainInfo>.Instance.IsUniqueShipAvaliable(_cid)
            || !Singleton<CaptainInfo>.Instance.IsUniqueAttriAddActive(_cid))
        {
            _objUniqueAttriAdd.SetActive(false);
            return;
        }

        _objUniqueAttriAdd.SetActive(true);
        var uniqueData = Cfg.Ship.GetUniqueDataByCaptainId(_cid);
        var pCaptainInfo = Singleton<CaptainInfo>.Instance.GetCaptInfo(uniqueData.captain_id);
        // The description quality comes from the level of the captain named in the unique data,
        // and the value comes from the real star level of the unique ship.
        var q = Cfg.Captain.GetSkillQua(uniqueData.captain_id, uniqueData.addValueId, pCaptainInfo.captain_lv);
        _textUniqueAttriAdd.text = Lang.Get("[专属]{0}", Lang.Get(Cfg.Captain.GetSkillDesc(uniqueData.addValueId, q)
            , uniqueData.GetAttriAddValue(Singleton<ShipYardInfo>.Instance.GetRealShipStarLv(uniqueData.ship_id))));
    }

    private void RefreshSkills(int cid)
    {
        //刷新技能
        var skillList = Cfg.Captain.GetCaptainSkillExcludeMetal(_cid).Keys.ToList();
        for (int i = 0, count = _listCaptainSkills.Count; i < count; i++)
        {
            var item = _listCaptainSkills[i];
            int skillId = skillList.Count > i ? skillList[i] : 0;
            if (skillId == 0
                && Cfg.Captain.IsUniqueCaptain(_cid)
                && Singleton<CaptainInfo>.Instance.IsUniqueShipAvaliable(_cid))
            {
                skillId = Cfg.Ship.GetUniqueDataByCaptainId(_cid).skillId;
            }
            item.Refresh(_cid, skillId);
        }
    }

    /// <summary>
    /// Old tweens are killed first so repeated shows don't stack. Each item then restarts at the
    /// centre, fully transparent, and fades in while moving to its slot over _tweenTime.
    /// </summary>
    private void DoSkillItemsAnime()
    {
        int i, count;

        for (i = 0, count = _listCaptainSkills.Count; i < count; i++)
        {
            var item = _listCaptainSkills[i];
            item.transform.DOKill();
            item.Group.DOKill();
            item.transform.localPosition = Vector3.zero;
            item.Group.alpha = 0;

            item.Group.DOFade(1, _tweenTime);
            item.transform.DOLocalMove(_posFor5Skills[i], _tweenTime);
        }
    }

    Tween _tweenLeftArrow;
    Tween _tweenRightArrow;
    /// <summary>
    /// Each arrow starts at alpha 0.4, fades to 1 and back, and SetLoops(-1) repeats this with no
    /// end; StopArrowAnime must kill both sequences.
    /// </summary>
    private void DoArrowAnime()
    {
        _leftArrow.color = new Color(1, 1, 1, 0.4f);
        _tweenLeftArrow = DOTween.Sequence()
            .Append(_leftArrow.DOFade(1, _arrowTweenTime))
            .Append(_leftArrow.DOFade(0.4f, _arrowTweenTime))
            .SetLoops(-1);

        _rightArrow.color = new Color(1, 1, 1, 0.4f);
        _tweenRightArrow = DOTween.Sequence()
            .Append(_rightArrow.DOFade(1, _arrowTweenTime))
            .Append(_rightArrow.DOFade(0.4f, _arrowTweenTime))
            .SetLoops(-1);
    }

    private void StopArrowAnime()
    {
        // Kill(false) stops the loops where they are without jumping to their end.
        _tweenLeftArrow.Kill(false);
        _tweenRightArrow.Kill(false);
        _tweenLeftArrow = null;
        _tweenRightArrow = null;
    }

    /// <summary>
    /// Cache of the portrait last loaded, so the portrait reloads only when the captain or its
    /// captured state changes; OnClose clears it so reopening reloads.
    /// </summary>
    private int _lastLoadCid;
    private bool _lastLoadCatched;
    private void SetCaptainStand(int cid)
    {
        bool isCatched = false;
        // Only an owned captain can be captured; an unowned one always gets the normal portrait.
        if (Singleton<CaptainInfo>.Instance.ContainsCapt(_cid))
        {
            var captureInfo = Singleton<CaptainInfo>.Instance.CaptainDic[_cid].capture_info;
            if (captureInfo.status == CaptStatus.Reliving
                || captureInfo.status == CaptStatus.Catched)
            {
                isCatched = true;
            }
        }

        if (cid == _lastLoadCid
            && isCatched == _lastLoadCatched)
        {
            //与之前同一个cid
            return;
        }

        _lastLoadCid = cid;
        _lastLoadCatched = isCatched;

        // A captured captain gets the material looked up under _catchedMat; null gives the normal
        // look.
        _captainStand.SetCaptainStand(cid, isCatched ? transform.GetComponent<ObjectGroup>().Ref<Material>(_catchedMat) : null);
    }

    private void OnDragToRight()
    {
        // The neighbouring captain comes from the captain home dialog; 0 means there is none, and
        // nothing changes.
        _D_CaptainHome Cap_home = DialogManager.GetInstanceOfDialog<_D_CaptainHome>();
        if (Cap_home == null) return;
        int tmp_cid = Cap_home.GetRightCaptainId(_cid);
        if (tmp_cid != 0)
        {
            // Leaving a captain clears the training flag so handlers refresh the train panel for
            // the next one.
            _captTrainPanel._isTraining = false;

            if (_expTween != null
                && _expTween.IsPlaying())
            {
                // Kill(true) completes the exp tween, which runs its completion callback while
                // _cid still names the old captain; RefreshUi then redraws the view for the new
                // one.
                _expTween.Kill(true);
            }

            _cid = tmp_cid;
            RefreshUi();
        }
    }

    private void OnDragToLeft()
    {
        _D_CaptainHome Cap_home = DialogManager.GetInstanceOfDialog<_D_CaptainHome>();
        if (Cap_home == null) return;
        int tmp_cid = Cap_home.GetLeftCaptainId(_cid);
        if (tmp_cid != 0)
        {
            // Same steps as OnDragToRight, but with the left neighbour.
            _captTrainPanel._isTraining = false;

            if (_expTween != null
                && _expTween.IsPlaying())
            {
                _expTween.Kill(true);
            }

            _cid = tmp_cid;
            RefreshUi();
        }
    }

    private void CloseSkillTips()
    {
        for (int i = 0, count = _listCaptainSkills.Count; i < count; i++)
        {
            // Selection id 0 clears the highlight on every skill item.
            _listCaptainSkills[i].SetSelected(0);
        }
    }

    protected override void OnClose()
    {
        // Clearing the portrait cache forces SetCaptainStand to reload on the next show.
        _lastLoadCid = 0;
        _lastLoadCatched = false;
        _captTrainPanel._isTraining = false;

        if (_expTween != null)
        {
            // Tweens are killed without completing, so their completion callbacks don't run after
            // close.
            _expTween.Kill(false);
            _expTween = null;
        }

        if (_listMoveTween != null)
        {
            _listMoveTween.Kill(false);
            _listMoveTween = null;
        }

        StopArrowAnime();
        CloseSkillTips();
    }

    //专精舰长增加的经验动画
    public void LvUpTweenStart(int currentLv, int lvUp, int currentExp, float targetValue, bool forceKillBeforeTween = true)
    {
        // Plays the exp gain. Each gained level fills the bar to 1, resets it to 0, shows the next
        // level and calls itself with lvUp one lower, passing false so the chain is not killed; at
        // lvUp 0 the bar tweens to targetValue. Example: lvUp 2 gives two full fills, then one
        // from 0 to targetValue.
        if (forceKillBeforeTween && _expTween != null && _expTween.IsPlaying())
        {
            _expTween.Kill(false);
            _expTween = null;
        }

        // On recursive calls this is 0, because the previous completion callback reset the bar.
        float oldExpSliderValue = _sliderExp.normalizedValue;

        if (lvUp == 0)
        {
            _textLv.text = Lang.Get("Lv.{0}", currentLv);
            P_Captain pcaptainInfo = _captainInfo.CaptainDic[_cid];
            // At max level the bar stays full, the total shows as "--", and no tween starts.
            if (pcaptainInfo.captain_lv >= Cfg.Captain.CaptainMaxLv)
            {
                _sliderExp.normalizedValue = 1;
                _textExp.text = string.Format("{0}/--", currentExp);
                return;
            }

            float sliderValueAdd = targetValue - oldExpSliderValue;
            int totalExp = Cfg.Captain.GetLvUpExp(pcaptainInfo.captain_lv);
            _expTween = _sliderExp.DOValue(targetValue, ExpTweenTime).OnUpdate(() =>
            {
                // Shown exp is the share of the tween done times currentExp. Example: old 0.2,
                // target 0.6, slider 0.4 gives (0.4 - 0.2) / 0.4 = 0.5, so 300 shows 150;
                // negatives are clamped to 0.
                int exp = (int)(currentExp - (1 - (_sliderExp.normalizedValue - oldExpSliderValue) / sliderValueAdd) * currentExp);
                exp = exp >= 0 ? exp : 0;
                _textExp.text = string.Format("{0}/{1}", exp, totalExp);
            }).OnComplete(() =>
            {
                _textExp.text = string.Format("{0}/{1}", currentExp, totalExp);
            });
        }
        else
        {
            float sliderValueAdd = 1 - oldExpSliderValue;
            int tmpExp = 0;
            // Total for the level being filled: the captain's real level minus the levels still to
            // play. Example: real level 12 with lvUp 2 uses level 10's requirement.
            int tmpTotalExp = Cfg.Captain.GetLvUpExp(_captainInfo.CaptainDic[_cid].captain_lv - lvUp);
            _expTween = _sliderExp.DOValue(1f, ExpTweenTime).OnUpdate(() =>
            {
                // When the bar is already almost full the fraction has no usable range, so the
                // full total is shown.
                if (Mathf.Abs(sliderValueAdd) > 0.01f)
                {
                    tmpExp = (int)(tmpTotalExp - (1 - (_sliderExp.normalizedValue - oldExpSliderValue) / sliderValueAdd) * tmpTotalExp);
                }
                else
                {
                    tmpExp = tmpTotalExp;
                }
                _textExp.text = string.Format("{0}/{1}", tmpExp, tmpTotalExp);
            }).OnComplete(() =>
            {
                _sliderExp.normalizedValue = 0;
                currentLv++;
                lvUp--;
                P_Captain pcaptainInfo = _captainInfo.CaptainDic[_cid];

                _textLv.text = Lang.Get("Lv.{0}", currentLv);
                _frontBtns.RefreshCaptName(currentLv);

                // The text uses the requirement of the next level in the chain, since lvUp has
                // been decremented.
                _textExp.text = string.Format("{0}/{1}", tmpExp, Cfg.Captain.GetLvUpExp(pcaptainInfo.captain_lv - lvUp));
                LvUpTweenStart(currentLv, lvUp, currentExp, targetValue, false);
            });
        }
    }

    /// <summary>
    /// Same as a skill click but for a given skill id, with true as the tip's third argument; every
    /// item is marked with that id until the Init callback resets them to 0.
    /// </summary>
    public void ShowSkillTip(int newSkillId)
    {
        DialogManager.Show<_D_Top_CaptainSkillTip>().Init(() =>
        {
            for (int i = 0, count = _listCaptainSkills.Count; i < count; i++)
            {
                _listCaptainSkills[i].SetSelected(0);
            }
        }).Show(_cid, newSkillId, true);
        for (int i = 0, count = _listCaptainSkills.Count; i < count; i++)
        {
            _listCaptainSkills[i].SetSelected(newSkillId);
        }
    }
}
