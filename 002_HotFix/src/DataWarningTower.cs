/*
 * Holds warning-tower rows in a list; GetData scans it assuming ascending lv. An exact lv match or
 * a level between two rows gives the lower row, and the last row is returned whenever the scan
 * reaches it. With rows 1, 5 and 10, lv 3 gives row 1, lv 12 gives row 10, and lv 0 also gives row
 * 10. An empty list yields a new default object.
 */
using System.Collections.Generic;
/// <summary>
/// 预警塔
/// </summary>
public class DataWarningTower
{
    private List<cfg_lv_warning_tower> _data;
    public void Init(List<cfg_lv_warning_tower> data)
    {
        _data = data;
    }

    public cfg_lv_warning_tower GetData(int lv)
    {
        cfg_lv_warning_tower cfgLv = new cfg_lv_warning_tower();
        for (int i = 0; i < _data.Count; i++)
        {
            cfg_lv_warning_tower data = _data[i];
            if (i + 1 >= _data.Count)
            {
                cfgLv = data;
                break;
            }
            else if (lv == data.lv)
            {
                cfgLv = data;
                break;
            }
            else if (lv > data.lv && lv < _data[i + 1].lv)
            {
                cfgLv = data;
                break;
            }
        }

        return cfgLv;
    }
}
