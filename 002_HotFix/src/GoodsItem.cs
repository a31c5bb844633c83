/*
 * Draws one entry of a VIP shop list. OnCreate finds the child nodes once and hooks two global
 * events; RefreshItem then stores the shop record and its config row, fills the title, icon and
 * quality colour, and passes the record type to SetType, which shows one of three panels and calls
 * the matching Init method to switch the price rows and fill their texts. HandleBuffItem swaps the
 * count text for a remaining-time or activation line for four buff item ids. A highlight effect is
 * created only when the open event fires after a refresh with needEffect set, and it is destroyed
 * on the close event or when the entry is clicked. RefreshItem and everything it calls read fields
 * assigned in OnCreate, so OnCreate must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodsItem : ListItem
{
    // 类型 4
    [Space(3)] private GameObject _imgGift;
    // 类型 2
    [Space(3)] private GameObject _imgItem;
    // 类型 3
    [Space(3)] private GameObject _imgFree;

    // 1 2 3 4
    [Space(3)] private Text _itemTitle;
    [Space(3)] private Image _itemIcon;
    [Space(3)] private Image _itemIconQua;
    // 1 2 4 5
    [Space(3)] private GameObject _isDiscount;
    [Space(3)] private Text _textDiscount;
    // 2
    [Space(3)] private GameObject _isTehui;
    [Space(3)] private Text _textCount;

    // 特惠部分
    [Space(3)] private GameObject _mask;

    [Space(3)] private GameObject _r1GameObjectTextKr;
    [Space(3)] private GameObject _r1GameObjectTextMoney;
    [Space(3)] private Text _r1TextKr;
    [Space(3)] private Text _r1TextMoney;

    [Space(3)] private GameObject _r2GameObjectTextKr;
    [Space(3)] private GameObject _r2GameObjectTextMoney;
    [Space(3)] private GameObject _r2GameObjectTextFree;
    [Space(3)] private Image _r2ImageKr;
    [Space(3)] private Text _r2TextKr;
    [Space(3)] private Text _r2TextMoney;

    // 详情按钮
    [Space(3)] private Button _openDetails;
    [Space(3)] private GameObject _imgCry;
    [Space(3)] private GameObject _imgKr;

    /// <summary>
    /// The colour is built from 0–255 channel values divided by 255. InitFree uses it for the R2
    /// price text.
    /// </summary>
    private static readonly Color _blue = new Color(135 / 255f, 231 / 255f, 255 / 255f);
    /// <summary>
    /// InitGift and InitItem use this colour for the R2 price text. Each refresh sets one of the
    /// two colours, so a reused entry does not keep the colour from its previous type.
    /// </summary>
    private static readonly Color _yellow = new Color(255 / 255f, 204 / 255f, 0f);

    #region 属性

    private P_VipShopInfo _info;
    private cfg_vip_shop data;

    private Sprite _kr;
    #endregion

    private GameObject _objEffect;
    /// <summary>
    /// Only the OpenGoodItemEvent listener reads this flag. It decides whether that event spawns
    /// the effect for this entry.
    /// </summary>
    private bool _needEffect;

    public override void OnCreate()
    {
        _imgGift = transform.Find("Content/ImageGift").gameObject;
        _imgItem = transform.Find("Content/ImageItem").gameObject;
        _imgFree = transform.Find("Content/ImageFree").gameObject;

        _itemTitle = transform.FindText("Content/Text_Title");
        _itemIcon = transform.Find<Image>("Content/Icon/Image");
        _itemIconQua = transform.Find<Image>("Content/Icon/ImageQua");

        _isDiscount = transform.Find("Content/ImageDis").gameObject;
        _textDiscount = transform.FindText("Content/ImageDis/Text");

        _isTehui = transform.Find<Transform>("Content/ImageTehui").gameObject;
        _textCount = transform.FindText("Content/TextCount");

        _mask = transform.Find<Transform>("Content/R01/Mask").gameObject;
        _r1GameObjectTextKr = transform.Find<Transform>("Content/R01/TextKr").gameObject;
        _r1GameObjectTextMoney = transform.Find<Transform>("Content/R01/TextMoney").gameObject;
        _r1TextKr = transform.FindText("Content/R01/TextKr/Text_01");
        _r1TextMoney = transform.FindText("Content/R01/TextMoney");

        _r2GameObjectTextKr = transform.Find<Transform>("Content/R02/TextKr").gameObject;
        _r2GameObjectTextMoney = transform.Find<Transform>("Content/R02/TextMoney").gameObject;
        _r2GameObjectTextFree = transform.Find<Transform>("Content/R02/TextFree").gameObject;
        _r2ImageKr = transform.Find<Image>("Content/R02/TextKr/Image_01");
        _r2TextKr = transform.FindText("Content/R02/TextKr/Text_01");
        _r2TextMoney = transform.FindText("Content/R02/TextMoney");

        _openDetails = transform.FindButton("Content");
        _imgKr = transform.Find("Content/R02/TextKr/Image_01").gameObject;
        _imgCry = transform.Find("Content/R02/TextKr/Image_02").gameObject;

        _kr = JDResources.Load<Sprite>("Icon/icon_192");
        // The close listener runs whatever needEffect was, so every entry drops its effect. The
        // open listener below only acts on entries last refreshed with needEffect true.
        EventCenter.Instance.CloseGoodItemEffect.AddListener(() => { SetEffect(false); });
        EventCenter.Instance.OpenGoodItemEvent.AddListener(() =>
        {
            if (_needEffect)
            {
                SetEffect(true);
            }
        });
    }

    public void RefreshItem(P_VipShopInfo info, bool needEffect = false)
    {
        this._info = info;
        // The row is kept in the data field because InitItem, InitFree and InitFree2 read its
        // itemid and count later.
        this.data = Cfg.VipShop.GetData(info.id);
        this._needEffect = needEffect;
        _itemTitle.text = Lang.Get(data.name);
        _itemIcon.sprite = Cfg.Item.GetItemIcon(data.itemid);
        _itemIconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(data.itemid));
        // HandleBuffItem hides the count text. It is shown again here so a refresh with a non-buff
        // record does not keep it hidden.
        _textCount.gameObject.SetActive(true);
        SetType(this._info.type);
        // A click first removes the effect and then opens the purchase dialog. The dialog gets the
        // _info captured at this refresh.
        _openDetails.SetListener(() =>
        {
            SetEffect(false);
            DialogManager.Show<_D_BuyMallItem>().OnShow(_info);
        });
    }

    /// <summary>
    /// Type -1, 1 and 5 show the gift panel. Type 2, 6 and 7 use the free panel with InitFree, type
    /// 3 uses the item panel, and type 4 uses the free panel with InitFree2. Any other value
    /// changes nothing, so the panels from the previous refresh stay as they were.
    /// </summary>
    public void SetType(int type)
    {
        switch (type)
        {
            case -1:
                _imgGift.SetActive(true);
                _imgItem.SetActive(false);
                _imgFree.SetActive(false);
                this.InitGift(-1);
                break;
            case 1:
                _imgGift.SetActive(true);
                _imgItem.SetActive(false);
                _imgFree.SetActive(false);
                this.InitGift(1);
                break;
            case 2:
            case 6: //VIP月卡
            case 7:
                _imgGift.SetActive(false);
                _imgItem.SetActive(false);
                _imgFree.SetActive(true);
                this.InitFree();
                break;
            case 3:
                _imgGift.SetActive(false);
                _imgItem.SetActive(true);
                _imgFree.SetActive(false);
                this.InitItem();
                break;
            case 4:
                _imgGift.SetActive(false);
                _imgItem.SetActive(false);
                _imgFree.SetActive(true);
                this.InitFree2();
                break;
            case 5:
                _imgGift.SetActive(true);
                _imgItem.SetActive(false);
                _imgFree.SetActive(false);
                this.InitGift(5);
                break;
        }
    }

    private void SetEffect(bool show)
    {

        if (show)
        {
            // The null check stops a second effect from being created while one already exists.
            if (_objEffect == null)
            {
                // The effect is parented with worldPositionStays false, so it keeps the prefab's
                // local placement inside this entry.
                _objEffect = GameObject.Instantiate(JDResources.Load<GameObject>("PFB_Dynamic_box")).gameObject;
                _objEffect.transform.SetParent(transform, false);
            }
        }
        else if (_objEffect != null)
        {
            Destroy(_objEffect);
            // The field is cleared so a later show request creates a fresh instance and does not
            // reuse the destroyed object.
            _objEffect = null;
        }
    }
    /// <summary>
    ///  初始化让利部分
    /// </summary>
    private void InitGift(int type)
    {
        this._isDiscount.SetActive(false);
        this._isTehui.SetActive(true);
        this._r2TextKr.color = _yellow;
        cfg_vip_shop shopData = Cfg.VipShop.GetData(_info.id);
        // The count is cleared because gift entries show no quantity. Otherwise the text from an
        // earlier refresh could remain.
        _textCount.text = "";
        if (type == -1) // 续费类型
        {
            _mask.SetActive(false);
            _r1GameObjectTextKr.SetActive(false);
            _r1GameObjectTextMoney.SetActive(true);

            _r2GameObjectTextKr.SetActive(true);
            _r2GameObjectTextMoney.SetActive(false);
            _r2GameObjectTextFree.SetActive(false);

            _imgCry.SetActive(false);
            _imgKr.SetActive(true);
            _r2ImageKr.sprite = _kr;
            // The R1 row shows the VIP level text from GetIntimacy in place of a price. R2 shows
            // the reduced gold price with the _kr sprite.
            _r1TextMoney.text = string.Format(Lang.Get("VIP{0}级"), Cfg.VipShop.GetIntimacy(this._info.id));
            _r2TextKr.text = shopData.reduce_buy_gold.ToString();
        }
        else if (type == 1) //无上限XXX购
        {
            // The mask is shown over R1, which holds max_gold as the undiscounted price. R2 holds
            // reduce_buy_gold as the price that is charged.
            _mask.SetActive(true);
            _r1GameObjectTextKr.SetActive(true);
            _r1GameObjectTextMoney.SetActive(false);

            _r2GameObjectTextKr.SetActive(true);
            _r2ImageKr.sprite = _kr;
            _r2GameObjectTextMoney.SetActive(false);
            _r2GameObjectTextFree.SetActive(false);

            _imgCry.SetActive(false);
            _imgKr.SetActive(true);
            _r1TextKr.text = shopData.max_gold.ToString();
            _r2TextKr.text = shopData.reduce_buy_gold.ToString();
        }
        else if (type == 5) //现金限时购
        {
            _r1GameObjectTextKr.SetActive(false);
            _r1GameObjectTextMoney.SetActive(false);

            _r2GameObjectTextKr.SetActive(false);
            _r2GameObjectTextMoney.SetActive(true);
            _r2GameObjectTextFree.SetActive(false);
            // Only the R2 money text stays visible. The crystal and _kr icons are not touched here
            // because their R2 row is hidden.
            _mask.gameObject.SetActive(false);
            // The payment config id is the item id minus 20000; for example, itemid 20005 reads
            // payment row 5. The displayed price string comes from PayConfig for that id.
            cfg_payment paymentData = Cfg.Payment.GetData(shopData.itemid - 20000);
            P_Pay pay = new P_Pay
            {
                _id = paymentData.id,
                _name = paymentData.name,
                _price = PayConfig.GetPrice(paymentData.id),
                _desc = paymentData.desc
            };
            _r2TextMoney.text = pay._price;
        }

    }

    /// <summary>
    ///  初始化道具部分
    /// </summary>
    private void InitItem()
    {
        this._isTehui.SetActive(false);
        _textCount.text = "";
        this._r2TextKr.color = _yellow;
        if (this._info.sell_itemid == 18) //购买小怪
        {
            // The three count checks run in order, and a later match overwrites an earlier one. A
            // resource item shows its total resource amount, rounded, and a sell_itemid of 301
            // shows the one-hour soldier count.
            _textCount.text = "x" + GLobal.NumFormat(data.count);
        }
        if (DataItem.IsRes(data.itemid))
        {
            _textCount.text = "x" + GLobal.NumFormat(
                                    Mathf.RoundToInt(DataItem.GetResTotal(DataItem.GetResType(data.itemid))));
        }
        if (_info.sell_itemid == 301) // 短期战船 1小时量 只有虚拟道具军团才显示
        {
            _textCount.text = "x" + GLobal.NumFormat(Uinfo.Instance.Soldier.Get1hourCount());
        }
        // When enable_reduce is 1, R1 shows max_gold under the mask as the original price and R2
        // shows a reduced price. Otherwise R2 shows max_gold alone.
        if (this._info.enable_reduce == 1)
        {
            _r1GameObjectTextKr.SetActive(true);
            _r1GameObjectTextMoney.SetActive(false);
            _r2GameObjectTextKr.SetActive(true);
            _r2GameObjectTextMoney.SetActive(false);
            _r2GameObjectTextFree.SetActive(false);
            _r2ImageKr.sprite = _kr;
            _imgCry.SetActive(false);
            _imgKr.SetActive(true);
            _mask.SetActive(true);
            _isDiscount.SetActive(true);
            cfg_vip_shop shopData = Cfg.VipShop.GetData(this._info.id);
            _r1TextKr.text = shopData.max_gold.ToString();
            // While max_buy minus reduce_buy is above 0, the fixed reduce_buy_gold price and the
            // configured discount label are used. Otherwise the price grows with each normal
            // purchase.
            if (this._info.max_buy - this._info.reduce_buy > 0)
            {
                _textDiscount.text = Cfg.VipShop.GetDiscountString(_info.id);
                _r2TextKr.text = shopData.reduce_buy_gold.ToString();
            }
            else
            {
                string discountString = Cfg.VipShop.GetDiscountStringWithInc(_info.id, _info.normal_buy);
                // An empty discount string hides the discount badge that was turned on above.
                if (string.IsNullOrEmpty(discountString))
                {
                    _isDiscount.gameObject.SetActive(false);
                }
                else
                {
                    _textDiscount.text = discountString;
                }

                // The next price is reduce_buy_gold plus gold_inc times (normal_buy + 1). For
                // example, 100 + 20 × 3 = 160. If max_gold is 150, the R2 price and the mask are
                // hidden and only max_gold remains. Otherwise 160 is shown.
                if (shopData.reduce_buy_gold + shopData.gold_inc * (_info.normal_buy + 1) > shopData.max_gold)
                {
                    _r2GameObjectTextKr.SetActive(false);
                    _mask.SetActive(false);
                }
                else
                {
                    _r2TextKr.text = (shopData.reduce_buy_gold + shopData.gold_inc * (_info.normal_buy + 1)).ToString();
                }
            }
        }
        else
        {
            _isDiscount.SetActive(false);
            _r1GameObjectTextKr.SetActive(false);
            _r1GameObjectTextMoney.SetActive(false);
            _r2GameObjectTextKr.SetActive(true);
            _r2ImageKr.sprite = _kr;
            _r2GameObjectTextMoney.SetActive(false);
            _r2GameObjectTextFree.SetActive(false);
            _imgCry.SetActive(false);
            _imgKr.SetActive(true);
            _mask.SetActive(false);
            // Buff items have their count text replaced by the remaining-time or activation line
            // from HandleBuffItem.
            if (DataItem.IsBuff(data.itemid)) // 是BUFF
            {
                HandleBuffItem(data.itemid);
            }
            _r2TextKr.text = Cfg.VipShop.GetData(_info.id).max_gold.ToString();
        }
    }

    /// <summary>
    ///  初始化免费部分
    /// </summary>
    private void InitFree()
    {
        this._isDiscount.SetActive(false);
        this._isTehui.SetActive(false);
        // The quantity defaults to sell_count. For resource items it is the resource total times
        // sell_count, rounded to an int and then formatted.
        _textCount.text = "x" + _info.sell_count.ToString();
        _r2TextKr.color = _blue;
        if (DataItem.IsRes(data.itemid))
        {
            _textCount.text =
                "x" +
                GLobal.NumFormat(Mathf.RoundToInt(DataItem.GetResTotal(DataItem.GetResType(data.itemid)) *
                                              _info.sell_count));
        }
        _r1GameObjectTextKr.SetActive(false);
        _r1GameObjectTextMoney.SetActive(false);
        _r2GameObjectTextKr.SetActive(false);
        _r2GameObjectTextMoney.SetActive(false);
        _r2GameObjectTextFree.SetActive(true);
        _mask.SetActive(false);
        if (DataItem.IsBuff(data.itemid))
        {
            HandleBuffItem(data.itemid);
        }
        // A crystal cost above 0 replaces the free label with the crystal icon and the cost times
        // sell_count; for example, 50 × 3 shows 150.
        int crystalCost = Cfg.VipShop.NeedCrystal(_info.id);
        if (crystalCost > 0)
        {
            _r2GameObjectTextKr.SetActive(true);
            _r2GameObjectTextFree.SetActive(false);
            _imgCry.SetActive(true);
            _imgKr.SetActive(false);
            _r2TextKr.text = GLobal.NumFormat(crystalCost * _info.sell_count);
        }
    }
    /// <summary>
    ///  初始化免费部分
    /// </summary>
    private void InitFree2()
    {
        _isDiscount.SetActive(false);
        _isTehui.SetActive(false);
        _textCount.text = "x" + _info.sell_count.ToString();
        _r1GameObjectTextKr.SetActive(false);
        _r1GameObjectTextMoney.SetActive(false);
        _r2GameObjectTextMoney.SetActive(false);
        _r2GameObjectTextKr.SetActive(true);
        _r2GameObjectTextFree.SetActive(false);
        _mask.SetActive(false);
        // The R2 icon below is the config item from GetBuyItemId, not the sold item, and the price
        // text is always "  1".
        int itemId = Cfg.VipShop.GetBuyItemId(_info.id); //资源1 是前提条件  
        // These checks match InitItem and run in the same order, so a later match wins.
        if (_info.sell_itemid == 18) //购买小怪
        {
            _textCount.text = "x" + GLobal.NumFormat(data.count);
        }
        if (DataItem.IsRes(data.itemid))
        {
            _textCount.text = "x" + GLobal.NumFormat(
                                  Mathf.RoundToInt(DataItem.GetResTotal(DataItem.GetResType(data.itemid))));
        }
        if (_info.sell_itemid == 301) // 短期战船 1小时量
        {
            _textCount.text = "x" + GLobal.NumFormat(Uinfo.Instance.Soldier.Get1hourCount());
        }
        _imgKr.gameObject.SetActive(true);
        _imgCry.gameObject.SetActive(false);
        _r2ImageKr.sprite = Cfg.Item.GetItemIcon3(itemId);
        _r2TextKr.text = "  1";
        if (DataItem.IsBuff(data.itemid))
        {
            HandleBuffItem(data.itemid);
        }
    }
    //显示BUFF的时间接口写在这里
    public void HandleBuffItem(int itemid)
    {
        //获取buff过期时间
        _textCount.gameObject.SetActive(false);
        _r1GameObjectTextMoney.SetActive(true);
        _r1TextMoney.gameObject.SetActive(true);
        // endts stays 0 for item ids other than 13004, 13005, 13006 and 61, and for buffs whose
        // end_ts is not positive. Those cases fall through to the activation text.
        int endts = 0;
        if (itemid == 13005 || itemid == 13006)//感恩基金  登陆基金
        {
            endts = MainContext.GetModule<ServerBuffInfo>().GetBuffInfo((int)E_ServerBuffInfo.gratitude_card).end_ts;
        }
        else if (itemid == 13004)
        {
            endts = MainContext.GetModule<ServerBuffInfo>().GetBuffInfo((int)E_ServerBuffInfo.resource_card).end_ts;
        }
        else if (itemid == 61)
        {
            endts = MainContext.GetModule<ServerBuffInfo>().GetBuffInfo((int)E_ServerBuffInfo.vip_month_card).end_ts;
        }
        if (endts > 0)
        {
            // Hours and minutes are both rounded up from the remaining seconds. For 5400 s, hours
            // is 2 and the text shows 2 hours. For 3000 s, hours is 1, so the text falls back to
            // minutes and shows 50. Exactly 3600 s shows 60 minutes.
            double m_remainTime = endts - TimeManager.ServerTimestamp;
            int hours = Mathf.CeilToInt((float)m_remainTime / 3600f);
            int min = Mathf.CeilToInt((float)m_remainTime / 60f);
            if (hours > 1)
                _r1TextMoney.text = string.Format(Lang.Get("剩余{0}小时"), hours);
            else
                _r1TextMoney.text = string.Format(Lang.Get("剩余{0}分钟"), min);
        }
        else
        {
            // 最初显示
            if (itemid == 61)
            {
                // Item 61 shows a 12-hour activation. Every other buff item shows one day.
                _r1TextMoney.text = Lang.Get("激活{0}小时", 12);//月卡12个小时
            }
            else
            {
                _r1TextMoney.text = Lang.Get("激活一天");
            }
        }
    }

}
