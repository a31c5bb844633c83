/*
 * Holds the emergency task tables and answers lookups by id or by funding level. Init only stores
 * the references it is given. Id lookups throw KeyNotFoundException when nothing matches, except
 * GetFlightRebelMonstersById, which returns null. The level lookups walk _emergencyLv in order and
 * compare each row's rebel_mid with the caller's amount.
 */
using System.Collections.Generic;

using UnityEngine;


public class DataEmergencyTask
{
    /// <summary>紧急任务总数据</summary>
    private Dictionary<int, cfg_emergency> _emergencyInfo;
    /// <summary>紧急任务探索数据</summary>
    private Dictionary<int, cfg_emergency_explore> _emergencyExploreInfo;
    /// <summary>太空商店数据</summary>
    private Dictionary<int, cfg_emergency_space_time_shop> _timeSpaceTimeShopsInfo;
    /// <summary>讨伐任务怪物数据</summary>
    private List<cfg_rebel_pursuit_monst> _attackTaskInfo;
    /// <summary>迎击任务怪物数据</summary>
    private List<cfg_emergency_urgent_task_npc_monst> _flightRebelInfo;
    /// <summary>讨伐任务奖励数据</summary>
    private Dictionary<int, cfg_emergency_urgent_task_reward> _attackTaskRewardsInfo;
    /// <summary>紧急任务等级数据</summary>
    private List<cfg_emergency_lv> _emergencyLv;

    public void Init(Dictionary<int, cfg_emergency> emergencyInfo,Dictionary<int, cfg_emergency_explore> emergencyExploreInfo,Dictionary<int, cfg_emergency_space_time_shop> timeSpaceTimeShopsInfo,List<cfg_rebel_pursuit_monst> attackTaskInfo, List<cfg_emergency_urgent_task_npc_monst> flightRebelInfo, List<cfg_emergency_lv> emergencyLv, Dictionary<int, cfg_emergency_urgent_task_reward> attackTaskRewardsInfo)
    {
        _emergencyInfo = emergencyInfo;
        _emergencyExploreInfo = emergencyExploreInfo;
        _timeSpaceTimeShopsInfo = timeSpaceTimeShopsInfo;
        _attackTaskInfo = attackTaskInfo;
        _flightRebelInfo = flightRebelInfo;
        _emergencyLv = emergencyLv;
        _attackTaskRewardsInfo = attackTaskRewardsInfo;
    }

    /// <summary>
    /// 根据id获取配置的信息
    /// </summary>
    /// <param name="eid"></param>
    public cfg_emergency GetEmergencyInfoByEid(int eid)
    {
        // A missing id and a stored null value both end in the exception below.
        _emergencyInfo.TryGetValue(eid, out var cfgData);
        if (cfgData == null)
        {
            throw new KeyNotFoundException("Can't find emergencyTask,id = " + eid);
        }

        return cfgData;
    }

    /// <summary>
    /// 根据id获取任务完成时间
    /// </summary>
    /// <param name="eid"></param>
    public long GetExploreTimeByEid(int eid)
    {
        _emergencyInfo.TryGetValue(eid, out var cfgData);
        if (cfgData == null)
        {
            throw new KeyNotFoundException("Can't find emergencyTask,id = " + eid);
        }
        // Returns the row's need_ts unchanged.
        return cfgData.need_ts;
    }


    /// <summary>
    /// 根据物品Id获取太空商店单项数据
    /// </summary>
    /// <param name="id"></param>
    public cfg_emergency_space_time_shop GetSpaceTimeShopItemById(int id)
    {
        _timeSpaceTimeShopsInfo.TryGetValue(id, out var cfgData);
        if (cfgData == null)
        {
            throw new KeyNotFoundException("Can't find emergencyShopItem,id = " + id);
        }
        return cfgData;
    }

