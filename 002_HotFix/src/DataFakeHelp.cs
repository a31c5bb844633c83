/*
 * Holds cfg_fake_help rows in list order and picks one by level and elapsed time:
 * GetStartIndexByLv yields a start index and GetInfoByTime scans forward from it.
 */
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 离线数据宣传
/// </summary>
public class DataFakeHelp
{
    private List<cfg_fake_help> _data;

    public void Init(List<cfg_fake_help> data)
    {
        _data = data;
    }

    public cfg_fake_help GetData(int index)
    {
        // index is 1-based; 0, negatives and values past Count throw.
        if (index > 0 && index <= _data.Count)
        {
            return _data[index - 1];
        }        
        else 
        {
            throw new Exception("Can't find the cfg_fake_help info,index=" + index);
        }
    }

    public int GetStartIndexByLv(int ulv)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            // Returns the index field of the first row whose ulv reaches the level, or 0 when none
            // does.
            if (_data[i].ulv >= ulv)
                return _data[i].index;
        }

        return 0;
    }

    public cfg_fake_help GetInfoByTime(long deltaTime, int startIndex)
    {
        if (startIndex <= 0 || startIndex > _data.Count)
        {
            return null;
        }

        // startIndex is a 1-based position; the first later row whose inclusive min..max range
        // holds deltaTime wins.
        for (int i = startIndex - 1; i < _data.Count; i++)
        {
            cfg_fake_help info = _data[i];
            if (deltaTime >= info.min && deltaTime <= info.max)
            {
                return info;
            }
        }

        return null;
    }
}
