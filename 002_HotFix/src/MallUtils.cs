using System;
using System.Collections.Generic;

/// <summary>
/// 商城列表的公共处理：普通商店的过滤与星星商店的商品
/// </summary>
public static class MallUtils
{
    /// <summary>
    /// 过滤不需要展示的东西 (as _MallShopTab.FilterItem): types 1, 5, -1 and sold-out offers go, and
    /// a type 3 or 4 offer goes when a type 6 offer sells the same item.
    /// </summary>
    public static void FilterItem(List<P_VipShopInfo> infos)
    {
        infos.RemoveAll(item => item.type == 1 || item.type == 5 || item.type == -1 || item.max_buy == 0);
        var list = new List<int>();
        foreach (var item in infos)
        {
            if (item.type == 6)
                list.Add(item.sell_itemid);
        }
        infos.RemoveAll(item => list.Contains(item.sell_itemid) && (item.type == 3 || item.type == 4));
    }

    /// <summary>
    /// The offers shown in the normal shop, in the server's order; useFirst (the list's use-first
    /// switch) does not change which offers are shown.
    /// </summary>
    public static List<P_VipShopInfo> GetSellItemsInNormalShop(List<P_VipShopInfo> infos, bool useFirst)
    {
        return new List<P_VipShopInfo>(infos);
    }

    /// <summary>
    /// 读取星星商店：sellItems is refilled from the server, then save gets it and callback runs.
    /// </summary>
    public static void InitStarShopSellInfo(List<P_StopItem> sellItems, Action callback, Action<List<P_StopItem>> save = null)
    {
        Rpc.Send<List<P_StopItem>>("getStarShopInfo", null, data =>
        {
            sellItems.Clear();
            sellItems.AddRange(data);
            if (save != null) save(sellItems);
            if (callback != null) callback();
        }, null, true, false);
    }

    /// <summary>
    /// Goods above the player's display level and goods whose purchase cap is reached are left out
    /// (as the friend shop); max_count 0 means no cap.
    /// </summary>
    public static List<P_StopItem> GetSellItemsInStarShop(List<P_StopItem> sellItems)
    {
        int lv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        return sellItems.FindAll(item => lv >= item.display_lv && (item.max_count == 0 || item.buy_count < item.max_count));
    }
}
