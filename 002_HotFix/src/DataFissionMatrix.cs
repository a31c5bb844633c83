/*
 * Holds fission matrix rows by id and, in Init, extracts device swap entries from action_group
 * into DicDeviceUpgrade keyed by matrix id. GetDesc formats a row's description by its type, and
 * IsDeviceEnhance tells whether a row is of the Matrix type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 裂变对应升级的类型
/// </summary>
public class StationMatrixType
{
    public const int Attribute = 1; //属性变异
    public const int Addition = 2; // 附加异变
    public const int Matrix = 3; //矩阵强化
}

public class FissionDeviceUpgrade
{
    public int matrixId;//矩阵id
    public int oldDeviceId;//原始装置id
    public int newDeviceId;//替换装置id
}

public class DataFissionMatrix
{
    private Dictionary<int, cfg_fission_matrix_stat> _data;

    /// <summary>
    /// 装置强化
    /// key:矩阵ID，value:裂变升级附带的信息
    /// </summary>
    public Dictionary<int, FissionDeviceUpgrade> DicDeviceUpgrade { get; private set; }
    
    public void Init(Dictionary<int, cfg_fission_matrix_stat> data)
    {
        _data = data;
        
        DicDeviceUpgrade = new Dictionary<int, FissionDeviceUpgrade>();

        foreach (var d in _data)
        {
            var cfg = d.Value;
            if (string.IsNullOrEmpty(cfg.action_group) == false)
            {
                // action_group is pipe-separated ints; a leading 1 marks a swap whose next two
                // values are the old and new device ids, so "1|30|31" records old 30, new 31.
                // Non-numeric parts throw from int.Parse.
                List<int> list = cfg.action_group.Split('|').Select(int.Parse).ToList();
                if (list[0] == 1)
                {
                    DicDeviceUpgrade.Add(cfg.id, new 
                        FissionDeviceUpgrade()
                        {
                            matrixId = cfg.id,
                            oldDeviceId = list[1],
                            newDeviceId = list[2]
                        });
                }
            }
        }
    }

    public cfg_fission_matrix_stat GetData(int id)
    {
        cfg_fission_matrix_stat cfg;
        if (_data.TryGetValue(id, out cfg))
            return cfg;
        else
        {
            throw new Exception("cannot get fission matrix, id = " + id);
        }
    }

    public string GetDesc(int id, int buffCount = 1)
    {
        var cfg = GetData(id);
        if (cfg.type == StationMatrixType.Attribute)
        {
            // Uses the first buff pair; Keys and Values of one dictionary enumerate in matching
            // order. Value times buffCount is divided by 100 for percent keys: value 250, count 2
            // gives 5.
            int val = cfg.DicBuff.Values.ToList()[0];
            int k = cfg.DicBuff.Keys.ToList()[0];
            return string.Format(cfg.desc, (buffCount * val) / (CommanderConst.IsValuePercent(k) ? 100f : 1f));
        }
        else if (cfg.type == StationMatrixType.Matrix)
        {
            return $"<color=#00ffccff>{cfg.desc}</color>";
        }

        return cfg.desc;
    }

    /// <summary>
    /// 获取改造消耗
    /// </summary>
    public P_Item GetReformCost(StationMatrixReformType state)
    {
        // Takes the first item parsed from the cost string for that state.
        return GlobalUtils.ParseItem(Cfg.FuncAttr.GetStationMatrixCost(state))[0];
    }

    public bool IsDeviceEnhance(int id)
    {
        cfg_fission_matrix_stat cfg = GetData(id);
        return cfg.type == StationMatrixType.Matrix;
    }
}
