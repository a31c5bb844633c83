/*
 * Drives the progress bar that floats over one building in the city view. It shows time left for
 * construction, production or research, plus the speed-up buttons that go with it: free, item
 * time, diamond and alliance help. The constructor finds every child widget by path and registers
 * click and event listeners. SetProgressTime is the entry point for timer data: it decides whether
 * the incoming team may replace the timer already shown, then calls SetType and SetButton and
 * fills the slider. When the team is idle it calls SetProgressFinish, which hides the bar and
 * brings back the level label and tips. SetButton sets _oriFree and _otherFree, and OnClickSpeedUp
 * reads them to choose between a free request and a speed-up dialog; SetCanShow gates all display
 * through _isInShowScene.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuildingProgressBar
{
    /// <summary>
    /// Sprite source looked up by name for the time icons and the free-button icons.
    /// </summary>
    private ObjectGroup _objGroup;
    public Slider _slider;                 // 进度条
    public Button _freeBtn;                     // 免费加速
    public Image _freeSpeedupIcon;
    public Button _speedupBtn;                  // 钻石加速
    public Button _otherSpeedupBtn;             // 其他道具加速
    /// <summary>
    /// Shows other_free divided by MinSpeedUpSec, so 180 seconds of item time shows 3.
    /// </summary>
    private Text _otherSpeedupText;         // 其他道具加速的时间

    public Button _helpBtn;                     // 请求帮助
    public Transform _btnRoot;
    public Text _leftText;
    public GameObject[] _typeIcon;
    public Transform _barRoot;
    /// <summary>
    /// Order is 1, 3, 5 and 10 minutes, the same order GetOtherSpeedUpIcon indexes.
    /// </summary>
    private Sprite[] _timeIcons;
    /// <summary>
    /// GetFreeBtnIcon returns index 2 for Tech and index 0 for every other type.
    /// </summary>
    private Sprite[] _spriteFreeBtn;
    /// <summary>
    /// Building position id. It keys the team lookups and both offset tables, and SetButton and
    /// SetProgressTime reassign it.
    /// </summary>
    private int _buildingPos;
    /// <summary>
    /// Set by SetButton. When it or _otherFree is true, OnClickSpeedUp sends a free request instead
    /// of opening a dialog.
    /// </summary>
    private bool _oriFree;
    private bool _otherFree;
    public bool _closeSpeed;
    private Vector3 _buildingBoxPos;
    /// <summary>
    /// Timer kind now on screen. SetProgressFinish resets it to None, so the next accepted update
    /// always goes through SetType.
    /// </summary>
    public ProgressBarType _type = ProgressBarType.None;
    /// <summary>
    /// Team data behind the bar now shown. SetProgressTime compares incoming updates against it,
    /// and it is null after a finish.
    /// </summary>
    private P_BaseTeamInfo _currentTeamInfo;
    private _BuildingUI _buildingUi;
    /// <summary>
    /// Stored by the Check...Effect methods; RequestFreeSpeedUp runs it once and clears it on the
    /// paths that reach its end.
    /// </summary>
    private Action _callback;
    /// <summary>
    /// Local offset for the bar root when the building position has no entry in
    /// _progressDiviationPos.
    /// </summary>
    private readonly Vector3 _basicDiviationPos = new Vector3(-0.5f, -5, 0);
    /// <summary>
    /// Threshold in seconds: item time below 60 counts as none, and item time is displayed in whole
    /// units of this value.
    /// </summary>
    private readonly int MinSpeedUpSec = 60;

    /// <summary>
    /// Set by SetCanShow. While false, SetProgressTime and SetProgressFinish return at once.
    /// </summary>
    private bool _isInShowScene;
    /// <summary>
    /// When true, a Build bar hides all four speed-up buttons.
    /// </summary>
    private bool _hideConstructSpeedUpBtn;
    /// <summary>
    /// Keyed by building position. The +1000, +2000 and +3000 entries give later copies of a
    /// building the same bar offset as the base id. Positions 101 to 399 never reach this lookup.
    /// </summary>
    private readonly Dictionary<int, Vector3> _progressDiviationPos = new Dictionary<int, Vector3>()
    {
        // 特殊的建筑
        {(int)BuildingType.dark_expert_1, new Vector3(-0.5f, -5, 0)},
        {(int)BuildingType.dark_expert_2, new Vector3(-0.5f, -5, 0)},
        {(int)BuildingType.dark_expert_3, new Vector3(-0.5f, -5, 0)},
        {(int)BuildingType.radar_tower, new Vector3(1.9f, -5, 0)},
        {(int)BuildingType.wall, new Vector3(-0.5f, -12, 0)},
        {(int)BuildingType.picture_hall, new Vector3(1, -5, 0)},//画像
        {(int)BuildingType.refugee, new Vector3(-1, -5, 0)},//难民
        {(int)BuildingType.monster, new Vector3(-1.7f, -5, 0)},//猎杀怪物
        {(int)BuildingType.robot, new Vector3(-0.5f, -5, 0)},//机械
        {(int)BuildingType.dog, new Vector3(-0.5f, -5, 0)},//警犬
        {(int)BuildingType.field_hospital, new Vector3(-0.5f, -5, 0)},//野战医院
        {(int)BuildingType.tent, new Vector3(-0.5f, -8, 0)},

        { ((int)BuildingType.dark_expert_1 + 1000), new Vector3(-0.5f, -5, 0)},
        { ((int)BuildingType.dark_expert_1 + 2000), new Vector3(-0.5f, -5, 0)},
        { ((int)BuildingType.dark_expert_1 + 3000), new Vector3(-0.5f, -5, 0)},

        { ((int)BuildingType.dark_expert_2 + 3000), new Vector3(-0.5f, -5, 0)},
        { ((int)BuildingType.dark_expert_3 + 3000), new Vector3(-0.5f, -5, 0)},
        
        { ((int)BuildingType.picture_hall + 1000), new Vector3(1, -5, 0)},
        { ((int)BuildingType.picture_hall + 2000), new Vector3(1, -5, 0)},
        { ((int)BuildingType.picture_hall + 3000), new Vector3(1, -5, 0)},
        
        { ((int)BuildingType.wall + 1000), new Vector3(-0.5f, -12, 0)},
        { ((int)BuildingType.wall + 2000), new Vector3(-0.5f, -12, 0)},
        { ((int)BuildingType.wall + 3000), new Vector3(-0.5f, -12, 0)},
        
        { 1020, new Vector3(-0.5f, -12, 0)},
        { 2020, new Vector3(-0.5f, -12, 0)},
        { 3020, new Vector3(-0.5f, -12, 0)},
        
        { ((int)BuildingType.radar_tower + 1000), new Vector3(3.7f, -9, 0)},
        { ((int)BuildingType.radar_tower + 2000), new Vector3(3.7f, -9, 0)},
        { ((int)BuildingType.radar_tower + 3000), new Vector3(3.7f, -9, 0)},

        { 3051, new Vector3(-2.7f, -20.2f, 8.5f)},
    };

    /// <summary>
    /// Keyed by building position. Unlike the bar offsets, these are added to the button root's
    /// local position, and a position that is absent gets no extra shift.
    /// </summary>
    private static readonly Dictionary<int, Vector3> _iconDiviationPos = new Dictionary<int, Vector3>()
    {
        { 21,new Vector3(8,14)},
        { 22,new Vector3(8,14)},
        { 23,new Vector3(8,14)},
        { 30,new Vector3(0,30)},
        { 10,new Vector3(0,70,0)},
        { 6,new Vector3(1f,37f)},
        { 28, new Vector3(-11.8f,21)},
        { 8, new Vector3(0f,97f)},
        { 13, new Vector3(-299f,-162f,-288f)},
        { 11, new Vector3(6.71f,29.7f)},
        { 17, new Vector3(0,-22f)},
        { 15, new Vector3(11.5f,36.8f,-39.5f)},
        
        { 1021, new Vector3(16.2f,52,-30.7f)},        
        { 2021, new Vector3(16.2f,52,-30.7f)},        
        { 3021, new Vector3(16.2f,52,-30.7f)},       
        
        { 3022, new Vector3(18.2f,98,-64.3f)},       
        
        { 3023, new Vector3(16.2f,52,-30.7f)},

        { 1006, new Vector3(1.5f,62.5f,-43.0f)},
        { 2006, new Vector3(1.5f,62.5f,-43.0f)},
        { 3006, new Vector3(1.5f,62.5f,-43.0f)},

        { 1010, new Vector3(-15f,108.6f,-132f)},
        { 2010, new Vector3(-15f,108.6f,-132f)},
        { 3010, new Vector3(-15f,108.6f,-132f)},

        { 1020, new Vector3(0,72,-65)},
        { 2020, new Vector3(0,72,-65)},
        { 3020, new Vector3(0,72,-65)},

        { 3016, new Vector3(0,109,-87)},


        { 1008, new Vector3(3.7f,103,-65.5f)},
        { 2008, new Vector3(3.7f,103,-65.5f)},
        { 3008, new Vector3(3.7f,103,-65.5f)},


        { 1050, new Vector3(0,0,0)},
        { 2050, new Vector3(0,0,0)},
        { 3050, new Vector3(0,0,0)},

        { 3051, new Vector3(0,316f,-239f)},
    };

    /// <summary>
    /// The class is not a component, so this holds the prefab root passed in; the active state of
    /// its GameObject is the bar's visibility.
    /// </summary>
    public Transform transform { get; private set; }

    #region init
    /// <summary>
    /// All child paths are relative to t. InitListener runs first, and the initial visibility then
    /// comes from CanShow on the manager's UI for this building position, so a bar built outside
    /// the show scene starts hidden.
    /// </summary>
    public BuildingProgressBar(Transform t, int buildingPos, _BuildingUI ui)
    {
        transform = t;
        _buildingPos = buildingPos;
        _objGroup = t.GetComponent<ObjectGroup>();
        _slider = UguiExtension.Find<Slider>(t, "Loading/Slider");
        _freeBtn = UguiExtension.FindButton(t, "Icon/SpeedUp/FreeBtn");
        _freeSpeedupIcon = _freeBtn.GetComponent<Image>();
        _leftText = t.FindText("Loading/Slider/Text");
        _speedupBtn = UguiExtension.FindButton(t, "Icon/SpeedUp/SpeedUpBtn");
        // Index order matters: SetType toggles 0 Build, 1 Mat, 2 Tech, 3 Soldier, 4 Weapon, 5
        // cdrEquip.
        _typeIcon = new[]{ t.Find("Loading/TypeIcon/Image_Build").gameObject ,
                            t.Find("Loading/TypeIcon/Image_Mat").gameObject ,
                            t.Find("Loading/TypeIcon/Image_Tech").gameObject,
                            t.Find("Loading/TypeIcon/Image_Soldier").gameObject,
                            t.Find("Loading/TypeIcon/Image_Weapon").gameObject,
                            t.Find("Loading/TypeIcon/Image_cdrEquip").gameObject,};
        _timeIcons = new[] { _objGroup.Sprite("1min"), _objGroup.Sprite("3min"), 
            _objGroup.Sprite("5min"), _objGroup.Sprite("10min"), };
        _spriteFreeBtn = new Sprite[]{ _objGroup.Sprite("NormalFreeIcon"), _objGroup.Sprite("MakeFreeIcon"), 
            _objGroup.Sprite("TechFreeIcon"),};
        _otherSpeedupBtn = UguiExtension.FindButton(t, "Icon/SpeedUp/OtherSpeedBtn");
        _otherSpeedupText = _otherSpeedupBtn.GetComponentInChildren<Text>();

        _helpBtn = UguiExtension.FindButton(t, "Icon/SpeedUp/HelpBtn");

        _btnRoot = t.Find("Icon/SpeedUp");
        _barRoot = t.Find("Loading");
        _buildingUi = ui;
        InitListener();

        SetCanShow(_BuildingManager.Instance.FindBuildingUi(buildingPos).CanShow);
    }

    /// <summary>
    /// Shows the slider and the type icon for the given kind. A type without a case, such as None,
    /// leaves the icons as they were. SetType then rebuilds the buttons for the stored team's
    /// position.
    /// </summary>
    public void SetType(ProgressBarType type)
    {
        _type = type;
        switch (type)
        {
            case ProgressBarType.Build:
                _slider.gameObject.SetActive(true);
                _typeIcon[0].SetActive(true);
                _typeIcon[1].SetActive(false);
                _typeIcon[2].SetActive(false);
                _typeIcon[3].SetActive(false);
                _typeIcon[4].SetActive(false);
                _typeIcon[5].SetActive(false);
                break;
            case ProgressBarType.Mat:
                _slider.gameObject.SetActive(true);
                _typeIcon[0].SetActive(false);
                _typeIcon[1].SetActive(true);
                _typeIcon[2].SetActive(false);
                _typeIcon[3].SetActive(false);
                _typeIcon[4].SetActive(false);
                _typeIcon[5].SetActive(false);
                break;
            case ProgressBarType.Tech:
                _slider.gameObject.SetActive(true);
                _typeIcon[0].SetActive(false);
                _typeIcon[1].SetActive(false);
                _typeIcon[2].SetActive(true);
                _typeIcon[3].SetActive(false);
                _typeIcon[4].SetActive(false);
                _typeIcon[5].SetActive(false);
                break;
            case ProgressBarType.Soldier:
                _slider.gameObject.SetActive(true);
                _typeIcon[0].SetActive(false);
                _typeIcon[1].SetActive(false);
                _typeIcon[2].SetActive(false);
                _typeIcon[3].SetActive(true);
                _typeIcon[4].SetActive(false);
                break;
            case ProgressBarType.CaptEquip:
                _slider.gameObject.SetActive(true);
                _typeIcon[0].SetActive(false);
                _typeIcon[1].SetActive(false);
                _typeIcon[2].SetActive(false);
                _typeIcon[3].SetActive(false);
                _typeIcon[4].SetActive(false);
                _typeIcon[5].SetActive(true);
                break;
        }

        // Reads _currentTeamInfo, so it must be set beforehand; SetProgressTime assigns it just
        // before calling SetType.
        SetButton(_currentTeamInfo.building_pos);
    }

    public void SetBuildingBoxPos(Vector3 pos)
    {
        _buildingBoxPos = pos;
        // The world position is reset before the local offsets are added, so repeated calls do not
        // stack the offsets.
        _btnRoot.position = _buildingBoxPos;
        // Example: position 215 gives 215/100 = 2, so the bar goes to (-1,-4,0) and the buttons
        // move by (2,10,0); 150 only moves the bar. Positions 100 and 400 fall through to the
        // tables.
        int linshiId = _buildingPos;
        // 军营1
        if (linshiId > 100 && linshiId < 400)
        {
            switch (linshiId/100)
            {
                case 1:
                    _barRoot.localPosition = new Vector3(-1,-4,0);
                    break;
                case 2:
                    _barRoot.localPosition = new Vector3(-1, -4, 0);
                    _btnRoot.localPosition += new Vector3(2,10,0);
                    break;
                case 3:
                    _barRoot.localPosition = new Vector3(-1, -4, 0);
                    _btnRoot.localPosition += new Vector3(2, 10, 0);
                    break;
            }

            return;
        }

        // Example: the wall id plus 2000 gets (-0.5,-12,0); an unknown position gets
        // _basicDiviationPos.
        if (_progressDiviationPos.ContainsKey(linshiId))
        {
            _barRoot.localPosition = _progressDiviationPos[linshiId];
        }
        else
        {
            _barRoot.localPosition = _basicDiviationPos;
        }
        if (_iconDiviationPos.ContainsKey(linshiId))
        {
            _btnRoot.localPosition += _iconDiviationPos[linshiId];
        }
    }

    /// <summary>
    /// All three speed-up buttons share one handler, which chooses by _oriFree, _otherFree and
    /// _type. The EventCenter events are shared by all bars, so each lambda ignores positions other
    /// than its own.
    /// </summary>
    private void InitListener()
    {
        _freeBtn.onClick.AddListener(OnClickSpeedUp);
        _otherSpeedupBtn.onClick.AddListener(OnClickSpeedUp);
        _speedupBtn.onClick.AddListener(OnClickSpeedUp);
        _helpBtn.onClick.AddListener(ReqHelpSpeedUp);
        // 监听其他道具加速
        EventCenter.Instance.BuildOtherSpeedUp.AddListener((pos) =>
        {
            if (pos != _buildingPos) return;

            SetButton();
        });
        EventCenter.Instance.ProduceFreeSpeedUp.AddListener((pos) =>
        {
            if (pos != _buildingPos) return;
            SetButton();
        });

        EventCenter.Instance.BuildVipSpeedUp.AddListener(pos =>
        {
            if (pos != _buildingPos) return;
            
            SetButton();
        });
    }

    /// <summary>
    /// Takes one team update of kind newType and decides, against the team now shown, whether to
    /// finish, ignore or display it. An accepted update refreshes the type or buttons, hides the
    /// level label and resource tip, activates the bar and sets the text and slider from left and
    /// total time.
    /// </summary>
    public void SetProgressTime(P_BaseTeamInfo info, ProgressBarType newType)
    {
        // Outside the show scene the update is dropped, and _currentTeamInfo stays unchanged.
        if (!_isInShowScene) return;
        // 气泡tip正在显示时无建筑进度条，tip自动隐藏，等待进度条结束时resume
        if (info != null && _buildingUi.IsTipShow())
        {
            // For building types 8, 17 and 50 the bubble tip is hidden and the bar goes on. Any
            // other type hides the bar and returns, leaving the tip up.
            int type = Cfg.Building.GetBuildingTypeByPos(info.building_pos);
            if (type == 8
                || type == 17
                || type == 50)
            {
                // 设置关闭前需要停止tips,因为设置关闭前buildingui变为null
                _buildingUi.BubbleTip.Hide(true);
            }
            else
            {
                transform.gameObject.SetActive(false);
                return;
            }
        }

        // 除数据传进来的类型,时间为0，显示进度条收取按钮
        if (info == null || info.used != ProduceState.Busy)
        {
            // Finish when the stored team is idle too or the update is for the timer on screen, so
            // an idle update for another timer does not close a bar that is still busy.
            if (_currentTeamInfo == null || _currentTeamInfo.used != ProduceState.Busy || newType == _type)
            {
                // 这里是时间在0，主界面前后台切换时需要的，避免地图卡死
                SetProgressFinish(_buildingUi);
            }
            // An idle update returns in every case, so it never touches the slider or the stored
            // team.
            return;
        }

        // 只有切换到建造类型才处理这些逻辑
        if (_currentTeamInfo != null && _type == ProgressBarType.Build && newType != _type)
        {
            // 1 存在免费加速时间，表示进度条上使用过免费或者钻石加速，则不切换进度条,立马刷新建造进度条上按钮状态
            // 2 当前没有免费加速时间，且已经在vip建造cd之外，则不切换进度条
            if (_currentTeamInfo.other_free >= MinSpeedUpSec || _currentTeamInfo.freeSpeedupLeftTime == 0)
            {
                return;
            }
        }

        // 切换到其他类型时 同理，这里能省事多了，判断info管他当前播的什么，切就行了
        if (_currentTeamInfo != null && _type != ProgressBarType.Build && newType != _type)
        {
            // When the incoming team has a non-zero freeSpeedupLeftTime and under 60 item seconds,
            // a non-build bar already shown keeps priority if its own team has other_free of at
            // least 60 or a freeSpeedupLeftTime of 0.
            if (info.freeSpeedupLeftTime != 0 && info.other_free < MinSpeedUpSec)
            {
                if (_currentTeamInfo.other_free >= MinSpeedUpSec || _currentTeamInfo.freeSpeedupLeftTime == 0)
                {
                    return;
                }
            }
        }

        // 由于研究类型注释了，这里保留，如果涉及两种计算，免费对应建造，正常对应其他
        if (_type == ProgressBarType.Build && newType != _type && info.freeSpeedupLeftTime != 0 && info.other_free < MinSpeedUpSec)
        {
            // Combined with the check above, a different kind replaces a Build bar only when the
            // build team has no such speed-up and the incoming team has one. This check also
            // applies when no team is stored.
            return;
        }

        // Stored before SetType, because SetType reads this team's building_pos.
        _currentTeamInfo = info;

        if (_type != newType)
        {
            SetType(newType);
        }
        else
        {
            SetButton();
        }

        // The level label and resource tip are hidden while a timer runs; SetProgressFinish
        // restores them.
        var ui = _buildingUi;
        ui.BuildingLv.SetVisible(false);
        if (ui.ResTip != null)
            ui.ResTip.Hide(true);

        // 播放了该播的进度条后，调一下位置
        if (!transform.gameObject.activeSelf)
        {
            transform.gameObject.SetActive(true);
        }

        _buildingPos = info.building_pos;

        // 应对服务器传来小于0的时间
        var leftTime = info.left_time;
        leftTime = leftTime > 0 ? leftTime : 0;
        // Read as float so the division is not integer. Example: left 30 and total 120 give 1 -
        // 0.25 = 0.75. A clamped left time of 0 gives a full bar.
        float totalTime = info.total_time;
        _leftText.text = GLobal.TimeFormat(leftTime);
        _slider.normalizedValue = 1 - (leftTime / totalTime);
    }

    /// <summary>
    /// Converts a production item to the shared team form and keeps the caller's kind.
    /// </summary>
    public void SetProgressTime(P_ProduceItem info, ProgressBarType type)
    {
        SetProgressTime(P_BaseTeamInfo.ParseBaseTeamInfo(info), type);
    }

    /// <summary>
    /// Building team updates always show as the Build kind.
    /// </summary>
    public void SetProgressTime(P_BuildingTeamInfo info)
    {
        SetProgressTime(P_BaseTeamInfo.ParseBaseTeamInfo(info), ProgressBarType.Build);

    }
    #endregion

    #region 按钮设置逻辑

    public void SetButton()
    {
        SetButton(_buildingPos);
    }

    /// <summary>
    /// Rebuilds button visibility for this building from live team data instead of the stored team,
    /// and records the position.
    /// </summary>
    public void SetButton(int buildingPos)
    {
        _buildingPos = buildingPos;

        var info = Uinfo.Instance.BuildingTeam.GetInfo(buildingPos);

        if (_type == ProgressBarType.Build)
        {
            // With no team, or a team for another position, all four buttons are hidden.
            if (info == null || info.building_pos != _buildingPos)
            {
                _speedupBtn.gameObject.SetActive(false);
                _freeBtn.gameObject.SetActive(false);
                _otherSpeedupBtn.gameObject.SetActive(false);
                _helpBtn.gameObject.SetActive(false);
                return;
            }
            // With under 5 seconds left, or when hidden by HideConstructSpeedUpBtn, no buttons are
            // shown.
            if (info.GetLeftTime() < 5 || _hideConstructSpeedUpBtn)
            {
                _speedupBtn.gameObject.SetActive(false);
                _freeBtn.gameObject.SetActive(false);
                _otherSpeedupBtn.gameObject.SetActive(false);
                _helpBtn.gameObject.SetActive(false);
                return;
            }

            _speedupBtn.gameObject.SetActive(false);
            // A VIP free time left of 0 shows the free button. Otherwise help kind 1 for this
            // position picks the help button or the diamond button. The item-time button below
            // does not depend on this and can show alongside.
            var lefttime = info.GetCanFreeVipSpeedUpLeftTime();
            var needHelp = Singleton<StateHelpInfo>.Instance.CanGetStateHelp(_buildingPos, 1);
            _oriFree = (lefttime == 0);
            _freeBtn.gameObject.SetActive(_oriFree);
            _freeSpeedupIcon.sprite = GetFreeBtnIcon(_type);
            _speedupBtn.gameObject.SetActive(!_oriFree && !needHelp);
            _helpBtn.gameObject.SetActive(!_oriFree && needHelp);
            _otherFree = info.other_free >= MinSpeedUpSec;
            if (_otherFree)
            {
                _otherSpeedupBtn.gameObject.SetActive(true);
                _otherSpeedupText.text = (info.other_free / MinSpeedUpSec).ToString();
            }
            else
            {
                _otherSpeedupBtn.gameObject.SetActive(false);
            }
        }
        else if (_type == ProgressBarType.Soldier
            || _type == ProgressBarType.Tech
            || _type == ProgressBarType.CaptEquip)
        {
            // The produce team may be null here, which leaves _otherFree false and no speed or
            // help button turned on.
            var produceTeam = Uinfo.Instance.Produce.GetProduceTeam(buildingPos);
            var otherTeam = produceTeam?.GetOtherSpeedUpTeam();
            _oriFree = false;
            // Only Tech with a busy team can get the talent free button, decided from its first
            // team.
            if (_type == ProgressBarType.Tech && produceTeam != null && produceTeam.GetBusyTeamNum() > 0)
            {
                var techTeamInfo = produceTeam.GetFirstTeamInfo();
                if (Uinfo.Instance.Talent.CanTechTalentSpeedUp(techTeamInfo))
                {
                    _oriFree = true;
                }
            }
            // Talent free beats item time. Each branch below shows one of the item, free or
            // speed/help buttons and hides the rest.
            _otherFree = !_oriFree && otherTeam != null;
            // 其他加速时间
            if (_otherFree)
            {
                _otherSpeedupBtn.gameObject.SetActive(true);
                _otherSpeedupText.text = (otherTeam.other_free / MinSpeedUpSec).ToString();
                _speedupBtn.gameObject.SetActive(false);
                _freeBtn.gameObject.SetActive(false);
                _helpBtn.gameObject.SetActive(false);
            }
            // 免费加速时间
            else if (_oriFree)
            {
                _otherSpeedupBtn.gameObject.SetActive(false);
                _speedupBtn.gameObject.SetActive(false);
                _freeBtn.gameObject.SetActive(true);
                _freeSpeedupIcon.sprite = GetFreeBtnIcon(_type);
                _helpBtn.gameObject.SetActive(false);
            }
            // 真实数据
            else
            {
                _otherSpeedupBtn.gameObject.SetActive(false);
                _freeBtn.gameObject.SetActive(false);
                // With no busy team, the speed and help buttons are left as they were.
                if (produceTeam != null && produceTeam.GetBusyTeamNum() > 0)
                {
                    if (_type == ProgressBarType.Tech)
                    {
                        var firstTeam = produceTeam.GetFirstTeamInfo();
                        // Tech help is checked with kind 2 and the first team's pid, whereas Build
                        // uses kind 1 and the building position.
                        var needHelp = Singleton<StateHelpInfo>.Instance.CanGetStateHelp(firstTeam.pid, 2);
                        _speedupBtn.gameObject.SetActive(!needHelp);
                        _helpBtn.gameObject.SetActive(needHelp);
                    }
                    else
                    {
                        _speedupBtn.gameObject.SetActive(true);
                        _helpBtn.gameObject.SetActive(false);
                    }
                }
            }
        }
        else if(_type != ProgressBarType.None)
        {
            _speedupBtn.gameObject.SetActive(false);
            _freeBtn.gameObject.SetActive(false);
            var otherTeam = Uinfo.Instance.Produce.GetProduceTeam(buildingPos).GetOtherSpeedUpTeam();
            _otherFree = otherTeam != null;
            if (_otherFree)
            {
                _otherSpeedupBtn.gameObject.SetActive(true);
                _otherSpeedupText.text = (otherTeam.other_free / MinSpeedUpSec).ToString();
            }
            else
            {
                _otherSpeedupBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            _speedupBtn.gameObject.SetActive(false);
            _freeBtn.gameObject.SetActive(false);
            _otherSpeedupBtn.gameObject.SetActive(false);
        }

        // Whichever branch ran, a visible free button is registered with ExposedUI under this type
        // and position.
        if (_freeBtn.gameObject.activeSelf)
        {
            ExposedUI.Expose(new S_FreeSpeedUp(_freeBtn, _type, _buildingPos));
        }
    }

    #endregion

    /// <summary>
    /// Centers the bar on the building's BoxCollider center in world space, and throws if the
    /// building has none.
    /// </summary>
    public void SetPosition(Transform buildingTrans)
    {
        var box = buildingTrans.GetComponent<BoxCollider>();
        if (box == null)
        {
            throw new Exception("buildingItem should have a BoxCollider name = " + buildingTrans.gameObject.name);
        }
        transform.position = box.transform.TransformPoint(box.center);
    }

    /// <summary>
    /// Hides the bar and clears the stored team and type, so the next accepted update starts fresh
    /// through SetType. It then shows the level label, resumes the bubble tip for building types 8,
    /// 17 and 50, and resumes the resource tip if present.
    /// </summary>
    public void SetProgressFinish(_BuildingUI ui)
    {
        if (!_isInShowScene) return;

        transform.gameObject.SetActive(false);
        _currentTeamInfo = null;
        _type = ProgressBarType.None;

        ui.BuildingLv.SetVisible(true);

        int type = Cfg.Building.GetBuildingTypeByPos(ui.BuildingPos);
        if (type == 8
            || type == 17
            || type == 50)
        {
            _buildingUi.BubbleTip.Resume();
        }

        if(ui.ResTip != null)
            ui.ResTip.Resume();
    }

    #region SpeedUpClick

    /// <summary>
    /// The building entry menu is closed before any request or dialog. Build opens its dialog by
    /// position. Produce kinds need a team with a first entry and open the dialog for their kind;
    /// Mat and other kinds open nothing.
    /// </summary>
    private void OnClickSpeedUp()
    {
        _BuildingManager.Instance.BuildingEntry.Close();

        // 1 建造，兵种，科技共用
        // 2 先免费，再其他加速
        // 3 兵种科技类型有差异，还有buildingpos
        // 4 传入窗体的参数基本不同，所以单外开方法
        if (_oriFree || _otherFree)
        {
            RequestFreeSpeedUp();
            return;
        }

        if (_type == ProgressBarType.Build)
        {
            var dialog = DialogManager.Show<_D_SelectSpeedUp>();
            dialog.OnShowBuilding(_buildingPos);
            return;

        }

        var team = Uinfo.Instance.Produce.GetProduceTeam(_buildingPos);
        if (team == null)
        {
            return;
        }

        var info = team.GetFirstTeamInfo();
        if (info == null)
        {
            return;
        }

        if (_type == ProgressBarType.Tech)
        {
            var dialog = DialogManager.Show<_D_SelectSpeedUp>();
            dialog.OnShowTech(info, team);
            return;
        }

        if (_type == ProgressBarType.Soldier)
        {
            var dialog = DialogManager.Show<_D_SelectSpeedUp>();
            dialog.OnShowSoldier(info, team);
            return;
        }

        if (_type == ProgressBarType.CaptEquip)
        {
            var dialog = DialogManager.Show<_D_SelectSpeedUp>();
            dialog.OnShowCaptEquip(info, team);
        }
    }

    /// <summary>
    /// Sends the free speed-up that matches _type. For Build, item time of at least 60 seconds
    /// comes before the VIP free speed-up. Produce kinds use the item team found for this position.
    /// </summary>
    private void RequestFreeSpeedUp()
    {
        // 1 免费/科研免费
        if (_type == ProgressBarType.Build)
        {
            var btinfo = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
            if (btinfo == null)
            {
                return;
            }

            if (btinfo.other_free >= MinSpeedUpSec)
            {
                Uinfo.Instance.Building.BuildSpeedUpOtherFree(btinfo, () =>
                {
                    MessageManager.ShowFreeSpeedUpTime(btinfo.other_free);
                    // After the item speed-up, the stored team is rebuilt from fresh building-team
                    // data for this position.
                    _currentTeamInfo = P_BaseTeamInfo.ParseBaseTeamInfo(Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos));
                });
            }
            else if (btinfo.GetCanFreeVipSpeedUpLeftTime() == 0)
            {
                // The VIP free request is sent from the callback handed to DoAfterBuildEndEffect.
                _BuildingManager.Instance.DoAfterBuildEndEffect(btinfo, () =>
                {
                    Uinfo.Instance.Building.BuildSpeedUpVipFree(btinfo);
                });
            }
        }
        else if (_type == ProgressBarType.Tech)
        {
            var teamInfo = Uinfo.Instance.Produce.GetProduceTeam(_buildingPos);
            var techItem = teamInfo.GetOtherSpeedUpTeam();
            // Research with no item team, or with the talent free button shown, uses the talent free
            // speed-up and does not reach the callback below.
            if (techItem == null || _oriFree)
            {
                var firstInfo = teamInfo.GetFirstTeamInfo();
                if (Uinfo.Instance.Talent.CanTechTalentSpeedUp(firstInfo))
                {
                    Uinfo.Instance.Produce.TechSpeedUpTalentFree(firstInfo.id, data =>
                    {
                        // The talent free reply's left_time is written into the first team's data.
                        firstInfo.left_time = data.left_time;
                    });
                }

                return;
            }

            if (techItem.other_free >= MinSpeedUpSec)
            {
                Uinfo.Instance.Produce.ProduceSpeedUpFree(_buildingPos, time =>
                    {
                        MessageManager.ShowFreeSpeedUpTime(techItem.other_free);
                    });
            }
        }
        else if (_type == ProgressBarType.Soldier || _type == ProgressBarType.CaptEquip)
        {
            var item = Uinfo.Instance.Produce.GetProduceTeam(_buildingPos).GetOtherSpeedUpTeam();
            if (item == null)
            {
                return;
            }

            if (item.other_free >= MinSpeedUpSec)
            {
                Uinfo.Instance.Produce.ProduceSpeedUpFree(_buildingPos, time =>
                    {
                        MessageManager.ShowFreeSpeedUpTime(item.other_free);
                    });
            }
        }

        if (_callback != null)
        {
            _callback();
            _callback = null;
        }
    }

    /// <summary>
    /// When league_id is 1 and prompt 46 is on, an alert offers joining a league or asking for
    /// help. Both choices save the alert's prompt setting and close it. In every other case the
    /// help request is sent at once.
    /// </summary>
    private void ReqHelpSpeedUp()
    {
        _BuildingManager.Instance.BuildingEntry.Close();
        // 1.如果还没有加入联盟，弹联盟推荐窗口
        if (Singleton<PlayerInfo>.Instance.Info.league_id == 1)
        {
            var opcode = 46;
            if (Uinfo.Instance.Prompt.GetValue(opcode))
            {
                var alert = _AlertWithPrompt.YesNo(string.Format(Lang.Get("指挥官您未加入联盟，只能由系统提供{0}%的帮助，加入联盟可获得更多帮助"), 50));
                alert._textBtnNo.text = Lang.Get("加入联盟");
                alert._textBtnYes.text = Lang.Get("发起帮助");
                alert._noCallback = () =>
                {
                    DialogManager.Show<_D_JoinLeagueList>().OnShow();
                    Singleton<PromptInfo>.Instance.SetPrompt(opcode, alert.setPrompt);
                    alert.Close();
                };
                alert._yesCallback = () =>
                {
                    DoReqHelpSpeedUp();
                    Singleton<PromptInfo>.Instance.SetPrompt(opcode, alert.setPrompt);
                    alert.Close();
                };
            }
            else
            {
                DoReqHelpSpeedUp();
            }
        }
        else
        {
            DoReqHelpSpeedUp();
        }
    }

    /// <summary>
    /// Build asks for help with kind 1 and the team id. Tech uses kind 2 and the building position.
    /// Other types send nothing.
    /// </summary>
    private void DoReqHelpSpeedUp()
    {
        // 1 建造
        if (_type == ProgressBarType.Build)
        {
            var info = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
            Singleton<StateHelpInfo>.Instance.NeedStateHelp(
                1,
                info.team_id);
        }

        // 2 科技研究
        if (_type == ProgressBarType.Tech)
        {
            Singleton<StateHelpInfo>.Instance.NeedStateHelp(
                2,
                _buildingPos);
        }
    }

    #endregion
    
    /// <summary>
    /// Hiding here also makes later SetProgressTime and SetProgressFinish calls return until
    /// display is allowed again.
    /// </summary>
    public void SetCanShow(bool canShow)
    {
        _isInShowScene = canShow;
        if (!canShow)
        {
            transform.gameObject.SetActive(false);
        }
    }

    private Sprite GetFreeBtnIcon(ProgressBarType type)
    {
        if (type == ProgressBarType.Tech)
        {
            return _spriteFreeBtn[2];
        }

        return _spriteFreeBtn[0];
    }

    /// <summary>
    /// Only when this building's produce team has a first entry are the free and help buttons
    /// exposed and the callback stored for RequestFreeSpeedUp.
    /// </summary>
    public void CheckUpgradeProduceEffect(Action callback)
    {
        var team = Uinfo.Instance.Produce.GetProduceTeam(_buildingPos);
        if (team == null)
        {
            return;
        }
        if (team.GetFirstTeamInfo() != null)
        {
            ExposedUI.Expose(new S_FreeSpeedUp(_freeBtn, _type, _buildingPos));
            ExposedUI.Expose(new S_FreeSpeedUp(_helpBtn, _type, _buildingPos));
            _callback = callback;
        }
    }

    /// <summary>
    /// The first building-team entry at this position exposes the free, help and speed-up buttons
    /// and stores the callback; with no match nothing changes.
    /// </summary>
    public void CheckMissionUpgradeBuildingEffect(Action callback)
    {
        var list = Singleton<BuildingTeamInfo>.Instance.CurrentBaseInfos;
        for (int i = 0, length = list.Count; i < length; i++)
        {
            if (list[i].building_pos == _buildingPos)
            {
                ExposedUI.Expose(new S_FreeSpeedUp(_freeBtn, _type, _buildingPos));
                ExposedUI.Expose(new S_FreeSpeedUp(_helpBtn, _type, _buildingPos));
                ExposedUI.Expose(new S_SpeedUpBubble(_speedupBtn, _type, _buildingPos));
                _callback = callback;
                return;
            }
        }
    }
    
    /// <summary>
    /// Maps 1, 3, 5 and 10 minutes to _timeIcons; any other value throws.
    /// </summary>
    private Sprite GetOtherSpeedUpIcon(int min)
    {
        switch (min)
        {
            case 1:
                return _timeIcons[0];
            case 3:
                return _timeIcons[1];
            case 5:
                return _timeIcons[2];
            case 10:
                return _timeIcons[3];
            default:
                throw new Exception("cannot find time icon:" + min);
        }
    }

    /// <summary>
    /// Only sets the flag. The buttons change on the next SetButton call.
    /// </summary>
    public void HideConstructSpeedUpBtn(bool hide)
    {
        _hideConstructSpeedUpBtn = hide;
    }
}
