/*
 * Holds cfg_slxf rows keyed by tid; GetData returns the row or throws KeyNotFoundException when
 * the tid is absent.
 */
using System.Collections.Generic;

public class DataSlxf
{
    private Dictionary<int, cfg_slxf> _data;
    public void Init(Dictionary<int, cfg_slxf> data)
    {
        _data = data;
    }

    public cfg_slxf GetData(int tid)
    {
        _data.TryGetValue(tid, out cfg_slxf data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_slxf data, tid = " + tid);
        }

        return data;
    }
}
