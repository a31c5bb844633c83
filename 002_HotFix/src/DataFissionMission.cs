/*
 * Keeps the fission mission list and returns the first row with a matching tid by linear scan, or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 裂变星球
/// </summary>

public class DataFissionMission
{
    private List<cfg_fission_mission> _data;

    public void Init(List<cfg_fission_mission> data)
    {
        _data = data;
    }

    public cfg_fission_mission GetData(int tid)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            if (_data[i].tid == tid)
            {
                return _data[i];
            }
        }
        return null;
    }
}
