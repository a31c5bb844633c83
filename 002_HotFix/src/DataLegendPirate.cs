/*
 * Indexes legend pirate rows in two levels, first by pirate_type and then by pirate_level. Init
 * clears and rebuilds the index on every call. Both lookups fall back to a default when the type
 * or level pair is missing.
 */
using System.Collections.Generic;

/// <summary>
/// 传奇海盗数据管理类
/// </summary>
public class DataLegendPirate {
    /// <summary>
    /// The outer key is pirate_type and the inner key is pirate_level.
    /// </summary>
    private Dictionary<int, Dictionary<int ,cfg_legend_pirate>> _dataDct = new Dictionary<int, Dictionary<int, cfg_legend_pirate>>();

    private List<cfg_legend_pirate> _dataList;

    public void Init(List<cfg_legend_pirate> dataList) {
        this._dataList = dataList;
        this._dataDct.Clear();
        foreach (var cfg in _dataList)
        {
            if (!_dataDct.ContainsKey(cfg.pirate_type))
            {
                _dataDct.Add(cfg.pirate_type,new Dictionary<int, cfg_legend_pirate>());
            }
            // A duplicate (type, level) pair makes Dictionary.Add throw ArgumentException, which
            // leaves the index partly built.
            _dataDct[cfg.pirate_type].Add(cfg.pirate_level,cfg);
        }
    }

    public string GetLegendPirateName(int land_type, int land_lv){
        if (this._dataDct.ContainsKey(land_type) && this._dataDct[land_type].ContainsKey(land_lv))
        {
            return this._dataDct[land_type][land_lv].name;
        }
        // Unknown pairs show the generic localized name instead.
        return Lang.Get("传奇海盗");
    }

    /// <summary>
    /// 挑战需要损耗能量
    /// </summary>
    /// <param name="land_type"></param>
    /// <param name="land_lv"></param>
    private string dataResult;
    /// <summary>
    /// Returns legend_info for the pair. Both a missing pair and empty info give "0|0". The result
    /// is held in the dataResult field, which each call overwrites.
    /// </summary>
    public string GetLegendPirate_challenge(int land_type, int land_lv)
    {
        dataResult = null;
        if (_dataDct.ContainsKey(land_type) && _dataDct[land_type].ContainsKey(land_lv))
            dataResult = _dataDct[land_type][land_lv].legend_info;

        if (string.IsNullOrEmpty(dataResult))
            dataResult = "0|0";

        return dataResult;
    }
}
