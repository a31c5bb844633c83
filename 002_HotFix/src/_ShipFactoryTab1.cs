/*
 * Drives a ship-part shop tab and its list rows. On Select the tab clears its list and asks the
 * shop singleton to reload, and Refresh then rebuilds one ShipPartItem per sell entry from the
 * cached shop info. A once-per-second TimeManager event updates the refresh countdown until
 * OnDestroy unsubscribes it. Each ShipPartItem parses its cost and sell strings, picks a currency
 * layout, confirms purchases through alerts, and draws a progress slider toward the related ship's
 * next upgrade. A separate button fetches overflowed items and shows them in a conversion dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Refresh is public and is not called from this tab's own code, so the reloaded shop data only
/// reaches the UI when something outside calls it.
/// </summary>
public class _ShipFactoryTab1 : TabViewBase2
{
    private Text _time;
    private Button _refresh;
    private ListView _list;
    private Button _wishBtn;
    private P_ShipPartInfo _info;
    private Text _textRefreshBtn;
    private GameObject _finish;
    private GameObject _timeObj;
    private Image _iconDriveParts;
    private JDText _textDrivePartsCount;
    private Button _btnAddDriveParts;

    public override void Awake()
    {
        base.Awake();
        {
            _time = transform.Find<Text>("List/UseFirst/Text_time", true);
            _finish = transform.Find("Obj_finish").gameObject;
            _timeObj = transform.Find("List/UseFirst").gameObject;
            _refresh = transform.Find<Button>("List/UseFirst/Btn_refresh", true);
            _textRefreshBtn = transform.Find<Text>("List/UseFirst/Btn_refresh/Text", true);
            _list = ListView.Create<ShipPartItem>(transform.Find("Scroll View"));
            _wishBtn = transform.Find<Button>("WishBtn", true);
            _iconDriveParts = transform.Find<Image>("List/UseFirst/RefreshItem/Text_count/Icon",true);
            _textDrivePartsCount = transform.Find<JDText>("List/UseFirst/RefreshItem/Text_count", true);
            _btnAddDriveParts = transform.Find<Button>("List/UseFirst/RefreshItem/BtnAddDriveParts", true);
        }
        // The refresh button prefers item 14019 and refreshes at once with no confirmation.
        // Otherwise it asks to spend 10 of item 10, and it re-checks the balance inside the yes
        // callback before sending the refresh.
        _refresh.onClick.AddListener((() =>
        {
            if (Singleton<BagInfo>.Instance.GetItemCount(14019) > 0)
            {
                Singleton<ShipPartShopInfo>.Instance.ForcerefreshShipPartShop(14019);
            }
            else
            {
                var alert = Alert.YesNo(
                        string.Format(Lang.Get("确定使用{0}{1}刷新商店吗"), 10, Cfg.Item.GetItemName(10)));

                alert.SetYesCallback((() =>
                {
                    alert.Close();
                    if(ItemHelper.IsCountEnough(10, 10))
                        Singleton<ShipPartShopInfo>.Instance.ForcerefreshShipPartShop(10);
                }));
            }
        }));

        // Subscribed once in Awake and removed in OnDestroy, so the handler does not outlive the
        // tab.
        TimeManager.Instance.TimePassSecond += SetTime;
        _btnAddDriveParts.onClick.AddListener(() =>
        {
            Singleton<ShipPartShopInfo>.Instance.GetShipPartOverShipItem((List<P_OverflowExtraItem> list) =>
            {
                ShowOverflowingItems(list);
            });
        });
    }

    /// <summary>
    /// Builds one P_Item per overflow entry and sums the converted amount. For example, entries
    /// with extra_count 3 and 2, each trans worth 5, give a transTotal of 25. The list check
    /// returns first, so itemExtra is set before it is read. The result item uses the id of the
    /// first entry's trans item for the whole total. Closing the dialog redraws the bag count.
    /// </summary>
    void ShowOverflowingItems(List<P_OverflowExtraItem> list)
    {
        if (list.Count == 0)
        {
            MessageManager.Show(Lang.Get("没有溢出的道具！"));
            return;
        }

        int transTotal = 0;
        List<P_Item> itemOverflows = new List<P_Item>();
        P_Item itemExtra = null;
        foreach (var item in list)
        {
            P_Item itemInfo = new P_Item(item.item_id, item.extra_count);
            itemOverflows.Add(itemInfo);
            P_Item TransItem = new P_Item(item.trans);
            transTotal += item.extra_count * TransItem.Num;
            if (itemExtra == null)
            {
                itemExtra = new P_Item(item.trans);
            }
        }
        P_Item transItem = new P_Item(itemExtra.id, transTotal);
        DialogManager.Show<_D_ItemOverflow>().OnShow(itemOverflows, transItem, () =>
        {
            DialogManager.CloseDialog<_D_ItemOverflow>();
            RefreshDrivePatrs();
        });
    }

    /// <summary>
    /// Shows the icon and the formatted bag count for ItemId.DriveParts. It is called after each
    /// shop refresh and after the overflow dialog closes.
    /// </summary>
    void RefreshDrivePatrs()
    {
        _iconDriveParts.sprite = Cfg.Item.GetItemIcon2(ItemId.DriveParts);
        _textDrivePartsCount.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(ItemId.DriveParts));
    }
    
    /// <summary>
    /// Hides the countdown and empties the list while the request is pending, so rows from the old
    /// data are not shown.
    /// </summary>
    public override void Select()
    {
        base.Select();
        _list.Clear();
        _timeObj.SetActive(false);
        Singleton<ShipPartShopInfo>.Instance.RefreshShipPartShopInfo();
    }

    /// <summary>
    /// When the shop has no sell entries, only the finished panel is shown and the countdown stays
    /// hidden. The method returns before _info's timestamps are used for display.
    /// </summary>
    public void Refresh()
    {
        _info = Singleton<ShipPartShopInfo>.Instance.GetShipPartShopInfo();
        RefreshDrivePatrs();
        if (_info.sell_info.Count == 0)
        {
            _list.ScrollRect.gameObject.SetActive(false);
            _finish.SetActive(true);
            _timeObj.SetActive(false);
            return;
        }

        _list.ScrollRect.gameObject.SetActive(true);
        _finish.SetActive(false);
        _timeObj.SetActive(true);
        // The countdown is drawn right away instead of waiting for the next TimePassSecond tick.
        SetTime(TimeManager.ServerTimestamp);
        _list.Clear();
        for (int i = 0; i < _info.sell_info.Count; i++)
        {
            // Only the first row (i == 0) may show the wish marker. That row shows it only if it
            // also matches the wish id.
            _list.AddItem<ShipPartItem>().Refresh(_info.sell_info[i], i == 0);
        }

        // The button label follows the same item-14019 check that the click handler uses.
        if (Singleton<BagInfo>.Instance.GetItemCount(14019) > 0)
        {
            _textRefreshBtn.text = Lang.Get("使用刷新券");
        }
        else
        {
            _textRefreshBtn.text = Lang.Get("刷新");
        }
    }

    /// <summary>
    /// Skips work until shop info has arrived and while the tab is inactive. The text shows the
    /// seconds left until next_refresh_ts, measured from the given timestamp.
    /// </summary>
    public void SetTime(long ts)
    {
        if (_info == null || !transform.gameObject.activeSelf)
        {
            return;
        }

        _time.text = GLobal.TimeFormat(_info.next_refresh_ts - ts,false,true);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= SetTime;
    }

}

/// <summary>
/// A pooled list row. Refresh must run before the row is clicked, because the buy handler reads the
/// _cost, _sell and _item fields that Refresh sets.
/// </summary>
internal class ShipPartItem : ListItem
{
    private GameObject _krText;
    private GameObject _partsText;
    private GameObject _krBg;
    private GameObject _partsBg;
    private Text _needKrCount;
    private Text _needPartsCount;
    private Text _name;
    private GameObject _wishGo;
    private P_Item _sell;

    private Image _partsIcon;
    private Image _partsQua;
    private Text _partsCount;
    private GameObject _soldOut;
    private Button _buy;
    private P_Item _cost;
    private P_ShipPartItem _item;
    private Image _sliderFill_1;
    private Slider _slider;
    private JDText _textNum;


    public override void OnCreate()
    {
        _buy = transform.Find<Button>("Content", true);
        _name = transform.Find<Text>("Content/Text_Title", true);
        _krText = transform.Find("Content/TextKr").gameObject;
        _partsText = transform.Find("Content/Texttt").gameObject;
        _krBg = transform.Find("Content/ImageItem").gameObject;
        _partsBg = transform.Find("Content/ImageFree").gameObject;
        _needKrCount = transform.Find<Text>("Content/TextKr/Text_01", true);
        _needPartsCount = transform.Find<Text>("Content/Texttt/Text_01", true);

        _partsIcon = transform.Find<Image>("Content/Icon/Image", true);
        _partsQua = transform.Find<Image>("Content/Icon/ImageQua", true);
        _partsCount = transform.Find<Text>("Content/TextCount", true);
        _soldOut = transform.Find("Content/SoldOut").gameObject;
        _sliderFill_1 = transform.Find<Image>("Content/Slider/Fill Area/Fill", true);
        _slider = transform.Find<Slider>("Content/Slider", true);
        _textNum = transform.Find<JDText>("Content/Slider/Text", true);
        _wishGo = transform.Find<GameObject>("Content/Wish", true);

        // The confirm text and the flow both depend on the cost item. Item 10 uses the shorter
        // wording. Other items use an exchange wording that also shows the current bag stock of
        // the cost item.
        _buy.onClick.AddListener(() =>
        {
            var cost_data = Cfg.Item.GetItemData(_cost.id);
            var sell_data = Cfg.Item.GetItemData(_sell.id);
            string confirmText;
            if (_cost.id == 10)
                confirmText = String.Format(Lang.Get("是否花费{0}{1}购买<color={2}>{3}个{4}</color>"),
                    _cost.count, cost_data.name, _ColorConfig.GetQuaColorText(sell_data.qua), _sell.count, sell_data.name);
            else
                confirmText =
                    String.Format(
                        Lang.Get("是否花费<color={0}>{1}个{2}</color>兑换<color={3}>{4}个{5}</color>\n(库存：{2}x{6})"),
                        _ColorConfig.GetQuaColorText(cost_data.qua), _cost.count, cost_data.name,
                        _ColorConfig.GetQuaColorText(sell_data.qua), _sell.count, sell_data.name,
                            Singleton<BagInfo>.Instance.GetItemCount(_cost.id));

            if (_cost.id == 10)
            {
                _AlertYesNoWithPrompt alert;
                int opcode = 48;
                // Opcode 48 is checked in PromptInfo. When it is set, a prompt-style alert is
                // shown and the choice made in it is saved back. When it is not set, the purchase
                // goes straight through after the balance check.
                if (Singleton<PromptInfo>.Instance.GetValue(opcode))
                {
                    alert = _AlertWithPrompt.YesNo(confirmText, _cost.count);
                    alert.SetYesCallbackWithPrompt(() =>
                    {
                        Singleton<PromptInfo>.Instance.SetPrompt(opcode, alert.setPrompt);
                        if(ItemHelper.IsCountEnough(10, _cost.count))
                            Singleton<ShipPartShopInfo>.Instance.BuyShipPart(_item.id);
                        alert.Close();
                    });
                    return;
                }
                else
                {
                    if (ItemHelper.IsCountEnough(10, _cost.count))
                    {
                        Singleton<ShipPartShopInfo>.Instance.BuyShipPart(_item.id);
                    }
                }
            }
            else
            {
                // Non-item-10 costs always ask for confirmation, and the yes callback does not
                // re-check the balance here.
                var alert = Alert.YesNo(confirmText);
                alert.SetYesCallback(() =>
                {
                    Singleton<ShipPartShopInfo>.Instance.BuyShipPart(_item.id);
                    alert.Close();
                });
            }
        });
    }

    /// <summary>
    /// Only the first entry of each parsed cost and sell list is used.
    /// </summary>
    public void Refresh(P_ShipPartItem item, bool isWish)
    {
        _item = item;
        var costs = GlobalUtils.ParseItem(item.cost);
        var sells = GlobalUtils.ParseItem(item.sell);
        var cost = costs[0];
        var sell = sells[0];
        _sell = sell;
        _cost = cost;
        SetCost(cost);
        _partsIcon.sprite = Cfg.Item.GetItemIcon(sell.id);
        _partsQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(sell.id));

        _partsCount.text = "x" + sell.count;
        _name.text = Cfg.Item.GetItemName(_sell.id);

        if (isWish && Singleton<ShipPartShopInfo>.Instance.GetShipPartShopInfo().wish_info.wish_id == _sell.id)
        {
            _wishGo.SetActive(true);
            // The title moves 6 units right when the wish marker is shown, and moves back
            // otherwise, because rows are reused.
            _name.rectTransform.anchoredPosition = new Vector2(6, 98);
        }
        else
        {
            _wishGo.SetActive(false);
            _name.rectTransform.anchoredPosition = new Vector2(0, 98);
        }

        // Status 0 allows buying and status 1 shows the sold-out overlay. For any other status the
        // row is neither buyable nor marked sold out.
        _buy.interactable = item.status == 0;
        _soldOut.SetActive(item.status == 1);
        RefreshSlider(_sell.id, cost);
    }

    /// <summary>
    /// Maps the sold item to a ship. If there is no mapping, shipid stays 0 and the slider is left
    /// as it was. The target is the next-star cost for an owned ship, or the configured item count
    /// for an unowned one.
    /// </summary>
    private void RefreshSlider(int itemid, P_Item needItem)
    {
        int shipid;
        Cfg.Ship.ItemRefShip.TryGetValue(itemid, out shipid);
        if (shipid == 0)
            return;
        P_ShipInfo playerShip = Uinfo.Instance.ShipYard.FindShip(shipid);
        int needNum = 0;
        if (playerShip != null)
        {
            needNum = Cfg.Ship.GetNextLvPickNum(playerShip.ship_id, playerShip.star_lv);
        }
        else
        {
            needNum = Cfg.Ship.GetPlayerShipData(shipid).itemno;
        }

        P_ItemInBag playerItem = Uinfo.Instance.Bag.GetItem(Cfg.Ship.GetPlayerShipData(shipid).itemid);
        int curNum = playerItem != null ? playerItem.count : 0;

        if (needItem.id == 10)
        {
            _sliderFill_1.color = _ColorConfig.SliderBlue;
        }
        else
        {
            _sliderFill_1.color = _ColorConfig.SliderGreen;
        }

        // The fill is capped at 1. For example, 3 of 10 gives 0.3. A needNum of 0 falls into the
        // else branch, so there is no division.
        if (curNum < needNum)
        {
            _slider.value = (float)curNum / needNum;
        }
        else
        {
            _slider.value = 1;
        }

        if (playerShip != null)
        {
            // An owned ship that cannot gain stars, or that is at max quality and star_lv 4, shows
            // "Max" with a full bar instead of a count.
            if (playerShip.disable_update_star == 1|| (playerShip.qua == playerShip.GetMaxQua() && playerShip.star_lv == 4))
            {
                _textNum.text = "Max";
                _slider.value = 1;
                return;
            }
        }

        _textNum.text = Lang.Get("{0}/{1}", curNum, needNum);
    }

    /// <summary>
    /// Item 10 costs use the text and background for item 10, and all other costs use the parts
    /// variants. Only the count label of the visible variant is updated.
    /// </summary>
    void SetCost(P_Item needItem)
    {
        bool isKR = needItem.id == 10;
        _krText.SetActive(isKR);
        _partsText.SetActive(!isKR);
        _krBg.SetActive(isKR);
        _partsBg.SetActive(!isKR);
        if (isKR)
        {
            _needKrCount.text = needItem.count.ToString();
        }
        else
        {
            _needPartsCount.text = needItem.count.ToString();
        }
    }
}
