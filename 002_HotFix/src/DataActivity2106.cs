/*
 * Reads task rows by tid straight from the dictionary, so an unknown tid throws
 * KeyNotFoundException. A mission counts as main when is_main_mission is above 0.
 */
using System.Collections.Generic;

public class DataActivity2106
{
    private Dictionary<int, cfg_act_2106_task> _data;

    public void Init(Dictionary<int, cfg_act_2106_task> data)
    {
        _data = data;
    }

    public cfg_act_2106_task GetData(int tid)
    {
        return _data[tid];
    }

    public string GetTitle(int tid)
    {
        return _data[tid].name;
    }

    public bool IsMainMission(int tid)
    {
        return _data[tid].is_main_mission > 0;
    }
}
