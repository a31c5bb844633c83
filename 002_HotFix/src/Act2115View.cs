/*
 * A non-fullscreen dialog lists the activity 2115 exchange shop and lets the player trade items
 * for its entries. OnShow clears the list and adds one row per entry from the config's
 * GetShopItems, fed by the activity's shop_buy_detail. The dialog calls OnShow again on each shop
 * or gift purchase event, and refreshes the cost text on each player item update. Each row stores
 * its shop id and remaining count, and looks up the shop config again when it is clicked.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2115Shop : Dialog
{
    private ListView _listView;

    private Image _iconCost;
    private JDText _textCost;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2115ShopItem>(transform.Find("Main/Scroll View"));

        _iconCost = transform.Find<Image>("Main/Cost/Icon");
        _textCost = transform.Find<JDText>("Main/Cost/Text");
    }

    protected override void OnCreate()
    {
        // Both purchase events rebuild the whole list, so remaining counts come from the latest
        // buy detail after either kind of purchase.
        EventCenter.Instance.Act2115BuyShop.AddListener(OnShow);
        EventCenter.Instance.Act2115BuyGift.AddListener(OnShow);
        EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshCostItem);
    }

    public void OnShow()
    {
        var actInfo = ActInfo_2115.Instance;
        // Outside the activity duration, the current rows stay as they are and are not cleared.
        if(actInfo == null || !actInfo.IsDuration())
            return;

        RefreshCostItem();
        // Clearing first stops repeated OnShow calls from stacking duplicate rows.
        _listView.Clear();
        // Each returned P_Item is read as a pair: id is the shop entry id and count is the
        // remaining purchase count handed to the row.
        List<P_Item> leftItems = Cfg.Activity2115.GetShopItems(actInfo.ActInfo.shop_buy_detail);
        foreach(P_Item it in leftItems)
        {
            _listView.AddItem<_Act2115ShopItem>().Refresh(it.id, it.count);
        }
    }

    private void RefreshCostItem()
    {
        // Item updates can arrive while the dialog is hidden, so the text is only touched while it
        // is showing.
        if(!IsShowing || ActInfo_2115.Instance == null)
            return;

        // The header shows how many of item 72010 the player holds, not a price for any row.
        _textCost.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(72010));
    }
}

internal class _Act2115ShopItem : ListItem
{
    private GameObject _objBusy;
    private GameObject _objFree;
    private Image _icon;
    private Image _iconQua;
    private JDText _textCount;
    private Button _btnBuy;
    private Button _btnItemDetail;
    private JDText _textLimit;

    private Image _iconCost;
    private JDText _textCost;

    private int _shopId;
    /// <summary>
    /// Remaining purchase count for this entry, set only by Refresh.
    /// </summary>
    private int _leftItem;

    public override void OnCreate()
    {
        _objBusy = transform.Find("Prop").gameObject;
        _objFree = transform.Find("Empty").gameObject;
        _icon = _objBusy.transform.Find<Image>("ImageIcon");
        _iconQua = _objBusy.transform.Find<Image>("Img_qua");
        _textCount = _objBusy.transform.Find<JDText>("TextCount");
        _btnBuy = _objBusy.transform.Find<Button>("Button");
        _textLimit = _objBusy.transform.Find<JDText>("Text");
        _btnItemDetail = transform.Find<Button>("Prop");

        _iconCost = _btnBuy.transform.Find<Image>("Image");
        _textCost = _btnBuy.transform.Find<JDText>("Text");

        // The whole "Prop" object acts as a button and shows a tip for the first item in the
        // entry's reward string.
        _btnItemDetail.onClick.AddListener(() =>
        {
            cfg_act_2115_shop cfg = Cfg.Activity2115.GetShopData(_shopId);
            if(cfg == null)
                return;

            List<P_Item> list = GlobalUtils.ParseItem(cfg.items).ToList();
            P_Item showItem = list[0];
            DialogManager.Show<_D_ItemTip>().OnShow(showItem.id, showItem.count, _btnItemDetail.transform.position);
        });

        _btnBuy.onClick.AddListener(() =>
        {
            cfg_act_2115_shop cfg = Cfg.Activity2115.GetShopData(_shopId);
            ActInfo_2115 actInfo = ActInfo_2115.Instance;
            if(cfg == null || actInfo == null)
                return;

            var needItems = GlobalUtils.ParseItem(cfg.need_items);
            // Every required item is checked before any request is sent, and the first one that
            // falls short stops the purchase with its name in the message.
            foreach(P_Item needItem in needItems)
            {
                if(!ItemHelper.IsCountEnough(needItem.id, needItem.count))
                {
                    MessageManager.Show(Lang.Get("{0}数量不足", Cfg.Item.GetItemName(needItem.id)));
                    return;
                }
            }

            // The callback only shows a success message and does not refresh this row.
            actInfo.ExchangeShopItem(_shopId, () =>
            {
                MessageManager.Show(Lang.Get("兑换成功"));
            });
        });
    }

    public void Refresh(int shopId, int leftCount)
    {
        _shopId = shopId;
        _leftItem = leftCount;
        cfg_act_2115_shop cfg = Cfg.Activity2115.GetShopData(_shopId);
        if(cfg != null)
        {
            _objBusy.SetActive(true);
            _objFree.SetActive(false);

            var list = GlobalUtils.ParseItem(cfg.items);
            P_Item showItem = list[0];
            // Only the first required item is displayed, although the click handler checks all of
            // them.
            var needItem = GlobalUtils.ParseItem(cfg.need_items)[0];

            _icon.sprite = Cfg.Item.GetItemIcon(showItem.id);
            _iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(showItem.id));
            _textCount.text = Lang.Get("x{0}", GLobal.NumFormat(showItem.count));
            // A limit_num of 0 or less means unlimited; otherwise the text reads left/limit, for
            // example 2 remaining of 5 gives "2/5".
            _textLimit.text = cfg.limit_num > 0 ? Lang.Get("限购: {0}/{1}", _leftItem, cfg.limit_num) : Lang.Get("无限购");
            _textCost.text = GLobal.NumFormat(needItem.count);

            // The button depends only on the remaining count, so an entry without a limit is still
            // disabled when its count is 0.
            _btnBuy.interactable = _leftItem > 0;
        }
        else
        {
            RefreshEmpty();
        }
    }


    /// <summary>
    /// Shown in place of the item view when no shop config exists for the id.
    /// </summary>
    public void RefreshEmpty()
    {
        _objBusy.SetActive(false);
        _objFree.SetActive(true);
    }
}
