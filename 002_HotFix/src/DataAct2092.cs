/*
 * Reads cost and exchange amounts from two dictionaries set by Init. Each getter parses an item
 * string from the matching row with GlobalUtils.ParseItem, returns only the first item's Num, and
 * throws when the id is missing.
 */
using System.Collections.Generic;
using System;


public class DataAct2092
{
    Dictionary<int, cfg_act_2092_cost> _dic = new Dictionary<int, cfg_act_2092_cost>();
    Dictionary<int, cfg_act_2092_exchange> _dic3 = new Dictionary<int, cfg_act_2092_exchange>();

    public void Init(Dictionary<int, cfg_act_2092_cost> data, Dictionary<int, cfg_act_2092_exchange> dic3)
    {
        this._dic = data;
        this._dic3 = dic3;
    }

    public int GetCostNum(int poolType, int state)
    {
        if (_dic.TryGetValue(poolType, out cfg_act_2092_cost cfg))
        {
            // State 2 reads the lock_ columns, and any other state reads the normal cost column.
            // GetCostGoldNum follows the same rule.
            if (state != 2)
            {
                // Any further items in the string are ignored, and a parse result with no items
                // throws at the [0] index.
                return GlobalUtils.ParseItem(cfg.cost_item)[0].Num;
            }
            else
            {
                return GlobalUtils.ParseItem(cfg.lock_cost_item)[0].Num; ;
            }
        }
        throw new Exception(string.Format("error poolType {0} please check,poolType should >=0 && <=4", poolType));
    }

    public int GetCostGoldNum(int poolType, int state)
    {
        if (_dic.TryGetValue(poolType, out cfg_act_2092_cost cfg))
        {
            if (state != 2)
            {
                return GlobalUtils.ParseItem(cfg.cost_gold)[0].Num;
            }
            else
            {
                return GlobalUtils.ParseItem(cfg.lock_cost_gold)[0].Num;
            }
        }
        throw new Exception(string.Format("error poolType {0} please check,poolType should >=0 && <=4", poolType));
    }

    /// <summary>
    /// Returns the count from the first item of the exchange row's good string. GetExchangeCostNum
    /// does the same with cost_item.
    /// </summary>
    public int GetExchangeGoodNum(int id)
    {
        if (_dic3.TryGetValue(id, out var cfg))
        {
            return GlobalUtils.ParseItem(cfg.good)[0].Num;
        }
        throw new Exception(string.Format("error id {0} please check", id));
    }
    public int GetExchangeCostNum(int id)
    {
        if (_dic3.TryGetValue(id, out var cfg))
        {
            return GlobalUtils.ParseItem(cfg.cost_item)[0].Num;
        }
        throw new Exception(string.Format("error id {0} please check", id));
    }
}
