/*
 * Shows a purchase dialog for one VIP shop entry and wires its buy buttons. OnShow stores the
 * server entry and its config row, then SetMain picks one of two panels by entry type: Main_01 for
 * gift packs, or Main_02 for items and resources. InitMain1 fills the gift list and one of three
 * footers: in-game currency, real money, or a VIP-level lock. InitMain2 fills labels, then
 * InitButton and SetButton wire the buttons. _info, _data and _useCount are shared by every button
 * closure, so OnShow must run before any panel method, and SetButton is re-run on every quantity
 * change to rebuild labels, price and the buy listener around the new count.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 非体力装备类购买
/// </summary>
public class _D_BuyMallItem : Dialog
{
    /// <summary>
    /// Scrolling list under Main_01 that holds one _GiftItem row per gift entry; created in InitRef
    /// and refilled by InitMain1.
    /// </summary>
    private ListView _list;

    [Tooltip("礼包类")] private GameObject _main1;

    [Tooltip("道具资源类")] private GameObject _main2;

    private Text _main1TextTitle;
    private Text _main1TextPriceWithDis;
    private Button _main1BtnRmbBuy;
    private Button _main1BtnKrBuy;
    private Text _main1Kr;
    private Text _main1KrDis;
    private GameObject _main1Dis;
    private Text _main1DisCount;

    private Text _main2Title;
    private Text _main2Count;
    private Image _main2Icon;
    private Text _main2Desc;
    private GameObject _btnNum;
    private Button _main2Reduce10;
    private Button _main2Add10;
    private Button _main2Reduce1;
    private Button _main2Add1;
    private Text _main2TUseCount;
    private Button _buttonCry;
    private Button _buttonKr;
    private Button _buttonFree;
    private Text _txtLevel;
    private Text _main2Cry;
    private Text _main2Price;
    private Text _main2NewText;
    private Text _main2PriceWithDis;
    private Image _mask;
    private Image _imageKr;
    private Image _imageItem;
    /// <summary>
    /// Text color used for the crystal amount on the crystal button.
    /// </summary>
    private readonly Color _blue = new Color(135f / 255f, 231f / 255f, 255f / 255f);
    /// <summary>
    /// Text color used for the plain and discounted price labels on the Main_02 buy button.
    /// </summary>
    private readonly Color _yellow = new Color(255f / 255f, 204f / 255f, 0f);

    /// <summary>
    /// Server-side state of the entry being shown (type, buy counters, discount flag); set by
    /// OnShow and read by every panel method and button closure.
    /// </summary>
    private P_VipShopInfo _info;
    /// <summary>
    /// Quantity the player has chosen on the Main_02 counter; the +/- listeners change it and pass
    /// it to SetButton, and the minus buttons keep it at 1 or more.
    /// </summary>
    private int _useCount;
    /// <summary>
    /// Config row for _info.id, looked up in OnShow; supplies name, item id, prices and gift
    /// contents.
    /// </summary>
    private cfg_vip_shop _data;

    /// <summary>
    /// Item ids for which SetButton calls HandleBuffItem, replacing the quantity counter with an
    /// activate/renew label.
    /// </summary>
    private readonly int[] _buffItem = new[]
    {
        13004,
        13005,
        13006,
    };

    public override bool IsFullScreen()
    {
        return false;
    }

    /// <summary>
    /// Relies on _list having been created by InitRef.
    /// </summary>
    protected override void OnCreate()
    {
        _list.Clear();
    }

    protected override void InitRef()
    {
        _main1 = transform.Find<Transform>("Main_01").gameObject;
        _main2 = transform.Find<Transform>("Main_02").gameObject;
        _main1TextTitle = transform.FindText("Main_01/Text_Title");
        _main1TextPriceWithDis = transform.FindText("Main_01/Button_Buy/TextPriceWithDis");
        _main1BtnRmbBuy = transform.FindButton("Main_01/Button_Buy");
        _main1BtnKrBuy = transform.FindButton("Main_01/Button");
        _main1Kr = transform.FindText("Main_01/Button/TextKr");
        _main1KrDis = transform.FindText("Main_01/Button/TextKrDis");
        _main1Dis = transform.Find<Image>("Main_01/ImageIcon").gameObject;
        _main1DisCount = transform.Find<Text>("Main_01/ImageIcon/Text");

        _main2Title = transform.FindText("Main_02/Text_Title");
        _main2Count = transform.Find<Text>("Main_02/IconInf/Text_Count");
        _main2Icon = transform.Find<Image>("Main_02/IconInf/Icon/Image");
        _main2Desc = transform.FindText("Main_02/IconInf/TextDesc");
        _main2Reduce10 = transform.FindButton("Main_02/ButtonNub/ButtonR10");
        _main2Add10 = transform.FindButton("Main_02/ButtonNub/ButtonA10");
        _main2Reduce1 = transform.FindButton("Main_02/ButtonNub/ButtonR1");
        _main2Add1 = transform.FindButton("Main_02/ButtonNub/ButtonA1");
        _main2TUseCount = transform.FindText("Main_02/ButtonNub/TextUseCount");
        _buttonCry = transform.FindButton("Main_02/Button_01");
        _buttonKr = transform.FindButton("Main_02/Button_02");
        _buttonFree = transform.FindButton("Main_02/Button_03");
        _main2Cry = transform.FindText("Main_02/Button_01/TextCry");
        _main2Price = transform.FindText("Main_02/Button_02/TextPrice");
        _main2NewText = transform.FindText("Main_02/Button_02/TextNew");
        _main2PriceWithDis = transform.FindText("Main_02/Button_02/TextPriceWithDis");
        _btnNum = transform.Find<Transform>("Main_02/ButtonNub").gameObject;
        _mask = transform.Find<Image>("Main_02/Button_02/Mask");
        _imageKr = transform.Find<Image>("Main_02/Button_02/ImageKr");
        _imageItem = transform.Find<Image>("Main_02/Button_01/Image");

        _txtLevel = transform.Find<Text>("Main_01/TextBuyLevel");


        var main1Root = transform.Find<Transform>("Main_01/Scroll View");
        // Each row the list creates is a _GiftItem, matching the type InitMain1 passes to AddItem.
        _list = ListView.Create<_GiftItem>(main1Root);
    }

    /// <summary>
    /// Entry point after the dialog is shown. The counter starts at 1 here, but InitMain2 may
    /// override it for some types.
    /// </summary>
    public void OnShow(P_VipShopInfo info)
    {
        _info = info;
        _useCount = 1;
        _data = Cfg.VipShop.GetData(_info.id);

        // The panel is chosen from the server entry's type, not from the config row.
        SetMain(info.type);
    }

    private void SetMain(int type = -1)
    {
        // Types 1, 5 and -1 are gift packs on Main_01; every other type uses Main_02. The -1
        // default only applies when no type is passed.
        switch (type)
        {
            case 1:
            case 5:
            case -1:
                _main1.SetActive(true);
                _main2.SetActive(false);
                InitMain1();
                break;
            default:
                _main1.SetActive(false);
                _main2.SetActive(true);
                InitMain2();
                break;
        }
    }


    public void InitMain1()
    {
        _main1TextTitle.text = _data.name;
        
        // Type 1 is bought with in-game currency. The full price (max_gold) and the reduced price
        // (reduce_buy_gold) are shown side by side.
        if (_info.type == 1)
        {
            _main1Dis.SetActive(false);
            _main1BtnRmbBuy.gameObject.SetActive(false);
            _main1BtnKrBuy.gameObject.SetActive(true);
            _txtLevel.gameObject.SetActive(false);
            _main1Kr.text = _data.max_gold.ToString();
            _main1KrDis.text = _data.reduce_buy_gold.ToString();

            _main1BtnKrBuy.onClick.SetListener(() =>
            {
                // The check uses the reduced price, which is the amount the purchase is charged at
                // here; on success the dialog closes through the callback.
                if (ItemHelper.IsCountEnough(10, _data.reduce_buy_gold))
                {
                    Singleton<VipShopInfo>.Instance.BuyItem(
                        _info.id, 1, Close);
                }
            });
        }
        else if (_info.type == 5)
        {
            _main1Dis.SetActive(true);
            _main1BtnRmbBuy.gameObject.SetActive(true);
            _main1BtnKrBuy.gameObject.SetActive(false);
            _txtLevel.gameObject.SetActive(false);

            // Real-money pack: the payment config id is the shop id plus 20000, and the RPC below
            // subtracts 20000 again to send the shop id.
            cfg_payment cfg = Cfg.Payment.GetData(_data.id + 20000);
            P_Pay data = new P_Pay
            {
                _id = cfg.id,
                _name = cfg.name,
                _price = PayConfig.GetPrice(cfg.id),
                _desc = cfg.desc,
            };

            // Integer discount percentage from full versus reduced price. For example, max_gold
            // 200 and reduce_buy_gold 150 give (50 * 100) / 200 = 25, shown as "-25%"; a max_gold
            // of 0 would divide by zero.
            var numDis = (_data.max_gold - _data.reduce_buy_gold) * 100 / _data.max_gold;
            _main1DisCount.text = string.Format(Lang.Get("特惠-{0}%"), numDis);
            _main1TextPriceWithDis.text = data._price;

            _main1BtnRmbBuy.onClick.SetListener(
                () =>
                {
                    var pl = PlatformSdk.GetInstance();

                    // The server returns an order id first; only then is the platform payment
                    // started with that id, and the dialog closes right after handing off to the
                    // SDK.
                    Rpc.SendWithTouchBlocking<int>("buyVipShopRMBGift",
                        Json.ToJsonString(new object[] {pl.getPlatformName(),0,data._id - 20000}),
                        (orderId) =>
                        {
                            P_PaymentSendData sendData = SdkHelper.CreatePayData(orderId.ToString(), data._id.ToString(), data.GetName(), 0, 1);
                            pl.DoPay(sendData);
                            Close();
                        });
                });
        }
        else
        {
            _main1Dis.SetActive(false);
            _txtLevel.gameObject.SetActive(true);
            _main1BtnKrBuy.gameObject.SetActive(false);
            _main1BtnRmbBuy.gameObject.SetActive(false);
            // Any other gift type is locked by VIP level: GetIntimacy gives the required VIP
            // level, and no buy button is shown.
            int needExp = Cfg.VipShop.GetIntimacy(_info.id, 4);
            // Shop experience still missing for that level. For example, if GetExp returns 500 and
            // shop_exp is 320, the text asks for 180 more; the value can be zero or negative once
            // the level is reached.
            int needExpForVip = Cfg.Vip.GetExp(needExp) - Singleton<VipShopInfo>.Instance.GetShopInfo().shop_exp;
                

            _txtLevel.text = string.Format(Lang.Get("VIP{0}级可购买该礼包"), needExp) + "\n" +
                             string.Format(Lang.Get("充值{0}氪晶可立刻提升VIP到{1}级"), needExpForVip, needExp); 
        }

        // gift_contents is a comma-separated list and each piece is handed unparsed to a row's
        // Refresh. An empty string still splits into one empty piece and produces one row.
        var gifts = _data.gift_contents.Split(',');

        // Cleared first so that reopening the dialog does not append rows to the previous pack's
        // list.
        _list.Clear();
        foreach (var s in gifts)
        {
            _list.AddItem<_GiftItem>().Refresh(s);
        }
    }

    /// <summary>
    /// Fills the Main_02 panel: title, icon, description and quantity label, then delegates button
    /// setup to InitButton and, for type 3, SetButton.
    /// </summary>
    public void InitMain2()
    {
        var item = ItemForShow.Create(_data.itemid, _data.count);
        _main2Title.text = _data.name;
        

        // Types 7 and 2 use the server's sell_count as the amount, while the counter text below
        // still starts at 1.
        _useCount = _info.type == 7 || _info.type == 2
            ? _info.sell_count
            : 1;
        _main2Count.text = string.Format(Lang.Get("{0}x{1}"), item.GetName(), _useCount);
        _main2TUseCount.text = 1.ToString();
        if (DataItem.IsRes(_data.itemid))
        {
            // For resource items the label shows the resource total times sell_count, rounded to
            // an int, replacing the label set just above.
            var buyItem = DataItem.GetResTotal(DataItem.GetResType(_data.itemid)) * _info.sell_count;
            _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), Mathf.RoundToInt(buyItem));
        }
        _main2Icon.sprite = item.GetIcon();
        _main2Desc.text = _data.desc;
        
        // A discount hint is appended only while discounted buys remain (max_buy above
        // reduce_buy). Otherwise, when discounts are off and the config reports a discount for the
        // player's shop level, a hint about raising VIP level is shown instead.
        if (_info.enable_reduce == 1 && _info.max_buy - _info.reduce_buy > 0)
        {
            _main2Desc.text += string.Format("\n" + Lang.Get("<Color=#00ff00ff>还可{0}氪晶购买{1}次</Color>"),
                _data.reduce_buy_gold, _info.max_buy - _info.reduce_buy);
        }
        else if (_info.enable_reduce == 0 &&
                 Cfg.VipShop.IsDiscount(_info.id, Singleton<VipShopInfo>.Instance.GetShopInfo().shop_level))
        {
            _main2Desc.text += string.Format("\n" + Lang.Get("<Color=#00ff00ff>提升VIP等级享受更多打折次数</Color>"));
        }

        InitButton();


        // Runs after InitButton so the type-3 counter listeners exist before the first price and
        // buy button are drawn for a quantity of 1.
        if (_info.type == 3)
        {
            SetButton(_info.type, 1);
        }
    }

    /// <summary>
    /// Chooses the button layout by entry type. Free types hide the counter and go straight to
    /// SetButton, type 3 wires a counter capped by MaxBuyCount, and type 4 wires a counter capped
    /// by how many exchange items the bag holds.
    /// </summary>
    private void InitButton()
    {
        var free = Cfg.VipShop.IsFreeItem(_info.type);
        _btnNum.SetActive(!free);
        if (free)
        {
            // Free entries are bought as one block of max_buy units, passed to SetButton as type
            // 2.
            SetButton(2, _info.max_buy);
        }
        else if (_info.type == 3)
        {
            // Upper bound for the type-3 counter, read once when the buttons are wired; sell item
            // 19 is limited to a single unit.
            var maxCount = (int) Singleton<VipShopInfo>.Instance.MaxBuyCount;
            if (_info.sell_itemid == 19)
            {
                maxCount = 1;
            }

            _main2Add1.onClick.SetListener(() =>
            {
                // +1 is ignored at the cap, while +10 below clamps to the cap. For example, with
                // cap 25 and count 20, +1 gives 21, but +10 gives 25.
                if (_useCount + 1 > maxCount) return;
                _useCount += 1;
                _main2TUseCount.text = _useCount.ToString();
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), _useCount);
                // Each change re-runs SetButton so the price and the buy listener use the new
                // count.
                SetButton(3, _useCount);
            });

            _main2Add10.onClick.SetListener(() =>
            {
                if (_useCount + 10 > maxCount)
                {
                    _useCount = maxCount;
                }
                else
                {
                    _useCount += 10;
                }

                _main2TUseCount.text = _useCount.ToString();
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), _useCount);
                SetButton(3, _useCount);
            });

            _main2Reduce1.onClick.SetListener(() =>
            {
                _useCount -= 1;
                // Going below 1 snaps back to 1, so the type-3 counter never reaches 0 through
                // these buttons.
                if (_useCount <= 0) _useCount = 1;
                _main2TUseCount.text = _useCount.ToString();
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), _useCount);
                SetButton(3, _useCount);
            });

            _main2Reduce10.onClick.SetListener(() =>
            {
                _useCount -= 10;
                if (_useCount <= 0) _useCount = 1;
                _main2TUseCount.text = _useCount.ToString();
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), _useCount);
                SetButton(3, _useCount);
            });
        }
        else if(_info.type == 4)
        {
            // Type 4 is paid with an exchange item; the player's bag count of that item bounds the
            // quantity.
            var buyItem = (int) Singleton<BagInfo>.Instance.GetItemCount(Cfg.VipShop.GetBuyItemId(_info.id));
            // With none of the exchange item in the bag, every buy button and the counter are
            // hidden and no listeners are attached, so nothing can be bought.
            if (buyItem <= 0)
            {
                _btnNum.SetActive(false);
                _buttonCry.gameObject.SetActive(false);
                _buttonKr.gameObject.SetActive(false);
                _buttonFree.gameObject.SetActive(false);
                return;
            }

            SetButton(4, 1);

            _main2Add1.onClick.SetListener(() =>
            {
                _useCount += 1;
                // Cap is the smaller of bag count and MaxBuyCount, recomputed on every click.
                // Unlike type 3, the count is incremented first and then clamped, so +1 at the cap
                // keeps the count at the cap.
                var maxCount = Mathf.Min(buyItem, Singleton<VipShopInfo>.Instance.MaxBuyCount);
                
                if (_useCount >= maxCount)
                {
                    _useCount =(int) maxCount;
                }

                _main2TUseCount.text = _useCount.ToString();
                SetButton(4, _useCount);
            });

            _main2Add10.onClick.SetListener(() =>
            {
                _useCount += 10;
                var maxCount = Mathf.Min(buyItem, Singleton<VipShopInfo>.Instance.MaxBuyCount);
                if (_useCount >= maxCount)
                {
                    _useCount = (int) maxCount;
                }

                _main2TUseCount.text = _useCount.ToString();
                SetButton(4, _useCount);
            });

            _main2Reduce1.onClick.SetListener(() =>
            {
                _useCount -= 1;
                if (_useCount <= 0) _useCount = 1;
                _main2TUseCount.text = _useCount.ToString();
                SetButton(4, _useCount);
            });

            _main2Reduce10.onClick.SetListener(() =>
            {
                _useCount -= 10;
                if (_useCount <= 0) _useCount = 1;
                _main2TUseCount.text = _useCount.ToString();
                SetButton(4, _useCount);
            });
        }
    }

    /// <summary>
    /// Draws the buy buttons and price for one quantity and registers a listener that captures that
    /// count and price. The three type blocks are separate ifs, so a type that IsFreeItem accepts
    /// and that is also 3 or 4 runs both blocks.
    /// </summary>
    private void SetButton(int type, int count)
    {
        if (Cfg.VipShop.IsFreeItem(type))
        {
            var id = Cfg.VipShop.NeedCrystal(_info.id);
            // NeedCrystal returning 0 or -1 means no crystal cost, so only the free button is
            // shown.
            if (id == 0 || id == -1)
            {
                _buttonCry.gameObject.SetActive(false);
                _buttonKr.gameObject.SetActive(false);
                _buttonFree.gameObject.SetActive(true);
                _buttonFree.onClick.SetListener(() =>
                {
                    if (count > 0)
                    {
                        Singleton<VipShopInfo>.Instance.BuyItem(
                            _info.id, count, Close);
                    }
                    else
                    {
                        Alert.Ok(Lang.Get("数量不正确！"));
                    }
                });
            }
            else
            {
                _buttonKr.gameObject.SetActive(false);
                _buttonFree.gameObject.SetActive(false);
                _buttonCry.gameObject.SetActive(true);
                // Crystal cost comes from reduce_buy_gold times the server's sell_count; the count
                // argument does not change it.
                var num = _data.reduce_buy_gold * _info.sell_count;
                _imageItem.sprite = Cfg.Item.GetItemIcon3(2);
                _main2Cry.text = GLobal.NumFormat(num);
                _main2Cry.color = _blue;
                _buttonCry.onClick.SetListener(() =>
                {
                    if (count > 0)
                    {
                        // With enough crystals the item is bought with no close callback;
                        // otherwise the resource jump dialog opens for the missing amount. The
                        // dialog closes in both cases.
                        if (Singleton<ResInfo>.Instance.TotalCrystal >= num)
                        {
                            Singleton<VipShopInfo>.Instance.BuyItem(
                                _info.id, count, null);
                        }
                        else
                        {
                            DialogManager.Show<_D_JumpConfirm>().DoRes(ResType.Crystal, num);
                        }

                        Close();
                    }
                    else
                    {
                        Alert.Ok(Lang.Get("数量不正确！"));
                    }
                });
            }
        }

        if (type == 3)
        {
            // Total crystal-shop price for count units; computed below and captured by the buy
            // listener.
            var price = 0;
            _buttonCry.gameObject.SetActive(false);
            _buttonFree.gameObject.SetActive(false);
            _buttonKr.gameObject.SetActive(true);
            _main2NewText.gameObject.SetActive(false);
            _btnNum.SetActive(true);

            // Resource, special-id and hourly-soldier items each rewrite the amount label as a
            // per-unit amount times count; when more than one applies, the later assignment is the
            // one shown.
            if (DataItem.IsRes(_data.itemid))
            {
                var buyItem = DataItem.GetResTotal(DataItem.GetResType(_data.itemid));
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), Mathf.RoundToInt(buyItem) * count);
            }

            if (_info.sell_itemid == 18 || _info.sell_itemid == 19 || _info.sell_itemid == 13015)
            {
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), _data.count * count);
            }
            if (_info.sell_itemid == 301)
            {
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), Singleton<SoldierInfo>.Instance.Get1hourCount() * count);
            }

            // Item 19 is a single-unit purchase, so the counter is hidden again after being shown
            // above.
            if (_info.sell_itemid == 19)
            {
                _btnNum.SetActive(false);
            }
            if (_info.enable_reduce == 1)//打折活动
            {
                _mask.gameObject.SetActive(true);
                _imageKr.gameObject.SetActive(true);
                _main2Price.gameObject.SetActive(true);
                var reduceBuy = _info.reduce_buy; // 已购买数量
                var surReduceBuy = _info.max_buy - reduceBuy; //剩余数量
                
                // Discounted buys remain: every unit starts at the reduced price, and _main2Price
                // shows the full price for comparison.
                if (surReduceBuy > 0) // 还可以购买几次以低价格
                {
                    price = _data.reduce_buy_gold * count;
                    _main2Price.text = (_data.max_gold * count).ToString();
                    _main2Price.color = _yellow;
                    _main2PriceWithDis.color = _yellow;
                    // The whole quantity fits in the remaining discounted buys, so the price is
                    // simply reduce_buy_gold * count.
                    if (count <= surReduceBuy) //购买量小于= 打折可以购买的量
                    {
                        _main2PriceWithDis.text = (_data.reduce_buy_gold * count).ToString();
                    }
                    else
                    {
                        // Units beyond the discounted quota pay an extra that grows by gold_inc
                        // each unit until it reaches the full gap to max_gold. Example: reduce
                        // 100, max 200, inc 50, 2 discounted left, count 5. The base is 500, the
                        // extra over 3 units is times = 2, giving 50 + 100, then 1 * 100, for a
                        // total of 750 (units 100, 100, 150, 200, 200).
                        var surDiscountBuy = count - surReduceBuy; // 需要计算原价的量
                        var times = (_data.max_gold - _data.reduce_buy_gold) / _data.gold_inc; //递增次数
                        var times1 = surDiscountBuy - times;
                        if (times1 > 0)
                        {
                            for (int i = 0; i < times; i++)
                            {
                                price = price + _data.gold_inc * (i + 1);
                            }

                            price = price + times1 * (_data.max_gold - _data.reduce_buy_gold);
                        }
                        else
                        {
                            for (int i = 0; i < surDiscountBuy; i++)
                            {
                                price = price + _data.gold_inc * (i + 1);
                            }
                        }

                        _main2PriceWithDis.text = price.ToString();
                    }
                }
                else
                {
                    price = 0;
                    // No discounted buys left: the steps remaining before full price are the total
                    // step count minus normal_buy. Example: reduce 100, max 200, inc 50,
                    // normal_buy 0, count 3 gives 2 steps: 150 + 200, then 1 * 200, for a total of
                    // 550. With normal_buy 1 each unit costs 200.
                    var haveBuyTimes = ((_data.max_gold - _data.reduce_buy_gold) / _data.gold_inc) - _info.normal_buy;
                    var newBuyTimes = count - haveBuyTimes; // 新购买的次数
                    if (newBuyTimes > 0)
                    {
                        for (int i = 0; i < haveBuyTimes; i++)
                        {
                            price = price + _data.reduce_buy_gold + _data.gold_inc * _info.normal_buy + _data.gold_inc * (i + 1);
                        }
                        price = price + newBuyTimes * (_data.max_gold);
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            price = price + _data.reduce_buy_gold + _data.gold_inc * _info.normal_buy + _data.gold_inc * (i + 1);
                        }    
                    }
                    // Forces a zero total for a zero quantity, whatever the loops added.
                    if (count == 0)
                    {
                        price = 0;
                    }
                    _main2Price.text = (_data.max_gold * count).ToString();
                    _main2Price.color = _yellow;
                    _main2PriceWithDis.text = price.ToString();
                }
            }
            else //非打折活动
            {
                // Without a discount every unit costs max_gold, and the full-price strike elements
                // are hidden.
                price = _data.max_gold * count;
                _mask.gameObject.SetActive(false);
                _imageKr.gameObject.SetActive(false);
                _main2Price.gameObject.SetActive(false);
                _main2PriceWithDis.text = price.ToString();
                _main2PriceWithDis.color = _yellow;

                // Buff items get the activate/renew label and lose the counter; for them count
                // stays at the value passed in.
                foreach (var id in _buffItem)
                {
                    if (id == _data.itemid)
                    {
                        HandleBuffItem(_data.itemid);
                    }
                }
            }

            // The listener captures this call's count and price; a later SetButton call registers
            // a new listener with updated values. A count of 0 or less shows an error instead of
            // buying.
            _buttonKr.onClick.SetListener(() =>
            {
                if (count > 0)
                {
                    // The affordability check uses the computed total price, not max_gold times
                    // count.
                    if (ItemHelper.IsCountEnough(10, price))
                    {
                        if (_info.sell_itemid == 13005)
                        {
                            // For item 13005, an active buff 1002 that came from item 13006
                            // triggers a yes/no confirmation first. The purchase callback closes
                            // the dialog and refreshes server buffs.
                            var buff = MainContext.GetModule<ServerBuffInfo>().GetBuffInfo(1002);
                            //如果已经有高级征兵动员，购买征兵动员将覆盖原有增益，时间将重置，是否继续购买
                            if (buff.end_ts > 0 && buff.itemid == 13006)
                            {
                                var alert = Alert.YesNo(Lang.Get("已经存在高级征兵动员，购买征兵动员将覆盖原有增益，时间将重置，是否继续购买?"));
                                alert.SetYesCallback(() =>
                                {
                                    Singleton<VipShopInfo>.Instance.BuyItem(
                                        _info.id, count, () =>
                                        {
                                            Close();
                                            Singleton<ServerBuffInfo>.Instance.Refresh();
                                        });
                                    alert.Close();
                                }).SetNoCallback(() =>
                                {
                                    alert.Close();
                                });
                            }
                            else
                            {
                                Singleton<VipShopInfo>.Instance.BuyItem(
                                    _info.id, count, Close);
                            }
                        }
                        else
                        {
                            Singleton<VipShopInfo>.Instance.BuyItem(
                                _info.id, count, Close);
                        }
                    }
                }
                else
                {
                    Alert.Ok(Lang.Get("数量不正确！"));
                }
            });
        }

        // Type 4 shows the exchange item's icon on the crystal button, and the amount text there
        // is the chosen count.
        if (type == 4)
        {
            _buttonCry.gameObject.SetActive(true);
            _buttonKr.gameObject.SetActive(false);
            _buttonFree.gameObject.SetActive(false);
            _main2NewText.gameObject.SetActive(false);

            var tt = Cfg.VipShop.GetBuyItemId(_info.id);
            _imageItem.sprite = Cfg.Item.GetItemIcon3(tt);
            _main2Cry.text = count.ToString();

            foreach (var id in _buffItem)
            {
                if (id == _data.itemid)
                {
                    HandleBuffItem(_data.itemid);
                }
            }
            // Two resource checks run in a row; the second rewrites the label as the rounded total
            // times count, so it replaces the floored total set by the first.
            if (DataItem.IsRes(_data.itemid))
            {
                var item = ItemForShow.Create(_data.itemid, _data.count);
                var itemCount = Mathf.FloorToInt(DataItem.GetResTotal(DataItem.GetResType(_data.itemid)));
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), item.GetName(), itemCount);
            }
            if (DataItem.IsRes(_data.itemid))
            {
                var buyItem = DataItem.GetResTotal(DataItem.GetResType(_data.itemid));
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), Mathf.RoundToInt(buyItem) * count);
            }
            if (_info.sell_itemid == 18)
            {
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), _data.count * count);
            }
            if (_info.sell_itemid == 301)
            {
                _main2Count.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_data.itemid), Singleton<SoldierInfo>.Instance.Get1hourCount() * count);
            }

            _buttonCry.onClick.SetListener(() =>
            {
                if (count > 0)
                {
                    Singleton<VipShopInfo>.Instance.BuyItem(
                        _info.id, count, Close);
                }
                else
                {
                    Alert.Ok(Lang.Get("数量不正确！"));
                }
            });
        }
    }

    /// <summary>
    /// Replaces the quantity counter with a label saying whether buying activates a new buff or
    /// extends one already running. It decides by the buff end time from the server buff module.
    /// </summary>
    public void HandleBuffItem(int itemid)
    {
        _btnNum.SetActive(false);
        _main2NewText.gameObject.SetActive(true);
        var ts = 0;
        // Items 13005 and 13006 both map to buff 1002, 13004 to buff 1001, and 61 to buff 1003.
        // Any other id leaves ts at 0 and gets the activation text.
        if (itemid == 13005 || itemid == 13006)
        {
            ts = MainContext.GetModule<ServerBuffInfo>().GetBuffInfo(1002).end_ts;
        }
        else if (itemid == 13004)
        {
            ts = MainContext.GetModule<ServerBuffInfo>().GetBuffInfo(1001).end_ts;
        }
        else if(itemid == 61)
        {
            ts = MainContext.GetModule<ServerBuffInfo>().GetBuffInfo(1003).end_ts;
        }

        // A positive end time means the buff is already running, so the renew wording is used.
        // Item 61 uses the hours text with 12; the others use the one-day text.
        if (ts > 0)
        {
            if (itemid == 61)
            {
                _main2NewText.text = Lang.Get("续费{0}小时", 12);
            }
            else
            {
                _main2NewText.text = Lang.Get("续费一天");
            }
        }
        else
        {
            if (itemid == 61)
            {
                _main2NewText.text = Lang.Get("激活{0}小时", 12);
            }
            else
            {
                _main2NewText.text = Lang.Get("激活一天");
            }
        }
    }
}
