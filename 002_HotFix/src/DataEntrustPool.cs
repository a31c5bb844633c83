/*
 * Reads the entrust pool and the drawable ship tables. Pool entries are looked up by id for their
 * count or rewards, and unknown ids throw. Entries of the box type are listed by id. Ships are
 * filtered by their sequence threshold.
 */
using System;
using System.Collections.Generic;


public class DataEntrustPool
{
    private Dictionary<int, cfg_entrust_pool> _data;
    private List<cfg_entrust_ship> _drawShipData;
    /// <summary>
    /// Pool entries whose type equals this value are the ones GetBoxList returns.
    /// </summary>
    private const int boxType = 3;

    public void Init(Dictionary<int, cfg_entrust_pool> data, List<cfg_entrust_ship> drawShipData)
    {
        _data = data;
        _drawShipData = drawShipData;
    }

    public int GetNum(int id)
    {
        // A missing id, or a stored null value, throws a plain Exception that names the id;
        // GetRewardById does the same.
        _data.TryGetValue(id, out var cfgData);
        if (cfgData == null)
        {
            throw new Exception(string.Format("Can't find the cfg_entrust_pool, id={0}", id));
        }
        return cfgData.num;
    }

    public List<int> GetBoxList()
    {
        var ret = new List<int>();
        foreach (var item in _data)
        {
            if (item.Value.type == boxType)
            {
                ret.Add(item.Key);
            }
        }
        // Ids come back in ascending order whatever the dictionary's enumeration order.
        ret.Sort();
        return ret;
    }

    public List<P_Item> GetRewardById(int id)
    {
        _data.TryGetValue(id, out var cfgData);
        if (cfgData == null)
        {
            throw new Exception(string.Format("Can't find the cfg_entrust_pool, id={0}", id));
        }
        // The reward string is parsed by GameRules.ItemStrToData.
        return GameRules.ItemStrToData(cfgData.reward);
    }

    public List<int> GetAvaliableShipIds(int seq)
    {
        var ret = new List<int>();
        for (int i = 0; i < _drawShipData.Count; i++)
        {
            var item = _drawShipData[i];
            // Keeps every ship whose seq_ship is at or below seq, in list order, without removing
            // duplicates.
            if (item.seq_ship <= seq)
            {
                ret.Add(item.ship_id);
            }
        }
        return ret;
    }
}
