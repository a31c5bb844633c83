/*
 * Groups resource-building level rows by building type so GetResOutput can read the hourly output
 * for a type and level. Init creates maps only for ResType values 1 to 3. A row with any other
 * building_type throws KeyNotFoundException, and a duplicate level within one type throws
 * ArgumentException.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 资源建筑
/// </summary>
public class DataResBuilding
{
    private List<cfg_lv_res> _data;

    private Dictionary<ResType, Dictionary<int, cfg_lv_res>> _data2;

    public void Init(List<cfg_lv_res> data)
    {
        _data = data;

        _data2 = new Dictionary<ResType, Dictionary<int, cfg_lv_res>>(3);
        for (int i = 0; i < 3; i++)
        {
            _data2.Add((ResType)(i + 1), new Dictionary<int, cfg_lv_res>(32));
        }

        for (int i = 0; i < _data.Count; i++)
        {
            var item = _data[i];
            var type = (ResType)item.building_type;
            _data2[type].Add(item.building_level, item);
        }
    }

    /// <summary>
    /// 某类资源建筑某个等级的每小时产量
    /// </summary>
    public int GetResOutput(ResType type, int lv)
    {
        cfg_lv_res data;
        // A ResType outside 1..3 throws from the indexer before the level is checked.
        _data2[type].TryGetValue(lv, out data);
        if (data == null)
        {
            throw new Exception(string.Format("Can't find the cfg_lv_res, ResType={0}, lv={1}", type, lv));
        }

        return data.output_hour;
    }
}
