/*
 * Holds the autonomous fleet config tables and builds a two-level index from fleet id and level to
 * its level row, which Init creates before any lookup can run. Experience, slider progress,
 * descriptions and skill tips all read that index, while base data, breakthrough data and mission
 * data come straight from their dictionaries. Methods that use the dictionary indexer throw
 * KeyNotFoundException for unknown keys, and the description and tips methods return null or an
 * empty array instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 自律舰等级数据管理
/// </summary>
public class DataFleetCombatSystem
{
    private Dictionary<int, cfg_autonomous_fleet_intellect> _combatData; //自律舰数据表
    private List<cfg_autonomous_fleet_intellect_lv> _lvData; //自律舰等级表
    private Dictionary<int, cfg_autonomous_fleet_intellect_up> _gradeUpData; //自律舰突破数据表
    private Dictionary<int, cfg_autonomous_fleet_intellect_up_mission> _dicMissionData;

    //查询索引
    private Dictionary<int, Dictionary<int, cfg_autonomous_fleet_intellect_lv>> _idLvToExp;

    public void Init(Dictionary<int, cfg_autonomous_fleet_intellect> data,
        List<cfg_autonomous_fleet_intellect_lv> lvData, Dictionary<int, cfg_autonomous_fleet_intellect_up> gradeUpData, Dictionary<int, cfg_autonomous_fleet_intellect_up_mission> dicMissionData)
    {
        _combatData = data;
        _lvData = lvData;
        _gradeUpData = gradeUpData;
        _dicMissionData = dicMissionData;

        //建立等级表查询索引
        _idLvToExp = new Dictionary<int, Dictionary<int, cfg_autonomous_fleet_intellect_lv>>();
        for (int i = 0; i < _lvData.Count; i++)
        {
            var lvItem = _lvData[i];
            if (!_idLvToExp.ContainsKey(lvItem.id))
            {
                _idLvToExp.Add(lvItem.id, new Dictionary<int, cfg_autonomous_fleet_intellect_lv>());
            }

            if (!_idLvToExp[lvItem.id].ContainsKey(lvItem.lv))
            {
                _idLvToExp[lvItem.id].Add(lvItem.lv, lvItem);
            }
        }
    }

    public cfg_autonomous_fleet_intellect GetData(int fid)
    {
        return _combatData[fid];
    }

    public List<cfg_autonomous_fleet_intellect> GetDataList()
    {
        return _combatData.Values.ToList();
    }

    public string GetName(int fid)
    {
        return GetData(fid).name2;
    }

    public string GetTypeName(int fid)
    {
        return GetData(fid).name1;
    }

    public Sprite GetIcon(int fid)
    {
        return JDResources.Load<Sprite>("Item/" + _combatData[fid].icon);
    }

    /// <summary>
    /// 返回升级到下一级所需经验值
    /// </summary>
    public int GetNeedExp(int fid, int lv)
    {
        // An unknown fid throws here; only a missing level gives 0.
        if (!_idLvToExp[fid].ContainsKey(lv))
            return 0;

        return _idLvToExp[fid][lv].exp;
    }
    //获取该舰队智能化最大等级
    public int GetMaxLv(int fid)
    {
        // Returns the key of the last entry enumerated from this fid's level map; an unknown fid
        // throws.
        return _idLvToExp[fid].Last().Key;
    }
    /// <summary>
    /// 获得自律舰升级进度滑动条的百分比
    /// </summary>
    public float GetExpSliderValue(P_FleetCombatItem info)
    {
        if (info == null)
            return 0;

        float need = GetNeedExp(info.fid, info.lv);
        if (need == 0)
            return 0;

        // Float division, e.g. exp 50 with need 200 gives 0.25; a need of 0 already returned 0
        // instead of dividing.
        return info.exp / need;
    }

    /// <summary>
    /// 获得当前等级描述
    /// </summary>
    public string GetLvDesc(int fid, int lv)
    {
        if (!_idLvToExp.ContainsKey(fid) || !_idLvToExp[fid].ContainsKey(lv))
            return null;
        return _idLvToExp[fid][lv].desc;
    }

    /// <summary>
    /// 获得下级效果描述
    /// </summary>
    public string GetNextLvDesc(int fid, int lv)
    {
        if (!_idLvToExp.ContainsKey(fid) || !_idLvToExp[fid].ContainsKey(lv))
            return null;
        return _idLvToExp[fid][lv].next_lv_desc;
    }

    /// <summary>
    /// 获得突破配置
    /// </summary>
    public cfg_autonomous_fleet_intellect_up GetGradeUpData(int lv)
    {
        // Keyed by level; a missing level throws.
        return _gradeUpData[lv];
    }

    /// <summary>
    /// 获得自律舰可获得技能树技能提示
    /// </summary>
    public int[] GetShowSkillTips(int fid, int lv)
    {
        if (!_idLvToExp.ContainsKey(fid) || !_idLvToExp[fid].ContainsKey(lv))
            return new int[0];

        if (String.IsNullOrEmpty(_idLvToExp[fid][lv].tips))
            return new int[0];
        // The comma list becomes ints, e.g. "3,7" gives [3, 7]; a non-numeric piece makes
        // int.Parse throw.
        return _idLvToExp[fid][lv].tips.Split(',').Select(int.Parse).ToArray();
    }

    public cfg_autonomous_fleet_intellect_up_mission GetMissionData(int tid)
    {
        return _dicMissionData[tid];
    }
}
