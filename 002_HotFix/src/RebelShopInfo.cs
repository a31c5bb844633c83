using System;

/// <summary>
/// 乱军商店: goods bought with the rebel currency.
/// </summary>
public class RebelShopInfo : Singleton<RebelShopInfo>
{
    /// <summary>
    /// buyCount bundles of the goods id; the reply's items are added and its cost taken off.
    /// </summary>
    public void BuyItem(int id, int buyCount, Action onFinish)
    {
        Rpc.SendWithTouchBlocking<P_EntrustInfo>("buyRebelShopItem", Json.ToJsonString(id, buyCount), data =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost);
            MessageManager.ShowRewards(data.get_item);
            onFinish?.Invoke();
        });
    }
}

/// <summary>
/// One goods of the rebel shop: item_count of itemid for cost.
/// </summary>
public class P_RebelItem
{
    public int id;
    public int itemid;
    public int item_count;
    public int cost;
}
