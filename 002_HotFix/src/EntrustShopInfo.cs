using System;
using System.Collections.Generic;

public class P_EntrustShopInfo
{
    public List<P_EntrustItem> entrust_shop_info;
    public List<P_Item> overflowing_battleship_parts;
}

public class P_EntrustItem
{
    /// <summary>
    /// Primary key of the shop entry; item_id is the item being sold.
    /// </summary>
    public int id; //pk
    public int item_id;
    public int count;
    public string cost;
    public int type;
    public int limit;
    public int ship_id;
}

public class P_PartConversion
{
    public string get_item;
    public string cost_item;
}

/// <summary>
/// 委托商店: goods bought with the vouchers 70062/70063, and the overflowing battleship parts that
/// can be converted into vouchers.
/// </summary>
public class EntrustShopInfo : Singleton<EntrustShopInfo>
{
    private P_EntrustShopInfo _info = new P_EntrustShopInfo
    {
        entrust_shop_info = new List<P_EntrustItem>(),
        overflowing_battleship_parts = new List<P_Item>()
    };

    public void Refresh(Action onFinish)
    {
        Rpc.Send<P_EntrustShopInfo>("getEntrustShopInfo", null, data =>
        {
            _info = data;
            onFinish?.Invoke();
        });
    }

    public List<P_EntrustItem> GetSellItems()
    {
        return _info.entrust_shop_info;
    }

    public List<P_Item> GetSellItemsOverflow()
    {
        return _info.overflowing_battleship_parts;
    }

    /// <summary>
    /// The voucher that the overflowing parts are converted into.
    /// </summary>
    public P_Item GetGoalItem()
    {
        return new P_Item(ItemId.JuniorVoucher, 0, 0);
    }

    /// <summary>
    /// buyCount bundles of count items; the reply's items are added and its cost taken off.
    /// </summary>
    public void BuyItem(int id, int itemId, int count, int buyCount, string cost, Action onFinish)
    {
        Rpc.SendWithTouchBlocking<P_EntrustInfo>("buyEntrustShopItem", Json.ToJsonString(id, itemId, count, buyCount, cost), data =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost);
            MessageManager.ShowRewards(data.get_item);
            Refresh(onFinish);
        });
    }

    /// <summary>
    /// Converts every overflowing part into vouchers; the parts are gone afterwards.
    /// </summary>
    public void OverflowPartConversion(Action onFinish)
    {
        Rpc.SendWithTouchBlocking<P_PartConversion>("entrustShopPartConversion", null, data =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item);
            MessageManager.ShowRewards(data.get_item);
            _info.overflowing_battleship_parts.Clear();
            onFinish?.Invoke();
        });
    }
}
