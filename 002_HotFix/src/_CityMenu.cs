/*
 * Drives the city screen's top bar, which shows resources, gold, VIP level, power, name, level,
 * experience, stamina, reserve soldiers and the player's portrait. Awake binds every widget by
 * hierarchy path, stores the static Instance, then wires button clicks and EventCenter listeners.
 * Start sets up the canvas camera and fills every display once. After that, each Refresh method
 * rewrites its own widget when its event fires, reading from Uinfo or Singleton data holders.
 * Other code uses Instance to reach FindIconById and the icon highlight methods, which map icon
 * tag ids to top-bar objects.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _CityMenu : JDBehaviour 
{
    #region UI
    [Tooltip("金属资源数量文字")]
    [SerializeField] private Text _textMetal;
    [Tooltip("晶体资源数量文字")]
    [SerializeField] private Text _textCrystal;
    [Tooltip("能源资源数量文字")]
    [SerializeField] private Text _textEnergy;
    [Tooltip("重氢资源数量文字")]
    [SerializeField] private Text _textHydro;
    [Tooltip("宇宙币资源数量文字")]
    [SerializeField] private Text _textGold;
    [Tooltip("战斗力")]
    [SerializeField] private Text _textPower;
    [Tooltip("姓名")]
    [SerializeField] private Text _textName;
    [Tooltip("等级")]
    [SerializeField] private Text _textLv;
    [Tooltip("经验槽")]
    [SerializeField] private Slider _sliderExp;
    [Tooltip("体力槽")]
    [SerializeField] private Slider _sliderTili;
    /// <summary>
    /// Not serialized; Awake finds it, and RefreshTili writes the stamina count into it as text.
    /// </summary>
    private Text _txtAFNum;
    [Tooltip("主公界面按钮")]
    [SerializeField] private Button _btnPlayerInfo;
    [Tooltip("后备兵力")]
    [SerializeField] private Text _textSoldierNum;
    public Image _soldierImg;
    [Tooltip("支付界面按钮")]
    [SerializeField] private Button _btnPay;
    [Tooltip("玩家头像")]
    [SerializeField] private Image _headIcon;

    [Tooltip("玩家头像处红点")]
    [SerializeField] private GameObject _headRedPoint;
    [Tooltip("资源栏按钮")]
    [SerializeField] private Button _btnResDetail;

    /// <summary>
    /// Sits under the pay button; RefreshVip sets its text and shifts its local position by digit
    /// count.
    /// </summary>
    private Text _vipLv;
    //顶部提示
    public _BaseBoardTag BaseBoradTag;

    /// <summary>
    /// Hidden in Awake and refreshed only when the Act2072PlanetRotten event fires.
    /// </summary>
    private _PlanetRottenTips _planetRottenTips;

    #endregion

    #region life cycle
    /// <summary>
    /// Assigned in Awake, so it stays null until this component has woken; a later Awake on another
    /// instance replaces it.
    /// </summary>
    public static _CityMenu Instance;

    /// <summary>
    /// Every serialized reference is reassigned here from a fixed child path, so these paths must
    /// match the prefab; transform.Find returns null for a missing child, and the chained
    /// .gameObject calls then throw.
    /// </summary>
    public override void Awake()
    {
        _textMetal = transform.Find<Text>("Top/Nub/01/TextMetal");
        _textCrystal = transform.Find<Text>("Top/Nub/02/TextCrystal");
        _textEnergy = transform.Find<Text>("Top/Nub/03/TextEnergy");
        _textHydro = transform.Find<Text>("Top/Nub/04/TextHydro");
        _textGold = transform.Find<Text>("Top/Money/TextGold");
        _textPower = transform.Find<Text>("Top/Force/TextPower");
        _textName = transform.Find<Text>("Top/User/TextName");
        _textLv = transform.Find<Text>("Top/User/TextLv");
        _sliderExp = transform.Find<Slider>("Top/User/Slider01");
        _sliderTili = transform.Find<Slider>("Top/User/Slider02");
        _txtAFNum = transform.Find<Text>("Top/User/_txtAFNum");
        _btnPlayerInfo = transform.Find<Button>("Top/User/ButtonPlayerInfo");
        _textSoldierNum = transform.Find<Text>("Top/SoldierNub/TextSoldierNum");
        _soldierImg = transform.Find<Image>("Top/SoldierNub/Icon");
        _btnPay = transform.Find<Button>("Top/Money/ButtonPay");
        _headIcon = transform.Find<Image>("Top/User/Head");
        _headRedPoint = transform.Find("Top/User/Head/RedPoint").gameObject;
        _vipLv = transform.Find<Text>("Top/Money/ButtonPay/_txtVipLevel");

        BaseBoradTag = transform.Find("Top/pfb_BaseBoardTag").gameObject.AddBehaviour<_BaseBoardTag>();
        BaseBoradTag.Reset();

        _planetRottenTips = transform.Find("Top/pfb_RottenPlanetTips").gameObject.AddBehaviour<_PlanetRottenTips>();
        _planetRottenTips.Hide();

        // The whole "Top/Nub" row is the button, so a click on any of the four resource counters
        // opens the same handler.
        _btnResDetail = transform.Find<Button>("Top/Nub");
        // Instance is set before the listeners are added, so it is already valid when any handler
        // below runs.
        Instance = this;
        
        InitButtons();
        InitEvents();
    }

    private void InitEvents()
    {
        EventCenter.Instance.UpdateGold.AddListener(this.RefreshGold);
        EventCenter.Instance.UpdateVipShop.AddListener(this.RefreshVip);
        EventCenter.Instance.UpdateResInfo.AddListener(this.RefreshRes);
        EventCenter.Instance.UpdatePlayerExp.AddListener(this.RefreshExp);
        // PlayerLvUp gets a second listener further down, so a level-up updates both the level
        // label and the head red point.
        EventCenter.Instance.PlayerLvUp.AddListener(this.RefreshLv);
        EventCenter.Instance.UpdatePlayerTili.AddListener(this.RefreshTili);
        EventCenter.Instance.UpdatePlayerName.AddListener(this.RefreshName);
        EventCenter.Instance.UpdatePlayerPhoto.AddListener(this.RefreshPhoto);
        EventCenter.Instance.UpdatePlayerPower.AddListener(this.RefreshPower);
        EventCenter.Instance.UpdateSoldierNum.AddListener(this.RefreshSoldierNum);
        // Power is recomputed on scene switch because RefreshPower picks a different power field
        // for each base type.
        EventCenter.Instance.SceneSwitch.AddListener((before, after) =>
        {
            RefreshSoldierNum();
            RefreshPower();
        });

        // The red point and icon visibility are first set here rather than in Start, after loading
        // has finished.
        EventCenter.Instance.LoadingFinish.AddListener(() =>
        {
            CheckCdrRedPoint(); //初始化
            InitCheckIconOpen();
        });
        // The parent of the found object is activated, so the whole icon group appears; ids with
        // no case in FindIconById return null and are ignored.
        EventCenter.Instance.OnIconUnlock.AddListener((unlockId) =>
        {
            var icon = FindIconById(unlockId);
            if (icon != null)
                icon.transform.parent.gameObject.SetActive(true);
        });

        //登录后小红点监听
        EventCenter.Instance.CaptEquipRefresh.AddListener(CheckCdrRedPoint);

        //监听等级提升
        EventCenter.Instance.PlayerLvUp.AddListener(CheckCdrRedPoint);
        // The tips panel stays hidden from Awake until this event first refreshes it.
        EventCenter.Instance.Act2072PlanetRotten.AddListener(()=>
        {
            _planetRottenTips.Refresh();
        });
    }

    //检测红点
    private void CheckCdrRedPoint()
    {
        // The portrait's red point mirrors whether the captain-equipment data reports an item that
        // can be put on.
        if (CaptEquipRedPoint())
        {
            _headRedPoint.SetActive(true);
        }
        else
        {
            _headRedPoint.SetActive(false);
        }
    }

    private bool CaptEquipRedPoint()
    {
        return Singleton<CaptEquipInfo>.Instance.CanPutOnEquip();
    }

    private void InitCheckIconOpen()
    {
        // Walks every integer from IconCrysal to IconSoldier; values in that span without a case
        // in FindIconById are skipped, and PlayerHeadButton is covered only if its value falls
        // inside the span.
        for (int iconId = IconTag.IconCrysal; iconId <= IconTag.IconSoldier; iconId++)
        {
            var icon = FindIconById(iconId);
            if (icon != null)
                icon.transform.parent.gameObject.SetActive(Cfg.IconOpen.IsUnlock(iconId));
        }
    }

    /// <summary>
    /// Returns the label or button itself, not its container; callers that toggle visibility act on
    /// the returned object's parent.
    /// </summary>
    public GameObject FindIconById(int iconId)
    {
        switch (iconId)
        {
            case IconTag.IconCrysal:
                return _textCrystal.gameObject;
            case IconTag.IconMetal:
                return _textMetal.gameObject;
            case IconTag.IconEnergy:
                return _textEnergy.gameObject;
            case IconTag.IconSoldier:
                return _textSoldierNum.gameObject;
            case IconTag.PlayerHeadButton:
                return _btnPlayerInfo.gameObject;
        }
        return null;
    }

    private void RefreshGold()
    {
        _textGold.text = Uinfo.Instance.Player.Info.ugold.ToString();
    }


    private void RefreshVip()
    {
        int lv = Uinfo.Instance.VipShop.GetShopInfo().shop_level;

        _vipLv.text = lv.ToString();
        // Moves the label right as the number grows: level 5 stays at x 0, level 25 goes to x 3,
        // level 120 goes to x 6, with y fixed at 18.
        if (lv >= 100)
        {
            _vipLv.transform.localPosition = new Vector3(6, 18, 0);
        }
        else if (lv >= 10)
        {
            _vipLv.transform.localPosition = new Vector3(3, 18, 0);
        }
        else
        {
            _vipLv.transform.localPosition = new Vector3(0, 18, 0);
        }
    }

    private void RefreshSoldierNum()
    {
        _textSoldierNum.text = GLobal.NumFormat(Singleton<SoldierInfo>.Instance.GetAllSoldierNum());
    }

    void InitButtons()
    {
        _btnPlayerInfo.onClick.AddListener(() => { DialogManager.Show<_D_Commander>().OnShow(0); });
        _btnPay.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Recharge>().OnShow(0); //1充值2vip
        });

        _btnResDetail.onClick.AddListener(() =>
        {
            // The click does nothing until the player's current rebel stage reaches
            // ResourceWellInfo.Rebel5_6Id.
            if (Singleton<StageInfo>.Instance.RebelInfo.cur_rebel >= ResourceWellInfo.Rebel5_6Id)
            {
                DialogManager.Show<_D_Tips_Res>().OnShow();
            }
        });
    }
    
    /// <summary>
    /// Switches the canvas to ScreenSpaceCamera on the loading scene's menu camera, then fills
    /// every widget once so the bar is correct before any update event arrives.
    /// </summary>
    public void Start()
    {
        Canvas canvas = gameObject.GetComponent<Canvas>();

        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = GameSceneLoading.Instance._menuCamera;

        P_ResInfo resInfo = Uinfo.Instance.Res.Info;
        P_ResWellInfo wellInfo = Singleton<ResourceWellInfo>.Instance.ResWellInfo;
        // Resources are drawn only when both the resource and resource-well data are loaded;
        // otherwise the counters wait for UpdateResInfo.
        if (resInfo != null && wellInfo != null)
        {
            RefreshRes();
        }
        
        RefreshPower();
        RefreshName();
        RefreshLv();
        RefreshExp(0);
        RefreshTili();
        RefreshSoldierNum();
        RefreshPhoto();

        RefreshVip();
        RefreshGold();
    }

    private void RefreshName()
    {
        _textName.text = Uinfo.Instance.Player.Info.uname;
    }

    private void RefreshPhoto()
    {
        _headIcon.sprite = Cfg.Role.GetHeadIcon(Uinfo.Instance.Player.Info.uphoto, 1);
    }

    private void RefreshLv()
    {
        _textLv.text = string.Format(Lang.Get("Lv.{0}"), Uinfo.Instance.Player.Info.ulevel);
    }

    private void RefreshExp(int addedExp)
    {
        P_PlayerInfo playerInfo = Uinfo.Instance.Player.Info;
        int nextLvExp = Cfg.Role.GetNeedExp(playerInfo.ulevel);
        // Fill is current experience over the amount this level needs, e.g. 300 of 1200 gives
        // 0.25.
        _sliderExp.normalizedValue = (float)playerInfo.uexp / nextLvExp;
    }

    private void RefreshPower()
    {

        // The main-base power is the default; Moon1, Moon2 and DeadStar each replace it with their
        // own field, with DeadStar reading upower_moon_3.
        int curPower = Singleton<PlayerInfo>.Instance.Info.upower;

        BaseType baseType = _GameSceneManager.Instance.GetCurrentBaseType();
        switch (baseType)
        {
            case BaseType.Moon1:
                curPower = Singleton<PlayerInfo>.Instance.Info.upower_moon_1;
                break;
            case BaseType.Moon2:
                curPower = Singleton<PlayerInfo>.Instance.Info.upower_moon_2;
                break;
            case BaseType.DeadStar:
                curPower = Singleton<PlayerInfo>.Instance.Info.upower_moon_3;
                break;
        }

        _textPower.text = GlobalUtils.NumFormatPower(curPower);
    }

    private void RefreshTili()
    {
        // The bar is full at 100 stamina, since the slider clamps its normalized value to 1, while
        // the text shows the raw count.
        _sliderTili.normalizedValue = Uinfo.Instance.Player.Info.u_tili / 100f;
        if (Uinfo.Instance.Player.Info.u_tili >= 1000)
        {
            // Counts of 1000 or more are shown in whole thousands, e.g. 2500 gives 2 before the
            // "K" format.
            _txtAFNum.text = string.Format(Lang.Get("{0}K"), Mathf.FloorToInt(Uinfo.Instance.Player.Info.u_tili / 1000));
        }
        else
        {
            _txtAFNum.text = Uinfo.Instance.Player.Info.u_tili.ToString();
        }

    }

    private void RefreshRes()
    {
        // When either data set is missing, the method returns and the counters keep their previous
        // text.
        if ((Singleton<ResInfo>.Instance.Info == null) || (Singleton<ResourceWellInfo>.Instance.ResWellInfo == null)) return;

        _textMetal.text = GLobal.NumFormat(Singleton<ResInfo>.Instance.TotalMetal);
        _textCrystal.text = GLobal.NumFormat(Singleton<ResInfo>.Instance.TotalCrystal);
        _textEnergy.text = GLobal.NumFormat(Singleton<ResInfo>.Instance.TotalEnergy);
        _textHydro.text = GlobalUtils.NegaNumFormat(Singleton<ResInfo>.Instance.TotalHeavyHydrogen);
    }

    /// <summary>
    ///   给一个iconTag = Global.ICON_TYPE
    ///   给对应的图标播放闪闪的提示光效
    /// </summary>
    public void AddEffectToIcon(int iconTag)
    {
        // An unknown tag does nothing; an existing highlight on that transform is shown again
        // rather than duplicated.
        GameObject uiIcon = FindIconById(iconTag);
        if(uiIcon == null){return; }
        
        var effect = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(uiIcon.transform);
        if (effect != null)
        {
            effect.ShowEffect();
            return;
        }
        // Nothing here keeps the new object; later calls find it only by looking it up from the
        // transform.
        new EffectMenuUIClickable(uiIcon.transform, iconTag);
    }
    
    /// <summary>
    /// Only hides an existing highlight and does not remove it, so AddEffectToIcon can show it
    /// again; if no highlight exists, nothing happens.
    /// </summary>
    public void RemoveEffectFromIcon(int iconTag)
    {
        GameObject uiIcon = FindIconById(iconTag);
        if(uiIcon == null){return; }
        var effect = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(uiIcon.transform);
        if (effect != null)
        {
            effect.HideEffect();
        }
    }
    #endregion
}
