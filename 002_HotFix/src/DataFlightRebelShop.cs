/*
 * Gives lookups over the rebel pursuit shop and goods tables set by Init. Shop rows are found by
 * scanning for a shop_lv, and the next-level methods read mid or step from the row one level up,
 * returning 0 when none exists. Goods are looked up by id and throw when missing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 叛军迫击数据管理
/// </summary>
public class DataFlightRebelShop
{
    private Dictionary<int, cfg_rebel_pursuit_shop> _rebelPursuitShop;
    private Dictionary<int, cfg_rebel_pursuit_good> _rebelPursuitGood;

    private P_Item[] _currentItems;

    public void Init(Dictionary<int, cfg_rebel_pursuit_shop> shops, Dictionary<int, cfg_rebel_pursuit_good> goods)
    {
        _rebelPursuitShop = shops;
        _rebelPursuitGood = goods;
    }

    /// <summary>
    /// 获取商店刷新和商店配置数据
    /// </summary>
    public cfg_rebel_pursuit_shop GetFlightRebelShopData(int shopLv)
    {
        // Returns the first row with this shop level in enumeration order, or null.
        foreach (var item in _rebelPursuitShop)
        {
            if (item.Value.shop_lv == shopLv)
            {
                return item.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取下级shopMid id
    /// </summary>
    public int GetFlightRebelShopNextMid(int shopLv)
    {
        int mid = 0;
        int lv = shopLv + 1;
        // The loop has no break, so if several rows share the next level, the last one enumerated
        // wins.
        foreach (var item in _rebelPursuitShop)
        {
            if (item.Value.shop_lv == lv)
            {
                mid = item.Value.mid;
            }
        }
        return mid;
    }

    /// <summary>
    /// 获取下级Process step
    /// </summary>
    public int GetFlightRebelShopNextStep(int shopLv)
    {
        int nextStep = 0;
        int lv = shopLv + 1;
        foreach (var item in _rebelPursuitShop)
        {
            if (item.Value.shop_lv == lv)
            {
                nextStep = item.Value.step;
            }
        }
        return nextStep;
    }

    public cfg_rebel_pursuit_good GetFlightRebelShopGoodsData(int id)
    {
        // A missing id leaves data null, which throws KeyNotFoundException below.
        _rebelPursuitGood.TryGetValue(id, out var data);
        if (data == null)
        {
            throw new KeyNotFoundException(
                "Can't find DataFlightRebel goods data,id = " + id);
        }
        return data;
    }
}
