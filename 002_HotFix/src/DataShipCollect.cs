/*
 * Stores collection-point rows and finds the one for a given quality and level. From that row and
 * the next level's row it works out progress toward the next level, as text or as a fraction. A
 * next-level row that is missing or has point 0 is treated as the top level. Attribute bonuses are
 * parsed from the row's comma-separated desc_params and formatted into its desc.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DataShipCollect
{
    private List<cfg_ship_collect_point> _data;
    public void Init(List<cfg_ship_collect_point> data)
    {
        _data = data;
    }

    /// <summary>
    /// Scans the list in order and returns the first row that matches both quality and level, or
    /// null when none does.
    /// </summary>
    public cfg_ship_collect_point GetData(int qua, int lv)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            cfg_ship_collect_point data = _data[i];
            if (data.qua == qua && data.lv == lv)
            {
                return data;
            }
        }

        return null;
    }

    public string GetPointProcessStr(int qua, int lv, int point)
    {
        var curLvPoint = GetData(qua, lv).point;
        var nextLvPoint = GetData(qua, lv + 1)?.point ?? 0;
        if (nextLvPoint != 0)
        {
            // Example: current threshold 100, next 250, point 160 gives "60/150".
            return $"{(point - curLvPoint)}/{nextLvPoint - curLvPoint}";
        }

        return Lang.Get("收藏等级已升至最高");
    }

    public float GetPointProcess(int qua, int lv, int point)
    {
        var curLvPoint = GetData(qua, lv).point;
        var nextLvPoint = GetData(qua, lv + 1)?.point ?? 0;
        if (nextLvPoint == 0)
        {
            return 1;
        }

        // Example: point 160 with thresholds 100 and 250 gives 60 / 150 = 0.4. The cast to float
        // comes before the division, so the result keeps its fraction.
        return (float)(point - curLvPoint) / (nextLvPoint - curLvPoint);
    }

    public List<int> GetAttributeAdd(int qua, int lv)
    {
        var data = GetData(qua, lv);
        if (data == null)
        {
            return new List<int>();
        }

        var params_str = data.desc_params;
        if (string.IsNullOrEmpty(params_str))
        {
            return new List<int>();
        }

        // Example: "3,5,10" gives [3, 5, 10]. int.Parse throws on any piece that is not a number,
        // including an empty piece from a trailing comma.
        return params_str.Split(',').Select(int.Parse).ToList();
    }

    public string GetAttributeAddDesc(int qua, int lv)
    {
        var list = GetAttributeAdd(qua, lv);
        if (list.Count == 0)
        {
            return string.Format(GetData(5, 2).desc, 0, 0, 0, 0);
        }

        object[] param = new object[list.Count];
        for (int i = 0; i < param.Length; ++i)
        {
            param[i] = list[i];
        }

        return string.Format(GetData(qua, lv).desc, param);

    }
}
