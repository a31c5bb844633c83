/*
 * Shows the details of one ship in a full-screen dialog: its name, level and experience,
 * attributes, twelve equipment slots, captain, radar and particle module. It also switches between
 * an equipment tab and a reform tab. OnCreate registers all event handlers and button listeners
 * once, then each OnShow stores the ship id in _shipId and runs every refresh routine for that
 * ship. Later game events re-run the matching refresh for the same _shipId. InitEquips rebuilds a
 * slot-to-equipment map and hands each configured slot to RefreshEquipItem, which picks one of the
 * fixed UI items by equipment category. _tabType, written by OpenOrHideShipReformTab, tells
 * CheckOpenLevel whether the reform entry button may be visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Airship : Dialog
{
    public Text TextLevel;

    [SerializeField] private Button _btnReform; //战舰升星按钮
    private Text _reformCountDown; //升级倒计时
    private Text _reformLevel;     //升星等级

    private GameObject _captainBtns;

    private Button _touchMask;
    private Button _btnUndone;
    private Button _btnChange;
    private Button _btnTraining;
    private Image _capQua;

    /// <summary>
    /// Must equal the length of _equipItems built in InitRef (twelve entries), because InitEquips
    /// indexes that array from 0 up to this count.
    /// </summary>
    private readonly int MAX_EQUIP_NUM = 12;

    /// <summary>
    /// Maps an equipment's uship_slot (slot numbers start at 1) to the equipment on the current
    /// ship. InitEquips clears and rebuilds it on every call, keeping only the first entry for a
    /// slot.
    /// </summary>
    private readonly Dictionary<int, P_ShipEquip> _dic =
        new Dictionary<int, P_ShipEquip>();

    /// <summary>
    /// Refers to the same GameObject as _btnReform, since it is found at the same path. Hiding it
    /// hides the reform entry button.
    /// </summary>
    private GameObject _refrom;

    private Button _btnLockReform;

    private GameObject _effectShipReform;
    private _ShipEquipItem[] _equipItems;

    private Text _textShipName;
    private Text _textShipType;
    private Text _textAtkRate;
    private Text _txtWeaponName;
    private Image _imgType;
    private Text _textProperty;
    private Text _textBattlePower;

    private Slider _lvSlider;

    private Button _btnOpenTechClone;
    private GameObject _tipTechClone;
    private Text _lvText;

    private Button _btnSetCaptainFree; //自由设置按钮
    private Button _btnSetCaptain; //设置按钮
    private Image _imgCaptainHead;
    private Text _textCaptainLv;
    private Text _textCaptainName;

    //捕获状态
    private Image _statueImg;
    private Text _textCaptainStatue;
    private GameObject _statueObj;

    /// <summary>
    /// Set by OnShow. Every refresh, event handler and button in the dialog reads the ship through
    /// this id.
    /// </summary>
    private int _shipId;
    /// <summary>
    /// Last ship level seen by RefreshExp. It only reloads equipment when the level rises above
    /// this value.
    /// </summary>
    private int _shipLv;

    private _ShipRadarItem _radarInfo;

    private GameObject _captainCorner;

    private _ShipParticleMItem _particleMInfo;

    private Button _btnOneClickPutOn;
    private GameObject _objOneClickCorner;

    /// <summary>
    /// Points at the dialog created most recently, because OnCreate assigns it.
    /// </summary>
    public static _D_Airship Instance;

    private Button _btnShipLvUp;
    private Button _tipBtn;
    private Button _tipBtn1;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.DelayGroup; }
    }

    /// <summary>
    /// Every reference comes from a fixed path in the prefab hierarchy. If a node is renamed,
    /// transform.Find returns null and the chained GetComponent call throws.
    /// </summary>
    protected override void InitRef()
    {
        _captainBtns = cuh.Get<GameObject>("_captainBtns");
        _btnUndone = cuh.Get<Button>("_btnUndone");
        _btnChange = cuh.Get<Button>("_btnChange");
        _btnTraining = cuh.Get<Button>("_btnTraining");
        _capQua = cuh.Get<Image>("_capQua");
        _touchMask = cuh.Get<Button>("_touchMask");
        // A tap anywhere on the mask closes the captain action popup opened by _btnSetCaptain.
        _touchMask.onClick.AddListener(() => { _captainBtns.gameObject.SetActive(false); });

        TextLevel = transform.Find("_D_Airship02/Button1/03/TextLevel").GetComponent<Text>();
        _btnReform = transform.Find("_D_Airship02/Button1/01").GetComponent<Button>();
        _reformCountDown = _btnReform.transform.FindText("Image/CountDown");
        _reformLevel = _btnReform.transform.FindText("ReformLv");
        _imgType = transform.Find("_D_Airship02/Equip1/Inf/Image01").GetComponent<Image>();

        _refrom = transform.Find("_D_Airship02/Button1/01").GetComponent<Button>().gameObject;
        _btnLockReform = transform.Find("_D_Airship02/Button1/02Lock").GetComponent<Button>();

        _effectShipReform = transform.Find("_D_Airship02/Button1/01/RedPoint").gameObject;

        _txtWeaponName = transform.Find("_D_Airship02/Equip1/TextContent/TextWeaponName").GetComponent<JDText>();

        // The index order matters: 0-3 are the weapon group (Equip01), 4-7 the shield group
        // (Equip02) and 8-11 the hp group (Equip03). RefreshEquipItem adds a per-category count to
        // these bases. Inside a group, the listed node order decides which node shows the first,
        // second, and later slot of that category.
        _equipItems = new[]
        {
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip01/02")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip01/03")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip01/04")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip01/01")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip02/02")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip02/01")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip02/03")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip02/04")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip03/01")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip03/02")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip03/03")),
            new _ShipEquipItem(transform.Find("_D_Airship02/Equip1/Equip03/04"))
        };

        _textShipName = transform.Find("_D_Airship02/Equip1/Inf/TextName").GetComponent<Text>();
        _textShipType = transform.Find("_D_Airship02/Equip1/Inf/TextType").GetComponent<Text>();
        _textAtkRate = transform.Find("_D_Airship02/Equip1/Inf/TextAtkRate").GetComponent<Text>();
        _textProperty = transform.Find("_D_Airship02/Equip1/Inf/TextProperty").GetComponent<Text>();
        _textBattlePower = transform.Find("_D_Airship02/Equip1/Inf/TextPoint").GetComponent<Text>();

        _lvSlider = transform.Find("_D_Airship02/Button1/03/Slider").GetComponent<Slider>();

        _btnOpenTechClone = transform.Find("_D_Airship02/Button1/02").GetComponent<Button>();
        _tipTechClone = transform.Find("_D_Airship02/Button1/02/RedPoint").gameObject;

        _lvText = transform.Find("_D_Airship02/Button1/03/Slider/Text").GetComponent<Text>();

        _radarInfo = new _ShipRadarItem(transform.Find("_D_Airship02/Equip1/Equip04"));

        _particleMInfo = new _ShipParticleMItem(transform.Find("_D_Airship02/Equip1/Equip05"));

        _btnShipLvUp = transform.Find("_D_Airship02/Button1/03").GetComponent<Button>();

        _tipBtn = transform.Find("_D_Airship02/Equip1/Ship/HelpButton").GetComponent<Button>();

        _tipBtn1 = transform.Find("_D_Airship02/Equip1/Inf").GetComponent<Button>();

        BtnClose = transform.Find("_D_Airship02/CloseBtn/Button").GetComponent<Button>();
        BtnRecharge = transform.Find("_D_Airship02/Title_Main/Button").GetComponent<Button>();
        BtnHelp = transform.Find("_D_Airship02/Title_Main/Btn_Help").GetComponent<Button>();

        _btnSetCaptainFree = transform.Find("_D_Airship02/Equip1/Hero/Free").GetComponent<Button>();
        _btnSetCaptain = transform.Find("_D_Airship02/Equip1/Hero/Unlock").GetComponent<Button>();
        _imgCaptainHead = transform.Find("_D_Airship02/Equip1/Hero/Unlock/Head").GetComponent<Image>();
        _textCaptainLv = transform.Find("_D_Airship02/Equip1/Hero/Unlock/TextLv").GetComponent<JDText>();
        _textCaptainName = transform.Find("_D_Airship02/Equip1/Hero/Unlock/TextName").GetComponent<JDText>();

        //捕获状态
        _statueImg = transform.Find("_D_Airship02/Equip1/Hero/Unlock/Obj_statue/Img_statue").GetComponent<Image>();
        _textCaptainStatue = transform.Find("_D_Airship02/Equip1/Hero/Unlock/Obj_statue/Text_statue").GetComponent<JDText>();
        _statueObj = transform.Find("_D_Airship02/Equip1/Hero/Unlock/Obj_statue").gameObject;

        _captainCorner = transform.Find("_D_Airship02/Equip1/Hero/corner").gameObject;

        // The equipment panel (Equip1) and the reform panel (Equip2) are siblings. SetShipEquipTab
        // and SetShipReformTab toggle them in opposite directions.
        _equipment = transform.Find("_D_Airship02/Equip1").gameObject;
        _reformTab = transform.Find("_D_Airship02/Equip2").gameObject;
        _shipReform = new _ShipReform(transform.Find("_D_Airship02/Equip2"));

        _btnBackToEquip = transform.FindButton("_D_Airship02/Button1/01_01");

        _btnOneClickPutOn = transform.Find("_D_Airship02/Equip1/BtnOneClickPutOn").GetComponent<Button>();
        _objOneClickCorner = transform.Find("_D_Airship02/Equip1/BtnOneClickPutOn/corner").gameObject;
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    /// <summary>
    /// Runs once when the dialog is created, so listeners are not stacked on repeated OnShow calls.
    /// </summary>
    protected override void OnCreate()
    {
        Instance = this;
        base.helpType = HelpType.AirShip;
        InitEvents();
        InitButtons();
    }

    public void CloseCaptainBtns()
    {
        _captainBtns.gameObject.SetActive(false);
    }

    void InitButtons()
    {
        //战舰升星按钮
        _btnReform.onClick.SetListener(() =>
        {
            // When the player has reached the reform unlock level and the ship cannot go further
            // (disable_update_star is 1, or star_lv is above 4, e.g. 5), it shows the
            // maximum-model message instead of opening the reform tab.
            var shipInfo = Uinfo.Instance.ShipYard.FindShip(_shipId);
            if (Uinfo.Instance.Player.Info.ulevel >= Uinfo.Instance.ShipYard.UnlockReformLv &&
                (shipInfo.disable_update_star == 1 || shipInfo.star_lv > 4))
            {
                MessageManager.Show(Lang.Get("您已达最高型号"));
                return;
            }

            OpenOrHideShipReformTab(true);

            Game.Instance.AudioManager.PlaySound(AudioType.Effect, AudioIDEffect.ShipReform);
            CloseCaptainBtns();
        });

        _btnShipLvUp.onClick.SetListener(() =>
        {
            // Opens the ship upgrade dialog for the current ship. Level changes come back through
            // the ShipLvChanged handlers.
            DialogManager.Show<_D_ShipUpgrade>().OnShow(_shipId);
            Game.Instance.AudioManager.PlaySound(AudioType.Effect, AudioIDEffect.ShipReform);
            CloseCaptainBtns();
        });
        _btnOpenTechClone.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_TechClone>().OnShow(_shipId);
            Game.Instance.AudioManager.PlaySound(AudioType.Effect, AudioIDEffect.Click);
            CloseCaptainBtns();
        });
        _tipBtn.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ShipPropertyTip>().OnShow(_shipId);
            Game.Instance.AudioManager.PlaySound(AudioType.Effect, AudioIDEffect.Click);
            CloseCaptainBtns();
        });
        _tipBtn1.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ShipPropertyTip>().OnShow(_shipId);
            Game.Instance.AudioManager.PlaySound(AudioType.Effect, AudioIDEffect.Click);
            CloseCaptainBtns();
        });
        //设置按钮
        _btnSetCaptain.onClick.AddListener(() =>
        {
            // Toggles the captain action popup rather than only opening it, so a second tap closes
            // it.
            _captainBtns.gameObject.SetActive(!_captainBtns.gameObject.activeSelf);
        });
        //自由设置按钮
        _btnSetCaptainFree.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_SelectCaptain>().OnShow(_shipId);
        });
        _btnChange.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_SelectCaptain>().OnShow(_shipId);
            CloseCaptainBtns();
        });
        _btnTraining.onClick.AddListener(() =>
        {
            // An already open captain dialog is closed first and then shown again. It shows the
            // assigned captain, or the captain home dialog when the ship has none.
            if (DialogManager.IsDialogShown<_D_Captain>())
            {
                DialogManager.CloseDialog<_D_Captain>();
            }

            if (_captainInfo != null)
            {
                DialogManager.Show<_D_Captain>().OnShow(_captainInfo.captain_id);
            }
            else
            {
                DialogManager.Show<_D_CaptainHome>().OnShow();
            }
            CloseCaptainBtns();
        });
        _btnUndone.onClick.AddListener(() =>
        {
            // Only acts when a captain is assigned. The popup closes in either case, and the
            // captain view updates through the CaptatinMatchChange event.
            if (_captainInfo != null)
            {
                MainContext.GetModule<CaptainInfo>().AppointCaptain(_captainInfo.captain_id, 0, true, () => { });
            }
            CloseCaptainBtns();
        });
        _btnLockReform.onClick.AddListener(() =>
        {
            MessageManager.Show(Lang.Get("需要指挥官{0}级解锁", Uinfo.Instance.ShipYard.UnlockReformLv));
        });
        _btnBackToEquip.onClick.AddListener(() =>
        {
            // Calls OnShow again with the default type 1, which switches back to the equipment tab
            // and refreshes every section. Then the reform view is closed.
            DialogManager.Show<_D_Airship>().OnShow(Singleton<ShipYardInfo>.Instance.FindShip(_shipId));
            _shipReform.OnClose();
        });
        _btnOneClickPutOn.onClick.AddListener(() =>
        {
            // The first callback reports success. The second reports failure, and it tells a ship
            // in battle apart from having no spare equipment.
            Singleton<ShipEquipInfo>.Instance.OneClickPutOnEquip(_shipId
                , () => { MessageManager.Show(Lang.Get("一键替换装备完毕")); }
                , () =>
                {
                    if (Singleton<ShipYardInfo>.Instance.IsShipInAction(_shipId))
                    {
                        MessageManager.Show(Lang.Get("该战舰正在战斗中，无法操作"));
                        return;
                    }

                    MessageManager.Show(Lang.Get("没有多余装备"));
                });
        });
    }

    /// <summary>
    /// Stored as an int in _tabType. OnClose sets Hide, OpenOrHideShipReformTab sets the other two
    /// values.
    /// </summary>
    enum TAB_TYPE
    {
        Hide,

        //装备Tab
        EquipTab,

        //改造Tab
        ReformTab
    }

    private GameObject _equipment;
    private GameObject _reformTab;
    private Button _btnBackToEquip;

    private _ShipReform _shipReform;

    /// <summary>
    /// The two tabs are mutually exclusive. Because SetShipEquipTab also hides _refrom, the reform
    /// entry button disappears while the reform tab is open.
    /// </summary>
    private void OpenOrHideShipReformTab(bool show)
    {
        SetShipEquipTab(!show);
        SetShipReformTab(show);
        if (show)
        {
            _shipReform.OnShow(_shipId);
            // Must be recorded here, because CheckOpenLevel reads _tabType to keep the reform
            // entry hidden while this tab is open.
            _tabType = (int)TAB_TYPE.ReformTab;
        }
        else
        {
            _tabType = (int)TAB_TYPE.EquipTab;
        }
    }

    private void SetShipReformTab(bool show)
    {
        _reformTab.SetActive(show);
        _btnBackToEquip.gameObject.SetActive(show);
    }

    private void SetShipEquipTab(bool show)
    {
        _equipment.SetActive(show);
        _refrom.SetActive(show);
    }

    /// <summary>
    /// Handlers added through AddEvent belong to the dialog base. Several events get more than one
    /// handler (ShipLvChanged three, ShipQuaChanged, ShipNewEquip, ShipEquipUpdata and PlayerLvUp
    /// two each), and each handler runs its own refresh.
    /// </summary>
    void InitEvents()
    {
        //战舰的详细信息
        AddEvent(EventCenter.Instance.ShipLvChanged, () =>
        {
            var info = Uinfo.Instance.ShipYard.FindShip(_shipId);
            TextLevel.text = string.Format(Lang.Get("Lv.{0}"), info.ship_lv);
        });
        AddEvent(EventCenter.Instance.ShipStarLvChanged, () =>
        {
            CheckOpenLevel();
        });
        AddEvent(EventCenter.Instance.ShipQuaChanged, () =>
        {
            var info = Uinfo.Instance.ShipYard.FindShip(_shipId);
            // Index 2 of the arguments is the quality colour wrapped around the translated "{0}
            // {1}" template. star_lv indexes Constans.ReformNum for the suffix.
            _textShipName.text = string.Format("<Color={2}>" + Lang.Get("{0} {1}") + "</Color>",
                Cfg.Ship.GetShipName(_shipId), Constans.ReformNum[info.star_lv],
                _ColorConfig.GetQuaColorText(info.qua));
            ShowShip(info.ship_id);
        });
        AddEvent(EventCenter.Instance.ShipExpChanged, RefreshExp);
        AddEvent(EventCenter.Instance.ShipAttributeChanged, RefreshAttribute);
        // Ignored while the dialog is hidden, so background shipyard refreshes do not rebuild the
        // text.
        AddEvent(EventCenter.Instance.ShipYardRefresh, () =>
        {
            if (!IsShowing)
            {
                return;
            }
            RefreshAttribute();
        });
        AddEvent<int, int>(EventCenter.Instance.CaptatinLvUp, (id, lv) =>
        {
            if (_captainInfo != null && _captainInfo.captain_id == id)
            {
                RefreshCaptain();
            }
        });
        AddEvent<int>(EventCenter.Instance.UpgradeCaptainQua, (id) =>
        {
            if (_captainInfo != null && _captainInfo.captain_id == id)
            {
                RefreshCaptain();
            }
        });
        // Equipment changes, free-equipment changes and gilding updates all reload the full list
        // for the current ship and redraw every slot.
        AddEvent<int>(EventCenter.Instance.ShipEquipUpdata, (slot) =>
        {
            var list = Singleton<ShipEquipInfo>.Instance.GetShipEquip(_shipId);
            InitEquips(list);
        });
        AddEvent(EventCenter.Instance.FreeEquipChange, () =>
        {
            var list = Singleton<ShipEquipInfo>.Instance.GetShipEquip(_shipId);
            InitEquips(list);
        });
        AddEvent<int>(EventCenter.Instance.UpdateGilding, (ue_id) =>
        {
            var list = Singleton<ShipEquipInfo>.Instance.GetShipEquip(_shipId);
            InitEquips(list);
        });
        // The buffered event and the guard in RefreshCanShowNoticeTip together reduce a burst of
        // item updates to one red-point evaluation.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, RefreshCanShowNoticeTip);
        AddEvent<int>(EventCenter.Instance.StartShipReform, (shipId) =>
        {
            if (shipId != _shipId)
            {
                return;
            }
            // A reform has just started for the shown ship, so the red point on the reform button
            // is cleared.
            _effectShipReform.SetActive(false);
        }); //开始升级
        AddEvent(EventCenter.Instance.ShipLvChanged, CheckOpenLevel);
        //有新装备
        AddEvent<int>(EventCenter.Instance.ShipNewEquip, RefreshEquip);
        //升级战舰
        AddEvent(EventCenter.Instance.ShipLvChanged, () =>
        {
            // A level up can unlock new slots, so the equipment list is reloaded. RefreshExp may
            // already have reloaded it when the level rose.
            RefreshExp();
            //判断升级后是否有槽位开发，有则检查是否有装备可装备
            var elist = Singleton<ShipEquipInfo>.Instance.GetShipEquip(_shipId);
            InitEquips(elist);
            ShowParticleM();
        });
        AddEvent(EventCenter.Instance.PlayerLvUp, CheckOpenLevel);

        //科技克隆
        AddEvent(EventCenter.Instance.ShipQuaChanged, RefreshTechCloneTip);
        AddEvent<int>(EventCenter.Instance.ShipNewEquip, (i) => { RefreshTechCloneTip(); });
        AddEvent<int>(EventCenter.Instance.ShipEquipUpdata, (i) => { RefreshTechCloneTip(); });
        AddEvent(EventCenter.Instance.TechCloneUpdate, RefreshTechCloneTip);

        //雷达驱逐舰
        AddEvent(EventCenter.Instance.RadarOnOffShip, ShowRadar);
        AddEvent(EventCenter.Instance.CaptatinMatchChange, RefreshCaptain);
        AddEvent(EventCenter.Instance.ParticleMEquiped, ShowParticleM);
        AddEvent<P_ParticleM>(EventCenter.Instance.ParticleMAttrChange, (p) => { ShowParticleM(); });
        AddEvent(EventCenter.Instance.ParticleMRefresh, ShowParticleM);

        AddEvent(EventCenter.Instance.PlayerLvUp, RefreshOneClickEquipBtn);

        // Both subscriptions bypass AddEvent, so OnDestroy must remove them by hand. Otherwise
        // they would keep calling into this dialog after it is destroyed.
        EventCenter.Instance.ShipReformDone.AddListener(OnShipReformDone);

        TimeManager.Instance.TimePassSecond += RefreshReformCountDown;
    }

    /// <summary>
    /// Only reacts while the dialog is showing the ship whose reform finished. It turns on the red
    /// point and redraws the button label.
    /// </summary>
    private void OnShipReformDone(int shipId)
    {
        if (!IsShowing || shipId != _shipId)
        {
            return;
        }

        _effectShipReform.SetActive(true);
        RefreshReformBtnDisp();
    }

    /// <summary>
    /// Detaches the per-second countdown and the ShipReformDone listener added in InitEvents.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= RefreshReformCountDown;
        EventCenter.Instance.ShipReformDone.RemoveListener(OnShipReformDone);
    }

    /// <summary>
    /// Stops the 3D ship display and the reform view. Resetting _tabType to Hide means the next
    /// OnShow decides the tab again.
    /// </summary>
    protected override void OnClose()
    {
        _ShipDisplayControl.Instance.CloseShipShow();
        _shipReform.OnClose();
        _tabType = (int)TAB_TYPE.Hide;
    }

    /// <summary>
    /// type 2 opens the reform tab, and any other value opens the equipment tab. _shipId must be
    /// assigned before the refresh calls below, which all read it. The equipment slots fill in when
    /// RefreshShipEquip invokes its callback.
    /// </summary>
    public void OnShow(P_ShipInfo info, int type = 1)
    {
        _captainBtns.gameObject.SetActive(false);
        CheckCanTrain();
        _shipId = info.ship_id;
        // Seeding _shipLv with the current level keeps the RefreshExp run inside RefreshAttribute
        // from reloading equipment a second time.
        _shipLv = info.ship_lv;
        _textShipType.text = Cfg.Ship.GetShipTypeNameByType(Cfg.Ship.GetShipType(_shipId));
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(info.type);
        _txtWeaponName.text = Cfg.Ship.GetWeaponTypeName(_shipId);

        OpenOrHideShipReformTab(type == 2);

        ShowShip(info.ship_id);
        RefreshAttribute();
        RefreshCanShowNoticeTip();
        Singleton<ShipEquipInfo>.Instance.RefreshShipEquip(info.ship_id,
            list =>
            {
                InitEquips(list);
            });
        CheckOpenLevel();
        RefreshTechCloneTip();
        ShowRadar();
        RefreshCaptain();
        ShowParticleM();
        RefreshReformBtnDisp();

        ExposedUI.Expose(new S_ModifyEntryButton(_btnReform, info));
    }

    public void ShowRadar()
    {
        _radarInfo.ShowRadar(_shipId, () => { CloseCaptainBtns(); });
        RefreshAttribute();
    }

    /// <summary>
    /// The star label shows "+n" (e.g. "+3" for star_lv 3) only when upgrades are allowed and
    /// star_lv is not 0. The countdown text shows the finished label, a live countdown during a
    /// reform, or the default reform label.
    /// </summary>
    void RefreshReformBtnDisp()
    {
        var shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);
        _reformLevel.gameObject.SetActive(shipInfo.disable_update_star != 1 && shipInfo.star_lv != 0);
        _reformLevel.text = string.Format("+{0}", shipInfo.star_lv);
        if (shipInfo.disable_update_star == 1)
        {
            _reformCountDown.text = Lang.Get("改造完毕");
            return;
        }
        if (shipInfo.IsDuringReform())
        {
            RefreshReformCountDown(TimeManager.ServerTimestamp);
            return;
        }
        _reformCountDown.text = Lang.Get("战舰改造");
    }

    /// <summary>
    /// Runs every second through TimePassSecond, and also directly, but only writes while a reform
    /// is in progress. For example, stage_ts 1000 and server time 940 give a 60-second countdown;
    /// negative remainders are clamped to 0.
    /// </summary>
    void RefreshReformCountDown(long serverTimestamp)
    {
        var shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);
        if (!shipInfo.IsDuringReform())
        {
            return;
        }

        long leftTime = shipInfo.stage_ts - serverTimestamp;
        _reformCountDown.text = "<Color=#00ff33>"
                                + TimeParse.Seconds2Countdown((int)(leftTime < 0 ? 0 : leftTime), true)
                                + "</Color>";
    }

    /// <summary>
    /// The training button appears only when the captain home building is active.
    /// </summary>
    void CheckCanTrain()
    {
        bool isYulianOpen = Singleton<BuildingInfo>.Instance.IsBuildingActive(BuildingType.CaptainHome);
        _btnTraining.gameObject.SetActive(isYulianOpen);
    }

    void RefreshTechCloneTip()
    {
        // Only runs while this dialog is shown. The tech-clone entry is hidden when the ship's
        // clone list is empty; otherwise its red point follows CheckHasTechCloneUnlock.
        if (DialogManager.IsDialogShown("_D_Airship"))
        {
            Uinfo.Instance.ShipYard.RefreshShowTechClone(_shipId);
            if (Singleton<ShipYardInfo>.Instance.GetShowTechClone(_shipId).Count == 0)
            {
                _btnOpenTechClone.gameObject.SetActive(false);
            }
            else
            {
                _btnOpenTechClone.gameObject.SetActive(true);
                _tipTechClone.SetActive(Uinfo.Instance.ShipYard.CheckHasTechCloneUnlock(_shipId));
            }
        }
    }

    public void ShowParticleM()
    {
        _particleMInfo.ShowParticleM(_shipId, () => { CloseCaptainBtns(); });
    }

    void ShowShip(int shipId)
    {
        _ShipDisplayControl.Instance.ShowShip(shipId, _ShipDisplayControl.DisplayMode.AutoRotateOnly);
    }

    void RefreshAttribute()
    {
        var info = Uinfo.Instance.ShipYard.FindShip(_shipId);
        // The quality colour is argument 0 here, unlike the ShipQuaChanged handler, where the same
        // name text is built with the colour last.
        _textShipName.text = string.Format(Lang.Get("<Color={0}>{1} {2}</Color>"),
            _ColorConfig.GetQuaColorText(info.qua), Cfg.Ship.GetShipName(_shipId),
            Constans.ReformNum[info.star_lv]);

        TextLevel.text = string.Format(Lang.Get("Lv.{0}"), info.ship_lv);
        int dmg = Uinfo.Instance.ShipYard.GetWeaponDmg(info);
        string type = info.GetEquipTypeName();
        float atk = Cfg.Ship.GetShipAtkInterval(_shipId);
        _textAtkRate.text = string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("攻击间隔"),
            string.Format(Lang.Get("{0:0.0}秒"), atk), "#00ccffff");
        _textProperty.text =
            string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), type, dmg, "#00ffccff") + "\n";
        _textProperty.text += string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("激光防御"), info.shield,
            "#00ffccff") + "\n";
        _textProperty.text += string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("制空防御"), info.anti_aircraft,
            "#00ffccff") + "\n";
        _textProperty.text += string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("士兵载量"), info.hp_max,
            "#00ffccff");

        _textBattlePower.text = string.Format("<Color=#ff33ffff>" + Lang.Get("{0}: {1}") + "</Color>",
            Lang.Get("战舰评分"), Cfg.Ship.GetShipScore(_shipId));

        RefreshExp();
    }

    /// <summary>
    /// GetShipLvUpExp is used as a cumulative threshold per level. For example, thresholds 1000 (Lv
    /// 5) and 1500 (Lv 6) with ship_exp 1200 show "200/500" and a slider at 0.4. At MAX_LEVEL the
    /// bar shows the level and stays full.
    /// </summary>
    void RefreshExp()
    {
        var info = Uinfo.Instance.ShipYard.FindShip(_shipId);
        int lvnow = info.ship_lv;
        int stype = Cfg.Ship.GetShipType(_shipId);
        long nowexp = info.ship_exp - Cfg.Ship.GetShipLvUpExp(stype, lvnow);
        if (lvnow + 1 <= Cfg.Ship.MAX_LEVEL)
        {
            long expMax = Cfg.Ship.GetShipLvUpExp(stype, lvnow + 1) - Cfg.Ship.GetShipLvUpExp(stype, lvnow);
            _lvText.text = GLobal.NumFormat(nowexp) + "/" + GLobal.NumFormat(expMax);
            _lvSlider.value = (float)nowexp / expMax;
        }
        else
        {
            _lvText.text = string.Format(Lang.Get("Lv.{0}"), lvnow);
            _lvSlider.value = 1;
        }
        //防止两次添加同一个装备
        if (_shipLv < lvnow)
        {
            var elist = Singleton<ShipEquipInfo>.Instance.GetShipEquip(_shipId);
            InitEquips(elist);
        }
        _shipLv = lvnow;
    }

    /// <summary>
    /// Below the player unlock level, the lock button replaces the reform entry. At or above it,
    /// the entry is shown unless the reform tab is currently open.
    /// </summary>
    void CheckOpenLevel()
    {
        var ship = Uinfo.Instance.ShipYard.FindShip(_shipId);
        if (Uinfo.Instance.Player.Info.ulevel >= Uinfo.Instance.ShipYard.UnlockReformLv)
        {
            _btnLockReform.gameObject.SetActive(false);
            _refrom.SetActive(!(_tabType == (int)TAB_TYPE.ReformTab));
        }
        else
        {
            _btnLockReform.gameObject.SetActive(true);
            _refrom.SetActive(false);
        }
    }

    /// <summary>
    /// Skips all work when no dialog instance exists or it is not showing, because RefreshShipEquip
    /// callbacks and events can arrive at such times.
    /// </summary>
    void InitEquips(List<P_ShipEquip> elist)
    {
        var airshipInstance = DialogManager.GetInstanceOfDialog<_D_Airship>();
        if (airshipInstance == null || !airshipInstance.IsShowing)
        {
            return;
        }

        // 所有空闲装备列表
        var idleEquips = Singleton<ShipEquipInfo>.Instance.GetShipEquip(0);

        // 已经解锁的槽位数
        int isLocalEquipUnLockNum = Cfg.Equip.UnlockEquipSlotNum(_shipId, Uinfo.Instance.ShipYard.GetShipLv(_shipId));

        // 所有槽位数据
        var slotData = Cfg.Ship.GetEquipSlotData(_shipId);

        int firstLockEquipPose = -1; //如果当前战舰有等级不够的装备槽，则这个记录下装备槽编号
        // firstLockEquipPose equals the number of unlocked slots when some slots are still locked.
        // For example, 5 unlocked of 8 gives 5, which marks slot 6 as the first locked slot.
        if (isLocalEquipUnLockNum < slotData.Count)
        {
            firstLockEquipPose = isLocalEquipUnLockNum;
        }

        _dic.Clear();

        //建立装备槽位与装备的对应关系
        for (int i = 0; i < elist.Count; ++i)
        {

            P_ShipEquip temp = elist[i];
            // Entries for another ship, with slot 0, or for a slot already mapped are not added.
            // The whole list is dumped for debugging instead.
            if (temp.uship_id == _shipId && temp.uship_slot != 0 && !_dic.ContainsKey(temp.uship_slot))
            {
                _dic.Add(temp.uship_slot, temp);
            }
            else
            {
                JDDebug.Dump(elist, "====wrong elist");
            }
        }


        // The category counters must restart at zero, because RefreshEquipItem increments them to
        // pick UI indexes in slot order.
        weaponNum = 0; shieldNum = 0; hpNum = 0;

        // Every UI item is first reset to a locked state without a slot number, so items with no
        // configured slot stay locked.
        for (int i = 0; i < MAX_EQUIP_NUM; ++i)
        {
            _equipItems[i].RefreshLocked(_shipId, -1);
        }

        int lv = Singleton<ShipYardInfo>.Instance.GetShipLv(_shipId);
        for (int i = 0; i < slotData.Count; ++i)
        {
            // Slot numbers start at 1, matching uship_slot and the slotData lookup in
            // RefreshEquipItem.
            int slot = i + 1;
            RefreshEquipItem(slotData, slot, lv, firstLockEquipPose, idleEquips);
        }

        RefreshOneClickEquipBtn();
    }

    /// <summary>
    /// Per-category counts of slots placed so far in the current InitEquips pass. They are reset
    /// there before each pass.
    /// </summary>
    int weaponNum = 0, shieldNum = 0, hpNum = 0;
    /// <summary>
    /// The UI index comes from the slot's category, not its number. With slots [Cannon, Shield,
    /// Missile, Hp], slot 1 goes to index 0, slot 2 to 4, slot 3 to 1 and slot 4 to 8. Display
    /// priority is: equipped item, then unlocked empty slot, then the first locked slot with its
    /// number, then a plain locked slot.
    /// </summary>
    void RefreshEquipItem(List<ShipEquipSlotData> slotData, int slot, int shipLv, int firstLockEquipPose, List<P_ShipEquip> idleEquips)
    {
        // type 决定装备在_equipItems中的当前房子
        // 现在_equipItems数组的结构必须是按 小口径火炮，导弹，激光武器，舰载机，护盾，血囊 这种顺序排序的

        int type = 0;
              
        switch (Cfg.Ship.GetEquipTypeBySlot(_shipId, slot))
        {
            case EquipType.Cannon:
            case EquipType.Missile:
            case EquipType.Laser:
            case EquipType.Plane:
                {
                    type = weaponNum;
                    weaponNum++;
                } break;
            case EquipType.Shield:
                {
                    type = 4 + shieldNum;
                    shieldNum++;
                }
                break;
            case EquipType.Hp:
                {
                    type = 8 + hpNum;
                    hpNum++;
                }
                break;
        }

        if (_dic.ContainsKey(slot))
        {
            _equipItems[type].RefreshEquip(_dic[slot], this);
            return;
        }


        // slotData is zero-based, so slot n reads entry n-1. An unlocked slot with nothing mapped
        // is shown as free.
        if (slotData[slot - 1].unlock_lv <= shipLv)
        {
            _equipItems[type].RefreshFree(_shipId, slot, this);
            return;
        }

        // Only the first locked slot passes its slot number to RefreshLocked. Every later locked
        // slot gets -1.
        if (firstLockEquipPose + 1 == slot)
        {
            _equipItems[type].RefreshLocked(_shipId, firstLockEquipPose + 1);
            return;
        }

        _equipItems[type].RefreshLocked(_shipId, -1);
    }


    /// <summary>
    /// Only while the dialog is shown, it reloads the current ship's equipment into InitEquips and
    /// redraws the attributes.
    /// </summary>
    public void RefreshEquip(int shipId)
    {
        if (DialogManager.IsDialogShown("_D_Airship"))
        {
            Singleton<ShipEquipInfo>.Instance.RefreshShipEquip(_shipId, InitEquips);
            RefreshAttribute();
        }
    }

    /// <summary>
    /// Set while a DelayRefreshNoticeTip coroutine is pending, so further requests in the same
    /// frame are dropped.
    /// </summary>
    private bool _redPointNeedRefresh;

    /// <summary>
    /// Waits one frame, then clears the flag first so later requests can schedule a new check. The
    /// red point shows when the ship can upgrade its model and is neither reforming nor finished,
    /// or when a reform is finished.
    /// </summary>
    private IEnumerator DelayRefreshNoticeTip()
    {
        yield return null;
        _redPointNeedRefresh = false;

        var shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(_shipId);
        bool isShowRedPoint =
            (Uinfo.Instance.ShipYard.CanUpgradeShipModel(_shipId) &&
             !shipInfo.IsDuringReform() && // 改造冷却中
             !shipInfo.IsReformDone()) || // 改造冷却完毕
            shipInfo.IsReformDone();

        _effectShipReform.SetActive(isShowRedPoint);
    }

    /// <summary>
    /// Many calls within one frame lead to only one red-point evaluation.
    /// </summary>
    void RefreshCanShowNoticeTip()
    {
        if (_redPointNeedRefresh)
        {
            return;
        }
        _redPointNeedRefresh = true;
        StartCoroutine(DelayRefreshNoticeTip());
    }

    private P_Captain _captainInfo;

    void RefreshCaptain()
    {
        // The ship's captain is found by mapping ship id to captain id through ShipToCaptain, then
        // looking up that captain in CaptainDic.
        var ShipID2CaptainID = Uinfo.Instance.Captain.ShipToCaptain;
        if (ShipID2CaptainID.ContainsKey(_shipId))
        {
            _captainInfo = Uinfo.Instance.Captain.CaptainDic[ShipID2CaptainID[_shipId]];

            _btnSetCaptainFree.gameObject.SetActive(false);
            _btnSetCaptain.gameObject.SetActive(true);

            _imgCaptainHead.sprite = Cfg.Captain.GetCaptainPhoto(_captainInfo.captain_id, 0);
            _textCaptainLv.text = Lang.Get("Lv.{0}", _captainInfo.captain_lv);
            _textCaptainName.text =
                string.Format(
                    "<color={0}>" + Lang.Get(Cfg.Captain.GetCaptainName(_captainInfo.captain_id)) + "</color>",
                    _ColorConfig.GetQuaColorText(_captainInfo.qua));
            // Capture status 1 shows the captured label and status 2 the dead label, both with the
            // pulsing icon. Any other value hides the status object.
            if (_captainInfo.capture_info.status == 1)
            {
                // The tween is created only once and loops forever between scale 1 and 1.3 every
                // 0.8 seconds. It keeps running while hidden, until Close kills it.
                if (_loopScale == null)
                {
                    _statueImg.transform.localScale = Vector3.one;
                    _loopScale = _statueImg.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.8f).SetLoops(-1, LoopType.Yoyo);
                }
                _statueObj.SetActive(true);
                _textCaptainStatue.text = Lang.Get("被俘");
            }
            else if (_captainInfo.capture_info.status == 2)
            {
                if (_loopScale == null)
                {
                    _statueImg.transform.localScale = Vector3.one;
                    _loopScale = _statueImg.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.8f).SetLoops(-1, LoopType.Yoyo);
                }
                _statueObj.SetActive(true);
                _textCaptainStatue.text = Lang.Get("死亡");
            }
            else
            {
                _statueObj.SetActive(false);
            }

            _capQua.color = _ColorConfig.GetQuaColorHSV(_captainInfo.qua);
        }
        else
        {
            // With no captain assigned, the free-assign button replaces the captain card, and
            // _captainInfo is cleared so the training and undo buttons see null.
            _captainInfo = null;
            _btnSetCaptainFree.gameObject.SetActive(true);
            _btnSetCaptain.gameObject.SetActive(false);

            ExposedUI.Expose(new S_ShipDetailCaptainEntry(_btnSetCaptainFree, Singleton<ShipYardInfo>.Instance.FindShip(_shipId)));
        }

        // The corner badge follows CanShipAssignCaptain for the current ship whether or not a
        // captain is assigned.
        _captainCorner.gameObject.SetActive(Singleton<CaptainInfo>.Instance.CanShipAssignCaptain(_shipId));
    }

    /// <summary>
    /// When the one-click feature is closed the button is hidden. Otherwise it stays visible, and
    /// its interactable state and badge both follow CanSwitchBetter.
    /// </summary>
    private void RefreshOneClickEquipBtn()
    {
        if (Singleton<ShipEquipInfo>.Instance.IsOneClickEquipOpen)
        {
            _btnOneClickPutOn.gameObject.SetActive(true);
            bool isInteractable = Singleton<ShipEquipInfo>.Instance.CanSwitchBetter(_shipId);
            _btnOneClickPutOn.interactable = isInteractable;
            _objOneClickCorner.SetActive(isInteractable);
        }
        else
        {
            _btnOneClickPutOn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stops the looping status tween and clears the reference, so RefreshCaptain starts a new one
    /// on the next show.
    /// </summary>
    public override void Close()
    {
        base.Close();

        _loopScale.Kill();
        _loopScale = null;
    }

    private Tween _loopScale;

    /// <summary>
    /// Holds a TAB_TYPE value as an int. OpenOrHideShipReformTab and OnClose write it, and
    /// CheckOpenLevel reads it.
    /// </summary>
    private int _tabType;
}
