/*
 * Wraps captain group config rows keyed by id and parses their comma-separated text fields on
 * demand. Init scans every row's condition list to record the largest level and day values across
 * all groups, exposed as MaxLv and MaxDay. GetCaptainList and GetAttr parse group and attr on each
 * call, so each result is a new collection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataCaptainGroup
{  
    private Dictionary<int, cfg_captain_group> Data;
    private int _maxLv = 0;
    private int _maxDay = 0;

    public int MaxLv { get { return _maxLv; } }
    public int MaxDay { get { return _maxDay; } }

    public void Init(Dictionary<int, cfg_captain_group> data)
    {
        Data = data;
        _maxDay = 0;
        _maxLv = 0;

        foreach(var v in data)
        {
            // condition is comma-separated type|value pairs; type 1 raises the level max and type
            // 2 the day max, e.g. "1|30,2|7" gives 30 and 7 unless larger values exist. Pieces
            // without a '|' are skipped, and non-numeric parts make int.Parse throw.
            string[] tmps =v.Value.condition.Split(',');
            foreach (var s in tmps)
            {
                var ss = s.Split('|');
                if (ss != null && ss.Length > 1)
                {
                    int type = int.Parse(ss[0]);
                    int value = int.Parse(ss[1]);
                    if (type == 1)
                    {
                        if (_maxLv < value) _maxLv = value;
                    }
                    else if (type == 2)
                    {
                        if (_maxDay < value) _maxDay = value;
                    }
                }
            }
        }
    }

    public cfg_captain_group GetData(int id)
    {
        cfg_captain_group data;
        Data.TryGetValue(id, out data);
        if (data == null) throw new Exception("can't find cfg_captain_group id =" + id);
        return data;
    }

    public List<int> GetCaptainList(int id)
    {
        List<int> cs = new List<int>();
        var data = GetData(id);
        string[] str = data.group.Split(',');
        foreach (var s in str)
        {
            // Every comma piece must be an integer, or int.Parse throws.
            cs.Add(int.Parse(s));
        }
        return cs;
    }

    public Dictionary<int, int> GetAttr(int id)
    {
        Dictionary<int, int> attr = new Dictionary<int, int>();
        var data = GetData(id);
        string[] atts = data.attr.Split(',');
        foreach (var s in atts)
        {
            string[] pair = s.Split('|');
            // Each piece must be key|value; a repeated key makes Add throw ArgumentException.
            attr.Add(int.Parse(pair[0]), int.Parse(pair[1]));
        }
        return attr;
    }
}
