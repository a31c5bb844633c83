/*
 * Holds activity 2117 shop rows and returns the ones unlocked by progress: GetShopData keeps every
 * row whose step is at or below curStep, in stored order.
 */
using System.Collections.Generic;

public class DataActivity2117
{
    private List<cfg_act_2117_shop> _shopData;

    public void Init(List<cfg_act_2117_shop> shopData)
    {
        this._shopData = shopData;
    }

    public List<cfg_act_2117_shop> GetShopData(int curStep)
    {
        var res = new List<cfg_act_2117_shop>();
        foreach (var data in _shopData)
        {
            if (data.step <= curStep)
            {
                res.Add(data);
            }
        }

        return res;
    }
}
