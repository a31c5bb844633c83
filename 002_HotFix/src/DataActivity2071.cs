/*
 * Keeps the shop table from Init and, for a given step, returns a new list of every row whose step
 * is at or below it, in table order.
 */
using System.Collections.Generic;

public class DataActivity2071
{
    private List<cfg_act_2071_shop> _shopData;

    public void Init(List<cfg_act_2071_shop> shopData)
    {
        _shopData = shopData;
    }

    public List<cfg_act_2071_shop> GetShopData(int step)
    {
        var dataList = new List<cfg_act_2071_shop>();
        for (int i = 0; i < _shopData.Count; i++)
        {
            if (_shopData[i].step <= step)
                dataList.Add(_shopData[i]);
        }

        return dataList;
    }
}
