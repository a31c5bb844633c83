/*
 * Builds the activity 2108 page inside the _D_ActCalendar dialog. It has a countdown header, jump
 * buttons and two pages that slide into each other. The boss page shows a display ship and rich
 * text with the boss location, timers and next reward. The module page shows three equip slots and
 * the combined attribute text. OnCreate finds the widgets, attaches the slot and store behaviours,
 * then wires buttons and events; OnShow picks the starting page and refreshes it. Most refreshers
 * return early while the calendar dialog is hidden. A part store subpanel lists unworn modules for
 * multi-select dropping, and TryClose closes it before the dialog.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _Activity_2108_UI : ActivityUI
{
    /// <summary>
    /// Activity id sent with the remind broadcast in OnShow.
    /// </summary>
    readonly int _aid = 2108;
    /// <summary>
    /// Resource path that ShowShipModelBoss loads for the boss display model each time the boss
    /// page is shown.
    /// </summary>
    const string DisplayModelPath = "Ships/PFB_ship_new_boss_013";

    JDText _textActCountDown;
    Button _btnGotoActArea;
    Button _btnToCopyBase;
    Button _btnPartStore;
    Button _btnActMission;
    GameObject _objMissionRemind;

    Button _btnTips;

    // main_01
    GameObject _objMain1;
    JDText _textNavigation;
    Button _btnToNavigatePanel;
    GameObject _objBtnToNavigateRemind;

    // main_01
    Button _btnNavigation;

    // main_01
    JDText _textBossDesc;
    GameObject _objShipModelBoss;

    // main_02
    GameObject _objMain2;
    /// <summary>
    /// Slots in Equip01..Equip03 order; RefreshEquipModel passes each index to Clear, which maps it
    /// to a type through Cfg.Activity2108.ModuleTypeList.
    /// </summary>
    List<_Act2108EquipItem> _equipList;
    JDText _textEquipAttri;
    Button _btnToBossPanel;

    GameObject _objShipModel;

    _Act2108PartStore _storePanel;

    /// <summary>
    /// Raised while DoPanelTween runs so clicks cannot start a second switch mid-slide; lowered in
    /// the tween's OnComplete or when a page is shown without a tween.
    /// </summary>
    private GameObject _blockPanel; // 遮罩
    /// <summary>
    /// Seconds each slide lasts; the outgoing and incoming pages move over the same span.
    /// </summary>
    float _tweenTs = 0.5f;
    /// <summary>
    /// Kept so a new page switch can kill a sequence that has not finished.
    /// </summary>
    Tween _tween;

    #region UI组件
    public override void OnCreate()
    {
        _btnPartStore = Find<Button>("BtnEquipStore", true);
        _btnToCopyBase = Find<Button>("ButtonGotoBase", true);
        _btnActMission = Find<Button>("ButtonMission", true);

        _btnGotoActArea = Find<Button>("ButtonGotoArea", true);
        _objMissionRemind = Find<GameObject>("ButtonMission/corner", true);

        _textActCountDown = Find<JDText>("Image/TextCountDown", true);
        _btnTips = Find<Button>("Image/Button", true);

        _blockPanel = Find<GameObject>("BlockPanel", true);

        _objMain1 = transform.Find("Main_01").gameObject;
        _btnToNavigatePanel = Find<Button>("Main_01/Image/ButtonToModule", true);
        _objBtnToNavigateRemind = Find<GameObject>("Main_01/Image/ButtonToModule/corner", true);
        _btnNavigation = Find<Button>("Main_01/ButtonNavigation", true);
        _textNavigation = Find<JDText>("Main_01/ButtonNavigation/Text", true);
        _textBossDesc = Find<JDText>("Main_01/Image/TextDesc", true);
        // The boss text carries links, including the reward link built in UpdateBossDesc, so both
        // coordinate and box review handlers are registered on it here.
        _textBossDesc.SetHyperlinkCallback(_HyperLinkCallback.CoordCallback);
        _textBossDesc.AddHyperlinkCallback(_HyperLinkCallback.BoxReviewCallback);
        _objShipModelBoss = Find<GameObject>("Main_01/ShipModel/ShipRT", true);

        _objMain2 = transform.Find("Main_02").gameObject;
        _textEquipAttri = Find<JDText>("Main_02/TextEquipAttri", true);
        _btnToBossPanel = Find<Button>("Main_02/Image/ButtonToBoss", true);
        _objShipModel = Find<GameObject>("Main_02/AirShipImg/ShipRT", true);

        _equipList = new List<_Act2108EquipItem> {
            transform.Find("Main_02/Equip01").gameObject.AddBehaviour<_Act2108EquipItem>(),
            transform.Find("Main_02/Equip02").gameObject.AddBehaviour<_Act2108EquipItem>(),
            transform.Find("Main_02/Equip03").gameObject.AddBehaviour<_Act2108EquipItem>()
        };

        // The store's own Awake subscribes it to module updates, so this page only needs to show
        // and close it.
        _storePanel = transform.Find("Tips_02").gameObject.AddBehaviour<_Act2108PartStore>();


        // Listeners are wired after every field is found because the handlers read those fields.
        InitButtons();
        InitEvents();
    }

    void InitButtons()
    {
        _btnActMission.onClick.AddListener(() =>
         {
             DialogManager.Show<_D_Top_2108Mission>().OnShow();
         });

        // 跳转到活动地图
        _btnGotoActArea.onClick.AddListener(() =>
        {
            // The calendar is closed before leaving for the galaxy scene; the same three steps are
            // repeated by the base button when no copy base exists.
            DialogManager.CloseDialog<_D_ActCalendar>();
            // 全局视角：跳转到活动区域
            WorldConfig.WorldController.EnterWorld(false);
            GameSceneGalaxy galaxyScene = (GameSceneGalaxy)_GameSceneManager.Instance.SwitchScene("Galaxy");
            galaxyScene.GalaxyControl.OpenUniverse();
        });

        // 打开商店
        _btnPartStore.onClick.AddListener(OpenStore);

        // 跳转到基地
        _btnToCopyBase.onClick.AddListener(() =>
        {
            // With a copy base the player enters the world at its castle id; without one the
            // button falls back to the same path as the go-to-area button.
            if (ActInfo_2108.Instance.HaveCreatedCopyBase())
            {
                WorldConfig.WorldController.EnterWorld(false, ActInfo_2108.Instance.BaseInfo.castle_id);
            }
            else
            {
                DialogManager.CloseDialog<_D_ActCalendar>();
                // 全局视角：跳转到活动区域
                WorldConfig.WorldController.EnterWorld(false);
                GameSceneGalaxy galaxyScene = (GameSceneGalaxy)_GameSceneManager.Instance.SwitchScene("Galaxy");
                galaxyScene.GalaxyControl.OpenUniverse();
            }
        });
        
        //打开说明
        _btnTips.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_2108Tips>().OnShow(0);
        });
        
        // boss页切换
        _btnToBossPanel.onClick.AddListener(() => { ShowBossPanel(true); });
        // 导航页切换
        _btnToNavigatePanel.onClick.AddListener(() => { ShowNavigate(true); });

        // 制作导航
        _btnNavigation.onClick.AddListener(() =>
        {
            // Opens the dialog for making the item whose count is shown on this button's label.
            DialogManager.Show<_D_Top_2108GetTili>();
        });
    }

    void InitEvents()
    {
        // Per-second tick that keeps the countdown and the boss timers in UpdateBossDesc current.
        EventRemover.AddTimePassSecondEvent(ActCountDown);
        EventCenter.Instance.Update2108Module.AddListener(RefreshEquipModel);
        EventCenter.Instance.Update2108Mission.AddListener(UpdateMissionRemind);
        // Same labelling as ShowBossPanel: holding 3 of item 70086 gives the label a second line
        // "(3)", holding none shows the plain label.
        EventCenter.Instance.UpdatePlayerItem.AddListener(() => {
            // 隐藏时不处理
            if (!DialogManager.IsDialogShown<_D_ActCalendar>())
            {
                return;
            }
            var haveNum = Singleton<BagInfo>.Instance.GetItemCount(70086);
            if (haveNum > 0)
            {
                _textNavigation.text = Lang.Get("重力传感器\n({0})", haveNum);
            }
            else
            {
                _textNavigation.text = Lang.Get("重力传感器");
            }
        });
    }

    /// <summary>
    /// The ts argument is ignored and replaced with the server time, so OnShow can pass 0. Math.Max
    /// clamps overdue time: endts 1000 at server time 1300 shows 0 instead of -300.
    /// </summary>
    void ActCountDown(long ts)
    {
        if (!DialogManager.IsDialogShown<_D_ActCalendar>())
        {
            return;
        }
        ts = TimeManager.ServerTimestamp;
        ActInfo_2108 info = ActInfo_2108.Instance;
        if (info == null)
        {
            return;
        }

        if (!info.IsInEndStep)
        {
            long lastTs = Math.Max(info._data.endts - ts, 0);
            _textActCountDown.text = Lang.Get("活动倒计时 {0}", GLobal.TimeFormat(lastTs));
            _btnGotoActArea.interactable = true;
        }
        else
        {
            _textActCountDown.text = Lang.Get("活动结算中");
            // Going to the activity area is disabled during settlement; the copy base button is
            // not touched here.
            _btnGotoActArea.interactable = false;
        }

        // Runs every tick, but UpdateBossDesc returns at once unless the boss page is active.
        UpdateBossDesc();
    }

    public override void OnShow()
    {
        // Nothing is refreshed when the activity data is missing or outside its duration, so the
        // page keeps its previous state.
        if (ActInfo_2108.Instance == null
            || !ActInfo_2108.Instance.IsDuration())
        {
            return;
        }
        // Stores the activity start time under a key per login id.
        PlayerPrefs.SetString("Act2108" + User.login_id, ActInfo_2108.Instance._data.startts.ToString());
        EventCenter.Instance.RemindActivity.Broadcast(_aid, ActInfo_2108.Instance.IsAvaliable());

        // The boss page opens first only when the boss can appear and settlement has not begun;
        // otherwise the module page opens.
        var ativityOpen = ActInfo_2108.Instance.CanBossAppear();
        var isInEndStep = ActInfo_2108.Instance.IsInEndStep;
        // 第二阶段一开始优先显示boss页
        if (ativityOpen && !isInEndStep)
        {
            ShowBossPanel(false);
        }
        else
        {
            ShowNavigate(false);
        }
        // The store is hidden on every show so the dialog reopens on a page.
        _storePanel.Close();

        ActCountDown(0);
        UpdateJumpBtns();
        UpdateMissionRemind();
    }

    /// <summary>
    /// Two-step close: the first request only hides an open store and refuses the close; the next
    /// one clears the ship display and allows it.
    /// </summary>
    public override bool TryClose()
    {
        if (_storePanel.gameObject.activeSelf)
        {
            _storePanel.Close();
            return false;
        }
        _ShipDisplayControl.Instance.CloseShipShow();
        return true;
    }

    /// <summary>
    /// 显示boss展示页
    /// </summary>
    /// <param name="needTween">是否需要过度动画</param>
    void ShowBossPanel(bool needTween = false)
    {
        // 隐藏时不处理
        if (!DialogManager.IsDialogShown<_D_ActCalendar>())
        {
            return;
        }
        // boss页
        // button文本
        var haveNum = Singleton<BagInfo>.Instance.GetItemCount(70086);
        if (haveNum > 0)
        {
            _textNavigation.text = Lang.Get("重力传感器\n({0})", haveNum);
        }
        else
        {
            _textNavigation.text = Lang.Get("重力传感器");
        }
        
        // Without a tween the pages swap at once and x is reset to 0, because an earlier slide
        // leaves panels shifted. With a tween, the module page's ship is hidden before Main_02
        // slides out.
        if (!needTween)
        {
            _blockPanel.SetActive(false);
            // 模型边栏
            _objMain1.SetActive(true);
            _objMain2.SetActive(false);
            // 位置重置
            _objMain1.transform.localPosition = new Vector2(0f, _objMain1.transform.localPosition.y);
            _objBtnToNavigateRemind.SetActive(ActInfo_2108.Instance.ModuleNeedRemind());
        }
        else
        {
            _objShipModel.SetActive(false);
            DoPanelTween(_objMain2, _objMain1);
        }

        // Called in both branches, so the boss model is set up while the slide is still running.
        ShowShipModelBoss();
        UpdateBossDesc();
    }

    /// <summary>
    /// 显示导航页
    /// </summary>
    /// <param name="needTween">是否需要过度动画</param>
    void ShowNavigate(bool needTween = false)
    {
        // 隐藏时不处理
        if (!DialogManager.IsDialogShown<_D_ActCalendar>())
        {
            return;
        }
        // Instant path: toggles the pages, resets x after any earlier slide, then fills the model
        // and slots.
        if (!needTween)
        {
            _blockPanel.SetActive(false);
            // 模型边栏
            _objMain1.SetActive(false);
            _objMain2.SetActive(true);
            // 位置重置
            _objMain2.transform.localPosition = new Vector2(0f, _objMain2.transform.localPosition.y);
            ShowShipModelNavigate();
            RefreshEquipModel();
        }
        else
        {
            // The boss ship is hidden and the module page filled before the slide starts, so
            // Main_02 arrives already populated.
            _objShipModelBoss.SetActive(false);
            ShowShipModelNavigate();
            RefreshEquipModel();
            DoPanelTween(_objMain1, _objMain2);
        }
    }
    #endregion

    #region Boss页面
    /// <summary>
    /// Shared by UpdateBossDesc and RefreshEquipModel; each clears it with Length = 0 before use.
    /// </summary>
    StringBuilder _sb = new StringBuilder();
    /// <summary>
    /// 更新boss描述页面
    /// </summary>
    void UpdateBossDesc()
    {
        // Skips all work while the boss page is hidden, which is the usual case for the per-second
        // calls.
        if (_objMain1 == null || !_objMain1.activeInHierarchy)
        {
            return;
        }
        ActInfo_2108 info = ActInfo_2108.Instance;
        if (info == null)
        {
            return;
        }

        _sb.Length = 0;
        _sb.AppendLine(Lang.Get("救赎者核心机仆拥有扭曲空间的能力，舰队需要在持有<Color=#00ff33>重力传感器</Color>的情况下才能精准定位并发起攻击；"));
        // When the boss is up, its castle id is turned into map coordinates and its remaining time
        // is shown. When it is not, the next spawn countdown is added only while positive, so at 0
        // or below that line is left out.
        if (ActInfo_2108.Instance.CheckBossAppeared())
        {
            var coord = WorldPosition.PlanetId_to_WorldPos_V2(ActInfo_2108.Instance.BossInfo.boss_castle_id);
            var leaftTs = ActInfo_2108.Instance.BossInfo.boss_end_ts - TimeManager.ServerTimestamp;
            _sb.AppendLine(Lang.Get("前往环形废墟[{0},{1}]挑战救赎者核心机仆, 本轮BOSS剩余时间{2}。",
            coord.x, coord.y, GLobal.TimeFormat(leaftTs)));
        }
        else
        {
            var leaftTs = ActInfo_2108.Instance.BossInfo.boss_next_create_ts - TimeManager.ServerTimestamp;
            if (leaftTs > 0)
            {
                _sb.AppendLine(Lang.Get("救赎者预测在{0}后出现，请指挥官做好准备。", GLobal.TimeFormat(leaftTs)));
            }
        }
        // Reward for the next attack, chosen by map step and the number of attacks so far. Only
        // the first parsed item is used. An empty string leaves rewardText empty, but the closing
        // sentence is still appended.
        var rewardStr = Cfg.Activity2108.GetBossRewardByAttackCount(info.MapStep, info.BossInfo.attack_boss_num);
        P_Item reward = string.IsNullOrEmpty(rewardStr) ? null : GlobalUtils.ParseItem(rewardStr)[0];
        string rewardText = string.Empty;
        if (reward != null)
        {
            var linkConfig = JDRichTextTool.GetOneConfigFromPool(MixRichTextType.Link);
            string name = Cfg.Item.GetItemName(reward.id);
            // The link shows the item name in its quality colour and carries the item id as its
            // argument.
            linkConfig.SetExpansionLink(name, Cfg.Item.GetItemQuaColorById(reward.id), 9, new string[] {reward.id.ToString()});
            rewardText = JDRichTextTool.GenTextAndPutToPool(linkConfig);
        }
        _sb.Append(Lang.Get("已成功挑战<Color=#00ff33>{0}</Color>次，下次挑战奖励为{1}", info.BossInfo.attack_boss_num, rewardText));
        _textBossDesc.text = _sb.ToString();

    }

    #endregion

    #region 模块页
    /// <summary>
    /// 执行动画
    /// </summary>
    /// <param name="objOut">动画出画布外的物体</param>
    /// <param name="objIn">动画进画布的物体</param>
    /// <param name="callback">动画结束回调</param>
    void DoPanelTween(GameObject objOut, GameObject objIn, Action callback = null)
    {
        // A running sequence is killed, and a new one is created before the moves are
        // appended.
        if (_tween != null && _tween.IsActive())
            _tween.Kill();
        _tween = DOTween.Sequence();

        _blockPanel.SetActive(true);

        // Widths are read first; the outgoing page ends at minus its own width and the incoming
        // page starts at plus its own width.
        Rect rectOut = objOut.GetComponent<RectTransform>().rect;
        Rect rectIn = objIn.GetComponent<RectTransform>().rect;

        objOut.SetActive(true);
        objIn.SetActive(true);
        objOut.transform.localPosition = Vector3.zero;
        objIn.transform.localPosition = new Vector3(rectIn.width, 0, 0);

        // 开始动画
        var sequence = (Sequence)_tween;
        sequence.Append(objOut.transform.DOLocalMoveX(-rectOut.width, _tweenTs));
        // Join starts the incoming move together with the outgoing one; the block panel drops when
        // the incoming move completes.
        sequence.Join(objIn.transform.DOLocalMoveX(0, _tweenTs).OnComplete(() =>
        {
            _blockPanel.SetActive(false);
            callback?.Invoke();
        }));
    }
    /// <summary>
    /// 刷新模块页面
    /// </summary>
    void RefreshEquipModel()
    {
        // 隐藏时不处理
        if (!DialogManager.IsDialogShown<_D_ActCalendar>())
        {
            return;
        }
        // Red point on the button that switches to the module page.
        _objBtnToNavigateRemind.SetActive(ActInfo_2108.Instance.ModuleNeedRemind());
        // 初始化
        for (int i = 0; i < _equipList.Count; i++)
        {
            _equipList[i].Clear(i, OpenEquipPanel);
        }
        // 同一位置只显示品阶最高的组件
        var moduleInfo = ActInfo_2108.Instance.ModuleInfo;
        for (int i = 0; i < moduleInfo.Count; i++)
        {
            var info = moduleInfo[i];
            // Each worn module fills the first slot of its type. A later worn module of the same
            // type overwrites an earlier one, because Refresh runs for every match.
            if (info.worn > 0)
            {
                for (int j = 0; j < _equipList.Count; j++)
                {
                    var equip = _equipList[j];
                    if (equip.Type == info.type)
                    {
                        equip.Refresh(info, OpenEquipPanel);
                        break;
                    }
                }
            }
        }

        _sb.Length = 0;
        // 获取组件品质
        var suitQua = Cfg.Activity2108.MaxModuleQua;
        for (int i = 0; i < _equipList.Count; i++)
        {
            var equip = _equipList[i];
            if (equip.Info == null)
            {
                suitQua = 0;
                continue;
            }
            if (equip.Info.qua < suitQua)
            {
                suitQua = equip.Info.qua;
            }

            _sb.Append(Cfg.Activity2108.GetModuleDesc(equip.Info));
            _sb.Append("\n");
            
        }

        _sb.Append(Cfg.Activity2108.GetSuitDesc(suitQua));
        _textEquipAttri.text = _sb.ToString();
    }

    /// <summary>
    /// Exactly one of the copy base and go-to-area buttons is visible; the boss page button's
    /// parent shows only while the boss can appear.
    /// </summary>
    void UpdateJumpBtns()
    {
        if (ActInfo_2108.Instance.HaveCreatedCopyBase())
        {
            _btnToCopyBase.gameObject.SetActive(true);
            _btnGotoActArea.gameObject.SetActive(false);
        }
        else
        {
            _btnGotoActArea.gameObject.SetActive(true);
            _btnToCopyBase.gameObject.SetActive(false);
        }

        _btnToBossPanel.transform.parent.gameObject.SetActive(ActInfo_2108.Instance.CanBossAppear());
    }

    void UpdateMissionRemind()
    {
        // 隐藏时不处理
        if (!DialogManager.IsDialogShown<_D_ActCalendar>())
        {
            return;
        }
        // Corner mark shown while any mission reward is claimable.
        var isShow = ActInfo_2108.Instance.HaveMissionRewardToGet();
        _objMissionRemind.SetActive(isShow);
    }

    /// <summary>
    /// Receives the slot's Type from _Act2108EquipItem's click.
    /// </summary>
    void OpenEquipPanel(int type)
    {
        DialogManager.Show<_D_Top_Act2108Equip>().OnShow(type, 0);
    }
    #endregion

    #region 商店
    void OpenStore()
    {
        _storePanel.Show();
    }
    #endregion

    #region 舰船展示
    void ShowShipModelBoss()
    {
        _objShipModelBoss.SetActive(true);
        var model = JDResources.Load<GameObject>(DisplayModelPath);
        Transform target = _ShipDisplayControl.Instance.ShowShip(model);
        // Fixed scale and rotation for the boss model inside the display, and its animator slowed
        // to 0.4 speed.
        target.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        target.localEulerAngles = new Vector3(0, 209, -9);
        var transBossAni = target.Find<Animator>("ani_boss_013", true);
        transBossAni.speed = 0.4f;
    }

    void ShowShipModelNavigate()
    {
        _objShipModel.SetActive(true);
        // The module page shows ship 170850 in static display mode.
        _ShipDisplayControl.Instance.ShowShip(170850, _ShipDisplayControl.DisplayMode.Static);
    }
    #endregion
}
#region 组件条目
/// <summary>
/// One equip slot. Type survives Clear, so clicking an empty slot still reports its type through
/// _callback.
/// </summary>
class _Act2108EquipItem : JDBehaviour
{
    public int Type { get; private set; }
    public int Qua { get; private set; }
    public P_2108ModuleInfo Info { get; private set; }

    Button _btn;

    Image _icon;
    GameObject _objEmpty;

    List<GameObject> _starList;
    GameObject _objRemind;

    Action<int> _callback;

    public override void Awake()
    {
        _btn = transform.GetComponent<Button>();
        // Star children are collected in sibling order; SetStar lights them from the first one.
        _icon = transform.FindImage("Icon");
        _starList = new List<GameObject>();
        Transform starParent = transform.Find("Star");
        _objEmpty = transform.Find("Empty").gameObject;
        _objRemind = transform.Find<GameObject>("redPoint", true);
        for (int i = 0; i < starParent.childCount; i++)
        {
            _starList.Add(starParent.GetChild(i).gameObject);
        }
        _btn.onClick.AddListener(() =>
        {
            _callback?.Invoke(Type);
        });
    }

    /// <summary>
    /// 设置物品
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callback"></param>
    public void Refresh(P_2108ModuleInfo info, Action<int> callback = null)
    {
        Info = info;
        _callback = callback;
        gameObject.SetActive(true);
        // A null info goes to Clear(), which sets Type to 0 and the callback to null, replacing
        // the callback that was just stored.
        if (info == null)
        {
            Clear();
            return;
        }
        Type = info.type;
        Qua = info.qua;
        _objEmpty.SetActive(false);
        _icon.gameObject.SetActive(true);

        _icon.sprite = Cfg.Activity2108.GetModuleIcon(info.type, info.lv, info.qua);

        SetStar(info.lv);
        var actInfo = ActInfo_2108.Instance;
        // Red point when an auto-selectable module or a better module exists for this slot's type.
        _objRemind.SetActive(actInfo.GetAutoSelect(Type) != null || actInfo.HaveBetterModule(Type));
    }

    public void Clear(int index = -1, Action<int> callback = null)
    {
        Info = null;
        gameObject.SetActive(true);
        // A non-negative index picks the type from ModuleTypeList; -1 (the default) gives type 0.
        if (index >= 0)
        {
            Type = Cfg.Activity2108.ModuleTypeList[index];
        }
        else
        {
            Type = 0;
        }

        Qua = 0;
        _callback = callback;
        _objEmpty.SetActive(true);
        _icon.gameObject.SetActive(false);
        SetStar(0);
        var actInfo = ActInfo_2108.Instance;
        // Unlike Refresh, this checks for a missing activity instance before querying red point
        // state.
        _objRemind.SetActive(actInfo != null  && (actInfo.GetAutoSelect(Type) != null || actInfo.HaveBetterModule(Type)));
    }

    /// <summary>
    /// Hides the slot and drops Info, but keeps Type and the callback.
    /// </summary>
    public void Hide()
    {
        Info = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Lights the first lv stars: lv 2 shows children 0 and 1. An lv at or above the star count
    /// lights all stars, and 0 or below lights none.
    /// </summary>
    void SetStar(int lv)
    {
        for (int i = 0; i < _starList.Count; i++)
        {
            _starList[i].SetActive(i < lv);
        }
    }
}

/// <summary>
/// Drop panel listing unworn modules; _selectInfo holds the current selection, which the list items
/// read to draw their marks.
/// </summary>
class _Act2108PartStore : JDBehaviour
{
    ListView _listView;
    Button _btnDrop;
    Button _btnClose;
    List<P_2108ModuleInfo> _selectInfo = new List<P_2108ModuleInfo>();

    public override void Awake()
    {
        _listView = ListView.Create<_Act2108PartDropListItem>(transform.Find("Scroll View"));
        _btnDrop = Find<Button>("ButtonDrop", true);
        _btnClose = Find<Button>("CloseButton", true);
        _btnClose.onClick.AddListener(Close);
        // An empty selection only shows a prompt. Otherwise a confirmation sends the selected ids
        // to DropModule and clears the selection; the list redraws when Update2108Module fires.
        _btnDrop.onClick.AddListener(() =>
        {
            if (_selectInfo.Count == 0)
            {
                Alert.Ok(Lang.Get("请选择要丢弃的组件"));
                return;
            }

            var alert = Alert.YesNo(Lang.Get("丢弃的组件会消失在太空中，无法找回，确定要丢弃吗?"));
            alert.SetYesCallback(() =>
            {
                alert.Close();
                ActInfo_2108.Instance.DropModule(GetDropIds(_selectInfo));
                _selectInfo.Clear();
            });
        });
        // Subscribed for the behaviour's lifetime; Refresh returns at once while the panel is
        // inactive.
        EventCenter.Instance.Update2108Module.AddListener(Refresh);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The selection is reset on every open, so marks from an earlier visit are not carried
        // over.
        _selectInfo.Clear();
        Refresh();
    }

    void Refresh()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        _listView.Clear();
        // 没有穿戴的稇的
        var moduleInfoList = ActInfo_2108.Instance.ModuleInfo;
        // Order: type ascending, then worn, quality and level descending, then id ascending.
        // Example: two unworn modules of one type with quality 3 and 5 list the quality 5 one
        // first.
        moduleInfoList.Sort((P_2108ModuleInfo a, P_2108ModuleInfo b) =>
        {
            return a.type == b.type ?
            (a.worn == b.worn ? (a.qua == b.qua ? (a.lv == b.lv ? a.id.CompareTo(b.id) : b.lv.CompareTo(a.lv)) :
            b.qua.CompareTo(a.qua)) : b.worn.CompareTo(a.worn)) : a.type.CompareTo(b.type);
        });
        for (int i = 0; i < moduleInfoList.Count; i++)
        {
            var info = moduleInfoList[i];
            // Only modules with worn 0 or below are listed, so worn ones cannot be selected for
            // dropping.
            if (info.worn <= 0)
            {
                _listView.AddItem<_Act2108PartDropListItem>().Refresh(info, _selectInfo, OnSelectModule);
            }
        }
        
        // The drop button appears only after at least one module is selected.
        _btnDrop.gameObject.SetActive(_selectInfo.Count > 0);
    }

    List<int> GetDropIds(List<P_2108ModuleInfo> selectInfo)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < selectInfo.Count; i++)
        {
            list.Add(selectInfo[i].id);
        }
        return list;
    }

    /// <summary>
    /// Toggles the module in or out of the selection, then rebuilds the whole list so every item
    /// redraws its marks.
    /// </summary>
    void OnSelectModule(P_2108ModuleInfo info)
    {
        if (_selectInfo.Contains(info))
        {
            _selectInfo.Remove(info);
        }
        else
        {
            _selectInfo.Add(info);
        }
        Refresh();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}

/// <summary>
/// List cell for one droppable module; clicking it reports its info to the store's toggle handler.
/// </summary>
class _Act2108PartDropListItem : ListItem
{
    Image _icon;
    Button _btn;
    List<GameObject> _starList;
    GameObject _objMask;
    GameObject _objSelect;
    GameObject _objSelect2;

    P_2108ModuleInfo _info;
    Action<P_2108ModuleInfo> _selectCallback;

    public override void OnCreate()
    {
        _btn = transform.GetComponent<Button>();
        _icon = transform.FindImage("Icon");
        _starList = new List<GameObject>();
        _objMask = transform.Find("Mask").gameObject;
        _objSelect = transform.Find("Select1").gameObject;
        _objSelect2 = transform.Find("Select2").gameObject;
        Transform starParent = transform.Find("Star");
        for (int i = 0; i < starParent.childCount; i++)
        {
            _starList.Add(starParent.GetChild(i).gameObject);
        }
        _btn.onClick.AddListener(() =>
        {
            _selectCallback?.Invoke(_info);
        });
    }

    public void Refresh(P_2108ModuleInfo info, List<P_2108ModuleInfo> selectInfo, Action<P_2108ModuleInfo> selectCallback)
    {
        _info = info;
        _selectCallback = selectCallback;

        _icon.sprite = Cfg.Activity2108.GetModuleIcon(info.type, info.lv, info.qua);

        SetStar(_info.lv);

        // The mask and both select markers all follow whether this module is in the shared
        // selection list.
        _objMask.SetActive(selectInfo.Contains(info));
        _objSelect.SetActive(selectInfo.Contains(info));
        _objSelect2.SetActive(selectInfo.Contains(info));
    }

    /// <summary>
    /// Same star rule as the equip slot: the first lv children are lit.
    /// </summary>
    void SetStar(int lv)
    {
        for (int i = 0; i < _starList.Count; i++)
        {
            _starList[i].SetActive(i < lv);
        }
    }
}
#endregion
