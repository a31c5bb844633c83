/*
 * Shows the remains shop tab: a banner with the shop level, an experience bar and the next unlock,
 * a sorted list of goods, and the shop refresh controls. OnShow scrolls to the top and calls the
 * parameterless Refresh. The RemainsShopChange event calls the same method, so each shop change
 * rebuilds the whole view from the RemainShopInfo singleton. Refresh(data) stores the display
 * config in _data, and the refresh button later sends that config's id with its request. Each
 * SellItem row keeps its own entry id and shop info, and sends its own buy request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _RemainsShop : TabViewBase
{

    private ScrollRect _scroll;

    /// <summary>
    /// Four banner backgrounds. Refresh shows at most one of them, picked by the last digit of the
    /// display id.
    /// </summary>
    private Image[] _titleBg;

    private Text _title;

    private Slider _slider;

    private Text _exp;

    private GameObject _nextUnlock;

    private Image _nextIcon;

    private Image _nextIconQua;

    private Button _nextBtn;

    private Text _tip;

    private ListView _list;

    private Button _refresh;

    private GameObject _costObj;
    private Text _cost;

    private Text _leftTimes;

    /// <summary>
    /// Display config from the last Refresh. The refresh button reads its id, so OnShow must run
    /// Refresh before that button can be clicked.
    /// </summary>
    private cfg_remain_display _data;
    /// <summary>
    /// Reused buffer of shop entry ids. Every Refresh clears it, refills it and sorts it.
    /// </summary>
    private List<int> _sellOrder;

    public override void OnCreate()
    {
        _titleBg = new Image[4] {
            transform.Find<Image>("Banner_01/Img_1", true),
            transform.Find<Image>("Banner_01/Img_2", true),
            transform.Find<Image>("Banner_01/Img_3", true),
            transform.Find<Image>("Banner_01/Img_4", true),
        };
        _title = transform.Find<Text>("Banner_01/Text_title", true);
        _tip = transform.Find<Text>("Banner_01/Text_tip", true);
        _exp = transform.Find<Text>("Banner_01/Slider/Text_exp", true);
        _nextIcon = transform.Find<Image>("Banner_01/Icon/Img_icon", true);
        _nextIconQua = transform.Find<Image>("Banner_01/Icon/Img_qua", true);
        _nextBtn = transform.Find<Button>("Banner_01/Icon/Img_icon", true);
        _nextUnlock = transform.Find("Banner_01/Icon").gameObject;
        _scroll = transform.Find<ScrollRect>("Scroll View", true);
        _slider = transform.Find<Slider>("Banner_01/Slider", true);
        // Rows are SellItem instances created under the scroll view. Refresh clears them and adds
        // one row per entry id.
        _list = ListView.Create<SellItem>(transform.Find("Scroll View"));
        _sellOrder = new List<int>(6);
        _costObj = transform.Find("Banner_02/Obj_cost").gameObject;
        _refresh = transform.Find<Button>("Banner_02/Btn_refresh", true);
        _cost = transform.Find<Text>("Banner_02/Obj_cost/Text_01", true);
        _leftTimes = transform.Find<Text>("Banner_02/Text_leftTimes", true);
        // Reads the current day count and its refresh cost when clicked. The request is sent only
        // if ItemHelper reports enough of item 14017 for that cost. When the count is short,
        // nothing happens here.
        _refresh.onClick.AddListener(() =>
        {
            int day = Singleton<RemainShopInfo>.Instance.GetDayCount();
            int cost = Cfg.FuncAttr.GetRemainShopCost(day);
            if(ItemHelper.IsCountEnough(14017, cost))
            {
                Singleton<RemainShopInfo>.Instance.RefreshRemainShop(_data.id, null);
            }
            
        });
        base.OnCreate();
    }

    public override void InitEventListener()
    {
        base.InitEventListener();
        EventCenter.Instance.RemainsShopChange.AddListener(Refresh);
    }

    public override void ClearEventListener()
    {
        base.ClearEventListener();
        EventCenter.Instance.RemainsShopChange.RemoveListener(Refresh);
    }

    public override void OnShow()
    {
        base.OnShow();
        // Shows the list from its first row each time the tab opens.
        _scroll.verticalNormalizedPosition = 1f;
        Refresh();
    }

    private void Refresh()
    {
        // The display config is chosen by the shop's type, not by any id stored on this tab.
        P_RemainShop shopInfo = Singleton<RemainShopInfo>.Instance.GetShopInfo();
        cfg_remain_display displayData = Cfg.Remains.GetDisplayDataById(shopInfo.type);
        Refresh(displayData);
    }

    public void Refresh(cfg_remain_display data)
    {
        _data = data;
        P_RemainShop shopInfo = Singleton<RemainShopInfo>.Instance.GetShopInfo();
        for (int i = 0; i < _titleBg.Length; i++)
        {
            // Exactly one background is active when id % 10 is 1 to 4. For example, id 23 gives 3
            // - 1 = 2, which shows Img_3. A last digit of 0 or above 4 shows none.
            _titleBg[i].gameObject.SetActive(data.id % 10 - 1 == i);
        }
        
        int maxLv = Cfg.RemainShop.GetPoolMaxLv(data.id);

        _title.text = string.Format(Lang.Get("探索等级 Lv.{0}"), shopInfo.shop_level);
        cfg_remain_pool curPool = Cfg.RemainShop.GetDataByLv(shopInfo.shop_level,false);

        // The tip depends only on whether the shop level equals the pool's max level. It does not
        // check experience.
        if (maxLv == shopInfo.shop_level)
        {
            _tip.text = Lang.Get("探索等级已到满级，已解锁全部遗迹");
        }
        else
        {
            _tip.text = Lang.Get("等级越高，遗迹种类越多，高品质几率越高");
        }


        // MAX is shown only when the shop is at max level and its experience has reached that
        // level's requirement. Otherwise the bar is a ratio.
        if (maxLv == shopInfo.shop_level && shopInfo.shop_exp >= curPool.exp)
        {
            _exp.text = string.Format(Lang.Get("MAX"));
            _slider.value = 1;
        }
        else
        {
            _exp.text = string.Format(Lang.Get("{0}/{1}"), shopInfo.shop_exp, curPool.exp);
            // The float cast keeps the fraction. For example, 30 of 120 gives 0.25. Integer
            // division would give 0.
            _slider.value = (float)shopInfo.shop_exp / curPool.exp;
        }

        // Asks for the unlock id at the next level. A result of -1 means there is nothing to
        // unlock there.
        int mtid = Cfg.Remains.GetUnlockIdByLv(data.id, shopInfo.shop_level + 1);
        if (mtid == -1 || shopInfo.shop_level == Cfg.RemainShop.GetPoolMaxLv(data.id))
        {
            _nextUnlock.SetActive(false); 
        }
        else
        {
            _nextUnlock.SetActive(true);
            ItemForShow ifs = ItemForShow.Create(600, mtid);
            _nextIcon.sprite = ifs.GetIcon();
            _nextIconQua.color = _ColorConfig.GetQuaColorHSV(ifs.GetQua());
            // The lambda captures this call's mtid, so the preview opens for the unlock shown
            // right now.
            _nextBtn.SetListener(() =>
            {
                DialogManager.Show<_D_RemainsPreview_02>().OnShow(mtid);
            });
        }

        _list.Clear();
        _sellOrder.Clear();
        if (!string.IsNullOrEmpty(shopInfo.items_ids))
        {
            // items_ids is a comma-separated list of entry ids. int.Parse throws on any piece that
            // is not a whole number, and that includes an empty piece from a trailing comma.
            string[] idStr = shopInfo.items_ids.Split(',');
            for (int i = 0; i < idStr.Length; i++)
            {
                int id = int.Parse(idStr[i]);
                _sellOrder.Add(id);
            }
        }

        // Orders entries by quality from highest to lowest, and then by ascending id. For example,
        // qualities 3 and 5 put the quality 5 entry first. Entries of equal quality keep a stable
        // order by id.
        _sellOrder.Sort((int a, int b) =>
        {
            cfg_remain_tactic_shop dataA = Cfg.RemainShop.GetData(a);
            cfg_remain_tactic_shop dataB = Cfg.RemainShop.GetData(b);
            // A quality of -1 in the config means it has not been worked out yet. The quality of
            // the first sold item is written back into the config entry, so later comparisons and
            // refreshes skip parsing it.
            if (dataA.qua == -1)
            {
                var itemA = GlobalUtils.ParseItem(dataA.sell_item)[0];
                ItemForShow ifsA = ItemForShow.Create(itemA.id, itemA.count);
                dataA.qua = ifsA.GetQua();
            }
            if (dataB.qua == -1)
            {
                var itemB = GlobalUtils.ParseItem(dataB.sell_item)[0];
                ItemForShow ifsB = ItemForShow.Create(itemB.id, itemB.count);
                dataB.qua = ifsB.GetQua();
            }
            if (dataA.qua != dataB.qua)
            {
                return dataB.qua - dataA.qua;
            }
            else
            {
                return a - b;
            }
        });

        for (int i = 0; i < _sellOrder.Count; i++)
        {
            SellItem so = _list.AddItem<SellItem>();
            so.Refresh(shopInfo, _sellOrder[i]);
        }

        // Three cases, checked in order. A free item in the shop hides the refresh controls. A day
        // count below 5 shows free refreshes. Anything else shows the paid cost.
        int day = Singleton<RemainShopInfo>.Instance.GetDayCount();
        int cost = Cfg.FuncAttr.GetRemainShopCost(day);
        if (Singleton<RemainShopInfo>.Instance.ShopHasFreeItem())
        {
            _leftTimes.text = string.Empty;
            _costObj.SetActive(false);
            _refresh.gameObject.SetActive(false);
        }
        else if (day < 5)
        {

            // Remaining free refreshes are 5 minus the day count. For example, a day count of 2
            // shows 3.
            _leftTimes.text = string.Format(Lang.Get("剩余免费次数：{0}"), 5 - day);
            _costObj.SetActive(false);
            _refresh.gameObject.SetActive(true);
            _refresh.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Green);
        }
        else
        {
            _leftTimes.text = string.Empty;
            _costObj.SetActive(true);
            // This shows the same cost that the click handler checks against item 14017.
            _cost.text = cost.ToString();
            _refresh.gameObject.SetActive(true);
            _refresh.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Purple);
        }
    }
}

/// <summary>
/// One shop row. It shows the sold item and its price for the shop's current buy count, and sends
/// the buy request for its entry.
/// </summary>
class SellItem : ListItem
{
    private Button _btnDetail;

    private GameObject _discountObj;
    private GameObject _newObj;
    private Text _discountText;

    private Image _icon;

    private Image _qua;

    private Text _count;

    private Text _name;

    private GameObject _costObj;

    private Text _cost;

    /// <summary>
    /// Price of this row after the discount, set by Refresh. A value of 0 or less makes a click buy
    /// at once, with no count check.
    /// </summary>
    private int _costExpand;

    private Button _buy;

    private Text _btnText;

    private int _id;

    /// <summary>
    /// The click handlers read _id and _info when clicked, so they always act on the latest
    /// Refresh.
    /// </summary>
    private P_RemainShop _info;
    private P_Item _sellItem;

    public override void OnCreate()
    {
        _btnDetail = transform.Find<Button>("Btn_bg", true);
        _discountObj = transform.Find("Obj_discount").gameObject;
        _newObj = transform.Find("Obj_new").gameObject;
        _discountText = transform.Find<Text>("Obj_discount/Text_discount", true);
        _icon = transform.Find<Image>("Img_icon",true);
        _qua = transform.Find<Image>("Img_qua",true);
        _count = transform.Find<Text>("Img_icon/Text_count",true);
        _name = transform.Find<Text>("Text_name",true);
        _cost = transform.Find<Text>("Text/Text_cost",true);
        _costObj = transform.Find("Text").gameObject;
        _buy = transform.Find<Button>("Button", true);
        _btnText = transform.Find<Text>("Button/Text", true);

        // A paid purchase checks prompt 38 first. When that prompt is off, the handler checks the
        // count of item 14017 and buys. When it is on, a confirmation opens. Its yes callback
        // closes the dialog, saves the prompt choice, and then checks the count before buying.
        _buy.onClick.AddListener(() =>
        {
            if (_costExpand <= 0)
            {
                Singleton<RemainShopInfo>.Instance.BuyRemainShopItem(_id, _info.type);
            }
            else
            {
                if (!Uinfo.Instance.Prompt.GetValue(38))
                {
                    if (ItemHelper.IsCountEnough(14017,_costExpand))
                    {
                        Singleton<RemainShopInfo>.Instance.BuyRemainShopItem(_id, _info.type);
                    }
                }
                else
                {
                    var ayp = _AlertWithPrompt.YesNo(Lang.Get("确认购买该遗迹吗？"), _costExpand, true, 38);
                    ayp.SetYesCallbackWithPrompt(() =>
                    {
                        ayp.Close();
                        Uinfo.Instance.Prompt.SetPrompt(38, ayp.setPrompt);
                        if(ItemHelper.IsCountEnough(14017,_costExpand))
                        Singleton<RemainShopInfo>.Instance.BuyRemainShopItem(_id, _info.type);
                    });

                }
            }
        });

        // Shows the tip for the first sold item, anchored to the row's background button.
        _btnDetail.onClick.AddListener(() =>
        {
            ItemHelper.ShowTip(_sellItem.id, _sellItem.count, _btnDetail.transform);
        });
    }

    public void Refresh(P_RemainShop info, int id)
    {
        _id = id;
        _info = info;
        cfg_remain_tactic_shop sellItemCfg = Cfg.RemainShop.GetData(id);
        // Only the first item parsed from sell_item is shown and used for the tip.
        _sellItem = GlobalUtils.ParseItem(sellItemCfg.sell_item)[0];
        ItemForShow ifs = ItemForShow.Create(_sellItem.id, _sellItem.count);
        _icon.sprite = ifs.GetIcon();
        _qua.color = _ColorConfig.GetQuaColorHSV(ifs.GetQua());
        _name.text = ifs.GetName();
        _name.color = _ColorConfig.GetQuaColor(ifs.GetQua());
        // A sold item with id 600 hides its count label.
        if (_sellItem.id == 600)
            _count.gameObject.SetActive(false);
        else
        {
            _count.gameObject.SetActive(true);
            _count.text = "x" + ifs.GetCount();
        }

        int discount;
        // The discount tier follows the number of purchases so far. Counts 0, 1 and 2 use
        // discount1 to discount3, and any other count uses discount4.
        if (info.buy_count == 0)
        {
            // The config value is cast to int and then divided by 100, which drops the remainder.
            // For example, 8050 becomes 80 (percent).
            discount = (int)sellItemCfg.discount1 / 100;
        }
        else if (info.buy_count == 1)
        {
            discount = (int)sellItemCfg.discount2 / 100;
        }
        else if (info.buy_count == 2)
        {
            discount = (int)sellItemCfg.discount3 / 100;
        }
        else
        {
            discount = (int)sellItemCfg.discount4 / 100;
        }

        // A discount of 0 makes the row free. A discount of 100 is full price with no discount
        // badge. Any other value shows the percentage badge and never the new marker.
        if (discount == 0)
        {
            _discountObj.SetActive(false);
            _costObj.SetActive(false);
            _costExpand = 0;
            _buy.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Green);
            _btnText.text = Lang.Get("免费");
            _newObj.SetActive(Singleton<RemainShopInfo>.Instance.IsNewSell(_id));
        }
        else if (discount == 100)
        {
            _discountObj.SetActive(false);
            _costObj.SetActive(true);
            var item = GlobalUtils.ParseItem(sellItemCfg.cost_item)[0];
            // The price is the cost item's count scaled by the discount, using integer math. For
            // example, 250 at 80 gives 250 * 80 / 100 = 200.
            _cost.text = (item.count * discount / 100).ToString();
            _costExpand = item.count * discount / 100;
            _buy.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Yellow);
            _btnText.text = Lang.Get("购买");
            _newObj.SetActive(Singleton<RemainShopInfo>.Instance.IsNewSell(_id));
        }
        else
        {
            _discountObj.SetActive(true);
            _discountText.text = string.Format(Lang.Get("{0}%"), discount);
            _costObj.SetActive(true);
            var item = GlobalUtils.ParseItem(sellItemCfg.cost_item)[0];
            _cost.text = (item.count * discount / 100).ToString();
            _costExpand = item.count * discount / 100;
            _buy.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Yellow);
            _btnText.text = Lang.Get("购买");
            _newObj.SetActive(false);
        }
    }
    
}
