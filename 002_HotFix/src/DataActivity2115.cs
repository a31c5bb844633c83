/*
 * Serves activity 2115 config to callers. Init stores the shop, gift and pool tables, and the
 * getters combine them with player progress lists. The shop and gift getters turn each configured
 * limit into a remaining count by subtracting what was bought. The pool getters compare configured
 * pool entries with the ids already drawn. Init must run before any other call, since every method
 * reads the stored tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class DataActivity2115
{
    public Dictionary<int, cfg_act_2115_pool> _poolDict { get; private set; }
    public int MaxPoolItemCount { get; private set; }
    private List<cfg_act_2115_shop> _dataShop;
    private List<cfg_act_2115_gift> _dataGift;

    public void Init(List<cfg_act_2115_shop> dataShop, List<cfg_act_2115_gift> dataGift,
        Dictionary<int, cfg_act_2115_pool> poolDic)
    {
        _dataShop = dataShop;
        _dataGift = dataGift;
        _poolDict = poolDic;
        // Set once at Init as the number of pool entries; later edits to the dictionary do not
        // change this int.
        MaxPoolItemCount = _poolDict.Values.Count;
    }

    /// <summary>
    /// Returns one entry per shop config in config order, each with count equal to limit_num minus
    /// the first bought entry with the same id, floored at 0. For example, limit 5 with 3 bought
    /// gives 2, and 7 bought gives 0. Items never bought keep the full limit.
    /// </summary>
    public List<P_Item> GetShopItems(List<P_Item> boughtShopItems)
    {
        var res = new List<P_Item>();
        foreach (var cfg in _dataShop)
        {
            var item = new P_Item(cfg.id, cfg.limit_num);
            res.Add(item);
            foreach (var buyItem in boughtShopItems)
            {
                if (buyItem.id == item.id)
                {
                    item.count = item.count - buyItem.count;
                    if (item.count > 0)
                    {
                        break;
                    }

                    item.count = 0;
                    break;
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Returns null when no shop row has this id.
    /// </summary>
    public cfg_act_2115_shop GetShopData(int shopId)
    {
        return _dataShop.FirstOrDefault(s => s.id == shopId);
    }

    /// <summary>
    /// Applies the same remaining-count rule as GetShopItems, using purchase_limit from the gift
    /// table.
    /// </summary>
    public List<P_Item> GetGiftItems(List<P_Item> boughtGifts)
    {
        var res = new List<P_Item>();
        foreach (var cfg in _dataGift)
        {
            var item = new P_Item(cfg.id, cfg.purchase_limit);
            res.Add(item);
            foreach (var buyItem in boughtGifts)
            {
                if (buyItem.id == item.id)
                {
                    item.count = item.count - buyItem.count;
                    if (item.count > 0)
                    {
                        break;
                    }

                    item.count = 0;
                    break;
                }
            }
        }

        return res;
    }

    public cfg_act_2115_gift GetGiftData(int giftId)
    {
        return _dataGift.FirstOrDefault(g => g.id == giftId);
    }

    /// <summary>
    /// Returns a new list holding every pool config, so callers can change the list without
    /// touching _poolDict.
    /// </summary>
    public List<cfg_act_2115_pool> GetPoolItems()
    {
        var res = new List<cfg_act_2115_pool>();
        var valueList = _poolDict.Values.ToList();
        for (int i = 0; i < valueList.Count; i++)
        {
            var cfg = valueList[i];
            res.Add(cfg);
        }

        return res;
    }

    /// <summary>
    /// Keeps the pool configs whose id appears nowhere in poolGetDetail, in the dictionary's value
    /// order.
    /// </summary>
    public List<cfg_act_2115_pool> GetLeftPoolItems(List<P_2115PoolItem> poolGetDetail)
    {
        var res = new List<cfg_act_2115_pool>();
        var valueList = _poolDict.Values.ToList();
        for (int i = 0; i < valueList.Count; i++)
        {
            var cfg = valueList[i];
            for (int j = 0; j < poolGetDetail.Count; j++)
            {
                if (poolGetDetail[j].id == cfg.id)
                {
                    cfg = null;
                    break;
                }
            }

            if (cfg != null)
            {
                res.Add(cfg);
            }
        }

        return res;
    }

    /// <summary>
    /// Finds the pool id that appeared between two snapshots. If the new list grew, it returns the
    /// first new id that is absent from the old list, and it throws when every id was already
    /// present. If the new list is empty, the pool was reset, so it falls back to the first config
    /// not in the old list; this needs at least one such entry. Any other shape throws.
    /// </summary>
    public int GetNewPoolId(List<P_2115PoolItem> poolOldDetail, List<P_2115PoolItem> poolNewDetail)
    {
        if (poolNewDetail.Count > poolOldDetail.Count)
        {
            for (int i = 0; i < poolNewDetail.Count; i++)
            {
                var newPoolItem = poolNewDetail[i];
                var isEqual = false;
                for (int j = 0; j < poolOldDetail.Count; j++)
                {
                    var oldPoolItem = poolOldDetail[j];
                    if (newPoolItem.id == oldPoolItem.id)
                    {
                        isEqual = true;
                        break;
                    }
                }

                if (!isEqual)
                {
                    return newPoolItem.id;
                }
            }

            throw new Exception("No new pool id found");
        }

        if (poolNewDetail.Count == 0)
        {
            //全部重置的 保底
            return GetLeftPoolItems(poolOldDetail)[0].id;
        }

        throw new Exception("No new pool count is not 0");
    }

    public cfg_act_2115_pool GetPoolData(int poolId)
    {
        // The indexer throws KeyNotFoundException for an unknown id, unlike the FirstOrDefault
        // lookups above, which return null.
        return _poolDict[poolId];
    }
}
