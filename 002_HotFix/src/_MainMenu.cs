/*
 * Builds and runs the main-menu HUD. Awake first resolves child nodes by path and attaches an
 * ObjectOnOff behaviour to each button. It then wires click handlers and EventCenter listeners,
 * and finally sets the starting visibility and red points. SetButtonPosition walks the ten buttons
 * in _buttonIndex: the first five visible ones go on the main bar at fixed x positions, and the
 * rest go into a collapsible second-level panel that Set2ndButtonPanel opens with a staggered
 * scale tween. Red points for mail, fleet, state, bag and settings are recomputed from singleton
 * data stores when related events fire, and the fleet point is deferred through a dirty flag while
 * a full-screen dialog is open. The order in Awake matters: InitRef must fill the references and
 * InitBehaviour must attach ObjectOnOff before InitUi and SetButtonPosition read them.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake stores each new instance in the static Instance field, so the most recently awakened menu
/// is the one other code reaches.
/// </summary>
public class _MainMenu : JDBehaviour
{
    /// <summary>
    /// Shown or hidden together with the main button root, _btnBg and _btnImg by SetSomeBtnsActive,
    /// which follows the unlock state of icon 18.
    /// </summary>
    GameObject _canvasHigher;
    GameObject _btnBg;
    GameObject _btnImg;
    /// <summary>
    /// Parent of the chat, alert and task bars; SetBarPosition moves it vertically depending on
    /// whether the main buttons are shown.
    /// </summary>
    Transform _barTrans;

    /// <summary>
    /// Every serialized field from here down is reassigned in InitRef by a path lookup, so values
    /// set in the inspector are replaced during Awake.
    /// </summary>
    [SerializeField, Tooltip("主按钮节点")]
    GameObject _buttonRoot_main;
    [SerializeField, Tooltip("2级按钮节点")]
    GameObject _buttonRoot_2nd;
    [SerializeField, Tooltip("2级菜单")]
    GameObject _panel2nd;
    [SerializeField, Tooltip("展开2级")]
    Button _btnShow2nd;
    [SerializeField, Tooltip("折叠2级")]
    Button _btnHide2nd;

    [SerializeField, Tooltip("世界按钮背景")]
    GameObject _buttonWorldBg;
    [SerializeField, Tooltip("世界按钮")]
    Button _btnWorld;
    [SerializeField, Tooltip("基地按钮")]
    Button _btnBase;

    [SerializeField, Tooltip("按钮背景")]
    GameObject _buttonBgs;
    [SerializeField, Tooltip("舰队界面按钮")]
    Button _btnFleet;
    [SerializeField, Tooltip("背包按钮")]
    Button _btnBag;
    /// <summary>
    /// Resolved in InitRef as the RedPoint child of the bag button; RefreshBagRedPoint toggles it.
    /// </summary>
    GameObject _redPointOfBag;
    [SerializeField, Tooltip("邮件按钮")]
    Button _btnMail;
    [SerializeField, Tooltip("邮件红点")]
    Image _mailRedPoint;
    [SerializeField, Tooltip("舰队红点")]
    Image _fleetRedPoint;
    [SerializeField, Tooltip("国家红点")]
    Image _stateRedPoint;
    [SerializeField, Tooltip("联盟按钮")]
    Button _btnState;
    [SerializeField, Tooltip("设置按钮")]
    Button _btnSetting;
    [SerializeField, Tooltip("设置按钮小红点")]
    Image _redPointSet;
    [SerializeField, Tooltip("排行榜按钮")]
    Button _btnRank;

    [SerializeField, Tooltip("副本战斗按钮")]
    Button _btnStages;

    [SerializeField, Tooltip("vip战队")]
    Button _btnVipTeam;
    [SerializeField, Tooltip("聊天框")]
    GameObject _worldChat;
    Button _btnSect;
    Button _btnStarSea;
    [SerializeField, Tooltip("警报")]
    GameObject _worldAlart;
    GameObject _taskBar;
    [SerializeField, Tooltip("帮助按钮")]
    Button _helpBarBtn;
    [SerializeField, Tooltip("更多按钮红点")]
    Image _show2ndRedPoint;  //更多按钮红点
    GameObject _helpBarBtn_tag;  //角标
    Text _helpPointCount;  //角标数量
    Canvas _canvas;
    /// <summary>
    /// Adaptinon uses x as the panel's anchored y position and y as its height: with up to five
    /// overflow buttons the panel sits at y 220 with height 188.
    /// </summary>
    private Vector2 _oneLine = new Vector2(220, 188);
    /// <summary>
    /// Used for six or more overflow buttons: the panel moves to y 272 and its height becomes 292.
    /// </summary>
    private Vector2 _twoLine = new Vector2(272, 292);
    /// <summary>
    /// Main-bar x positions for visible-button slots 0 to 4; for example, the third visible button
    /// is placed at x 98.
    /// </summary>
    private int[] _btnLocalPos_x = new int[] { -98, 0, 98, 348, 446 };
    /// <summary>
    /// Identity table read by SetButtonPosition to pick a sibling index inside the second-level
    /// root.
    /// </summary>
    private int[] _btnIndex = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
    /// <summary>
    /// Cleared and refilled by each SetButtonPosition; Set2ndButtonPanel animates these buttons and
    /// sizes the panel from their count.
    /// </summary>
    private List<Transform> _2ndBtns = new List<Transform>();
    public _QuickButtons _quickButton;
    /// <summary>
    /// Set true in Awake and on push 2060. When it is set and a mission reminder is pending,
    /// SetStateRedPoint forces the state point on and clears it, so the forced reminder appears
    /// once per push.
    /// </summary>
    bool _stateMissionInitOrPush;
    /// <summary>
    /// Cleared only at the start of RefreshUpgradeFleet. While it stays true, SetFleetRedPointDirty
    /// schedules no further next-frame refresh, so a burst of events in one frame produces a single
    /// refresh.
    /// </summary>
    bool _needToRefreshFleetRedPoint;//是否需要刷新舰队升级红点状态
    RectTransform _img2Panel;

    /// <summary>
    /// Instance and the mission-reminder flag are set before the Init calls, so any handler or
    /// refresh run during setup already sees them.
    /// </summary>
    public override void Awake()
    {
        Instance = this;
        _stateMissionInitOrPush = true;
        InitRef();
        InitBehaviour();
        InitButtons();
        InitEvents();
        InitUi();
        // The quick-button behaviour is attached to Canvas/BtnFolder, and its Start is invoked
        // here immediately after creation.
        _quickButton = AddBehaviour<_QuickButtons>(transform.Find("Canvas/BtnFolder").gameObject);
        _quickButton.Start();
    }

    /// <summary>
    /// Chooses the state button sprite by league membership and writes the league name into its
    /// label. It runs after InitUi's own sprite assignment, so this sprite is the one that remains.
    /// </summary>
    void CheckStateButtonName()
    {
        _btnState.image.sprite = SpriteConfig.GetStateBtnSprite(Singleton<LeagueInfo>.Instance.IsInLeague());
        _btnState.GetComponentInChildren<Text>().text = Singleton<PlayerInfo>.Instance.GetLeagueName();
    }

    /// <summary>
    /// Each lookup through transform.Find(...).gameObject throws if the path is missing, because
    /// Unity's Find returns null, so the prefab hierarchy must match these paths.
    /// </summary>
    void InitRef()
    {
        _buttonRoot_main = transform.Find("Canvas/Menu/Button_Root_Main").gameObject;
        _buttonRoot_2nd = transform.Find("MoreButton/Image/Button_Root_2nd").gameObject;
        _panel2nd = transform.Find("MoreButton").gameObject;
        _btnShow2nd = transform.Find<Button>("Canvas/Menu/Button_Root_Main/Button_Show2nd", true);
        _show2ndRedPoint = transform.Find<Image>("Canvas/Menu/Button_Root_Main/Button_Show2nd/RedPoint", true);  //更多按钮引导小红点
        _btnHide2nd = transform.Find<Button>("Canvas/Menu/Button_Root_Main/Button_Hide2nd", true);
        _buttonWorldBg = transform.Find("CanvasHigher/BG_ButtonWorld").gameObject;
        _btnWorld = transform.Find<Button>("CanvasHigher/ButtonWorld", true);
        _btnBase = transform.Find<Button>("CanvasHigher/ButtonBase", true);
        _buttonBgs = transform.Find("Canvas/Menu/ButtonBG").gameObject;
        _btnFleet = transform.Find<Button>("Canvas/Menu/Button_Root_Main/Button_Fleet", true);//舰队
        _btnBag = transform.Find<Button>("MoreButton/Image/Button_Root_2nd/Button_Bag", true);//背包
        _redPointOfBag = _btnBag.transform.Find("RedPoint").gameObject;
        _btnMail = transform.Find<Button>("Canvas/Menu/Button_Root_Main/Button_Mail", true);
        _mailRedPoint = transform.Find<Image>("Canvas/Menu/Button_Root_Main/Button_Mail/RedPoint", true);
        _fleetRedPoint = transform.Find<Image>("Canvas/Menu/Button_Root_Main/Button_Fleet/RedPoint", true);
        _stateRedPoint = transform.Find<Image>("Canvas/Menu/Button_Root_Main/Button_State/RedPoint", true);
        _btnState = transform.Find<Button>("Canvas/Menu/Button_Root_Main/Button_State", true);
        _btnSetting = transform.Find<Button>("MoreButton/Image/Button_Root_2nd/Button_Setting", true);
        _redPointSet = transform.FindImage("MoreButton/Image/Button_Root_2nd/Button_Setting/RedPoint", true);
        _btnRank = transform.Find<Button>("MoreButton/Image/Button_Root_2nd/Button_Rank", true);
        _btnStages = transform.Find<Button>("Canvas/Menu/Button_Root_Main/Button_Stages", true);
        _btnVipTeam = transform.Find<Button>("MoreButton/Image/Button_Root_2nd/Button_Vipteam", true);
        _btnSect = transform.Find<Button>("MoreButton/Image/Button_Root_2nd/Button_Sect", true);
        _worldChat = transform.Find("Canvas/Menu/Bars/Chat").gameObject;
        _worldAlart = transform.Find("Canvas/Menu/Bars/Alert").gameObject;
        _taskBar = transform.Find("Canvas/Menu/Bars/TaskBar").gameObject;
        _helpBarBtn = transform.FindButton("Canvas/Menu/_btnStateHelp", true);
        _helpBarBtn_tag = transform.Find<GameObject>("Canvas/Menu/_btnStateHelp/_tagStateHelp", true);
        _helpPointCount = transform.FindText("Canvas/Menu/_btnStateHelp/_tagStateHelp/_numStateHelp", true);
        _canvas = transform.Find("Canvas").GetComponent<Canvas>();
        _img2Panel = transform.Find<RectTransform>("MoreButton/Image", true);
        _btnStarSea = transform.Find<Button>("MoreButton/Image/Button_Root_2nd/Button_StarSea", true);
        // The reward drop group under the mail button is handed to _ItemDrops here; clicking the
        // mail button later hides it.
        _ItemDrops.Inst.Init(transform.Find<ObjectGroup>("Canvas/Menu/Button_Root_Main/Button_Mail/pfb_pirateReward", true));

        _canvasHigher = transform.Find("CanvasHigher").gameObject;
        // This is the same Canvas/Menu/ButtonBG node as _buttonBgs, so its active state is
        // whichever of SetSomeBtnsActive and SetButtonPosition ran last.
        _btnBg = transform.Find("Canvas/Menu/ButtonBG").gameObject;
        _btnImg = transform.Find("Canvas/Menu/Image").gameObject;
        _barTrans = transform.Find("Canvas/Menu/Bars");

        // button index
        _buttonIndex = new GameObject[] {
            _btnFleet.gameObject, _btnStages.gameObject, _btnBag.gameObject, _btnMail.gameObject, _btnState.gameObject,
            _btnRank.gameObject, _btnStarSea.gameObject, _btnSect.gameObject, _btnSetting.gameObject, _btnVipTeam.gameObject
        };
    }

    /// <summary>
    /// Returns 0 when the Canvas component was not found; otherwise returns that canvas's sorting
    /// order.
    /// </summary>
    public int GetSortingOrder()
    {
        if (_canvas == null)
        {
            return 0;
        }
        return _canvas.sortingOrder;
    }

    /// <summary>
    /// Registers the menu with BelowDialogVisibility for the listed scene names, then attaches
    /// ObjectOnOff to fourteen objects. All ten entries of _buttonIndex are in that list, which
    /// SetButtonPosition relies on when it reads ObjectOnOff.Value.
    /// </summary>
    void InitBehaviour()
    {
        BelowDialogVisibility.Create(gameObject, new string[] { "City", "World", "Asteroid", "Moon", "DeadStar" });
        foreach (var buttonObject in new List<GameObject>()
        {
            _btnMail.gameObject, _btnBag.gameObject,_btnBase.gameObject,_btnFleet.gameObject,_btnRank.gameObject,_btnStarSea.gameObject,
            _btnSetting.gameObject,_btnState.gameObject,_btnWorld.gameObject, _btnStages.gameObject,_btnVipTeam.gameObject,_btnSect.gameObject,
            _worldChat.gameObject,_worldAlart.gameObject})
        {
            buttonObject.AddBehaviour<ObjectOnOff>();
        }
        // The chat input wrapper is constructed on the chat bar; the new instance is not stored in
        // a field here.
        new _ChatInput(_worldChat.transform);
        _worldAlart.AddBehaviour<MainHostileWarning>();//警报
        _taskBar.AddBehaviour<TaskBar>();
    }

    /// <summary>
    /// Called with no argument, this hides the settings red point.
    /// </summary>
    public void ResetRedPointSet(bool isShow = false)
    {
        _redPointSet.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Hides every red point first, then recomputes each from current data. Rank and VIP team
    /// visibility come from server flags equal to 1, and GuideVipTeamOpen runs after that so it
    /// sees the VIP state just set. Buttons whose icon config has area 4 are then set again from
    /// unlock data by InitCheckButtonOpen.
    /// </summary>
    private void InitUi()
    {
        ShowHelpBtn();//作战日志按钮
        _btnState.gameObject.GetComponent<Image>().sprite = WorldUtils.GetLeagueIconButton(Uinfo.Instance.Player.Info.league_id);
        _mailRedPoint.gameObject.SetActive(false);//邮件红点
        _fleetRedPoint.gameObject.SetActive(false);//舰队红点
        _stateRedPoint.gameObject.SetActive(false);
        _redPointOfBag.SetActive(false); ;  //背包红点
        _redPointSet.gameObject.SetActive(false);
        RefreshUnreadMailNum();//邮件数量检测
        RefreshUpgradeFleet();//检测舰队能否升级
        SetStateRedPoint();
        SetMoreBtnRedPoint();
        var serverInfo = Singleton<ServerInfoOpen>.Instance.Info;
        _btnRank.gameObject.GetBehaviour<ObjectOnOff>().SetActive(serverInfo.rank_open == 1);
        _btnVipTeam.gameObject.GetBehaviour<ObjectOnOff>().SetActive(serverInfo.vipteam_open == 1);
        GuideVipTeamOpen();
        CheckStateButtonName();
        CheckBtnOpen();
        InitCheckButtonOpen();
        // 军械背包红点
        bool BagFlag = Singleton<BagInfo>.Instance.CanReformShipInBagTab1()
                       || Singleton<BagInfo>.Instance.CanComposeShipInBagTab1();
        // The bag point starts on if any ship in bag tab 1 can be reformed or composed.
        RefreshBagRedPoint(BagFlag);
    }
    /// <summary>
    /// Handles part-count changes (item id, signed count). Items with no entry in ItemRefShip are
    /// ignored. A gain (count &gt; 0) shows the point if the linked ship can be upgraded or
    /// anything can be composed. A loss (count &lt; 0) hides it only when no upgrade, compose or
    /// reform is possible. A count of 0 changes nothing. For example, +2 parts for a ship that
    /// becomes upgradable shows the point, and a later -1 with reform still possible leaves it
    /// shown.
    /// </summary>
    private void UpdateBagBtnRed(int itemid, int count)
    {
        int shipid;
        if (!Cfg.Ship.ItemRefShip.TryGetValue(itemid, out shipid))
            return;
        var target = Singleton<BagInfo>.Instance.GetItem(itemid);
        bool flagUpgrade = Singleton<ShipYardInfo>.Instance.CanUpgradeShipModel(shipid, target)
                 && Singleton<BagInfo>.Instance.GetItemCount(itemid) != 0;
        bool flagCompose = Singleton<BagInfo>.Instance.CanComposeShipInBagTab1();
        bool canUpgradeOrCompose = flagUpgrade || flagCompose;
        if (count > 0 && canUpgradeOrCompose)
        {
            RefreshBagRedPoint(true);
        }
        else if (count < 0
            && !canUpgradeOrCompose
            && !Singleton<BagInfo>.Instance.CanReformShipInBagTab1()
            && !Singleton<BagInfo>.Instance.CanComposeShipInBagTab1())
        {
            RefreshBagRedPoint(false);
        }
    }

    /// <summary>
    /// Writes the flag into BagInfo.Tab1BtnShowRed as well as toggling the point, keeping the
    /// stored state and the visible point in step.
    /// </summary>
    public void RefreshBagRedPoint(bool show)
    {
        Singleton<BagInfo>.Instance.Tab1BtnShowRed = show;
        _redPointOfBag.SetActive(show);
    }

    /// <summary>
    /// Only the y value varies; x and z are forced to 0.
    /// </summary>
    void SetBarPosition(float posY)
    {
        _barTrans.localPosition = new Vector3(0, posY, 0);
    }

    /// <summary>
    /// When icon 18 is unlocked, the main buttons appear and the bars sit at y 13.3; while it is
    /// locked, the buttons are hidden and the bars drop to y -90. The OnIconUnlock handler repeats
    /// only the unlocked branch.
    /// </summary>
    void CheckBtnOpen()
    {
        if (Cfg.IconOpen.IsUnlock(18))
        {
            SetSomeBtnsActive(true);
            SetBarPosition(13.3f);
        }
        else
        {
            SetSomeBtnsActive(false);
            SetBarPosition(-90);
        }
    }

    void SetSomeBtnsActive(bool isActive)
    {
        _canvasHigher.SetActive(isActive);
        _buttonRoot_main.SetActive(isActive);
        _btnBg.SetActive(isActive);
        _btnImg.SetActive(isActive);
    }

    /// <summary>
    /// 刷新未读邮件信息
    /// </summary>
    /// <param name="mid"></param>
    void RefreshUnreadMailNum(int mid = 0)
    {
        int unread = Uinfo.Instance.Mail.MetaInfo.sys_unread
                     + Uinfo.Instance.Mail.MetaInfo.report_unread;

        _mailRedPoint.gameObject.SetActive(unread > 0);
    }

    /// <summary>
    /// 是否攻击方队伍红点标记
    /// </summary>
    private void SetFleetRedPointDirty()
    {
        if (!DialogManager.HasFullScreenDialogShow())
        {
            if (!_needToRefreshFleetRedPoint)
            {
                _needToRefreshFleetRedPoint = true;
                PerformInNextFrame(RefreshUpgradeFleet);
            }
        }
        else
        {
            _needToRefreshFleetRedPoint = true;
        }
    }

    /// <summary>
    /// 检查舰队可否升级,有可升级的舰船显示更高级箭头红点
    /// </summary>
    void RefreshUpgradeFleet()
    {
        _needToRefreshFleetRedPoint = false;
        var shipYardInfo = Singleton<ShipYardInfo>.Instance;
        var curBasePos = _GameSceneManager.Instance.GetCurrentBasePos();
        var mainForceShips = Singleton<ShipYardInfo>.Instance.GetMainForceShipsByPos(curBasePos);
        var show = false;
        for (int i = 0, imax = mainForceShips.Count; i < imax; i++)
        {
            var shipId = mainForceShips[i].ship_id;
            if (shipYardInfo.NeedShowRedPoint(shipId))
            {
                JDDebug.Dump(mainForceShips[i], "");
                show = true;
                break;
            }
        }

        _fleetRedPoint.gameObject.SetActive(show);
    }

    /// <summary>
    /// Outside a league, the point simply follows the unlock state of icon 24, which FindBtnById
    /// maps to the state button.
    /// </summary>
    void SetStateRedPoint()
    {
        var show = false;

        if (!Singleton<LeagueInfo>.Instance.IsInLeague())
        {
            var iconId = 24;
            _stateRedPoint.gameObject.SetActive(Cfg.IconOpen.IsUnlock(iconId));
        }
        else
        {
            // Inside a league, the point is the OR of eleven conditions. Several of them apply
            // only when the league level is above 0, and the build flag requires exactly 11
            // remaining builds.
            var leagueLv = Singleton<LeagueInfo>.Instance.Info.lv;
            bool requestFlag = Singleton<LeagueInfo>.Instance.HaveNewApplications;
            bool stateMissionFlag = Singleton<LeagueInfo>.Instance.Info.lv > 0 && Singleton<StateMissionInfo>.Instance.HasReward();
            bool stateBuildFlag = Singleton<DailyActionInfo>.Instance.GetLeftStateBuildCount() == 11;
            bool stateRewardFlag = Singleton<CountryRankInfo>.Instance.HasReward();
            bool stateOfficerFlag = leagueLv > 0 && Singleton<OfficeInfo>.Instance.CanOfficeLvUp();
            bool stateGiftFlag = Singleton<StateGiftInfo>.Instance.HasReward();
            bool stateHelp = leagueLv > 0 && Singleton<StateHelpInfo>.Instance.DicOtherInfo.Count > 0;//作战日志
            bool planetWar = leagueLv > 0 && Singleton<StateWarInfo>.Instance.GetTotalCount() > 0;
            // At league level 0 this needs at least one of item 500103; above level 0 it asks
            // LeagueInfo whether the grade-up condition is met.
            bool canUpdateLeague = ((leagueLv == 0 && Singleton<BagInfo>.Instance.GetItemCount(500103) > 0) || (leagueLv > 0 && Singleton<LeagueInfo>.Instance.IsMeetGradeUpCondition()));
            // This is false whenever ActInfo_2112.Instance is null, so the repair-station check
            // runs only when that instance exists.
            bool repairRed = ActInfo_2112.Instance == null ? false : (Singleton<PromptInfo>.Instance.GetValue(PromptOpcode.RepairStationOpenTip) || ActInfo_2112.Instance.NeedShowRepairHarvestRedPoint());
            bool heroRed = Singleton<LeagueInfo>.Instance.GloryInfo != null && Singleton<LeagueInfo>.Instance.GloryInfo.build_count == 0;
            show = requestFlag | stateMissionFlag | stateBuildFlag | stateRewardFlag | stateOfficerFlag | stateGiftFlag | stateHelp | planetWar | canUpdateLeague | repairRed | heroRed;
            _stateRedPoint.gameObject.SetActive(show);
            // After the computed value is applied, a pending mission reminder can force the point
            // on even when every flag above is false.
            if (_stateMissionInitOrPush && Singleton<StateMissionInfo>.Instance.NeedRemindMission())
            {
                _stateRedPoint.gameObject.SetActive(true);
                _stateMissionInitOrPush = false;
            }
        }
    }

    /// <summary>
    /// Registers the menu's event listeners. Several events, such as SceneSwitch, UpdatePlayerItem
    /// and CaptatinMatchChange, get more than one handler here, and each handler runs on its own.
    /// </summary>
    void InitEvents()
    {
        // Entering World shows the Base button and hides the World button; every other scene does
        // the reverse. ShowHelpBtn reruns because its visibility depends on the scene name.
        EventCenter.Instance.SceneSwitch.AddListener((from, to) =>
        {
            if (to == "World")
            {
                _btnWorld.gameObject.GetBehaviour<ObjectOnOff>().SetActive(false);
                _btnBase.gameObject.GetBehaviour<ObjectOnOff>().SetActive(true);
            }
            else
            {
                _btnWorld.gameObject.GetBehaviour<ObjectOnOff>().SetActive(true);
                _btnBase.gameObject.GetBehaviour<ObjectOnOff>().SetActive(false);
            }
            ShowHelpBtn();
        });

        EventCenter.Instance.NewMail.AddListener(mail =>
        {
            RefreshUnreadMailNum();
            Game.Instance.AudioManager.PlaySound(AudioType.UI, 21);
        });

        EventCenter.Instance.ChangeFleetAtk.AddListener(SetFleetRedPointDirty);
        EventCenter.Instance.ShipLvChanged.AddListener(SetFleetRedPointDirty);
        EventCenter.Instance.ShipStarLvChanged.AddListener(SetFleetRedPointDirty);
        EventCenter.Instance.StartShipReform.AddListener(shipId => SetFleetRedPointDirty());
        // Sets the fleet point directly to whether the reformed ship is in the current base's
        // fleet, without going through the dirty flag.
        EventCenter.Instance.ShipReformDone.AddListener(id =>
        {
            var curBasePos = _GameSceneManager.Instance.GetCurrentBasePos();
            _fleetRedPoint.gameObject.SetActive(Singleton<ShipYardInfo>.Instance.CheckShipIsInFleet(id, curBasePos));
        });

        EventCenter.Instance.ShipEquipUpdata.AddListener(slot => SetFleetRedPointDirty());

        EventCenter.Instance.UpdatePlayerItem.AddListener(SetFleetRedPointDirty);
        EventCenter.Instance.TechCloneUpdate.AddListener(SetFleetRedPointDirty);
        EventCenter.Instance.ShipNewEquip.AddListener(x => SetFleetRedPointDirty());
        EventCenter.Instance.GetNewShipEquip.AddListener(SetFleetRedPointDirty);
        EventCenter.Instance.FreeEquipChange.AddListener(SetFleetRedPointDirty);
        EventCenter.Instance.CaptatinMatchChange.AddListener(SetFleetRedPointDirty);
        // For a new ship, refreshes the tech-clone display of every owned ship and runs a
        // tech-clone condition check with the new ship's type and quality, then marks the fleet
        // point dirty. On overseas builds, a quality-4 ship logs an achievement event when the
        // golden-ship count is exactly 2 or 3.
        EventCenter.Instance.AddNewShip.AddListener(id =>
        {
            var ships = Singleton<ShipYardInfo>.Instance.AllShips;
            for (int i = 0, imax = ships.Count; i < imax; i++)
            {
                Singleton<ShipYardInfo>.Instance.RefreshShowTechClone(ships[i].ship_id);
            }
            var conf = Cfg.Ship.GetPlayerShipData(id);
            Singleton<ShipYardInfo>.Instance.DetectTechCloneCondUpdate("200",
                new P_TechCloneDetectCondition()
                {
                    type = conf.type,
                    qua = conf.qua
                });
            SetFleetRedPointDirty();
            if (PlatformWrap.IsOversea())
            {
                if (Cfg.Ship.GetShipQua(id) == 4)
                {
                    int count = Uinfo.Instance.ShipYard.AllGoldenShipCount();
                    if (count == 2)
                    {
                        PlatformSdk.GetInstance().AFLogEvent("achievement_unlocked", "S Battleship_2");
                    }
                    else if (count == 3)
                    {
                        PlatformSdk.GetInstance().AFLogEvent("achievement_unlocked", "S Battleship_3");
                    }
                }
            }
        });
        EventCenter.Instance.UpdatePlayerShipParts.AddListener(UpdateBagBtnRed);

        #region 后台刷新更高级箭头的标记
        // Setting the flag before calling SetFleetRedPointDirty means that call schedules nothing;
        // the refresh on scene change comes from the SceneSwitch handler below, which calls
        // RefreshUpgradeFleet directly.
        EventCenter.Instance.SceneSwitch.AddListener((oldSceneName, newSceneName) =>
        {
            _needToRefreshFleetRedPoint = true;
            SetFleetRedPointDirty();
        });
        //道具数量修改
        EventCenter.Instance.UpdatePlayerItem.AddListener(() => _needToRefreshFleetRedPoint = true);
        //资源修改
        EventCenter.Instance.UpdateResInfo.AddListener(() => _needToRefreshFleetRedPoint = true);
        EventCenter.Instance.UnlockCaptain.AddListener(cid => SetFleetRedPointDirty());
        //主角配将状态修改
        EventCenter.Instance.CaptatinMatchChange.AddListener(SetFleetRedPointDirty);
        //监狱发生变化
        EventCenter.Instance.CaptPrisonStatusChange.AddListener(SetFleetRedPointDirty);
        #endregion
        EventCenter.Instance.RefreshStateMission.AddListener(SetStateRedPoint);
        EventCenter.Instance.StateGiftList.AddListener(SetStateRedPoint);
        EventCenter.Instance.UpdatePlayerOffice.AddListener(SetStateRedPoint);
        EventCenter.Instance.RefreshStateReward.AddListener(SetStateRedPoint);
        EventCenter.Instance.OfficeCanLvUp.AddListener(SetStateRedPoint);
        EventCenter.Instance.RefreshStateHelpOtherInfo.AddListener(SetStateRedPoint);

        EventCenter.Instance.PlanetWarChange.AddListener(SetStateRedPoint);
        EventCenter.Instance.LeagueChange.AddListener(SetStateRedPoint);
        //和平币
        EventCenter.Instance.UpdatePlayerItem.AddListener(SetStateRedPoint);
        //和平修复站
        EventCenter.Instance.Update2112Info.AddListener(SetStateRedPoint);
        //英杰关卡
        EventCenter.Instance.RefreshGloryInfo.AddListener(SetStateRedPoint);
        // Fires on every dialog show, but recomputes the state point only while the repair station
        // dialog is shown.
        EventCenter.Instance.DialogShow.AddListener((Dialog d) =>
        {
            if (DialogManager.IsDialogShown<_D_RepairStation>())
            {
                SetStateRedPoint();
            }
        });
        // Push 2104 only marks the fleet point dirty, with the same deferred refresh as the item
        // and resource handlers.
        EventCenter.Instance.AddPushListener(2104, (opcade, data) => { _needToRefreshFleetRedPoint = true; });

        #region 国家任务
        // Push 2060 re-arms the mission reminder before recomputing, so SetStateRedPoint can force
        // the point on again.
        EventCenter.Instance.AddPushListener(2060, (int opcade, string data) =>
        {
            _stateMissionInitOrPush = true;
            SetStateRedPoint();
        });
        //国家界面红点
        EventCenter.Instance.PlayerLvUp.AddListener(SetStateRedPoint);
        EventCenter.Instance.UpdateNewApproval.AddListener(SetStateRedPoint);
        #endregion
        EventCenter.Instance.LeagueMissionUpdate.AddListener(SetStateRedPoint);
        EventCenter.Instance.UpdateLeagueBuild.AddListener(SetStateRedPoint);
        #region 可见全屏对话框关闭时，刷新后台的红点标记
        // Both this handler and the DialogClose one below flush a pending fleet refresh, but only
        // when no full-screen dialog remains open.
        EventCenter.Instance.SceneSwitch.AddListener((oldScene, newScene) =>
        {
            if (!DialogManager.HasFullScreenDialogShow())
            {
                if (_needToRefreshFleetRedPoint)
                {
                    RefreshUpgradeFleet();
                }
            }
        });

        EventCenter.Instance.DialogClose.AddListener((Dialog dialog) =>
        {
            if (!DialogManager.HasFullScreenDialogShow())
            {
                if (_needToRefreshFleetRedPoint)
                {
                    RefreshUpgradeFleet();
                }
            }
        });
        #endregion

        EventCenter.Instance.NewMailRead.AddListener(RefreshUnreadMailNum);
        EventCenter.Instance.ReadAllMail.AddListener(tab => { RefreshUnreadMailNum(); });

        //图标解锁
        EventCenter.Instance.OnIconUnlock.AddListener(unlockId =>
        {
            // Unlocking icon 18 reveals the main bar the same way CheckBtnOpen does.
            if (unlockId == 18)
            {
                SetSomeBtnsActive(true);
                SetBarPosition(13.3f);
            }
            GameObject btn = FindBtnById(unlockId);
            if (btn != null)
            {
                btn.gameObject.GetBehaviour<ObjectOnOff>().SetActive(true, 0);
                // Ids 16, 17 and 28 (chat, world and base, per FindBtnById) are shown without the
                // unlock effect, because they are not part of the button layout.
                if (unlockId != 16 && unlockId != 17
                    && unlockId != 28)
                {
                    new MainMenuBtnUnlockEffect(btn.transform);
                }
                // Re-laying out after every unlock means a newly shown button can push later
                // buttons past slot 4 and into the second-level panel.
                SetButtonPosition();
                if (PlatformWrap.IsOversea())
                {
                    if (unlockId == 31)//雇佣兵副本图标
                    {
                        PlatformSdk.GetInstance().AFLogEvent("af_tutorial_completion", "");
                    }
                }
            }
        });

        //开启武装商船
        EventCenter.Instance.AddPushListener(2080, (opcode, data) =>
        {
            // Push 2080 shows the VIP team button, re-lays out the buttons and runs the same
            // custom flow as GuideVipTeamOpen, but without the PlayerPrefs check.
            _btnVipTeam.gameObject.GetBehaviour<ObjectOnOff>().SetActive(true);
            SetButtonPosition();
            MissionUtils.DoCustomFlow("27,18|35,18|34,17|1");
        });

        //作战日志按钮刷新
        EventCenter.Instance.RefreshStateHelpOtherInfo.AddListener(ShowHelpBtn);

        EventCenter.Instance.LeagueChange.AddListener(CheckStateButtonName);
        EventCenter.Instance.UpdateLeagueInfo.AddListener(CheckStateButtonName);
    }

    /// <summary>
    /// For every icon config entry in area 4 that maps to a button, sets that button's visibility
    /// from its unlock state; ids with no button are skipped through the null check. It lays out
    /// once at the end.
    /// </summary>
    void InitCheckButtonOpen()
    {
        foreach (var item in Cfg.IconOpen.Data.Values)
        {
            if (item.area == 4)
            {
                GameObject btn = FindBtnById(item.id);
                if (btn != null)
                {
                    btn.gameObject.GetBehaviour<ObjectOnOff>().SetActive(Cfg.IconOpen.IsUnlock(item.id), 0);
                }
            }
        }
        SetButtonPosition();
    }

    /// <summary>
    /// The help button shows only when the state button is on, the help list is non-empty, the
    /// scene is not World and league_id is not 1. The badge number is capped, so 150 entries
    /// display as 99.
    /// </summary>
    void ShowHelpBtn()
    {
        bool show = FindBtnById(24).gameObject.GetBehaviour<ObjectOnOff>().Value//作战日志按钮打开
                    && Singleton<StateHelpInfo>.Instance.DicOtherInfo.Count > 0 //数据不为空
                    && _GameSceneManager.Instance.CurrentScene.Name != "World"
                    && Singleton<PlayerInfo>.Instance.Info.league_id != 1;
        _helpBarBtn.gameObject.SetActive(show);
        _helpBarBtn_tag.SetActive(true);//强制显示蓝角
        _helpPointCount.text = Mathf.Min(Singleton<StateHelpInfo>.Instance.DicOtherInfo.Count, 99).ToString();  //蓝角数字 消息数量
    }

    /// <summary>
    /// 按钮显示隐藏后刷新位置
    /// </summary>
    void SetButtonPosition()
    {
        int siblingIndex = 0;
        int btnLocalPosX = 0;
        _2ndBtns.Clear();
        for (int i = 0; i < _buttonIndex.Length; i++)
        {
            if (_buttonIndex[i].gameObject.GetBehaviour<ObjectOnOff>().Value)
            {
                RectTransform rect = _buttonIndex[i].GetComponent<RectTransform>();
                if (siblingIndex < 5)
                {

                    btnLocalPosX = _btnLocalPos_x[Mathf.Min(_btnLocalPos_x.Length - 1, siblingIndex)];
                    rect.SetParent(_buttonRoot_main.GetComponent<RectTransform>(), false);
                    rect.anchorMin = new Vector2(.5f, .5f);
                    rect.anchorMax = new Vector2(.5f, .5f);
                    rect.pivot = new Vector2(.5f, .5f);
                    rect.anchoredPosition3D = new Vector3(btnLocalPosX, 0, 0);
                }
                else
                {
                    // Overflow buttons get sibling index min(4, slot - 5), so the seventh visible
                    // button (slot 6) gets index 1. Any overflow turns on the show-more button.
                    rect.SetParent(_buttonRoot_2nd.GetComponent<RectTransform>(), false);
                    rect.SetSiblingIndex(_btnIndex[Mathf.Min(_btnLocalPos_x.Length - 1, siblingIndex - 5)]);
                    _btnShow2nd.gameObject.SetActive(true);
                    _2ndBtns.Add(_buttonIndex[i].transform);
                }
                siblingIndex++;
            }
        }
        // Both button backgrounds follow the unlock of icon 17, independent of how many buttons
        // are visible.
        var open = Cfg.IconOpen.IsUnlock(17);
        _buttonBgs.SetActive(open);
        _buttonWorldBg.SetActive(open);
    }

    /// <summary>
    /// Maps icon ids to menu objects and returns null for any other id. InitCheckButtonOpen and the
    /// unlock handler check for null; ShowHelpBtn passes 24, which is always mapped.
    /// </summary>
    public GameObject FindBtnById(int btnId)
    {
        switch (btnId)
        {
            case 16:
                return _worldChat;
            case 17:
                return _btnWorld.gameObject;
            case 28:
                return _btnBase.gameObject;
            case 18:
                return _btnFleet.gameObject;
            case 20:
                return _btnMail.gameObject;
            case 21:
                return _btnBag.gameObject;
            case 22:
                return _btnSetting.gameObject;
            case 23:
                return _btnRank.gameObject;
            case 24:
                return _btnState.gameObject;
            case 31:
                return _btnStages.gameObject;
            case 36:
                return _btnVipTeam.gameObject;
            case 40:
                return _btnSect.gameObject;
            case 35:
                return _btnShow2nd.gameObject;
            case 44:
                return _btnStarSea.gameObject;

            default:
                return null;
        }
    }

    /// <summary>
    /// Shows or hides the panel and swaps the show and hide buttons. Closing involves no animation.
    /// </summary>
    private void Set2ndButtonPanel(bool isOpen = true)
    {
        _panel2nd.SetActive(isOpen);
        _btnShow2nd.gameObject.SetActive(!isOpen);
        _btnHide2nd.gameObject.SetActive(isOpen);
        if (isOpen)
        {
            // Opening first sizes the panel for the current overflow count.
            Adaptinon(_2ndBtns.Count);
            var waitTime = 0f;
            float durTime = .2f;
            foreach (Transform bt in _2ndBtns)
            {
                // DOKill stops tweens left from an earlier open. Each button then starts flat on
                // y, and the DOScaleX to its existing x scale of 1 acts only as a delay before y
                // grows over 0.2 s. The delays run 0, 0.05, 0.1 and so on, giving a staggered
                // reveal.
                bt.DOKill();
                bt.localScale = new Vector3(1f, 0f, 1f);
                bt.DOScaleX(1f, waitTime).OnComplete(() =>
                {
                    bt.DOScaleY(1f, durTime);
                });
                waitTime += .25f * durTime;
            }
        }
    }

    /// <summary>
    /// 首先检测展开更多按钮的小红点
    /// </summary>
    private void SetMoreBtnRedPoint()
    {
        _show2ndRedPoint.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fewer than six overflow buttons use the one-line height and position, and six or more use
    /// the two-line values; x and width stay as they are.
    /// </summary>
    void Adaptinon(int buttonCount)
    {
        if (buttonCount < 6)
        {
            _img2Panel.anchoredPosition = new Vector2(_img2Panel.anchoredPosition.x, _oneLine.x);
            _img2Panel.sizeDelta = new Vector2(_img2Panel.sizeDelta.x, _oneLine.y);
        }
        else
        {
            _img2Panel.anchoredPosition = new Vector2(_img2Panel.anchoredPosition.x, _twoLine.x);
            _img2Panel.sizeDelta = new Vector2(_img2Panel.sizeDelta.x, _twoLine.y);
        }
    }

    /// <summary>
    /// 菜单按钮
    /// </summary>
    void InitButtons()
    {
        _btnShow2nd.onClick.AddListener(() =>
        {
            Set2ndButtonPanel(true);
        });
        _btnHide2nd.onClick.AddListener(() =>
        {
            Set2ndButtonPanel(false);
        });
        _btnBag.onClick.AddListener(() =>
        {
            if (_btnHide2nd.gameObject.activeSelf)
            {
                Set2ndButtonPanel(false);
            }
            DialogManager.Show<_D_Bag>().OnShow();
        });
        _btnSetting.onClick.AddListener((() =>
        {
            if (_btnHide2nd.gameObject.activeSelf)
            {
                Set2ndButtonPanel(false);
            }
            DialogManager.Show<_D_Setting>();
        }));
        _btnRank.onClick.AddListener(() =>
        {
            if (_btnHide2nd.gameObject.activeSelf)
            {
                Set2ndButtonPanel(false);
            }
            DialogManager.Show<_D_Rank>().OnShow();
        });
        _btnFleet.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Fleet>().OnShow(-1);
        });
        // Clears the world button highlight. From a Mercenary, Moon or Asteroid base, it enters
        // the world at that base type's stronghold planet.
        this._btnWorld.onClick.AddListener(() =>
        {
            RemoveEffectFromSpaceBaseBtn(1);
            BaseType baseType = _GameSceneManager.Instance.GetCurrentBaseType();
            if (baseType == BaseType.Mercenary || baseType == BaseType.Moon || baseType == BaseType.Asteroid)
            {
                WorldConfig.WorldController.EnterWorld(false, Uinfo.Instance.Moon.GetStrongholdPlanetID((int)baseType));
            }
            else
            {
                // Otherwise it finds the player's area index, and if the menu is active, the area
                // matches the activity's world position and that activity is absent or not
                // running, it enters at the player's planet and returns.
                int heartLocated = WorldPositionCul.GetAreaIndex(WorldPosition.Inst.GetX(), WorldPosition.Inst.GetY());
                //星际巡逻赛定位到平安乡  个人地图开启时屏蔽   所有的界面回到基地都回到
                if (this.gameObject.activeSelf && heartLocated == Cfg.Activity2108.WorldPos)
                {
                    if (ActInfo_2108.Instance == null || !Singleton<ActivityManager>.Instance.IsActDuration(ActivityID.CircularRuinsBattle))
                    {
                        WorldConfig.WorldController.EnterWorld(false, WorldPosition.GetPlayerPlanetId());
                        return;
                    }
                }
                WorldConfig.WorldController.EnterWorld(false, 0);//查看=0，不查看=-1
            }
        });
        // Clears the base button highlight before switching to the City scene.
        this._btnBase.onClick.AddListener(() =>
        {
            RemoveEffectFromSpaceBaseBtn(2);

            _GameSceneManager.Instance.SwitchScene("City");
        });
        this._btnState.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Country>().OnShow();
        });

        _btnMail.onClick.AddListener((() =>
        {
            DialogManager.Show<_D_Email>().OnShow();
            _ItemDrops.Inst.Hide();
        }));

        _btnStages.onClick.AddListener((() =>
        {
            DialogManager.Show<_D_Stages>().OnShow();
        }));


        _btnSect.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SectStrategy>().ShowType(1, -1);
        });

        _btnVipTeam.onClick.AddListener(() =>
        {
            if (_btnHide2nd.gameObject.activeSelf)
            {
                Set2ndButtonPanel(false);
            }
            DialogManager.Show<_D_VipTeam>().OnShow();
        });
        _helpBarBtn.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StateHelp>().OnShow();
        });

        _btnStarSea.onClick.AddListener(() =>
        {
            if (_btnHide2nd.gameObject.activeSelf)
            {
                Set2ndButtonPanel(false);
            }
            DialogManager.Show<_D_StarSeaCollection>().OnShow();
        });
    }

    /// <summary>
    /// 主界面左上角世界星图和当前基地添加特效  1世界 2主城
    /// </summary>
    public void AddEffectToSpaceBaseBtn(int type)
    {
        if (type == 1)
        {
            var mEffect = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(_btnWorld.transform);
            if (mEffect != null)
            {
                mEffect.ShowEffect();
            }
            else
            {
                new EffectMenuUIClickable(_btnWorld.transform, 28);
            }
        }
        else if (type == 2)
        {
            var mEffect = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(_btnBase.transform);
            if (mEffect != null)
            {
                mEffect.ShowEffect();
            }
            else
            {
                new EffectMenuUIClickable(_btnBase.transform, 17);
            }
        }
    }

    /// <summary>
    /// 移除左上角世界星图和当前基地特效  1世界 2主城
    /// </summary>
    void RemoveEffectFromSpaceBaseBtn(int type)
    {
        if (type == 1)
        {
            var mEffect = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(_btnWorld.transform);
            if (mEffect != null)
            {
                mEffect.HideEffect();
            }
        }
        else if (type == 2)
        {
            var mEffect = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(_btnBase.transform);
            if (mEffect != null)
            {
                mEffect.HideEffect();
            }
        }
    }

    /// <summary>
    /// vip战队开启的时候检测引导步骤
    /// </summary>
    private void GuideVipTeamOpen()
    {
        if (_btnVipTeam.gameObject.GetBehaviour<ObjectOnOff>().Value && PlayerPrefs.GetInt("vipTeamGuideFinish", 0) != 1)
        {
            MissionUtils.DoCustomFlow("27,18|35,18|34,17|1");
        }
    }

    static public _MainMenu Instance;
    /// <summary>
    /// Ten buttons in layout priority order, filled at the end of InitRef; earlier entries claim
    /// the main-bar slots before later ones overflow.
    /// </summary>
    GameObject[] _buttonIndex;
    /// <summary>
    /// Calls the base OnDestroy first, then removes the listeners InitEvents registered by method
    /// group.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.Instance.UpdatePlayerShipParts.RemoveListener(UpdateBagBtnRed);
        EventCenter.Instance.ChangeFleetAtk.RemoveListener(SetFleetRedPointDirty);
        EventCenter.Instance.ShipLvChanged.RemoveListener(SetFleetRedPointDirty);
        EventCenter.Instance.ShipStarLvChanged.RemoveListener(SetFleetRedPointDirty);
        EventCenter.Instance.UpdatePlayerItem.RemoveListener(SetFleetRedPointDirty);
        EventCenter.Instance.TechCloneUpdate.RemoveListener(SetFleetRedPointDirty);
        EventCenter.Instance.GetNewShipEquip.RemoveListener(SetFleetRedPointDirty);
        EventCenter.Instance.FreeEquipChange.RemoveListener(SetFleetRedPointDirty);
        EventCenter.Instance.CaptatinMatchChange.RemoveListener(SetFleetRedPointDirty);
        EventCenter.Instance.CaptatinMatchChange.RemoveListener(SetFleetRedPointDirty);
        EventCenter.Instance.CaptPrisonStatusChange.RemoveListener(SetFleetRedPointDirty);
        EventCenter.Instance.RefreshStateMission.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.StateGiftList.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.UpdatePlayerOffice.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.RefreshStateReward.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.OfficeCanLvUp.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.RefreshStateHelpOtherInfo.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.PlanetWarChange.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.LeagueChange.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.UpdatePlayerItem.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.Update2112Info.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.RefreshGloryInfo.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.PlayerLvUp.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.UpdateNewApproval.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.LeagueMissionUpdate.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.UpdateLeagueBuild.RemoveListener(SetStateRedPoint);
        EventCenter.Instance.NewMailRead.RemoveListener(RefreshUnreadMailNum);
        EventCenter.Instance.RefreshStateHelpOtherInfo.RemoveListener(ShowHelpBtn);
        EventCenter.Instance.LeagueChange.RemoveListener(CheckStateButtonName);
        EventCenter.Instance.UpdateLeagueInfo.RemoveListener(CheckStateButtonName);
    }
}
