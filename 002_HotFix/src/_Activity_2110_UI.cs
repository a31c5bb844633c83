/*
 * Drives the screen for activity 2110. The outer view asks the activity data whether a boss room
 * has been found: if so it hides the ship model and shows the boss-search list, and if not it
 * shows the model and closes the list. The main panel owns the countdown, the reminder corners and
 * a core-opening sub-panel. The search panel rebuilds one list item per room, sorted first.
 * Refreshes come from the activity-update event, item updates and a per-second timer, and each
 * place that reads ActInfo_2110.Instance returns early when it is null.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _Activity_2110_UI : ActivityUI
{
    _2110MainPanel _mainPanel;
    _2110SearchBossPanel _searchBossPanel;

    public override void OnCreate()
    {
        // The main panel is attached to the root object itself, so its Find paths such as
        // Main_01/TimeText resolve from the activity root, while the search panel sits on the
        // Main_01/Mid_02 child.
        _mainPanel = transform.gameObject.AddBehaviour<_2110MainPanel>();
        _searchBossPanel = transform.Find("Main_01/Mid_02").gameObject.AddBehaviour<_2110SearchBossPanel>();

        // Activity data updates redraw the screen only while the calendar dialog is showing; that
        // check happens in UpdateUI.
        EventCenter.Instance.Update2110ActInfo.AddListener(UpdateUI);
        // A reminder re-runs OnShow only when it is for aid 2110 and the calendar dialog is open
        // on this same activity, so reminders for other activities or for a hidden calendar are
        // ignored.
        EventRemover.AddEvent<int, bool>(EventCenter.Instance.RemindActivity, (aid, remind) =>
        {
            var calendar = DialogManager.GetInstanceOfDialog<_D_ActCalendar>();
            if (aid == 2110 && calendar.IsShowing && calendar.CurAid == aid)
            {
                OnShow();
            }
        });
    }

    /// <summary>
    /// The main panel's OnShow turns the ship model on, so it must run before HideShipModel;
    /// otherwise the model would stay visible next to the search list.
    /// </summary>
    public override void OnShow()
    {
        var actInfo = ActInfo_2110.Instance;
        if (actInfo == null) { return; }

        _mainPanel.OnShow();

        if (actInfo.HaveFoundBossRoom())
        {
            _mainPanel.HideShipModel();
            _searchBossPanel.Show();
        }
        else
        {
            _mainPanel.ShowShipModel();
            _searchBossPanel.Close();
        }
    }

    /// <summary>
    /// Unlike OnShow, this never changes which panel is visible, and the search list is rebuilt
    /// only when it is already active.
    /// </summary>
    private void UpdateUI()
    {
        var calendar = DialogManager.GetInstanceOfDialog<_D_ActCalendar>();
        if (!calendar.IsShowing) { return; }

        _mainPanel.UpdateUI();
        if (_searchBossPanel.gameObject.activeSelf)
        {
            _searchBossPanel.UpdateUI();
        }
    }
}

class _2110MainPanel : JDBehaviour
{
    const string DisplayModelPath = "Ships/PFB_ship_new_boss_014";

    GameObject _objShipRoot;
    JDText _textCountDown;
    JDText _textDesc;
    Button _btnHelp;
    Button _btnShop;
    Button _btnCore;
    GameObject _objShopRemind;
    GameObject _objCoreRemind;
    _2110OpenBoxPanel _coreDrawPanel;

    public override void Awake()
    {
        _objShipRoot = transform.Find<GameObject>("Main_01/ShipModel/ShipRT");
        _textCountDown = transform.Find<JDText>("Main_01/TimeText");
        _textDesc = transform.Find<JDText>("Main_01/TextDesc");
        _btnHelp = transform.Find<Button>("Main_01/Helpbtn");
        _btnShop = transform.Find<Button>("Main_01/ButtonShop");
        _btnCore = transform.Find<Button>("Main_01/ButtonCore");
        _objShopRemind = transform.Find<GameObject>("Main_01/ButtonShop/corner");
        _objCoreRemind = transform.Find<GameObject>("Main_01/ButtonCore/corner");
        _coreDrawPanel = transform.Find("Main_Tips02").gameObject.AddBehaviour<_2110OpenBoxPanel>();

        // Subscribed in Awake for the life of the object, so the countdown text is rewritten every
        // second whether or not the panel is visible.
        TimeManager.Instance.TimePassSecond += OnCountDown;
        // Any item change re-evaluates the reminder corners.
        EventCenter.Instance.UpdatePlayerItem.AddListener(UpdateRemind);
        _btnShop.onClick.AddListener(() => { DialogManager.Show<_D_Top_2110Exchange>().OnShow(); });
        _btnCore.onClick.AddListener(() => { _coreDrawPanel.Show(); });
        _btnHelp.onClick.AddListener(() => { DialogManager.Show<_D_Top_HelpDesc>().OnShow(HelpType.Act2110, null); });
    }

    /// <summary>
    /// The ts argument is not used; the shown value is always the activity's LeftTime. Before
    /// show_ts the activity-countdown text is used, and from then on the settlement-countdown text,
    /// with the same remaining time. For example, LeftTime 90061 is shown as 1 day, 1 hour, 1
    /// minute and 1 second.
    /// </summary>
    private void OnCountDown(long ts)
    {
        var actInfo = ActInfo_2110.Instance;
        if (actInfo == null) { return; }

        // LeftTime is cast to int seconds, and TimeSpan splits it into the day, hour, minute and
        // second fields that the format string uses.
        var ts1 = new System.TimeSpan(0, 0, (int)actInfo.LeftTime);
        if (TimeManager.ServerTimestamp < actInfo.Info.show_ts)
        {
            _textCountDown.text = Lang.Get("活动倒计时 {0}天{1}小时{2}分{3}秒", ts1.Days, ts1.Hours, ts1.Minutes, ts1.Seconds);
        }
        else
        {
            _textCountDown.text = Lang.Get("结算倒计时 {0}天{1}小时{2}分{3}秒", ts1.Days, ts1.Hours, ts1.Minutes, ts1.Seconds);
        }
    }

    /// <summary>
    /// Resets the panel for a fresh display: the model is switched on, the core sub-panel is closed
    /// and the texts are refreshed.
    /// </summary>
    public void OnShow()
    {
        ShowShipModel();
        _coreDrawPanel.Close();
        UpdateUI();
    }

    /// <summary>
    /// The prefab is loaded on every call and passed to the shared ship display; the returned
    /// transform then gets a uniform 0.25 scale and a 210-degree yaw.
    /// </summary>
    public void ShowShipModel()
    {
        _objShipRoot.SetActive(true);
        var model = JDResources.Load<GameObject>(DisplayModelPath);
        var ship = _ShipDisplayControl.Instance.ShowShip(model);
        ship.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        ship.localEulerAngles = new Vector3(0, 210, 0);
    }

    public void HideShipModel()
    {
        _objShipRoot.SetActive(false);
    }

    private void UpdateRemind()
    {
        // The shop corner is switched off here regardless of state; the core corner shows while
        // the bag holds at least one item 70090.
        _objShopRemind.SetActive(false);
        _objCoreRemind.SetActive(Singleton<BagInfo>.Instance.GetItemCount(70090) > 0);
    }

    /// <summary>
    /// OnCountDown is called directly so the text does not wait for the next tick. The core
    /// sub-panel is re-shown only when it is already open, which refreshes its counts without
    /// opening it.
    /// </summary>
    public void UpdateUI()
    {
        UpdateRemind();
        OnCountDown(0);
        if (_coreDrawPanel.gameObject.activeSelf)
        {
            _coreDrawPanel.Show();
        }
    }
}

class _2110SearchBossPanel : JDBehaviour
{
    ListView _listViewBoss;

    JDText _textTili;
    Button _btnAddTili;

    JDText _textFindCount;
    Button _btnAddFindCount;

    public override void Awake()
    {
        _listViewBoss = ListView.Create<_2110SearchBossItem>(transform.Find("Scroll View"));
        _textTili = transform.Find<JDText>("Title/TextTili");
        _btnAddTili = transform.Find<Button>("Title/ButtonAddTili");
        _textFindCount = transform.Find<JDText>("Title/TextFindBoss");
        _btnAddFindCount = transform.Find<Button>("Title/ButtonFindBoss");

        // The remaining paid tries are MAX_GOLD_FIND_COUNT minus today's paid finds; with a max of
        // 5 and 2 used, the text says 3. The request is sent only after Yes, and only when the
        // count of item 10 covers FIND_BOSS_COST.
        _btnAddFindCount.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2110.Instance;
            if (actInfo == null) { return; }

            int addCount = Cfg.Activity2110.MAX_GOLD_FIND_COUNT - actInfo.Info.today_gold_found_num;
            var msg = Lang.Get("今天还可以追踪{0}次。指挥官是否要花费{1}氪晶追踪新的敌人", addCount, Cfg.Activity2110.FIND_BOSS_COST);
            var alert = Alert.YesNo(msg);
            alert.SetYesCallback(() =>
            {
                alert.Close();
                if (ItemHelper.IsCountEnough(10, Cfg.Activity2110.FIND_BOSS_COST))
                {
                    actInfo.DropAct2110BossByGold(null);
                }
            });
        });

        _btnAddTili.onClick.AddListener(() => { DialogManager.Show<_D_Top_Act2110GetTili>().OnShow(); });
    }

    /// <summary>
    /// The object is activated before UpdateUI, and the outer view's UpdateUI relies on activeSelf
    /// to decide whether to rebuild this list.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        UpdateUI();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void UpdateUI()
    {
        var actInfo = ActInfo_2110.Instance;
        if (actInfo == null) { return; }

        // The Tili text shows the bag count of item 70089.
        _textTili.text = Lang.Get("活动行动力:{0}", Singleton<BagInfo>.Instance.GetItemCount(70089));
        // Paid and free finds are added together, over a cap that grows with each paid find. With
        // MAX_FREE_FIND_COUNT 3, 1 free find and 2 paid finds, the text shows 3/5.
        _textFindCount.text = Lang.Get("今日已发现：{0}/{1}", actInfo.Info.today_gold_found_num + actInfo.Info.today_found_num, Cfg.Activity2110.MAX_FREE_FIND_COUNT + actInfo.Info.today_gold_found_num);

        _listViewBoss.Clear();
        // Sorts room_list in place on the shared activity data. Higher status comes first. Within
        // the same status, the player's own rooms (create_uid equal to User.Uid) come before
        // others, and when both or neither belong to the player the earliest end_ts comes first.
        actInfo.Info.room_list.Sort((a, b) =>
        {
            if (a.status != b.status) { return b.status.CompareTo(a.status); }
            if (a.create_uid != b.create_uid)
            {
                if (a.create_uid == User.Uid) { return -1; }
                if (b.create_uid == User.Uid) { return 1; }
            }
            return a.end_ts.CompareTo(b.end_ts);
        });
        for (int i = 0; i < actInfo.Info.room_list.Count; i++)
        {
            var roomInfo = actInfo.Info.room_list[i];
            _listViewBoss.AddItem<_2110SearchBossItem>().Refresh(roomInfo);
        }
    }
}

/// <summary>
/// Core-opening sub-panel. It spends either one item 70082 per opening or _costKrPerTime of item 10
/// per opening, and tells OpenBlackBox which path was used through its first argument: 2 for the
/// item path, 1 for the gold path.
/// </summary>
class _2110OpenBoxPanel : JDBehaviour
{
    Button _btnCheckReward;
    JDText _textLeftItemCount;
    Image _iconLeftItem;
    JDText _textCoreCountToOpen;
    Button _btnOpen1CoreWithGold;
    Button _btnOpen10CoreWithGold;
    Button _btnOpen1CoreWithTrigger;
    Button _btnClose;

    /// <summary>
    /// Price of one opening in item 10, used both in the button labels and in DrawWithGold's check:
    /// 1 opening costs 50, 10 openings cost 500.
    /// </summary>
    private readonly int _costKrPerTime = 50;

    public override void Awake()
    {
        _btnCheckReward = transform.Find<Button>("ButtonCheckReward");
        _textLeftItemCount = transform.Find<JDText>("Cost/Text");
        _iconLeftItem = transform.Find<Image>("Cost/Icon");
        _textCoreCountToOpen = transform.Find<JDText>("Text/Text");
        _btnOpen1CoreWithGold = transform.Find<Button>("Button/BtnGold1");
        _btnOpen10CoreWithGold = transform.Find<Button>("Button/BtnGold10");
        _btnOpen1CoreWithTrigger = transform.Find<Button>("Button/BtnKey");
        _btnClose = transform.Find<Button>("Title/ButtonClose");
        // The item-path button always opens once, so its label is set here only once.
        _btnOpen1CoreWithTrigger.transform.Find<JDText>("Text").text = Lang.Get("{0} 开启{1}次", 1, 1);

        _btnClose.onClick.AddListener(Close);
        _btnOpen1CoreWithGold.onClick.AddListener(() => { DrawWithGold(1); });
        _btnOpen10CoreWithGold.onClick.AddListener(() => { DrawWithGold(10); });
        _btnOpen1CoreWithTrigger.onClick.AddListener(DrawWithTrigger);
        _btnCheckReward.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2110.Instance;
            if (actInfo == null) { return; }

            DialogManager.Show<_D_ShowRewards>().ShowByDetail(70090, actInfo.Info.show_box_reward, 1, null);
        });
    }

    /// <summary>
    /// Recomputed from bag counts on every Show. Holding any item 70082 shows only the single item
    /// button with that count; otherwise the two gold buttons show with the count of item 10. With
    /// 7 of item 70090 and no 70082, only the single gold button remains, because the ten-opening
    /// button is hidden below 10.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);

        long actBoxCount = Singleton<BagInfo>.Instance.GetItemCount(70082);
        long coreCount = Singleton<BagInfo>.Instance.GetItemCount(70090);
        _textCoreCountToOpen.text = Lang.Get("还可开启{0}个棱镜核心", coreCount);
        if (actBoxCount > 0)
        {
            _iconLeftItem.sprite = Cfg.Item.GetItemIcon2(70082);
            _btnOpen1CoreWithGold.gameObject.SetActive(false);
            _btnOpen10CoreWithGold.gameObject.SetActive(false);
            _btnOpen1CoreWithTrigger.gameObject.SetActive(true);
            _textLeftItemCount.text = Lang.Get("x{0}", actBoxCount);
        }
        else
        {
            _iconLeftItem.sprite = Cfg.Item.GetItemIcon2(10);
            _btnOpen1CoreWithGold.gameObject.SetActive(true);
            _btnOpen10CoreWithGold.gameObject.SetActive(true);
            _btnOpen1CoreWithTrigger.gameObject.SetActive(false);

            // The variable e is reused so both labels come from one formula: 50 for one opening
            // and 500 for ten.
            int e = 1;
            _btnOpen1CoreWithGold.transform.Find<JDText>("Text").text = Lang.Get("{0} 开启{1}次", _costKrPerTime * e, e);
            e = 10;
            _btnOpen10CoreWithGold.transform.Find<JDText>("Text").text = Lang.Get("{0} 开启{1}次", _costKrPerTime * e, e);
            _textLeftItemCount.text = Lang.Get("x{0}", Singleton<BagInfo>.Instance.GetItemCount(10));
        }

        _btnOpen1CoreWithGold.interactable = coreCount > 0;
        _btnOpen1CoreWithTrigger.interactable = coreCount > 0;

        if (coreCount < 10)
        {
            _btnOpen10CoreWithGold.gameObject.SetActive(false);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks that at least one item 70082 is held, passing a null handler, before requesting a
    /// single opening through path 2.
    /// </summary>
    private void DrawWithTrigger()
    {
        var actInfo = ActInfo_2110.Instance;
        if (actInfo == null) { return; }

        if (ItemHelper.IsCountEnoughWithFalseHandle(70082, 1, null))
        {
            actInfo.OpenBlackBox(2, 1, () => { });
        }
    }

    /// <summary>
    /// needCount is 50 × openTimes and is checked against item 10. Prompt setting 79 decides
    /// whether to confirm: when it is off, the request goes straight out; when it is on, a dialog
    /// with a prompt toggle asks first, and its Yes writes the toggle back to setting 79 before
    /// sending.
    /// </summary>
    private void DrawWithGold(int openTimes)
    {
        var actInfo = ActInfo_2110.Instance;
        if (actInfo == null) { return; }

        int needCount = _costKrPerTime * openTimes;
        if (ItemHelper.IsCountEnoughWithFalseHandle(10, needCount, null))
        {
            int opcode = 79;
            bool hintOn = Uinfo.Instance.Prompt.GetValue(opcode);
            if (!hintOn)
            {
                actInfo.OpenBlackBox(1, openTimes, () => { });
                return;
            }

            var alert = _AlertWithPrompt.YesNo(Lang.Get("是否花费{0}氪晶开启{1}次棱镜核心？", needCount, openTimes), needCount, hintOn, 0);
            alert.SetYesCallbackWithPrompt(() =>
            {
                Uinfo.Instance.Prompt.SetPrompt(opcode, alert.setPrompt);
                alert.Close();
                actInfo.OpenBlackBox(1, openTimes, () => { });
            });
        }
    }
}

/// <summary>
/// One row of the boss list. Its buttons act on the room stored by the most recent Refresh, or by
/// the attack handler's re-read.
/// </summary>
class _2110SearchBossItem : ListItem
{
    JDText _textName;
    JDText _textFinder;
    JDText _textLeftTime;
    Button _btnRefresh;
    Button _btnAttack;
    Button _btnShare;
    GameObject _objTagISee;

    Slider _sliderHp;
    JDText _textSliderHp;

    P_2110Room _roomInfo;

    public override void OnCreate()
    {
        _textName = transform.Find<JDText>("TextName");
        _textFinder = transform.Find<JDText>("TextFinder");
        _textLeftTime = transform.Find<JDText>("TextLeftTime");
        _btnRefresh = transform.Find<Button>("ButtonRefresh");
        _btnAttack = transform.Find<Button>("ButtonAttack");
        _btnShare = transform.Find<Button>("ButtonShare");
        _objTagISee = transform.Find<GameObject>("TagISee");

        _sliderHp = transform.Find<Slider>("SliderHp");
        _textSliderHp = transform.Find<JDText>("SliderHp/Text_solider");

        _btnAttack.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2110.Instance;
            if (actInfo == null) { return; }

            // Re-reads the room by id from the current activity data, so the status branch below
            // uses fresh data rather than the status from the last Refresh.
            _roomInfo = actInfo.FindRoomInfoById(_roomInfo.room_id);

            // Status 0 requires CreateBossRoom first; its callback stores the returned room and
            // closes all dialogs before entering the world at castle_id. Any other status enters
            // the world directly without closing dialogs.
            if (_roomInfo.status == 0)
            {
                actInfo.CreateBossRoom(_roomInfo.room_id, (roomInfo) =>
                {
                    _roomInfo = roomInfo;
                    DialogManager.CloseAllDialog();
                    WorldConfig.WorldController.EnterWorld(true, _roomInfo.castle_id, null, true);
                });
            }
            else
            {
                WorldConfig.WorldController.EnterWorld(true, _roomInfo.castle_id, null, true);
            }
        });
        _btnRefresh.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2110.Instance;
            if (actInfo == null) { return; }

            // The first five refreshes each day are free; with 2 used, the prompt shows 3 left.
            // After that, each refresh asks for 20 of item 10 and is sent only if the count covers
            // it.
            const int freeCount = 5;
            if (actInfo.Info.today_refresh_lv_num < freeCount)
            {
                var alert = Alert.YesNo(Lang.Get("还剩{0}次免费刷新，是否刷新Boss等级？", freeCount - actInfo.Info.today_refresh_lv_num));
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    actInfo.RefreshMonsterLv(_roomInfo.room_id, null);
                });
            }
            else
            {
                int costGold = 20;
                var alert = Alert.YesNo(Lang.Get("是否花费{0}氪晶刷新Boss等级？", costGold));
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    if (ItemHelper.IsCountEnough(10, costGold))
                    {
                        actInfo.RefreshMonsterLv(_roomInfo.room_id, null);
                    }
                });
            }
        });
        _btnShare.onClick.AddListener(() =>
        {
            var actInfo = ActInfo_2110.Instance;
            if (actInfo == null) { return; }

            actInfo.ShareBoss(_roomInfo.room_id, () => { MessageManager.Show(Lang.Get("求援信息已发送")); });
        });

        // Each row updates its own remaining-time text every second through UpdateLeftTime.
        TimeManager.Instance.TimePassSecond += UpdateLeftTime;
    }

    /// <summary>
    /// Fills the row from the room and its boss config. The HP slider is hp / hp_max in float, so
    /// 250 of 1000 gives 0.25. The attack label changes when status is 1, and the refresh button
    /// appears only while status is 0.
    /// </summary>
    public void Refresh(P_2110Room roomInfo)
    {
        _roomInfo = roomInfo;
        var bossItemData = Cfg.Activity2110.GetBossDataById(roomInfo.boss_id);

        // w_monst is stored as a string and must hold an integer for int.Parse before the
        // monster-name lookup.
        _textName.text = Lang.Get("Lv.{0} {1}", bossItemData.lv, Cfg.WorldMonst.GetMonstName(int.Parse(bossItemData.w_monst)));
        _textFinder.text = roomInfo.create_user_name;
        _objTagISee.SetActive(User.Uid == roomInfo.create_uid);
        _btnAttack.transform.Find<JDText>("Text").text = roomInfo.status == 1 ? Lang.Get("讨伐中") : Lang.Get("讨伐");
        _sliderHp.normalizedValue = roomInfo.hp / (float)roomInfo.hp_max;
        _textSliderHp.text = Lang.Get("{0}/{1}", GLobal.NumFormat(roomInfo.hp), GLobal.NumFormat(roomInfo.hp_max));

        _btnRefresh.gameObject.SetActive(roomInfo.status == 0);

        UpdateLeftTime(0);
    }

    /// <summary>
    /// Shows end_ts minus the server time; a row that has not been refreshed has no room yet and is
    /// skipped.
    /// </summary>
    private void UpdateLeftTime(long ts)
    {
        if (_roomInfo == null) { return; }
        _textLeftTime.text = Lang.Get("游荡时间：{0}", GLobal.TimeFormat(_roomInfo.end_ts - TimeManager.ServerTimestamp, false, true));
    }
}
