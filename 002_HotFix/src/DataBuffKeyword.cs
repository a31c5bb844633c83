/*
 * Holds the buff keyword table from Init; GetData returns the row for an id, or null when it is
 * absent, instead of throwing.
 */
using System.Collections.Generic;

public class DataBuffKeyword
{
    private Dictionary<int, cfg_buff_keyword> _data;

    public void Init(Dictionary<int, cfg_buff_keyword> data)
    {
        _data = data;
    }

    public cfg_buff_keyword GetData(int id)
    {
        if (_data.TryGetValue(id, out var res))
        {
            return res;
        }
        else
        {
            return null;
        }
    }
}
