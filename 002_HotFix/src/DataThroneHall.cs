/*
 * Holds the throne hall mission config keyed by id, with lookups by id, by type and param, and by
 * monster level. Init stores the dictionary and raises the static MaxId to the largest key seen.
 * GetData throws KeyNotFoundException for unknown ids, while GetType returns 0 instead.
 */
using System;
using System.Collections.Generic;
//王座厅任务配置数据
public class DataThroneHall
{
    /// <summary>
    /// Static, so it is shared by all instances. It is never lowered, so a later Init with smaller
    /// keys keeps the old maximum, and it stays 0 if every key is 0 or negative.
    /// </summary>
    public static int MaxId = 0;
    Dictionary<int, cfg_thronehall> _data;

    public void Init(Dictionary<int, cfg_thronehall> data)
    {
        this._data = data;

        foreach(int key in _data.Keys)
        {
            if(key>MaxId)MaxId = key;
        }
        
    }

    public cfg_thronehall GetData(int tid)
    {
        cfg_thronehall _return;
        _data.TryGetValue(tid, out _return);

        if (_return == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_thronehall data, tid = " + tid);
        }

        return _return;
    }

    public bool ContainsTid(int tid)
    {
        return _data.ContainsKey(tid);
    }

    public string GetMissionName(int tid)
    {
        return GetData(tid).name;
    }

    public int GetCount()
    {
        return _data.Count;
    }
    /// <summary>
    /// A linear scan that returns the first match in dictionary enumeration order, and throws if
    /// none matches.
    /// </summary>
    public int GetIdByType(int type,int param)
    {
        foreach (var kv in _data)
        {
            if (kv.Value.type == type&& kv.Value.param == param)
            {
               return kv.Value.id;
            }
        }
        throw new KeyNotFoundException("Can't find the cfg_thronehall data, type = " + type + "param=" + param);
        
    }
    public int GetType(int id)
    {
        cfg_thronehall _return;
        _data.TryGetValue(id, out _return);
        // An unknown id yields 0 here rather than the exception GetData would raise.
        if (_return == null)
        {
            return 0;
        }
        return GetData(id).type;
    }
    //通过敌方boss的等级，获取boss的名字
    public string GetMonsterNameByLv(int lv)
    {
        // Returns the monster_name of the first record, in enumeration order, whose monster_lv
        // equals lv, and throws when none does.
        foreach (var kv in _data)
        {
            if (kv.Value.monster_lv == lv)
            {
                return kv.Value.monster_name;
            }
        }
        throw new Exception("cfg_thronehall can't find monster_name lv =" + lv);
    }
}
