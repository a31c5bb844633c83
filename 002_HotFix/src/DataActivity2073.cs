/// <summary>
/// åŒå€ç«çŒœæ´»åŠ¨
/// </summary>

using System.Collections.Generic;

public class DataActivity2073
{
    private Dictionary<int, cfg_act_2073> _data;
    /// <summary>
    /// Holds the distinct step values of the table in ascending order once Init has run. GetStep
    /// uses them as band boundaries.
    /// </summary>
    private List<int> _stepList = new List<int>();
    
    public void Init(Dictionary<int, cfg_act_2073> data)
    {
        _data = data;
        // Cleared first, so a repeated Init does not keep steps from an earlier table.
        _stepList.Clear();
        foreach (var item in data)
        {
            if (_stepList.Contains(item.Value.step) == false)
            {
                _stepList.Add(item.Value.step);
            }
        }
        //ä»Žå°åˆ°å¤§æŽ’åº
        _stepList.Sort((s1, s2) => s1 - s2);
    }
    
    /// <summary>
    /// èŽ·å–è¡¨ç«çŒœæ´»åŠ¨æ€»è¡¨
    /// </summary>
    public cfg_act_2073 GetData(int id)
    {
        cfg_act_2073 retData;
        // A missing id leaves retData null, which becomes KeyNotFoundException. GetPayId passes
        // that exception on for an unknown id.
        _data.TryGetValue(id, out retData);
        if (retData == null)
        {
            throw new KeyNotFoundException("Can't find act2073 data, id = " + id);
        }

        return retData;
    }

    /// <summary>
    /// èŽ·å–æ”¯ä»˜Id
    /// </summary>
    public int GetPayId(int id)
    {
        return GetData(id).payment_id;
    }

    /// <summary>
    /// èŽ·å–è§’è‰²é˜¶æ®µ
    /// </summary>
    public int GetStep(int step)
    {
        // Finds the band from _stepList[i] up to but not including _stepList[i + 1] that holds
        // step, and returns its lower bound. Example: with steps 10, 20 and 30, the value 25 maps
        // to 20, 35 maps to 30 and 5 maps to -1.
        int count = _stepList.Count;
        for (int i = 0; i < count - 1; i++)
        {
            if (step >= _stepList[i] && step < _stepList[i + 1])
            {
                return _stepList[i];
            }
        }

        // Values at or above the largest step fall in the last, open-ended band.
        if (step >= _stepList[count - 1])
        {
            return _stepList[count - 1];
        }
        return -1; //è§’è‰²é˜¶æ®µæ²¡æœ‰è¾¾åˆ°ä»»ä½•æ¡£
    }

    /// <summary>
    /// èŽ·å–é‡‡è´­å•é‡Œå¯¹åº”æ–‡æ¡“é˜¶æ®µçš„ç‰©ä»¶
    /// </summary>
    public List<cfg_act_2073> GetItemList(int type, int step)
    {
        List<cfg_act_2073> retList = new List<cfg_act_2073>();
        // Rows are matched against the band step, not the raw value, so a -1 from GetStep matches
        // only rows whose step is -1. The result is sorted by id.
        var levelStep = GetStep(step);
        foreach (var item in _data)
        {
            if (item.Value.type == type && item.Value.step == levelStep)
            {
                retList.Add(item.Value);
            }
        }

        retList.Sort((a, b) => a.id - b.id);
        return retList;
    }
}
