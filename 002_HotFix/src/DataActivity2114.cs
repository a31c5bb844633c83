/*
 * Wraps the shop, gift and draw-pool tables for an event. The shop and gift methods build fresh
 * remaining-count items from each entry's limit minus what was already bought. GetPoolItems
 * instead returns the cached pool config objects themselves after setting their isBest and canGet
 * flags, so those flags persist and are shared with every holder of the same objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DataActivity2114
{
    private List<cfg_act_2114_shop> _dataShop;
    private List<cfg_act_2114_gift> _dataGift;
    public Dictionary<int, cfg_act_2114_pool> _poolDict { get; private set; }

    public void Init(List<cfg_act_2114_shop> dataShop, List<cfg_act_2114_gift> dataGift, Dictionary<int, cfg_act_2114_pool> poolDic)
    {
        _dataShop = dataShop;
        _dataGift = dataGift;
        _poolDict = poolDic;
    }

    /// <summary>
    /// For each shop entry, starts from limit_num, subtracts the count of the first bought item
    /// with the same id and clamps at 0: a limit of 5 after 7 bought gives 0. The output follows
    /// the table order.
    /// </summary>
    public List<P_Item> GetShopItems(List<P_Item> boughtShopItems)
    {
        List<P_Item> items = new List<P_Item>();

        foreach (var item in _dataShop)
        {
            var pItem = new P_Item(item.id, item.limit_num);
            items.Add(pItem);
            foreach (var boughtItem in boughtShopItems)
            {
                if (boughtItem.id == pItem.id)
                {
                    pItem.count -= boughtItem.count;
                    if (pItem.count <= 0)
                        pItem.count = 0;
                    break;
                }
            }
        }

        return items;
    }

    /// <summary>
    /// Returns null when no entry has that id.
    /// </summary>
    public cfg_act_2114_shop GetShopData(int shopId)
    {
        return _dataShop.FirstOrDefault(s => s.id == shopId);
    }

    /// <summary>
    /// Applies the same remaining-count rule as GetShopItems, starting from purchase_limit.
    /// </summary>
    public List<P_Item> GetGiftItems(List<P_Item> boughtGifts)
    {
        List<P_Item> items = new List<P_Item>();

        foreach (var item in _dataGift)
        {
            var pItem = new P_Item(item.id, item.purchase_limit);
            items.Add(pItem);
            foreach (var boughtGift in boughtGifts)
            {
                if (boughtGift.id == pItem.id)
                {
                    pItem.count -= boughtGift.count;
                    if (pItem.count <= 0)
                        pItem.count = 0;
                    break;
                }
            }
        }

        return items;
    }

    public cfg_act_2114_gift GetGiftData(int giftId)
    {
        return _dataGift.FirstOrDefault(g => g.id == giftId);
    }

    /// <summary>
    /// Ordinary items (big_prize 0) are always listed, with canGet false once their id is in
    /// drawList. Big-prize items are listed only when round is 1, marked as best and obtainable.
    /// The flags are written onto the stored config objects.
    /// </summary>
    public List<cfg_act_2114_pool> GetPoolItems(List<int> drawList,int round)
    {
        List<cfg_act_2114_pool> items = new List<cfg_act_2114_pool>();
        var keys = _poolDict.Values.ToList();
        for (int i = 0; i < keys.Count; ++i)
        {
            var cfg = keys[i];
            if(cfg.big_prize==0)
            {
                cfg.isBest = false;
                if (!drawList.Contains(cfg.id))
                {
                    cfg.canGet = true;
                }
                else
                {
                    cfg.canGet = false;
                }
                items.Add(cfg);
            }
            else
            {
                if (round == 1)
                {
                    cfg.isBest = true;
                    cfg.canGet = true;
                    items.Add(cfg);
                }
            }
        }

        return items;
    }

    /// <summary>
    /// The indexer throws for an unknown pool id.
    /// </summary>
    public cfg_act_2114_pool GetPoolData(int poolId)
    {
        return _poolDict[poolId];
    }
}
