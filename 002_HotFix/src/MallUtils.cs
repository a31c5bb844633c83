using System;
using System.Collections.Generic;

/// <summary>
/// Goods lists of the normal (VIP) shop and the star shop, shared by the mall tabs and VipShopInfo.
/// </summary>
public static class MallUtils
{
    /// <summary>
    /// Same filter as _MallShopTab.FilterItem: drops types 1, 5 and -1 and sold-out goods, then type 3
    /// and 4 goods whose item is also sold as type 6.
    /// </summary>
    public static void FilterItem(List<P_VipShopInfo> infos)
    {
        infos.RemoveAll(item => item.type == 1 || item.type == 5 || item.type == -1 || item.max_buy == 0);
        var type6ItemIds = new List<int>();
        foreach (var item in infos)
        {
            if (item.type == 6)
                type6ItemIds.Add(item.sell_itemid);
        }
        infos.RemoveAll(item => type6ItemIds.Contains(item.sell_itemid) && (item.type == 3 || item.type == 4));
    }

    /// <summary>
    /// A type 3 good with group exchanges (type 4, paid with items, see DataVipShop.InitGroup) on sale shows
    /// those exchanges instead when useFirst is on, else itself; goods are ordered by place, then id.
    /// </summary>
    public static List<P_VipShopInfo> GetSellItemsInNormalShop(List<P_VipShopInfo> infos, bool useFirst)
    {
        var result = new List<P_VipShopInfo>();
        foreach (var item in infos)
        {
            var data = Cfg.VipShop.GetData(item.id);
            if (item.type == 4 && data != null && data.group_exchange > 0)
                continue;
            var group = item.type == 3 ? Cfg.VipShop.GetGroupItemId(item.id) : null;
            var exchanges = group == null ? new List<P_VipShopInfo>() : infos.FindAll(i => group.Contains(i.id));
            if (useFirst && exchanges.Count > 0)
                result.AddRange(exchanges);
            else
                result.Add(item);
        }
        result.Sort((a, b) =>
        {
            var place = Cfg.VipShop.GetPlace(a.id).CompareTo(Cfg.VipShop.GetPlace(b.id));
            return place != 0 ? place : a.id - b.id;
        });
        return result;
    }

    /// <summary>
    /// Loads the star shop goods into sellItems, hands the shown ones to setSellList, then calls callBack.
    /// </summary>
    public static void InitStarShopSellInfo(List<P_StopItem> sellItems, Action callBack,
        Action<List<P_StopItem>> setSellList = null)
    {
        Rpc.Send<List<P_StopItem>>("getFragmentShopInfo", null, data =>
        {
            sellItems.Clear();
            sellItems.AddRange(data);
            setSellList?.Invoke(GetSellItemsInStarShop(sellItems));
            callBack?.Invoke();
        });
    }

    /// <summary>
    /// As the friend shop: goods above the player's display level or at their purchase cap (max_count 0
    /// means none) are not shown.
    /// </summary>
    public static List<P_StopItem> GetSellItemsInStarShop(List<P_StopItem> sellItems)
    {
        var lv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        return sellItems.FindAll(item =>
            lv >= item.display_lv && (item.max_count == 0 || item.buy_count < item.max_count));
    }
}
