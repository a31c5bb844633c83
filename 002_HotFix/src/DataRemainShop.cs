/*
 * Holds two config tables handed in by Init: shop rows keyed by id and pool rows keyed by level.
 * GetData and GetDataByLv throw on a missing key, although GetDataByLv returns null instead when
 * canNull is true. Init also records the largest pool-level key, and GetPoolMaxLv returns it. Init
 * must run before any lookup, because both dictionaries are null until then.
 */
using System.Collections.Generic;


public class DataRemainShop
{
    private Dictionary<int, cfg_remain_tactic_shop> _shopDic { get; set; }
    private Dictionary<int, cfg_remain_pool> _remainPool { get; set; }
    public const int DayFreeCount = 5;
    private int _maxLv;

    public void Init(Dictionary<int, cfg_remain_tactic_shop> data1, Dictionary<int, cfg_remain_pool> data2)
    {
        _shopDic = data1;
        _remainPool = data2;
        // _maxLv starts at 0. With an empty pool table, or only keys of 0 or below, it stays 0.
        foreach (int key in _remainPool.Keys)
        {
            if (key > _maxLv)
            {
                _maxLv = key;
            }
        }
    }

    public cfg_remain_tactic_shop GetData(int id)
    {
        cfg_remain_tactic_shop data;
        this._shopDic.TryGetValue(id, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_remain_tactic_shop data, id = " + id);
        }

        return data;
    }

    public cfg_remain_pool GetDataByLv(int lv,bool canNull = false)
    {
        cfg_remain_pool data;
        _remainPool.TryGetValue(lv, out data);
        if (data == null&&canNull == false)
        {
            throw new KeyNotFoundException("Can't find the cfg_remain_pool data, lv = " + lv);
        }
        return data;
    }

    //获取策略最大等级
    public int GetPoolMaxLv(int poolType)
    {
        return _maxLv;
    }
}
