/*
 * Finds the gold needed to expand the dock from a given level and place.
 */
using System.Collections.Generic;

public class DataShipDockExpansion
{
    private List<cfg_lv_ship_dock_expansion> _data;
	public void Init(List<cfg_lv_ship_dock_expansion> data)
	{
        _data = data;
	}

    public int GetExpansionPrice(int lv, int place = 0)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            cfg_lv_ship_dock_expansion data = _data[i];
            // Reads the lv + 1 row, the price of reaching the next level. Example: lv 3 reads the
            // lv 4 row. Returns -1 when there is no such row.
            if (data.lv == lv + 1 && data.place == place)
            {
                return data.need_gold;
            }
        }

        return -1;
    }
}
