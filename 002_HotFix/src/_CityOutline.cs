/*
 * A Unity UI controller for three queue buttons on a base screen (normal construction, commercial
 * construction and research) and the button that opens a queue panel. Awake looks up child objects
 * by path, fills the shared sprite arrays, adds the _CityOutlinePanel behaviour and registers one
 * refresh method per panel team item as that item's update callback. Start must run before any
 * static helper, because it sets Instance, wires the click handlers and the dialog and
 * scene-switch listeners, then initialises the panel and refreshes all three buttons. Scene
 * switches set _inBase, which the refresh methods read together with the panel's Inited flag.
 * Static helpers move the camera to a building, switching base scene first if that building
 * belongs to another base.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each busy queue button runs its own endless tween that swaps two displays: the state icon with
/// the remaining time, and the task icon with the task name. Whenever one of these loops is
/// created, the other running loops are restarted so that all of them stay in the same phase.
/// </summary>
public class _CityOutline : JDBehaviour
{
    /// <summary>
    /// Taken from this same GameObject in Awake. Every sprite used here is fetched from it by name,
    /// including those swapped in later during refreshes.
    /// </summary>
    public ObjectGroup _objGroup;
    /// <summary>
    /// Static, so every reader shares the array. Awake fixes the order of its ten entries, and any
    /// read by index depends on that order.
    /// </summary>
    public static Sprite[] _spriteItemBtn;
    public static Sprite[] _spriteBaseBtn;
    public static Sprite[] _spriteFreeBaseBtn;
    /// <summary>
    /// Position of the building that currently shows a clickable highlight; 0 means none. Both
    /// Start listeners remove the highlight through _BuildingManager before they reset this to 0.
    /// </summary>
    public static Int32 CurrentTargetBuilding;

    //按钮
    private Button _btnOpenOutline;
    /// <summary>
    /// Set to true when the entry button's guide effect is shown. RemoveEffectFromOpenOutlineBtn
    /// does nothing while this is false.
    /// </summary>
    private Boolean _isShowingGuideEff = false;

    private Button _btnBuildingTeam;
    private Button _btnBuildingBusinessTeam;
    private Button _btnTechTeam;

    /// <summary>
    /// Click gates for the two construction buttons. Each is false while a speed-up request is
    /// pending, and turns true again when the request succeeds or is cancelled, or after
    /// _speedUpBtnInterval seconds, whichever comes first.
    /// </summary>
    private Boolean _buildingTeamEnabled = true;
    private Boolean _bussinessTeamEnabled = true;
    /// <summary>
    /// Length in seconds of the timer tween that reopens a click gate.
    /// </summary>
    private Single _speedUpBtnInterval = 2f;

    /// <summary>
    /// Team items owned by the panel. Each one calls back into the matching Refresh*Btn method that
    /// Awake registered on it.
    /// </summary>
    private OutlineConstructItem _normalBuildingTeam;
    private OutlineConstructItem _bussinessBuildingTeam;
    private OutlineTechItem _techTeam;

    private _CityOutlinePanel _outlinePanel;

    /// <summary>
    /// Assigned in Start, not in Awake. LvUpTargetBuilding and OpenTargetBuilding dereference it,
    /// so calling them before Start has run throws.
    /// </summary>
    public static _CityOutline Instance;

    /// <summary>
    /// Starts false, so the construction and tech buttons stay hidden until the first switch into
    /// City or DeadStar sets it.
    /// </summary>
    private Boolean _inBase = false; //是否处于基地

    // tween 动画
    private Tween _tweenBuildingTeam;
    private Tween _tweenBussinessTeam;
    private Tween _tweenTechTeam;

    /// <summary>
    /// Timer tweens behind the click gates. Their OnComplete sets them back to null.
    /// </summary>
    private Tween _tweenBuildingBtnInterval;
    private Tween _tweenBussinessBtnInterval;

    //Building按钮
    private GameObject _openBtnTip;
    private GameObject _effBuildingTeamIdle;
    private Image _iconBuildingTask;
    private Image _iconBuildingState;

    private CanvasGroup _groupBuildingTask;
    private JDText _textBuildingName;
    private JDText _textBuildingState;
    private JDText _textBtTime;

    private Slider _sliderBuildingTeam;

    //Bussiness按钮
    private Image _iconBussinessTeam;
    private GameObject _effBussinessTeamIdle;
    private Image _iconBussinessTask;
    private Image _iconBussinessState;

    private CanvasGroup _groupBussinessTask;
    private JDText _textBussinessName;
    private JDText _textBussinessState;
    private JDText _textBussinessTeamTime;

    private Slider _sliderBussinessTeam;

    //Tech按钮
    private GameObject _effTechTeamIdle;
    private Image _iconTechTask;
    private Image _iconTechState;

    private CanvasGroup _groupTechTask;
    private JDText _textTechName;
    private JDText _textTechState;
    private JDText _textTtTime;

    private Slider _sliderTechTeam;

    public override void Awake()
    {
        // Every path here has to match the prefab hierarchy. Where .gameObject follows
        // transform.Find, a path that does not match throws a NullReferenceException.
        _btnOpenOutline = transform.Find<Button>("BtnList/BtnOutLine");
        _btnBuildingTeam = transform.Find<Button>("BtnList/BtnBuildingTeam");
        _btnBuildingBusinessTeam = transform.Find<Button>("BtnList/BtnBussinessTeam");
        _btnTechTeam = transform.Find<Button>("BtnList/BtnTechTeam");

        #region 注册变量

        _openBtnTip = transform.Find("BtnList/BtnOutLine/Nub").gameObject;

        _effBuildingTeamIdle = transform.Find("BtnList/BtnBuildingTeam/PFB_idle").gameObject;
        _iconBuildingTask = transform.Find<Image>("BtnList/BtnBuildingTeam/TaskIcon/Mask/Icon");
        _iconBuildingState = transform.Find<Image>("BtnList/BtnBuildingTeam/StateIcon");
        _groupBuildingTask = transform.Find<CanvasGroup>("BtnList/BtnBuildingTeam/TaskIcon");
        _textBuildingName = transform.Find<JDText>("BtnList/BtnBuildingTeam/TextName");
        _textBuildingState = transform.Find<JDText>("BtnList/BtnBuildingTeam/TextState");
        _textBtTime = transform.Find<JDText>("BtnList/BtnBuildingTeam/TextTime");

        _sliderBuildingTeam = transform.Find<Slider>("BtnList/BtnBuildingTeam/Slider");

        // The commercial button's own Image. RefreshBussinessTeamBtn switches its sprite between
        // "BussinessIcon" and "BuildIcon".
        _iconBussinessTeam = _btnBuildingBusinessTeam.GetComponent<Image>();
        _effBussinessTeamIdle = transform.Find("BtnList/BtnBussinessTeam/PFB_idle").gameObject;
        _iconBussinessTask = transform.Find<Image>("BtnList/BtnBussinessTeam/TaskIcon/Mask/Icon");
        _iconBussinessState = transform.Find<Image>("BtnList/BtnBussinessTeam/StateIcon");
        _groupBussinessTask = transform.Find<CanvasGroup>("BtnList/BtnBussinessTeam/TaskIcon");
        _textBussinessName = transform.Find<JDText>("BtnList/BtnBussinessTeam/TextName");
        _textBussinessState = transform.Find<JDText>("BtnList/BtnBussinessTeam/TextState");
        _textBussinessTeamTime = transform.Find<JDText>("BtnList/BtnBussinessTeam/TextTime");

        _sliderBussinessTeam = transform.Find<Slider>("BtnList/BtnBussinessTeam/Slider");

        _effTechTeamIdle = transform.Find("BtnList/BtnTechTeam/PFB_idle").gameObject;
        _iconTechTask = transform.Find<Image>("BtnList/BtnTechTeam/TaskIcon/Mask/Icon");
        _iconTechState = transform.Find<Image>("BtnList/BtnTechTeam/StateIcon");
        _groupTechTask = transform.Find<CanvasGroup>("BtnList/BtnTechTeam/TaskIcon");
        _textTechName = transform.Find<JDText>("BtnList/BtnTechTeam/TextName");
        _textTechState = transform.Find<JDText>("BtnList/BtnTechTeam/TextState");
        _textTtTime = transform.Find<JDText>("BtnList/BtnTechTeam/TextTime");

        _sliderTechTeam = transform.Find<Slider>("BtnList/BtnTechTeam/Slider");

        _objGroup = transform.GetComponent<ObjectGroup>();

        // The order of this array is fixed: FreeSpeedUp sits at index 0 and BlueAddIcon at index
        // 9.
        _spriteItemBtn = new[]
        {
            _objGroup.Sprite("FreeSpeedUp"), _objGroup.Sprite("SpeedUp"), _objGroup.Sprite("HelpSpeedUp"),
            _objGroup.Sprite("FreeAddIcon"), _objGroup.Sprite("AddIcon"), _objGroup.Sprite("CountDownIcon"),
            _objGroup.Sprite("ContinueIcon"), _objGroup.Sprite("PauseIcon"), _objGroup.Sprite("ShieldFull"),
            _objGroup.Sprite("BlueAddIcon")
        };

        // Four base button sprites in the order City, Asteroid, Moon, DeadStar. _spriteFreeBaseBtn
        // below uses the same order.
        _spriteBaseBtn = new[]
        {
            _objGroup.Sprite("CityBtn"), _objGroup.Sprite("AsteroidBtn"),
            _objGroup.Sprite("MoonBtn"), _objGroup.Sprite("DeadStarBtn")
        };

        _spriteFreeBaseBtn = new[]
        {
            _objGroup.Sprite("CityFreeBtn"),
            _objGroup.Sprite("AsteroidFreeBtn"), _objGroup.Sprite("MoonFreeBtn"), _objGroup.Sprite("DeadStarFreeBtn")
        };

        #endregion

        // The panel behaviour is added to the child named "Panel". Its team items are read
        // straight away, so the panel must expose them as soon as AddBehaviour returns.
        _outlinePanel = transform.Find("Panel").gameObject.AddBehaviour<_CityOutlinePanel>();

        _normalBuildingTeam = _outlinePanel.NormalBuildingTeam;
        // Registers the refresh method as the item's update callback, so every change to the item
        // redraws its button.
        _normalBuildingTeam.SetUpdateCallback(RefreshBuildingTeamBtn);

        _bussinessBuildingTeam = _outlinePanel.BusinessBuildingTeam;
        _bussinessBuildingTeam.SetUpdateCallback(RefreshBussinessTeamBtn);

        _techTeam = _outlinePanel.TechTeam;
        _techTeam.SetUpdateCallback(RefreshTechTeamBtn);

        // Passes immediately = true so that the panel starts out hidden.
        HideOutline(true);
    }

    public void Start()
    {
        // Set first, so the listeners and callbacks wired below can already reach this instance
        // through the static field.
        Instance = this;

        var canvas = gameObject.GetComponent<Canvas>();
        // Renders the canvas through the menu camera from GameSceneLoading.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = GameSceneLoading.Instance._menuCamera;

        _btnOpenOutline.onClick.AddListener(() =>
        {
            // The guide effect is cleared before the panel opens, so a single click both dismisses
            // the reminder and opens the outline.
            RemoveEffectFromOpenOutlineBtn();
            OpenOutline();
        });

        _btnBuildingTeam.onClick.AddListener(OnClickBuildingTeam);

        _btnBuildingBusinessTeam.onClick.AddListener(OnClickBussinessTeam);

        _btnTechTeam.onClick.AddListener(OnClickTechTeam);

        // Showing any dialog clears the building highlight.
        EventCenter.Instance.DialogShow.AddListener((dialog) =>
        {
            if (CurrentTargetBuilding != 0)
            {
                _BuildingManager.Instance.RemoveClickableEffect(CurrentTargetBuilding);
                CurrentTargetBuilding = 0;
            }
        });

        // Leaving City or DeadStar clears the highlight. Entering either of them counts as being
        // in a base, and any other scene hides the buttons.
        EventCenter.Instance.SceneSwitch.AddListener((oldScene, newScene) =>
        {
            if (oldScene == "City" || oldScene == "DeadStar")
            {
                if (CurrentTargetBuilding != 0)
                {
                    _BuildingManager.Instance.RemoveClickableEffect(CurrentTargetBuilding);
                    CurrentTargetBuilding = 0;
                }
            }

            if (newScene == "City" || newScene == "DeadStar")
            {
                OnSwitchToBase();
            }
            else
            {
                OnSwitchToOtherScene();
            }
        });


        // OnCreate runs before Refresh. The button refreshes after it see _inBase still false, so
        // the construction and tech buttons hide themselves here. The commercial button checks the
        // base type instead of _inBase.
        _outlinePanel.OnCreate();
        _outlinePanel.Refresh();

        RefreshBuildingTeamBtn();
        RefreshBussinessTeamBtn();
        RefreshTechTeamBtn();
    }

    public void OpenOutline()
    {
        _outlinePanel.OpenOutline();
    }

    public void HideOutline(Boolean immediately = false)
    {
        _outlinePanel.HideOutline(immediately);
    }

    #region 按钮响应

    // 建造队列
    private void OnClickBuildingTeam()
    {
        // An idle queue sends the player to the first building that can be ordered. A busy queue
        // tries a speed-up instead.
        if (_normalBuildingTeam.HaveFreeNotice()) //立即建造
        {
            OnClickOrderBuilding((Int32) BuildingTeamType.normalTeam);
        }
        else
        {
            // While a speed-up request is pending, further clicks are ignored.
            if (!_buildingTeamEnabled)
            {
                return;
            }

            _buildingTeamEnabled = false;
            // Tweens a dummy integer from 0 to 1 over _speedUpBtnInterval seconds, which makes it
            // a 2-second timer. Its OnComplete reopens the gate if no callback has done so yet.
            var timeCount = 0;
            _tweenBuildingBtnInterval = DOTween.To(() => { return timeCount; },
                (Int32 a) => { timeCount = a; }, 1, _speedUpBtnInterval).OnComplete(() =>
            {
                if (!_buildingTeamEnabled)
                {
                    _buildingTeamEnabled = true;
                }

                _tweenBuildingBtnInterval = null;
            });

            // Both the success and the cancel callback reopen the gate. Kill(true) completes the
            // timer before killing it, so its OnComplete still runs and sets the field to null.
            _normalBuildingTeam.OnClickBuildSpeedUp(() =>
            {
                _buildingTeamEnabled = true; //加速且成功
                if (_tweenBuildingBtnInterval != null)
                {
                    _tweenBuildingBtnInterval.Kill(true);
                }
            }, () =>
            {
                _buildingTeamEnabled = true; //加速取消
                if (_tweenBuildingBtnInterval != null)
                {
                    _tweenBuildingBtnInterval.Kill(true);
                }
            });
        }
    }

    // 商用队列
    private void OnClickBussinessTeam()
    {
        // With no commercial team and at most one entry in CurrentBaseInfos, the click opens the
        // buy dialog for PropType.Building and does nothing else. RefreshBussinessTeamBtn draws
        // the purchase look under the same condition.
        if (!Singleton<BuildingTeamInfo>.Instance.HasCommercialTeam() &&
            Singleton<BuildingTeamInfo>.Instance.CurrentBaseInfos.Count <= 1)
        {
            DialogManager.Show<_D_BuyProp>().OnShow(PropType.Building);
            return;
        }

        if (_bussinessBuildingTeam.HaveFreeNotice()) //立即建造
        {
            OnClickOrderBuilding((Int32) BuildingTeamType.businessTeam);
        }
        else
        {
            if (!_bussinessTeamEnabled)
            {
                return;
            }

            _bussinessTeamEnabled = false;
            var timeCount = 0;
            _tweenBussinessBtnInterval = DOTween.To(() => { return timeCount; },
                (Int32 a) => { timeCount = a; }, 1, _speedUpBtnInterval).OnComplete(() =>
            {
                if (!_bussinessTeamEnabled)
                {
                    _bussinessTeamEnabled = true;
                }

                _tweenBussinessBtnInterval = null;
            });

            _bussinessBuildingTeam.OnClickBuildSpeedUp(() =>
            {
                _bussinessTeamEnabled = true; //加速且成功
                if (_tweenBussinessBtnInterval != null)
                {
                    _tweenBussinessBtnInterval.Kill(true);
                }
            }, () =>
            {
                _bussinessTeamEnabled = true; //加速取消
                if (_tweenBussinessBtnInterval != null)
                {
                    _tweenBussinessBtnInterval.Kill(true);
                }
            });
        }
    }

    // 科技队列
    private void OnClickTechTeam()
    {
        // An idle research queue leads either to the tactic-point dialog or to the research
        // building.
        if (_techTeam.HaveFreeNotice()) //立即研发
        {
            //满科技等级后可达成战法点
            var baseType = _GameSceneManager.Instance.GetCurrentBaseType();
            // Needs a non-null GloryInfo and all tech finished for the current base before it
            // offers tactic points.
            if (Singleton<LeagueInfo>.Instance.GloryInfo != null && Singleton<TechInfo>.Instance.IsAllTechFinished(baseType))
            {
                DialogManager.Show<_D_Top_GetTacticPoint>().OnShow(ProduceType.TacticByTech, (int) baseType);
            }
            else
            {
                // Research building position: 6 plus 1000 times the base type's integer value. For
                // a value of 2 this gives 2006. RefreshTechTeamBtn uses the same formula.
                var pos = 6 + (Int32) _GameSceneManager.Instance.GetCurrentBaseType() * 1000;
                // Moves the camera first. The custom flow and the building entry only run in the
                // callback, once the move has finished.
                _CityMoveHelper.Instance.MoveToTargetBuildingPos(pos, () =>
                {
                    //触发新手引导
                    MissionUtils.DoCustomFlow($"4|{pos}|0");

                    _BuildingManager.Instance
                        .FindBuildingUi(pos).ShowBuildingEntry();
                });
            }
        }
        else
        {
            // Unlike the two construction buttons, this speed-up path has no click gate.
            _techTeam.OnTechSpeedUp();
        }
    }

    #endregion

    //显示按钮
    private void ShowBtns()
    {
        // The entry button shows only once the FirstEnterCity mission is finished.
        if (Singleton<MissionInfo>.Instance.IsMissionFinished((int)MissionEnum.FirstEnterCity))
        {
            _btnOpenOutline.gameObject.SetActive(true);
        }
        else
        {
            _btnOpenOutline.gameObject.SetActive(false);
        }
        
        _btnBuildingTeam.gameObject.SetActive(true);
        _btnTechTeam.gameObject.SetActive(true);


        // Checks the scene name here. RefreshBussinessTeamBtn runs right after this in
        // OnSwitchToBase, applies more conditions and can hide the button again.
        if (_GameSceneManager.Instance.CurrentScene.Name == "City" &&
            Singleton<BuildingTeamInfo>.Instance.HasSecondTeamUnlock())
        {
            _btnBuildingBusinessTeam.gameObject.SetActive(true);
        }
        else
        {
            _btnBuildingBusinessTeam.gameObject.SetActive(false);
        }
    }

    private void HideBtns()
    {
        // Calls HideOutline without immediately, so the panel is hidden the normal, non-immediate
        // way.
        HideOutline();
        _btnOpenOutline.gameObject.SetActive(false);
        _btnBuildingTeam.gameObject.SetActive(false);
        _btnBuildingBusinessTeam.gameObject.SetActive(false);
        _btnTechTeam.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivates whatever transform it is given.
    /// </summary>
    public void HideItem(Transform t)
    {
        t.gameObject.SetActive(false);
    }

    private void OnSwitchToBase()
    {
        // Must be set before the refresh calls below, because they return early while it is false.
        _inBase = true;
        ShowBtns();
        RefreshBuildingTeamBtn();
        RefreshBussinessTeamBtn();
        // The tech button is not refreshed directly here; _techTeam.Update is called instead.
        _techTeam.Update();
        HideOutline();
    }

    private void OnSwitchToOtherScene()
    {
        _inBase = false;
        HideBtns();
    }

    #region 更新按钮

    //更新建造队列
    private void RefreshBuildingTeamBtn()
    {
        // Hidden outside a base, and also before the panel reports Inited.
        if (!_inBase || !_outlinePanel.Inited)
        {
            _btnBuildingTeam.gameObject.SetActive(false);
            return;
        }

        // Idle state: the display loop is stopped and the idle effect and the "空闲中" text are
        // shown.
        if (_normalBuildingTeam.HaveFreeNotice())
        {
            if (_tweenBuildingTeam != null)
            {
                // Kill(false) leaves the tweened alpha and scale values wherever they stopped. The
                // elements they belong to are hidden while idle, and the reset before a new loop
                // restores their starting values.
                _tweenBuildingTeam.Kill(false);
                _tweenBuildingTeam = null;
            }

            _effBuildingTeamIdle.SetActive(true);
            _groupBuildingTask.gameObject.SetActive(false);
            _iconBuildingState.gameObject.SetActive(false);
            _textBtTime.gameObject.SetActive(false);
            _textBuildingName.gameObject.SetActive(false);
            _textBuildingState.gameObject.SetActive(true);
            _textBuildingState.text = Lang.Get("空闲中");

            _sliderBuildingTeam.gameObject.SetActive(false);
            return;
        }

        _effBuildingTeamIdle.SetActive(false);
        _groupBuildingTask.gameObject.SetActive(true);
        _iconBuildingState.gameObject.SetActive(true);
        _textBtTime.gameObject.SetActive(true);
        _textBuildingName.gameObject.SetActive(true);
        _textBuildingState.gameObject.SetActive(false);

        _sliderBuildingTeam.gameObject.SetActive(true);

        // A non-null TacticTeam takes precedence over BtInfo.
        if (_normalBuildingTeam.TacticTeam != null) //计数队列
        {
            var pi = _normalBuildingTeam.TacticTeam;

            // Index 1 is passed for TacticByBuild and 2 for any other produce type. The name
            // lookup below uses the same choice.
            _iconBuildingTask.sprite = Cfg.StateTactic.GetProduceIcon(
                pi.produceType == ProduceType.TacticByBuild
                    ? 1
                    : 2);

            _textBtTime.text = GLobal.TimeFormat(pi.left_time);
            _textBuildingName.text = Cfg.StateTactic.GetProduceName(
                pi.produceType == ProduceType.TacticByBuild
                    ? 1
                    : 2);

            // State icon: the free icon when the free-talent time left is 0 or other_free is above
            // 0, otherwise the help icon if IsSpeedUpHelp is set, otherwise the icon is hidden.
            // The icon can therefore stay hidden while the loop keeps fading it.
            if (pi.GetCanFreeTalentSpeedUpLeftTime() == 0 || pi.other_free > 0)
            {
                _iconBuildingState.sprite = _objGroup.Sprite("FreeSpeedUpIcon");
            }
            else if (_normalBuildingTeam.IsSpeedUpHelp)
            {
                _iconBuildingState.sprite = _objGroup.Sprite("HelpSpeedUpIcon");
            }
            else
            {
                _iconBuildingState.gameObject.SetActive(false);
            }

            // Progress is 1 minus the remaining share of the time. A total_time of 0 counts as
            // complete. For example, total 600 and left 150 give 1 - 0.25 = 0.75.
            _sliderBuildingTeam.normalizedValue = (Single) pi.total_time == 0
                ? 1f
                : 1f - pi.left_time / (Single) pi.total_time;


            //建造完成
            if (_tweenBuildingTeam != null && pi.used != ProduceState.Busy)
            {
                _tweenBuildingTeam.Kill(false);
                _tweenBuildingTeam = null;
            }
        }
        else // 基础建造队列
        {
            var pi = _normalBuildingTeam.BtInfo;

            // Icon and name are both looked up by building_pos.
            _iconBuildingTask.sprite = Cfg.Building.GetBuildingIcon(pi.building_pos);

            _textBtTime.text = GLobal.TimeFormat(pi.left_time);
            _textBuildingName.text = Cfg.Building.GetBuildingName(pi.building_pos);

            // This branch uses the VIP free time and an other_free threshold of 60. The tactic
            // branch above uses the talent time and any value above 0.
            if (pi.GetCanFreeVipSpeedUpLeftTime() == 0 || pi.other_free >= 60)
            {
                _iconBuildingState.sprite = _objGroup.Sprite("FreeSpeedUpIcon");
            }
            else if (_normalBuildingTeam.IsSpeedUpHelp)
            {
                _iconBuildingState.sprite = _objGroup.Sprite("HelpSpeedUpIcon");
            }
            else
            {
                _iconBuildingState.gameObject.SetActive(false);
            }

            _sliderBuildingTeam.normalizedValue = 1f - pi.left_time / (Single) pi.total_time;
        }

        //首次显示建造队列
        if (_tweenBuildingTeam == null)
        {
            // Starting values for the loop: the state icon is opaque, the task group is
            // transparent, the time text has full height and the name is squashed to Y scale 0.
            _iconBuildingState.color = Color.white;
            _groupBuildingTask.alpha = 0;
            _textBtTime.transform.localScale = Vector3.one;
            _textBuildingName.transform.localScale = new Vector3(1f, 0, 1f);

            // Each half of the loop waits waitTime = 2 seconds and then animates. The fades take
            // 0.5 s and the scale changes take 0.25 s, so each half lasts 2.5 s and a full cycle
            // lasts 5 s.
            const Single tweenTime = 0.5f;
            const Int32 waitTime = 2;
            //建造队列动态
            var iconAlpha0 = _iconBuildingState.DOFade(0f, tweenTime);
            var iconAlpha1 = _iconBuildingState.DOFade(1f, tweenTime);

            var taskAlpha1 = _groupBuildingTask.DOFade(1f, tweenTime);
            var taskAlpha0 = _groupBuildingTask.DOFade(0f, tweenTime);

            var btTimeScale1 = _textBtTime.transform.DOScaleY(0f, tweenTime / 2);
            var btTimeScale0 = _textBtTime.transform.DOScaleY(1f, tweenTime / 2);

            var btNameScale1 = _textBuildingName.transform.DOScaleY(1f, tweenTime / 2);
            var btNameScale0 = _textBuildingName.transform.DOScaleY(0f, tweenTime / 2);

            // The first half fades out the state icon, fades in the task icon, squashes the time
            // text and opens up the name. The second half reverses all of this. SetLoops(-1)
            // repeats the pair forever.
            _tweenBuildingTeam = DOTween.Sequence().Append(DOTween.Sequence()
                .Append(iconAlpha0)
                .Join(taskAlpha1)
                .Join(btTimeScale1)
                .Join(btNameScale1)
                .PrependInterval(waitTime)).Append(
                DOTween.Sequence()
                    .Append(iconAlpha1)
                    .Join(taskAlpha0)
                    .Join(btTimeScale0)
                    .Join(btNameScale0)
                    .PrependInterval(waitTime)).SetLoops(-1);

            // Restarts the other two loops so that all visible buttons swap displays in step.
            if (_tweenBussinessTeam != null)
            {
                _tweenBussinessTeam.Restart();
            }

            if (_tweenTechTeam != null)
            {
                _tweenTechTeam.Restart();
            }
        }
    }

    //更新商用队列
    private void RefreshBussinessTeamBtn()
    {
        // The commercial queue exists only in the main base (the City scene). It checks the base type
        // rather than _inBase, so it is also hidden in the other base scene.
        if (_GameSceneManager.Instance.GetCurrentBaseType() != BaseType.MainBase ||
            !_outlinePanel.Inited)
        {
            _btnBuildingBusinessTeam.gameObject.SetActive(false);
            return;
        }

        // The button also stays hidden until BuildingTeamInfo reports the second team as unlocked.
        if (!Singleton<BuildingTeamInfo>.Instance.HasSecondTeamUnlock())
        {
            _btnBuildingBusinessTeam.gameObject.SetActive(false);
            return;
        }

        //显示按钮
        _btnBuildingBusinessTeam.gameObject.SetActive(true);

        // Purchase look: the "BussinessIcon" sprite and the "商用队列" name in a gold colour (1, 0.8,
        // 0), with every other element hidden.
        if (!Singleton<BuildingTeamInfo>.Instance.HasCommercialTeam() &&
            Singleton<BuildingTeamInfo>.Instance.CurrentBaseInfos.Count <= 1)
        {
            _iconBussinessTeam.sprite = _objGroup.Sprite("BussinessIcon");
            _textBussinessName.text = Lang.Get("商用队列");
            _textBussinessName.color = new Color(1f, 0.8f, 0f);
            _effBussinessTeamIdle.SetActive(false);
            _groupBussinessTask.gameObject.SetActive(false);
            _iconBussinessState.gameObject.SetActive(false);
            _textBussinessTeamTime.gameObject.SetActive(false);
            _textBussinessName.gameObject.SetActive(true);
            _textBussinessState.gameObject.SetActive(false);
            _sliderBussinessTeam.gameObject.SetActive(false);
            return;
        }

        // Once the team is available the button uses the construction icon, whether idle or busy.
        _iconBussinessTeam.sprite = _objGroup.Sprite("BuildIcon");

        if (_bussinessBuildingTeam.HaveFreeNotice())
        {
            if (_tweenBussinessTeam != null)
            {
                // Kill(false), as in the construction button, leaves the hidden elements wherever
                // the tween stopped them.
                _tweenBussinessTeam.Kill(false);
                _tweenBussinessTeam = null;
            }

            _effBussinessTeamIdle.SetActive(true);
            _groupBussinessTask.gameObject.SetActive(false);
            _iconBussinessState.gameObject.SetActive(false);
            _textBussinessTeamTime.gameObject.SetActive(false);
            _textBussinessName.gameObject.SetActive(false);
            _textBussinessState.gameObject.SetActive(true);
            _textBussinessState.text = Lang.Get("空闲中");

            _sliderBussinessTeam.gameObject.SetActive(false);
            return;
        }

        _effBussinessTeamIdle.SetActive(false);
        _groupBussinessTask.gameObject.SetActive(true);
        _iconBussinessState.gameObject.SetActive(true);
        _textBussinessTeamTime.gameObject.SetActive(true);
        _textBussinessName.gameObject.SetActive(true);
        _textBussinessState.gameObject.SetActive(false);

        _sliderBussinessTeam.gameObject.SetActive(true);

        // Same precedence as the construction button: TacticTeam first, BtInfo otherwise.
        if (_bussinessBuildingTeam.TacticTeam != null) //计数队列
        {
            var pi = _bussinessBuildingTeam.TacticTeam;

            _iconBussinessTask.sprite = Cfg.StateTactic.GetProduceIcon(
                pi.produceType == ProduceType.TacticByBuild
                    ? 1
                    : 2);
            _textBussinessTeamTime.text = GLobal.TimeFormat(pi.left_time);
            _textBussinessName.text = Cfg.StateTactic.GetProduceName(
                pi.produceType == ProduceType.TacticByBuild
                    ? 1
                    : 2);

            // The colour is reset to white because the purchase look may have left the name gold.
            _textBussinessName.color = Color.white;

            // Free icon when the talent time left is 0 or other_free is above 0, otherwise the
            // help icon, otherwise the icon is hidden.
            if (pi.GetCanFreeTalentSpeedUpLeftTime() == 0 || pi.other_free > 0)
            {
                _iconBussinessState.sprite = _objGroup.Sprite("FreeSpeedUpIcon");
            }
            else if (_bussinessBuildingTeam.IsSpeedUpHelp)
            {
                _iconBussinessState.sprite = _objGroup.Sprite("HelpSpeedUpIcon");
            }
            else
            {
                _iconBussinessState.gameObject.SetActive(false);
            }

            // A total_time of 0 counts as complete. For example, 300 left of 1200 gives 0.75.
            _sliderBussinessTeam.normalizedValue = (Single) pi.total_time == 0
                ? 1f
                : 1f - pi.left_time / (Single) pi.total_time;
        }
        else //基础建造队列
        {
            var pi = _bussinessBuildingTeam.BtInfo;


            _iconBussinessTask.sprite = Cfg.Building.GetBuildingIcon(pi.building_pos);
            _textBussinessTeamTime.text = GLobal.TimeFormat(pi.left_time);
            _textBussinessName.text = Cfg.Building.GetBuildingName(pi.building_pos);
            // Reset from the gold purchase colour, as in the tactic branch.
            _textBussinessName.color = Color.white;

            // Same thresholds as the normal construction queue: VIP time 0 or other_free of at
            // least 60.
            if (pi.GetCanFreeVipSpeedUpLeftTime() == 0 || pi.other_free >= 60)
            {
                _iconBussinessState.sprite = _objGroup.Sprite("FreeSpeedUpIcon");
            }
            else if (_bussinessBuildingTeam.IsSpeedUpHelp)
            {
                _iconBussinessState.sprite = _objGroup.Sprite("HelpSpeedUpIcon");
            }
            else
            {
                _iconBussinessState.gameObject.SetActive(false);
            }

            _sliderBussinessTeam.normalizedValue = 1f - pi.left_time / (Single) pi.total_time;
        }


        //首次显示商用队列
        if (_tweenBussinessTeam == null)
        {
            _iconBussinessState.color = Color.white;
            // Same starting values as the construction loop, so all the loops begin from a
            // matching pose.
            _groupBussinessTask.alpha = 0;
            _textBussinessTeamTime.transform.localScale = Vector3.one;
            _textBussinessName.transform.localScale = new Vector3(1f, 0, 1f);

            const Single tweenTime = 0.5f;
            const Int32 waitTime = 2;
            //建造队列动态
            var iconAlpha0 = _iconBussinessState.DOFade(0f, tweenTime);
            var iconAlpha1 = _iconBussinessState.DOFade(1f, tweenTime);

            var taskAlpha1 = _groupBussinessTask.DOFade(1f, tweenTime);
            var taskAlpha0 = _groupBussinessTask.DOFade(0f, tweenTime);

            var btTimeScale1 = _textBussinessTeamTime.transform.DOScaleY(0f, tweenTime / 2);
            var btTimeScale0 = _textBussinessTeamTime.transform.DOScaleY(1f, tweenTime / 2);

            var btNameScale1 = _textBussinessName.transform.DOScaleY(1f, tweenTime / 2);
            var btNameScale0 = _textBussinessName.transform.DOScaleY(0f, tweenTime / 2);

            // Same two-phase loop as the construction button, lasting 5 s per cycle.
            _tweenBussinessTeam = DOTween.Sequence().Append(DOTween.Sequence()
                .Append(iconAlpha0)
                .Join(taskAlpha1)
                .Join(btTimeScale1)
                .Join(btNameScale1)
                .PrependInterval(waitTime)).Append(
                DOTween.Sequence()
                    .Append(iconAlpha1)
                    .Join(taskAlpha0)
                    .Join(btTimeScale0)
                    .Join(btNameScale0)
                    .PrependInterval(waitTime)).SetLoops(-1);

            // Restarts the other loops so they keep the same phase as this new one.
            if (_tweenBuildingTeam != null)
            {
                _tweenBuildingTeam.Restart();
            }

            if (_tweenTechTeam != null)
            {
                _tweenTechTeam.Restart();
            }
        }
    }

    //更新科技队列
    private void RefreshTechTeamBtn()
    {
        // Hidden outside a base, and also before the panel reports Inited.
        if (!_inBase || !_outlinePanel.Inited) //不处于基地中
        {
            _btnTechTeam.gameObject.SetActive(false);
            return;
        }

        // Uses the same position formula as OnClickTechTeam. For base type value 1 it gives 1006.
        var buildingPos = 6 + (Int32) _GameSceneManager.Instance.GetCurrentBaseType() * 1000;
        // The tech button appears only while that building is active.
        if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(buildingPos))
        {
            _btnTechTeam.gameObject.SetActive(false);
            return;
        }

        _btnTechTeam.gameObject.SetActive(true);

        if (_techTeam.HaveFreeNotice())
        {
            // Stops this button's loop while it is idle. Kill(false) leaves the hidden elements
            // where they stopped.
            if (_tweenTechTeam != null)
            {
                _tweenTechTeam.Kill(false);
                _tweenTechTeam = null;
            }

            _effTechTeamIdle.SetActive(true);
            _iconTechState.gameObject.SetActive(false);
            _groupTechTask.gameObject.SetActive(false);
            _textTtTime.gameObject.SetActive(false);
            _textTechName.gameObject.SetActive(false);
            _textTechState.gameObject.SetActive(true);
            _textTechState.text = Lang.Get("空闲中");

            _sliderTechTeam.gameObject.SetActive(false);
            return;
        }

        _effTechTeamIdle.SetActive(false);
        _iconTechState.gameObject.SetActive(true);
        _groupTechTask.gameObject.SetActive(true);
        _textTtTime.gameObject.SetActive(true);
        _textTechName.gameObject.SetActive(true);
        _textTechState.gameObject.SetActive(false);

        _sliderTechTeam.gameObject.SetActive(true);

        // TacticTeam takes precedence over PItem here as well.
        if (_techTeam.TacticTeam != null) //计数队列
        {
            var pi = _techTeam.TacticTeam;

            _iconTechTask.sprite = Cfg.StateTactic.GetProduceIcon(
                pi.produceType == ProduceType.TacticByBuild
                    ? 1
                    : 2);
            _textTtTime.text = GLobal.TimeFormat(pi.left_time);
            _textTechName.text = Cfg.StateTactic.GetProduceName(
                pi.produceType == ProduceType.TacticByBuild
                    ? 1
                    : 2);

            // Free icon when the talent time left is 0 or other_free is above 0, otherwise the
            // help icon, otherwise the icon is hidden.
            if (pi.GetCanFreeTalentSpeedUpLeftTime() == 0 || pi.other_free > 0)
            {
                _iconTechState.sprite = _objGroup.Sprite("FreeSpeedUpIcon");
            }
            else if (_techTeam.IsSpeedUpHelp)
            {
                _iconTechState.sprite = _objGroup.Sprite("HelpSpeedUpIcon");
            }
            else
            {
                _iconTechState.gameObject.SetActive(false);
            }

            // A total_time of 0 is shown as a full bar.
            _sliderTechTeam.normalizedValue = (Single) pi.total_time == 0
                ? 1f
                : 1f - pi.left_time / (Single) pi.total_time;

            //建造完成
            if (_tweenBuildingTeam != null && pi.used != ProduceState.Busy)
            {
                _tweenBuildingTeam.Kill(false);
                _tweenBuildingTeam = null;
            }
        }
        else //基础科技队列
        {
            // The research item's pid selects its icon and name.
            P_ProduceItem pi = _techTeam.PItem;

            _iconTechTask.sprite = Cfg.Tech.GetTechIcon(pi.pid);
            _textTtTime.text = GLobal.TimeFormat(pi.left_time);
            _textTechName.text = Cfg.Tech.GetTechName(pi.pid);

            // Base research uses the talent free time and other_free above 0, unlike the base
            // construction branch with its VIP time and threshold of 60.
            if (pi.GetCanFreeTalentSpeedUpLeftTime() == 0 || pi.other_free > 0)
            {
                _iconTechState.sprite = _objGroup.Sprite("FreeSpeedUpIcon");
            }
            else if (_techTeam.IsSpeedUpHelp)
            {
                _iconTechState.sprite = _objGroup.Sprite("HelpSpeedUpIcon");
            }
            else
            {
                _iconTechState.gameObject.SetActive(false);
            }

            _sliderTechTeam.normalizedValue = 1f - pi.left_time / (Single) pi.total_time;
        }

        // Builds this button's loop the first time it is seen busy, using the same timing as the
        // other two buttons.
        if (_tweenTechTeam == null)
        {
            _iconTechState.color = Color.white;
            _groupTechTask.alpha = 0;
            _textTtTime.transform.localScale = Vector3.one;
            _textTechName.transform.localScale = new Vector3(1f, 0, 1f);

            const Single tweenTime = 0.5f;
            const Int32 waitTime = 2;
//建造队列动态
            var iconAlpha0 = _iconTechState.DOFade(0f, tweenTime);
            var iconAlpha1 = _iconTechState.DOFade(1f, tweenTime);

            var taskAlpha1 = _groupTechTask.DOFade(1f, tweenTime);
            var taskAlpha0 = _groupTechTask.DOFade(0f, tweenTime);

            var btTimeScale1 = _textTtTime.transform.DOScaleY(0f, tweenTime / 2);
            var btTimeScale0 = _textTtTime.transform.DOScaleY(1f, tweenTime / 2);

            var btNameScale1 = _textTechName.transform.DOScaleY(1f, tweenTime / 2);
            var btNameScale0 = _textTechName.transform.DOScaleY(0f, tweenTime / 2);

            // Same two-phase, endless sequence as the construction loop.
            _tweenTechTeam = DOTween.Sequence().Append(DOTween.Sequence()
                .Append(iconAlpha0)
                .Join(taskAlpha1)
                .Join(btTimeScale1)
                .Join(btNameScale1)
                .PrependInterval(waitTime)).Append(
                DOTween.Sequence()
                    .Append(iconAlpha1)
                    .Join(taskAlpha0)
                    .Join(btTimeScale0)
                    .Join(btNameScale0)
                    .PrependInterval(waitTime)).SetLoops(-1);

            // Restarts the construction and commercial loops so that all three run in phase.
            if (_tweenBuildingTeam != null)
            {
                _tweenBuildingTeam.Restart();
            }

            if (_tweenBussinessTeam != null)
            {
                _tweenBussinessTeam.Restart();
            }
        }
    }

    #endregion

    /// <summary>
    /// A buildingPos of 0 falls back to 10 plus 1000 times the current base type's integer value.
    /// For a value of 1 this gives 1010.
    /// </summary>
    public static void LvUpTargetBuilding(Int32 buildingPos)
    {
        if (buildingPos == 0)
        {
            buildingPos =
                (Int32) _GameSceneManager.Instance.GetCurrentBaseType() *
                1000 + 10;
        }

        // Hides the panel before moving the camera. This needs Instance to be set by Start.
        Instance.HideOutline();

        var currBaseType = _GameSceneManager.Instance.GetCurrentBaseType();
        var targetBaseType = Cfg.Building.GetBaseTypeByPos(buildingPos);
        // The base scene is switched only when the target position belongs to a different base
        // than the current one.
        if (targetBaseType != currBaseType)
        {
            _GameSceneManager.Instance.SwitchBaseScene(targetBaseType);
        }

        // After the move, runs the custom flow with the position and -1, then opens the building
        // entry.
        _CityMoveHelper.Instance.MoveToTargetBuildingPos(buildingPos, () =>
        {
            //触发新手引导
            MissionUtils.DoCustomFlow($"4|{buildingPos}|-1");

            _BuildingManager.Instance.FindBuildingUi(buildingPos).ShowBuildingEntry();
        });
    }

    /// <summary>
    /// Same path as LvUpTargetBuilding, but without the fallback for 0, and the flow string ends in
    /// 0 instead of -1.
    /// </summary>
    public static void OpenTargetBuilding(Int32 buildingPos, Int32 tab = -1)
    {
        Instance.HideOutline();

        var currBaseType = _GameSceneManager.Instance.GetCurrentBaseType();
        var targetBaseType = Cfg.Building.GetBaseTypeByPos(buildingPos);
        if (targetBaseType != currBaseType)
        {
            _GameSceneManager.Instance.SwitchBaseScene(targetBaseType);
        }

        _CityMoveHelper.Instance.MoveToTargetBuildingPos(buildingPos, () =>
        {
            //触发新手引导
            MissionUtils.DoCustomFlow($"4|{buildingPos}|0");

            _BuildingManager.Instance.FindBuildingUi(buildingPos).ShowBuildingEntry();
        });
    }

    /// <summary>
    /// Plays sound 9, then asks BuildingInfo for the first building to order for this team, with
    /// LvUpTargetBuilding as the callback. If that callback receives 0, the fallback position is
    /// used.
    /// </summary>
    public void OnClickOrderBuilding(Int32 team)
    {
        AudioManager.Instace.PlaySound(AudioType.Other, 9);
        Singleton<BuildingInfo>.Instance.GetFirstOrderBuildingPos(team, LvUpTargetBuilding);
    }

    //显示Outline入口特效
    public void AddEffectToOpenOutlineBtn(Int32 type)
    {
        // Only DlgWaitType.Building shows the reminder. Every other type is ignored.
        if (type != (Int32) DlgWaitType.Building)
        {
            return;
        }

        // An effect that already exists on the button is shown again rather than created a second
        // time.
        var effect = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(_btnOpenOutline.transform);
        if (effect != null)
        {
            effect.ShowEffect();
        }
        else
        {
            // The new instance is not stored here. Removal finds it again by the button's
            // transform.
            new EffectMenuUIClickable(_btnOpenOutline.transform, (Int32) EffectType.ReminderBtn);
        }

        // Set in both cases, so the next click on the entry button tries to remove the effect.
        _isShowingGuideEff = true;
    }

    //移除Outline入口特效
    private void RemoveEffectFromOpenOutlineBtn()
    {
        // Does nothing unless AddEffectToOpenOutlineBtn has set the flag.
        if (!_isShowingGuideEff)
        {
            return;
        }

        var effect = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(_btnOpenOutline.transform);
        if (effect != null)
        {
            effect.HideEffect();
            // The flag is cleared only when an effect was found and hidden. If none was found, it
            // stays true and later clicks try again.
            _isShowingGuideEff = false;
        }
    }
}
