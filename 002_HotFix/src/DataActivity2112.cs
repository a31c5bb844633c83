/*
 * Picks a soldier-team record by main level from a level-keyed table.
 */
using System.Linq;
using System.Collections.Generic;

public class DataActivity2112
{
    private Dictionary<int, cfg_act_2112_soldier_team> _dicRepairData;

    public void Init(Dictionary<int, cfg_act_2112_soldier_team> dic)
    {
        _dicRepairData = dic;
    }

    /// <summary>
    /// Keeps the record of the last key, in the dictionary's enumeration order, that is not above
    /// mainLv. Returns null when every key is higher.
    /// </summary>
    public cfg_act_2112_soldier_team GetData(int mainLv)
    {
        cfg_act_2112_soldier_team result = null;
        List<int> keys = _dicRepairData.Keys.ToList();
        for(int i=0;i<keys.Count;++i)
        {
            int lv = keys[i];
            if(lv<=mainLv)
            {
                result = _dicRepairData[lv];
            }
        }
        return result;
    }
}
