/*
 * Holds talk limit rows by id, and GetData throws KeyNotFoundException instead of returning null
 * for a missing id.
 */
using System.Collections.Generic;

public class DataTalkLimit
{
    private Dictionary<int, cfg_talk_limit> _data;

    public void Init(Dictionary<int, cfg_talk_limit> data)
    {
        _data = data;
    }

    public cfg_talk_limit GetData(int id)
    {
        cfg_talk_limit res = null;
        _data.TryGetValue(id, out res);
        if (res == null)
            throw new KeyNotFoundException("Can't find the cfg_talk_limit info,id=" + id);
        return res;
    }
}
