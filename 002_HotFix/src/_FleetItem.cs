/*
 * Shows one ship entry in a fleet team list, in one of four states set by SetState or Hide: ship
 * in place (1), empty slot (0), locked slot (-1) or hidden (-2). Each Refresh overload picks a
 * state and fills only the parts that state displays. For a ship, the soldier count drives a
 * slider that animates upward when the count has risen since this item last showed that ship;
 * earlier counts are remembered per ship id. Buttons open detail, swap and add dialogs or request
 * soldiers, and several widgets are registered with ExposedUI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

/// <summary>
/// 舰船栏Item类
/// </summary>
public class _FleetItem : JDBehaviour
{
    private Image _imageIcon;               //角色图标
    private Image _imageIconBg;             //角色图标背景
    private Image _imgShipType;             //舰船类型
    private Text _textName;                 //名称
    private Text _textRobotNum;             //兵
    private Slider _slider;                 //血量
    private Image _fillRect1;              //包含当前血量的图片，用于颜色检查
    public Text  TextUnlockDesc;        //未解锁战舰Item显示解锁描述
    [Tooltip("战舰详情")]
     private Button _btnShipDetail;          //战舰详情
    [Tooltip("补兵")]
     private Button _btnAddSoldier;          //补兵
    [Tooltip("位置交换")]
     private Button _btnShipChange;          //位置交换

    [Tooltip("前往军港上阵")]
     private Button _btnGoToShipYard;        //前往军港上阵

    [Tooltip("战舰等级")]
    public Text _textLevel;                 //战舰等级
    [Tooltip("提示战舰可升品或装备可升级或有专属科技可解锁")]
     private GameObject _noticeTip;
    public P_ShipInfo ShipInfo { get; private set; }

     private GameObject _busy;
    private GameObject _free;
    private GameObject _lock;

    /// <summary>
    /// 1 ship, 0 empty, -1 locked, -2 hidden by Hide; SetState deactivates the object for any other
    /// value.
    /// </summary>
    public int _state { get; private set; }

    private int _teamid;
    /// <summary>
    /// Last soldier count seen for each ship id, used as the start point of the slider animation.
    /// </summary>
    private Dictionary<int, int> _shipSoldier;
    /// <summary>
    /// Current slider tween; SetFillRect checks it so it does not overwrite a running animation.
    /// </summary>
    private Tween _anim;
    public override void Awake()
    {

        _imageIcon = transform.Find<Image>("Busy/Icon/Img_icon");
        _imageIconBg = transform.Find<Image>("Busy/Icon/Img_bg");
        _imgShipType = transform.Find<Image>("Busy/ImagesIcon/ImagesIcon");
        _textName = transform.Find<Text>("Busy/Text_name");
        _textRobotNum = transform.Find<Text>("Busy/Slider/Text_solider");
        _slider = transform.Find<Slider>("Busy/Slider");
        _fillRect1 = transform.Find<Image>("Busy/Slider/Fill Area/FillRect1");

        TextUnlockDesc = transform.Find<Text>("Lock/Text_lockdesc");

        _btnShipDetail = transform.Find<Button>("Busy/Btn_detail");
        _btnAddSoldier = transform.Find<Button>("Busy/Btn_addsoldier");
        _btnShipChange = transform.Find<Button>("Busy/Btn_exchange");

        _btnGoToShipYard = transform.Find<Button>("Free");
        _textLevel = transform.Find<Text>("Busy/Icon/Text_lv");
        _noticeTip = transform.Find("Img_redmind").gameObject;


        _busy = transform.Find("Busy").gameObject;
        _free = transform.Find("Free").gameObject;
        _lock = transform.Find("Lock").gameObject;
        InitButtons();

        _shipSoldier = new Dictionary<int, int>(12);
    }

    private void InitButtons()
    {
        // On success the soldier display is refreshed. On failure the message is shown if the
        // player owns any soldiers; otherwise a jump dialog to the soldier source opens.
        _btnAddSoldier.onClick.AddListener(() =>
        {
            Uinfo.Instance.ShipYard.RecoverSoldier(ShipInfo.ship_id, () =>
            {
                RefreshSoldier();
            }, (msg) =>
            {
                if (Singleton<SoldierInfo>.Instance.GetAllSoldierNum() > 0)
                {
                    Alert.Ok(msg);
                }
                else
                {
                    DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier, 0, null, _GameSceneManager.Instance.GetCurrentBaseType());
                }
            });
        });

        //战舰界面按钮（战舰信息界面）
        _btnShipDetail.onClick.SetListener(() =>
        {
            // The sound plays only when the notice marker is active.
            DialogManager.Show<_D_Airship>().OnShow(ShipInfo, 1);
            if (_noticeTip.activeSelf)
            {
                Game.Instance.AudioManager.PlaySound(AudioType.UI, 93);
            }
        });
        // The lambdas read ShipInfo and _teamid when clicked, so they follow the latest Refresh.
        _btnShipChange.onClick.SetListener(() =>
           {
               DialogManager.Show<_D_Top_ChangeBattleFleet>().OnShow(ShipInfo, _teamid, 0);//替换战舰按钮，打开战舰界面
           });
        _btnGoToShipYard.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_Top_ChangeBattleFleet>().OnShow(null, _teamid, 0);//添加战舰按钮，打开战舰界面
        });
    }


    /// <summary>
    /// Binds the swap and add handlers again, with the same behaviour as in InitButtons.
    /// </summary>
    private void RefreshButton()                   //刷新按钮状态
    {
        _btnShipChange.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_Top_ChangeBattleFleet>().OnShow(ShipInfo, _teamid, 0);//替换战舰按钮，打开战舰界面
        });
        _btnGoToShipYard.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_Top_ChangeBattleFleet>().OnShow(null, _teamid, 0);//添加战舰按钮，打开战舰界面
        });

    }

    public _FleetItem Init(int teamId)
    {
        _teamid = teamId;
        return this;
    }

    /// <summary>
    /// 刷新UI (战舰数据)
    /// </summary>
    /// <param name="ships">舰船队伍</param>
    /// <param name="info">舰船数据</param>
    /// <param name="seq">队伍位置</param>
    /// <param name="teamId">舰队ID</param>
    public void Refresh(List<P_ShipInfo> ships, P_ShipInfo info, int seq, int teamId)
    {
        SetState(1);
        gameObject.SetActive(true);
        ShipInfo = info;
        // ShipInfo is the caller's object, so the seq written here is also visible to the caller.
        ShipInfo.seq = seq;

        _teamid = teamId;

        // Name shows the quality colour, the ship name and the reform label indexed by star_lv, so
        // star_lv must be a valid index into Constans.ReformNum.
        _textName.text = string.Format(Lang.Get("<Color={0}> {1} {2}</Color>"),
            _ColorConfig.GetQuaColorText(Uinfo.Instance.ShipYard.GetShipQua(ShipInfo.ship_id)),
        Cfg.Ship.GetShipName(ShipInfo.ship_id),
        Constans.ReformNum[ShipInfo.star_lv]);

        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(ShipInfo.type);

        _imageIcon.sprite = Cfg.Ship.GetShipIcon(ShipInfo.ship_id);
        _imageIconBg.color = _ColorConfig.GetQuaColorHSV(ShipInfo.qua);
        _textLevel.text = string.Format(Lang.Get("Lv.{0}"), ShipInfo.ship_lv);

        RefreshSoldier();
        RefreshCanShowNoticeTip();

        RefreshButton();//刷新按钮，替换战舰，添加战舰

        // 暴露UI
        ExposedUI.Expose<S_ShipChangeBtn>(new S_ShipChangeBtn(_btnShipChange, Singleton<ShipYardInfo>.Instance.MaxShipSlots - ships.Count, ShipInfo));
        ExposedUI.Expose<S_ShipListItem>(new S_ShipListItem(_btnShipDetail, ShipInfo));
    }

    public void Refresh(List<P_ShipInfo> ships, int teamId)
    {
        SetState(0);
        _teamid = teamId;
        gameObject.SetActive(true);

        // 暴露UI
        ExposedUI.Expose<S_ShipListEmptyItem>(new S_ShipListEmptyItem(_btnGoToShipYard, _teamid));
    }

    public void Refresh(int unlockShipSlot, int teamId)
    {
        SetState(-1);
        _teamid = teamId;
        gameObject.SetActive(true);
        // Values of 0 or less leave the unlock text as it was.
        if (unlockShipSlot > 0)//战舰Item 解锁描述
        {
            // A value of 5 shows a commander-level condition read from the ship_team_num_6_need_lv
            // attribute; other values show the tech level that unlocks the slot.
            if (unlockShipSlot == 5)
            {
                TextUnlockDesc.text = Lang.Get("前置舰位全部开放后，指挥官等级达到{0}级解锁", Cfg.FuncAttr.GetIntAttrByName("ship_team_num_6_need_lv"));
            }
            else
            {
                TextUnlockDesc.text = string.Format(Lang.Get("科技：{0} Lv.{1}时解锁"), Lang.Get("舰位扩充"), unlockShipSlot);
            }
        }
    }

    /// <summary>
    /// 刷新兵数据
    /// </summary>
    public void RefreshSoldier()
    {
        _textRobotNum.text = string.Format("{0}/{1}", ShipInfo.hp, ShipInfo.hp_max);
        // The start value is the count last seen for this ship, or the current count on first
        // sight. The fill is first set there, then RefreshSlider animates toward the current
        // count.
        int orihp = _shipSoldier.ContainsKey(ShipInfo.ship_id) ? _shipSoldier[ShipInfo.ship_id] : ShipInfo.hp;
        SetFillRect(orihp, ShipInfo.hp_max);
        RefreshSlider(orihp, ShipInfo.hp, ShipInfo.hp_max);
        // Adding soldiers is offered only while the ship is below its maximum.
        _btnAddSoldier.interactable = ShipInfo.hp < ShipInfo.hp_max;

        // 暴露UI
        ExposedUI.Expose<S_ShipChargeBtn>(new S_ShipChargeBtn(_btnAddSoldier, ShipInfo.hp >= ShipInfo.hp_max));
    }

    //血量的变化
    private void RefreshSlider(int oriHp, int nowHp, int hpMax)
    {
        // Only an increase is animated. Example: recorded 300, now 500 of 1000: the fill starts at
        // 0.3 and tweens to 0.5 over 0.5 seconds, then is set to 500/1000. Equal or lower counts
        // jump straight to the new value.
        if (oriHp < nowHp)
        {
            float value = (float)nowHp / hpMax;
            _anim = _slider.DOValue(value, 0.5f).OnComplete(() =>
             {
                 SetFillRect(nowHp, hpMax);
             });

        }
        else
        {
            SetFillRect(nowHp, hpMax);
        }
        // Records the count for the next refresh and remembers which ship the latest tween belongs
        // to.
        _shipSoldier[ShipInfo.ship_id] = nowHp;
        _shipId = ShipInfo.ship_id;
    }

    private int _shipId = -1;
    private void SetFillRect(int hp, int hpMax)
    {
        // While a tween runs, a call for the same ship is ignored so the animation can finish. A
        // call for a different ship completes the old tween first.
        if (_anim != null && _anim.IsPlaying())
        {
            if (_shipId != ShipInfo.ship_id)
            {
                _anim.Complete();
            }
            else
            {
                return;
            }
        }

        float value2 = (float)hp / hpMax;
        // Yellow while below maximum, green once full.
        _fillRect1.color = hp < hpMax ? _ColorConfig.HPSliderYellow : _ColorConfig.HPSliderGreen;
        _slider.value = value2;
    }

    public void Hide()
    {
        // -2 differs from every SetState value, so a hidden item is not confused with an empty or
        // locked one.
        _state = -2;
        gameObject.SetActive(false);
    }

    private void SetState(int state)
    {
        _state = state;
        if (state == 0)//空位
        {
            _free.SetActive(true);
            _busy.SetActive(false);
            _lock.SetActive(false);
            _noticeTip.SetActive(false);
        }
        else if (state == 1)//已上阵
        {
            // The ship state leaves the notice marker unchanged; Refresh sets it afterwards
            // through RefreshCanShowNoticeTip.
            _free.SetActive(false);
            _busy.SetActive(true);
            _lock.SetActive(false);
        }
        else if (state == -1)//未解锁
        {
            _free.SetActive(false);
            _busy.SetActive(false);
            _lock.SetActive(true);
            _noticeTip.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void RefreshCanShowNoticeTip()
    {
        int shipID = ShipInfo.ship_id;
        // Reads ShipInfo, so it is only meaningful after the ship-state Refresh has set it.
        bool canShow = Uinfo.Instance.ShipYard.NeedShowRedPoint(shipID);
        _noticeTip.SetActive(canShow);
    }
}
