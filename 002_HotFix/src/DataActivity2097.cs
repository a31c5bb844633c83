/*
 * Holds the exchange shop by id. GetShopItemById returns the row or throws KeyNotFoundException
 * for an unknown id.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataActivity2097
{
    private Dictionary<int, cfg_act_2097_shop> _exchangeShop;

    public void Init(Dictionary<int, cfg_act_2097_shop> data)
    {
        _exchangeShop = data;
    }

    public cfg_act_2097_shop GetShopItemById(int id)
    {
        _exchangeShop.TryGetValue(id, out var shopData);
        if (shopData == null)
        {
            throw new KeyNotFoundException("Can't find act2097shop data,id = " + id);
        }

        return shopData;
    }
}
