/*
 * Lets the player pick a quantity of one shop entry and buy it with one of two shop currencies.
 * OnShow must run first: it stores the entry and callback, binds the buy button to the
 * shop-specific RPC, and computes maxBuyCount from the held currency. It then fills the item
 * display and resets the count to 1. The add and remove buttons wired in OnCreate all go through
 * SetBuyCount, which keeps _buyCount and the shown price in step. A successful purchase updates
 * the player's items, shows rewards, reports the bought count to the caller and closes the dialog.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class _D_BuyMallItem_Temp1 : Dialog
{
    UnityEngine.UI.Text _tittleText;

    Image _imgItem;
    Text _txtItem;
    Text _txtItemDesc;
    Text _txtPrice;
    Text _txtNotEnoughMoney;
    Image _iconBuy;

    Text _txtBuyCount;
    Button _btnBuy;
    Button _btnAdd;
    Button _btnAdd10;
    Button _btnRemove;
    Button _btnRemove10;

    Sprite _icon1;
    Sprite _icon2;

    /// <summary>
    /// Currency item chosen by the shop type in OnShow. It is read for the bag count and named in
    /// the shortage message.
    /// </summary>
    int _itemId = 0;
    int _buyCount;
    int itemID;
    int itemCount;
    Action<int> _callback;
    P_StopItem _buyItem;

    /// <summary>
    /// Largest count the player may buy, set in OnShow. It stays 0 when the held currency can't
    /// cover one unit.
    /// </summary>
    int maxBuyCount = 0;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _imgItem = cuh.Get<Image>("_imgItem");
        _txtItem = cuh.Get<Text>("_txtItem");
        _txtItemDesc = cuh.Get<Text>("_txtItemDesc");
        _txtPrice = cuh.Get<Text>("_txtPrice");
        _txtNotEnoughMoney = cuh.Get<Text>("_txtNotEnoughMoney");

        _txtBuyCount = cuh.Get<Text>("_txtBuyCount");
        _btnBuy = cuh.Get<Button>("_btnBuy");
        _btnAdd = cuh.Get<Button>("_btnAdd");
        _btnAdd10 = cuh.Get<Button>("_btnAdd10");
        _btnRemove = cuh.Get<Button>("_btnRemove");
        _btnRemove10 = cuh.Get<Button>("_btnRemove10");
        _iconBuy = cuh.Get<Image>("buyIcon");
        _tittleText = cuh.Get<Text>("Text_Title");
        _icon1 = JDResources.Load<Sprite>("Icon/icon_411");
        _icon2 = JDResources.Load<Sprite>("Icon/icon_416");
    }

    protected override void OnCreate()
    {
        // Each button passes an unclamped target; SetBuyCount does all the range limiting.
        _btnAdd.onClick.AddListener(() => { SetBuyCount(_buyCount + 1); });
        _btnAdd10.onClick.AddListener(() => { SetBuyCount(_buyCount + 10); });
        _btnRemove.onClick.AddListener(() => { SetBuyCount(_buyCount - 1); });
        _btnRemove10.onClick.AddListener(() => { SetBuyCount(_buyCount - 10); });
    }

    void SetBuyCount(int newCount)
    {
        // The lower bound 1 is applied before the upper bound, so if maxBuyCount is 0 the count
        // becomes 0. Example: maxBuyCount 3 and +10 from 2 gives min(3, 12) = 3.
        _buyCount = Mathf.Min(maxBuyCount, Mathf.Max(1, newCount));
        _txtBuyCount.text = _buyCount.ToString();
        // The price is the unit cost times the count, for example 10 × 3 shows 30.
        _txtPrice.text = (_buyItem.need_fragment * _buyCount).ToString();
    }

    public void OnShow(MallType type, P_StopItem buyItem, Action<int> callback)
    {
        JDDebug.Dump(buyItem, "_D_BuyMallItem_SW");
        _buyItem = buyItem;
        _callback = callback;
        switch (type)
        {
            case MallType.Item_SW:
                _tittleText.text = Lang.Get("星际商店");
                _iconBuy.sprite = _icon1;
                _itemId = 60001;
                _btnBuy.onClick.SetListener(() =>
                {
                    AudioManager.Instace.PlaySound(AudioType.Sound, 9);
                    // The server gets the entry id and _buyCount as read when the button is
                    // clicked. The reply lists the items gained and spent.
                    Rpc.Send<_result_buyItemByFragment>("buyItemByFragment", Json.ToJsonString(new object[] { _buyItem.id, _buyCount }), (data) =>
                    {
                        // Gained items are added with true and spent items with false, so the
                        // local inventory follows the server.
                        Uinfo.Instance.AddItem(data.get_items, true);
                        Uinfo.Instance.AddItem(data.cost_items, false);
                        MessageManager.ShowRewards(data.get_items);
                        // The caller receives the bought count before the dialog closes.
                        _callback.Invoke(_buyCount);
                        Close();
                    });
                });
                break;
            case MallType.Item_Friend:
                _tittleText.text = Lang.Get("友谊商店");
                _iconBuy.sprite = _icon2;
                _itemId = 70004;
                _btnBuy.onClick.SetListener(() =>
                {
                    AudioManager.Instace.PlaySound(AudioType.Sound, 9);
                    Rpc.Send<_result_buyItemByFragment>("buyFriendShopItem", Json.ToJsonString(new object[] { _buyItem.id, _buyCount }), (data) =>
                    {
                        Uinfo.Instance.AddItem(data.get_items, true);
                        Uinfo.Instance.AddItem(data.cost_items, false);
                        MessageManager.ShowRewards(data.get_items);
                        _callback.Invoke(_buyCount);
                        Close();
                    });
                });
                break;
        }

        // If type matches neither case, _itemId keeps its previous value (0 on first show), and
        // the buy button keeps its old listener.
        long myItemNum = Singleton<BagInfo>.Instance.GetItemCount(_itemId);
        // A max_count above 0 also caps the count. Example: 25 held, need_fragment 10, max_count 2
        // gives min(2, floor(2.5)) = 2. With max_count 0 the result is just 2.
        if(_buyItem.max_count > 0)
        {
            maxBuyCount = Mathf.Min(_buyItem.max_count, Mathf.FloorToInt((float)myItemNum / _buyItem.need_fragment));
        }
        else
        {
            maxBuyCount = Mathf.FloorToInt((float)myItemNum / _buyItem.need_fragment);
        }
        // The level check comes first, so its message takes the place of the currency-shortage
        // message.
        if (Singleton<PlayerInfo>.Instance.Info.ulevel < buyItem.buy_lv)
        {
            _txtNotEnoughMoney.text = string.Format(Lang.Get("Lv.{0}指挥官可购买"), buyItem.buy_lv);
            _txtNotEnoughMoney.gameObject.SetActive(true);
            _btnBuy.gameObject.SetActive(false);
        }
        else if(maxBuyCount > 0)
        {
            _txtNotEnoughMoney.gameObject.SetActive(false);
            _btnBuy.gameObject.SetActive(true);
        }
        else
        {
            _txtNotEnoughMoney.text = string.Format(Lang.Get("{0}不足"), Cfg.Item.GetItemName(_itemId));
            _txtNotEnoughMoney.gameObject.SetActive(true);
            _btnBuy.gameObject.SetActive(false);
        }

        // items holds "id|count"; int.Parse throws if either part is missing or isn't a number.
        itemID = int.Parse(buyItem.items.Split('|')[0]);
        itemCount = int.Parse(buyItem.items.Split('|')[1]);
        var showItem = ItemForShow.Create(itemID, int.Parse(buyItem.items.Split('|')[1]));

        _imgItem.sprite = showItem.GetIcon();
        _txtItem.text = showItem.GetName();
        if(_buyItem.max_count > 0)
        {
            _txtItemDesc.text = string.Format(Lang.Get("{0}\n<Color=#00ff00ff>本商品限购{1}件</Color>"), showItem.GetDesc(), _buyItem.max_count);
        }
        else
        {
            _txtItemDesc.text = string.Format(Lang.Get("{0}\n<Color=#00ff00ff>不限制购买次数</Color>"), showItem.GetDesc());
        }

        // Called last because it reads _buyItem and maxBuyCount, both set above.
        SetBuyCount(1);
    }
}

/// <summary>
/// Reply shape for both purchase RPCs. Each field is passed straight to Uinfo.AddItem.
/// </summary>
class _result_buyItemByFragment
{
    public string get_items;
    public string cost_items;
}
