/*
 * Shows one radar's details in a dialog and, in buy mode, lets the player purchase it from the
 * radar shop. Each OnShow entry loads the radar config, sets its slot count from the
 * comma-separated extra attribute group and sorts those ids. It then runs the same pipeline:
 * SetRadarInfo writes the description, SetType picks buy or detail mode, RefreshSlotInfo fills the
 * attribute items, SetLocationPos stacks the visible ones at zero, and CalculatePos tweens them
 * out onto a circle. Only the shop-item entry calls SetPrice, which wires the buy button. _center
 * and _radius are set once in OnCreate and shared by every layout.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_BuyRadar : Dialog
{
    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.Delay;
    protected override void InitRef()
    {
        _txtTitle = transform.Find<Text>("Main/Bg/Text_Title");
        _txtInfo = transform.Find<Text>("Main/Main/Scroll View/Viewport/Text");
        _txtPrice = transform.Find<Text>("Main/Main/Btn/Text");
        _btnBuy = transform.Find<Button>("Main/Main/Btn");
        _btnClose = transform.Find<Button>("CloseButton");
        _txtSub = transform.Find<JDText>("Main/Main/Text");
        _radarIcon = transform.Find<Image>("Main/Main/Equip/Img_radar");
        _imgKr = transform.Find("Main/Main/Btn/ImageKr").gameObject;
        _imgBd = transform.Find("Main/Main/Btn/ImageBodao").gameObject;
        // Ten attribute items are built in a fixed order, and the layout loops index them by slot,
        // so a radar's slot count must not exceed ten, the length of this array.
        _radarAttrs = new _RadarAttrItem[]
        {
            new _RadarAttrItem(transform.Find("Main/Main/Equip/01 (0)"), false),
            new _RadarAttrItem(transform.Find("Main/Main/Equip/01 (1)"), false),
            new _RadarAttrItem(transform.Find("Main/Main/Equip/01 (2)"), false),
            new _RadarAttrItem(transform.Find("Main/Main/Equip/01 (3)"), false),
            new _RadarAttrItem(transform.Find("Main/Main/Equip/01 (4)"), false),
            new _RadarAttrItem(transform.Find("Main/Main/Equip/01 (5)"), false),
            new _RadarAttrItem(transform.Find("Main/Main/Equip/01 (6)"), false),
            new _RadarAttrItem(transform.Find("Main/Main/Equip/01 (7)"), false),
            new _RadarAttrItem(transform.Find("Main/Main/Equip/01 (8)"), false),
            new _RadarAttrItem(transform.Find("Main/Main/Equip/01 (9)"), false)
        };
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // The ring radius is in the icon's local units, and the center is the icon's local
        // position, so CalculatePos places each attribute around the icon in the same parent
        // space.
        _radius = 285;
        _center = _radarIcon.transform.localPosition;
        _btnClose.onClick.AddListener(Close);
    }

    public void OnShow(P_RadarShopItem info, int type = 0)
    {
        _info = info;
        _radarId = Cfg.RadarShop.GetRadarId(_info.id);
        _data = Cfg.Radar.GetData(_radarId);
        _shopData = Cfg.RadarShop.GetData(info.id);
        var arr = _data.extra_attr_group.Split(',');
#region <<<<<<<<<<<<计算雷达上的属性数量和属性位置>>>>>>>>>>>>
        // The slot count is the number of comma-separated entries: "3,7,9" gives 3. An empty group
        // still gives 1, because Split returns one empty element.
        _data.slot = arr.Length;
        // RefreshSlotInfo walks _ids while the layout methods walk slot, so the sorted list and
        // the slot count must agree in length.
        _ids = Cfg.RadarAttribute.SortOrder(arr);
#endregion
        SetRadarInfo();
        SetType(type);
        RefreshSlotInfo();
        SetLocationPos();
        // CalculatePos runs after SetLocationPos so that every tween starts from the reset
        // position.
        CalculatePos();
        // Only this entry sets _info, which SetPrice reads for the price and the purchase.
        SetPrice();
    }

    /// <summary>
    /// Always uses detail mode. _shopData is not reloaded here, so SetType sees the value left by
    /// an earlier show; when it is null, the subtitle is blank.
    /// </summary>
    public void OnShowByTip(int radarId)
    {
        _radarId = radarId;
        _data = Cfg.Radar.GetData(_radarId);
        var arr = _data.extra_attr_group.Split(',');
#region <<<<<<<<<<<<计算雷达上的属性数量和属性位置>>>>>>>>>>>>
        _data.slot = arr.Length;
        _ids = Cfg.RadarAttribute.SortOrder(arr);
#endregion
        SetRadarInfo();
        SetType(1);
        RefreshSlotInfo();
        SetLocationPos();
        CalculatePos();
    }

    /// <summary>
    /// Finds the shop entry from the radar id instead of from a shop item. It defaults to detail
    /// mode and leaves the buy button unwired.
    /// </summary>
    public void OnShow(int radarId, int type = 1)
    {
        _radarId = radarId;
        _data = Cfg.Radar.GetData(_radarId);
        var shopId = Cfg.RadarShop.GetIdByRadarId(_radarId);
        _shopData = Cfg.RadarShop.GetData(shopId);
        var arr = _data.extra_attr_group.Split(',');
#region <<<<<<<<<<<<计算雷达上的属性数量和属性位置>>>>>>>>>>>>
        _data.slot = arr.Length;
        _ids = Cfg.RadarAttribute.SortOrder(arr);
#endregion
        SetRadarInfo();
        SetType(type);
        RefreshSlotInfo();
        SetLocationPos();
        CalculatePos();
    }


    /// <summary>
    /// Type 0 shows the buy title and buy button and hides the subtitle. Any other value shows the
    /// detail title and a subtitle derived from the shop level limit.
    /// </summary>
    void SetType(int type)
    {
        if (type == 0)
        {
            _txtTitle.text = Lang.Get("购买雷达");
            _btnBuy.gameObject.SetActive(true);
            _txtSub.gameObject.SetActive(false);
        }
        else
        {
            _txtTitle.text = Lang.Get("雷达详情");
            _btnBuy.gameObject.SetActive(false);
            _txtSub.gameObject.SetActive(true);
            string hex = _ColorConfig.GetQuaColorText(_data.quailty);
            var MaxLv = Cfg.RadarShopLv.GetMaxLv();
            var cLv = Singleton<RadarShopInfo>.Instance.GetVRadarShop().shop_level;
            // With MaxLv 10 and a current shop level of 3: a limit of 10 gives the dismantle text,
            // a limit of 5 gives the unlock-at-level-5 text, and a limit of 2 gives an empty
            // subtitle.
            if (_shopData != null && _shopData.id != 0)
            {
                var level = _shopData.shop_level_limit;
                _txtSub.text = level >= MaxLv ? Lang.Get("拆解<Color={0}>{1}</color>雷达获得", hex, _data.name)
                    : level > cLv ? string.Format(Lang.Get("雷达商城亲密度{0}级解锁"), level)
                    : "";
            }
            else
                _txtSub.text = "";
        }
    }

    /// <summary>
    /// Builds the description from the quality color, name, main attributes and the extra-attribute
    /// counts. The min and max fill the activation range and extra_limit_num fills the maximum
    /// activated count.
    /// </summary>
    void SetRadarInfo()
    {
        string name = _data.name;
        _radarIcon.sprite = Cfg.Radar.GetIcon2(_radarId);
        string color = _ColorConfig.GetQuaColorText(_data.quailty);
        var mainAttrs = _data.main_attr_group.Split(',');
        var MIN = _data.extra_min_num;
        var MAX = _data.extra_max_num;
        var show_MIN = _data.extra_limit_num;
        string desc;
        // Main attribute ids are parsed with int.Parse, so a non-numeric entry throws
        // FormatException.
        if (mainAttrs.Length == 1)
        {
            desc = string.Format(Lang.Get("<Color={0}>{1}</color>的主属性为<Color=#00ff33ff>{2}</color>，附加属性会从上面的属性中激活{3}-{4}项，强化雷达会激活更多的属性项，并提升其品质，该雷达最多被激活{5}项附加属性。"),
                color,
                name, Cfg.RadarAttribute.GetMainAttrDesc(int.Parse(mainAttrs[0])), MIN, MAX, show_MIN);
        }
        else
        {
            // For three main attributes the loop builds "[{0}]，[{1}]，[{2}]". Every entry but the
            // last gets a trailing separator, and the format itself then goes through Lang.Get
            // before it is filled.
            string format = "";
            object[] objs = new object[mainAttrs.Length];

            for (int i = 0; i < mainAttrs.Length; i++)
            {
                objs[i] = Cfg.RadarAttribute.GetMainAttrDesc(int.Parse(mainAttrs[i]));
                if (mainAttrs.Length >= i + 2)
                {
                    format += "[{" + i + "}]，";
                }
                else if (mainAttrs.Length == i + 1)
                {
                    format += "[{" + i + "}]";
                }
                else
                {
                    format += "{" + i + "}，";
                }

            }

            string mianAttrsStr = string.Format(Lang.Get(format), objs);
            desc = string.Format(Lang.Get("<Color={0}>{1}</color>的主属性从<Color=#00ff33ff>{2}</color>中随机，附加属性会从上面的属性中激活{3}-{4}项，强化雷达会激活更多的属性项，并提升其品质，该雷达最多被激活{5}项附加属性。"),
                color, name, mianAttrsStr, MIN, MAX, show_MIN);
        }



        _txtInfo.text = desc;

    }

    /// <summary>
    /// The price config is "currencyId|amount". For "50001|300", the button shows 300, _imgBd is
    /// shown and _imgKr is hidden; any other currency id shows _imgKr instead.
    /// </summary>
    private void SetPrice()
    {
        var priceCfg = Cfg.RadarShop.GetPrice(_info.id);
        var type = int.Parse(priceCfg.Split('|')[0]);
        _txtPrice.text = priceCfg.Split('|')[1];
        _imgKr.SetActive(type != 50001); 
        _imgBd.SetActive(type == 50001);
        UguiExtension.SetListener(_btnBuy.onClick, () =>
        {
            // The balance check reads the currency the price names.
            if (Singleton<BagInfo>.Instance.GetItemCount(type) < int.Parse(priceCfg.Split('|')[1]))
            {
                // If the balance is short, this opens the jump confirmation and leaves this dialog
                // open.
                DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Bodao);
                return;
            }

            // Sends the purchase and closes right away, without waiting for a reply.
            Singleton<RadarShopInfo>.Instance.BuyShopItem(_info.id);
            Close();
        });
    }

    /// <summary>
    /// Each slot is refreshed at level 0 with the minimum quality of its attribute, showing the
    /// base state of the radar.
    /// </summary>
    void RefreshSlotInfo()
    {
        for (int i = 0; i < _ids.Count; i++)
        {
            var lv = 0;
            var id = _ids[i];
            int type = Cfg.RadarAttribute.GetDataById(id).min_quality;

            _radarAttrs[i].Refresh(false, id, type, lv);
        }
    }

    /// <summary>
    /// The first slot items are shown and reset to the local origin so they can be animated out;
    /// the items from slot up to 10 are hidden.
    /// </summary>
    void SetLocationPos()
    {
        for (int i = 0; i < _data.slot; i++)
        {
            _radarAttrs[i].transform.localPosition = Vector3.zero;
            _radarAttrs[i].SetVisible(true);
        }

        for (int i = _data.slot; i < 10; i++)
        {
            _radarAttrs[i].SetVisible(false);
        }


    }

    /// <summary>
    /// Spreads the slots evenly around the circle, starting at the top and going clockwise. With 4
    /// slots the step is 90 degrees: slot 0 goes to (cx, cy+285) and slot 1 to (cx+285, cy). Start
    /// delays of i*0.9/slot give 0, 0.225, 0.45 and 0.675 seconds, and each move takes 0.1 seconds.
    /// </summary>
    void CalculatePos()
    {
        float degree = 360f / _data.slot;

        for (int i = 0; i < _data.slot; i++)
        {
            float radian = (90 - degree * i) / 180.00f * Mathf.PI;

            float x = _center.x + _radius * Mathf.Cos(radian);
            float y = _center.y + _radius * Mathf.Sin(radian);

            _radarAttrs[i].transform.DOLocalMove(new Vector3(x, y, 0), 0.1f).SetDelay(i * 0.9f / _data.slot);
        }
    }

    #region <<<<<<<<<<<<成员属性>>>>>>>>>>>>
    private Text _txtTitle;
    private Text _txtInfo;
    private Text _txtPrice;
    private Button _btnBuy;
    private _RadarAttrItem[] _radarAttrs;
    private Image _radarIcon;
    private Button _btnClose;
    private Text _txtSub;
    private GameObject _imgKr;
    private GameObject _imgBd;

    private P_RadarShopItem _info;
    private cfg_radar _data;
    private cfg_radar_shop _shopData;

    private Vector3 _center;
    private int _radius;
    private int _radarId;
    private List<int> _ids;
    #endregion

}
