/*
 * Serves config records by id, and by type and step. Init records the distinct steps in ascending
 * order, and GetItemList snaps a requested step down to one of them before filtering.
 */
using System.Collections.Generic;

public class DataActivity2113
{
    Dictionary<int, cfg_act_2113> _data;

    public void Init(Dictionary<int, cfg_act_2113> data)
    {
        _data = data;
        // Cleared first so that a repeated Init does not keep steps from older data.
        _stepList.Clear();
        foreach (KeyValuePair<int, cfg_act_2113> kv in data)
        {
            if(!_stepList.Contains(kv.Value.step))
            {
                _stepList.Add(kv.Value.step);
            }
        }
        _stepList.Sort((s1, s2) => { return s1 - s2; });
    }

    /// <summary>
    /// Throws KeyNotFoundException both for a missing id and for an id stored with a null value.
    /// </summary>
    public cfg_act_2113 GetData(int id)
    {
        cfg_act_2113 result;
        _data.TryGetValue(id, out result);
        if (result == null)
        {
            throw new System.Collections.Generic.KeyNotFoundException("Can't find act2113 data, id = " + id);
        }
        return result;
    }

    public int GetPayId(int id)
    {
        return GetData(id).payment_id;
    }

    /// <summary>
    /// Returns the largest known step not above step: for steps 1, 5 and 10, an input of 7 gives 5,
    /// 12 gives 10 and 0 gives -1. Needs at least one step, since the last check indexes the final
    /// entry.
    /// </summary>
    public int GetStep(int step)
    {
        int count = _stepList.Count;
        for(int i=0;i<count-1;++i)
        {
            if (step >= _stepList[i] && step < _stepList[i + 1])
                return _stepList[i];
        }
        if (step >= _stepList[count - 1])
            return _stepList[count - 1];
        return -1;
    }

    /// <summary>
    /// Collects records of the given type at the snapped step, sorted by id. A -1 step matches only
    /// records whose step is -1.
    /// </summary>
    public List<cfg_act_2113> GetItemList(int type, int step)
    {
        List<cfg_act_2113> result = new List<cfg_act_2113>();
        int newStep = GetStep(step);
        foreach (KeyValuePair<int, cfg_act_2113> kv in _data)
        {
            if(kv.Value.type==type)
            {
                if (kv.Value.step == newStep)
                    result.Add(kv.Value);
            }
        }
        result.Sort((a, b) => { return a.id - b.id; });
        return result;
    }

    private List<int> _stepList = new List<int>();
}