    public cfg_rebel_pursuit_monst GetAttackTaskMonstersById(int id)
    {
        cfg_rebel_pursuit_monst monster = null;
        // The loop does not break, so with duplicate ids the last matching row is returned.
        // GetFlightRebelFleetsById works the same way.
        for (int i = 0; i < _attackTaskInfo.Count; i++)
        {
            if (_attackTaskInfo[i].id == id)
            {
                monster = _attackTaskInfo[i];
            }
        }

        if (monster == null)
        {
            throw new KeyNotFoundException("Can't find attackTaskInfo,id = " + id);
        }
        return monster;
    }

    public cfg_emergency_urgent_task_npc_monst GetFlightRebelFleetsById(int id)
    {
        cfg_emergency_urgent_task_npc_monst monster = null;
        for (int i = 0; i < _flightRebelInfo.Count; i++)
        {
            if (_flightRebelInfo[i].id == id)
            {
                monster = _flightRebelInfo[i];
            }
        }

        if (monster == null)
        {
            throw new KeyNotFoundException("Can't find attackTaskInfo,id = " + id);
        }
        return monster;
    }

    /// <summary>根据Id获取讨伐任务的奖励数据</summary>
    public cfg_emergency_urgent_task_reward GetAttackRebelRewardsById(int id)
    {
        _attackTaskRewardsInfo.TryGetValue(id, out var cfgData);
        if (cfgData == null)
        {
            throw new KeyNotFoundException("Can't find attackTaskRewardsInfo,id = " + id);
        }

        return cfgData;
    }

    /// <summary>根据Id获取迎击怪物的数据</summary>
    public Dictionary<int, List<cfg_monst>> GetFlightRebelMonstersById(int id)
    {
        // Turns a monsts string such as "101,102;103" into {0:[monst 101, monst 102], 1:[monst
        // 103]}, with one entry per semicolon-separated group.
        var endTable = new Dictionary<int, List<cfg_monst>>();
        string monsters = null;
        // The last row with a matching id supplies the string.
        for (int i = 0; i < _flightRebelInfo.Count; i++)
        {
            if (_flightRebelInfo[i].id == id)
            {
                monsters = _flightRebelInfo[i].monsts;
            }
        }
        // An unknown id, or an empty monsts string, returns null instead of throwing.
        if (string.IsNullOrEmpty(monsters)) return null;
        var enemyArr = monsters.Split(';');
        for (int i = 0; i < enemyArr.Length; i++)
        {
            var enemyData = enemyArr[i].Split(',');
            var endArr = new List<cfg_monst>();
            foreach (var v in enemyData)
            {
                // An empty piece, for example from a trailing ';' or ',', makes int.Parse throw
                // FormatException.
                var enemyId = int.Parse(v);
                // The result of Cfg.WorldMonst.GetData is added as returned, without a check.
                var dataMonster = Cfg.WorldMonst.GetData(enemyId);
                endArr.Add(dataMonster);
            }
            endTable.Add(i, endArr);
        }
        return endTable;
    }

    /// <summary>
    /// 根据等级获取最近配置的等级信息
    /// </summary>
    public cfg_emergency_lv GetCurrentEmergencyLvInfo(int currentMid)
    {
        cfg_emergency_lv retData = null;
        // Relies on the rows being in ascending rebel_mid order and returns the last row with
        // rebel_mid ≤ currentMid. With rows {0,100,300} and currentMid 150, the result is the 100
        // row. If the first row already exceeds currentMid, the result is null.
        for (int i = 0; i < _emergencyLv.Count; i++)
        {
            if (_emergencyLv[i].rebel_mid > currentMid)
            {
                break;
            }
            retData = _emergencyLv[i];
        }

        return retData;
    }

    /// <summary>
    /// 获取下一等级靖安资金要求
    /// </summary>
    /// <param name="currentMid"></param>
    /// <returns></returns>
    public int GetNextLvMid(int currentMid)
    {
        // Returns the first rebel_mid above currentMid. With rows {0,100,300}, currentMid 150
        // gives 300, and currentMid 300 gives -1.
        for (int i = 0; i < _emergencyLv.Count; i++)
        {
            if (_emergencyLv[i].rebel_mid > currentMid)
            {
                return _emergencyLv[i].rebel_mid;
            }
        }
        return -1;
    }
}
