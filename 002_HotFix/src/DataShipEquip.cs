/*
 * Holds manufactory rows. Init sorts them in place by uselv, then maketime, then eid, and indexes
 * them by eid, throwing if an eid repeats. GetData() returns that sorted list itself. GetData(eid)
 * and GetCost throw KeyNotFoundException for an unknown eid.
 */
using System;
using System.Collections.Generic;

public class DataShipEquip
{
    private List<cfg_manufactory> _data;
    private Dictionary<int, cfg_manufactory> _dic;

    public void Init(List<cfg_manufactory> data)
    {
        _data = data;
        // Sorts the caller's own list, since _data and data refer to the same list.
        _data.Sort((cfg_manufactory a, cfg_manufactory b) => 
        {
            if(a.uselv - b.uselv == 0)
            {
                if(a.maketime - b.maketime == 0)
                {
                    return a.eid - b.eid;
                }
                return a.maketime - b.maketime;
            }
            return a.uselv - b.uselv;
        });

        _dic = new Dictionary<int, cfg_manufactory>(_data.Count);
        for (int i = 0; i < _data.Count; i++)
        {
            if (_dic.ContainsKey(_data[i].eid))
            {
                throw new Exception("Repeat eid key in cfg_manufactory");
            }
            
            // data[i] is the same element as _data[i], because both names refer to the one sorted
            // list.
            _dic.Add(_data[i].eid, data[i]);
        }
    }

    public cfg_manufactory GetData(int eid)
    {
        if (_dic.ContainsKey(eid))
        {
            return _dic[eid];
        }

        throw new KeyNotFoundException("Can't find the cfg_manufactory data, eid = " + eid);
    }

    public string GetCost(int eid)
    {
        return GetData(eid).needitem;
    }

    public List<cfg_manufactory> GetData()
    {
        return _data;
    }
}
