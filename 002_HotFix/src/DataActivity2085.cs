/*
 * Stores the shop list from Init and returns that same list on request.
 */
using System.Collections.Generic;

public class DataActivity2085
{
    private List<cfg_act_2085_shop> _shopData;

    public void Init(List<cfg_act_2085_shop> shopData)
    {
        _shopData = shopData;
    }

    public List<cfg_act_2085_shop> GetShopItems()
    {
        return _shopData;
    }
}
