/*
 * Keeps the player's research state. Refresh reads the server list, folds each finished entry into
 * a per-type record of the highest finished level, and keeps only unfinished entries in _info.
 * HandleTechHarvested later applies single updates to both stores. HasFinished, GetNextLvTech and
 * IsUnlock compare config levels against that record, and GetUnlockTechByPos combines them with
 * building levels to list what can be researched next. Refresh must complete before any method
 * that reads _info is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 当前科技状态 拥有数据
///
/// 初始化时拉取
///
/// 只有在科技研究完成后进行改变， 改变途径：科技开始科技完成
/// </summary>
public class TechInfo : Singleton<TechInfo>
{
    /// <summary>
    /// Maps tech type to the tid of its highest finished level; a type has no entry until some
    /// level of it is recorded.
    /// </summary>
    private Dictionary<int, int> _maxFinishedTech = new Dictionary<int, int>();
    private List<P_Tech> _info;
    /// <summary>
    /// Shared result of GetUnlockTechByPos, cleared on each call, so a caller's earlier result
    /// changes with the next call.
    /// </summary>
    private readonly List<cfg_tech> _unlockTech = new List<cfg_tech>(32);

    public void Refresh(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_TechResearched>("getTechResearchInfo", null,
            delegate(P_TechResearched data)
            {
                _info = data.u_tech;
                // Walks backwards so that RemoveAt does not shift entries that are still to be
                // visited.
                for (int i = _info.Count - 1; i >= 0; i--)
                {
                    P_Tech tech = _info[i];
                    if (tech.finished == 1)
                    {
                        RecordFinishedTech(tech.tid);
                        _info.RemoveAt(i);
                    }
                    else
                    {
                        // An unfinished entry implies that the tid just below it is finished,
                        // provided the config has that tid; for example, unfinished 1005 records
                        // 1004.
                        int previousTid = tech.tid - 1;
                        if (Cfg.Tech.IsTechExist(previousTid))
                        {
                            RecordFinishedTech(previousTid);
                        }
                    }
                }
                callback?.Invoke();
            },
            null);
    }

    /// <summary>
    /// Keeps the highest tlv per ttype. A lower or equal level leaves the stored tid in place, so
    /// the order of calls does not matter.
    /// </summary>
    private void RecordFinishedTech(int tid)
    {
        cfg_tech td = Cfg.Tech.GetTechData(tid);
        if (_maxFinishedTech.TryGetValue(td.ttype, out int curTid))
        {
            cfg_tech cd = Cfg.Tech.GetTechData(curTid);
            if (td.tlv > cd.tlv)
            {
                _maxFinishedTech[td.ttype] = tid;
            }
        }
        else
        {
            _maxFinishedTech.Add(td.ttype, tid);
        }
    }

    /// <summary>
    /// A tid counts as finished when its level is at or below the highest finished level of its
    /// type; for example, a max of level 3 makes levels 1 to 3 finished. A type with no record
    /// gives false.
    /// </summary>
    public bool HasFinished(int tid)
    {
        cfg_tech td = Cfg.Tech.GetTechData(tid);
        if (_maxFinishedTech.TryGetValue(td.ttype, out int curTid))
        {
            cfg_tech cd = Cfg.Tech.GetTechData(curTid);
            return td.tlv <= cd.tlv;
        }

        return false;
    }

    /// <summary>
    /// Returns an empty list when the building at pos has level 0. Otherwise, for each tech type
    /// served by pos, it checks only the next level and adds it when that level is not finished and
    /// its requirements are met.
    /// </summary>
    public List<cfg_tech> GetUnlockTechByPos(int pos)
    {
        _unlockTech.Clear();
        if (Singleton<BuildingInfo>.Instance.GetBuildingLv(pos) == 0)
        {
            return _unlockTech;
        }
        List<int> techTypes = Cfg.Tech.GetTypeListByPos(pos);
        for (int i = 0; i < techTypes.Count; i++)
        {
            int ttype = techTypes[i];
            int tid = GetNextLvTech(ttype);
            if (!HasFinished(tid) && IsUnlock(tid))
            {
                _unlockTech.Add(Cfg.Tech.GetTechData(tid));
            }
        }

        return _unlockTech;
    }

    /// <summary>
    /// State 2 marks a level-1 tech with no progress, state 1 one with progress, and state 3
    /// anything else. Results stay cached until SortTechList clears them.
    /// </summary>
    public int GetTechState(int tid)
    {
        if (!_tidStateCacheDict.ContainsKey(tid))
        {
            int curStep = GetCurrentStep(tid);
            if (curStep == 0 && Cfg.Tech.GetTechLv(tid) == 1)
            {
                _tidStateCacheDict.Add(tid, 2);
            }
            else if (curStep > 0)
            {
                _tidStateCacheDict.Add(tid, 1);
            }
            else
            {
                _tidStateCacheDict.Add(tid, 3);
            }
        }
       
        return _tidStateCacheDict[tid];
    }

    private readonly Dictionary<int,int> _tidStateCacheDict = new Dictionary<int, int>();
    /// <summary>
    /// Sorts in place and returns the same list: by state ascending, then by current ts descending,
    /// then by tid ascending. The cache is cleared first, so each sort sees fresh states while
    /// computing each tid only once.
    /// </summary>
    public List<cfg_tech> SortTechList(List<cfg_tech> techList)
    {
        _tidStateCacheDict.Clear();
        techList.Sort((a, b) =>
        {
            int aState = GetTechState(a.tid);
            int bState = GetTechState(b.tid);
            if (aState != bState)
            {
                return aState - bState;
            }

            int aTs = GetCurrentTs(a.tid);
            int bTs = GetCurrentTs(b.tid);
            if (aTs != bTs)
            {
                return bTs - aTs;
            }

            return a.tid - b.tid;
        });
        return techList;
    }

    /// <summary>
    /// A finished tech reports its full totalstep from config. An unfinished one reports tstep from
    /// _info, and a tech with no entry reports 0.
    /// </summary>
    public int GetCurrentStep(int tid)
    {
        if (HasFinished(tid))
        {
            return Cfg.Tech.GetTechData(tid).totalstep;
        }

        for (int i = 0; i < _info.Count; i++)
        {
            P_Tech tech = _info[i];
            if (tech.tid == tid)
            {
                return tech.tstep;
            }
        }

        return 0;
    }

    public int GetCurrentTs(int tid)
    {
        for (int i = 0; i < _info.Count; i++)
        {
            P_Tech tech = _info[i];
            if (tech.tid == tid)
            {
                return (int) tech.ts;
            }
        }

        return 0;
    }

    private P_Tech Find(int tid)
    {
        int length = _info.Count;
        for (int i = 0; i < length; i++)
        {
            P_Tech tech = _info[i];
            if (tech.tid == tid)
            {
                return tech;
            }
        }

        return null;
    }

    /// <summary>
    /// 收获科技
    /// </summary>
    public void HandleTechHarvested(P_HarvestTech data)
    {
        // A finished harvest updates the per-type record and removes any stored entry. An
        // unfinished one updates the entry's step and ts in place, or adds a new entry.
        if (data.finished == 1)
        {
            RecordFinishedTech(data.tid);
        }

        P_Tech tech = Find(data.tid);
        if (tech == null)
        {
            if (data.finished != 1)
            {
                _info.Add(new P_Tech
                {
                    finished = data.finished,
                    tid = data.tid,
                    ttype = data.ttype,
                    tstep = data.tstep,
                    ts = data.ts
                });
            }
        }
        else
        {
            if (data.finished == 1)
            {
                _info.Remove(tech);
            }
            else
            {
                tech.finished = data.finished;
                tech.tstep = data.tstep;
                tech.ts = data.ts;
            }
        }
    }

    /// <summary>
    /// With a finished record, the next level is tid + 1 if the config has it, otherwise the
    /// finished tid itself, which HasFinished then excludes. With no record, it is the type's base
    /// tech.
    /// </summary>
    public int GetNextLvTech(int ttype)
    {
        if (_maxFinishedTech.TryGetValue(ttype, out int tid))
        {
            return Cfg.Tech.IsTechExist(tid + 1) ? tid + 1 : tid;
        }

        return Cfg.Tech.GetBaseTech(ttype);
    }

    /// <summary>
    /// Requires the building at blvPos to be at least level blvneed2 and, when tidneed is positive,
    /// that prerequisite tech to be finished.
    /// </summary>
    public bool IsUnlock(int tid)
    {
        cfg_tech td = Cfg.Tech.GetTechData(tid);
        int blvPos = td.blvPos;
        int curBuildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(blvPos);
        bool requestTechFinished = true;
        if (td.tidneed > 0)
        {
            requestTechFinished = HasFinished(td.tidneed);
        }
        return curBuildingLv >= td.blvneed2 && requestTechFinished;
    }

    public int GetCurrentTechValue(int ttype)
    {
        if (_maxFinishedTech.ContainsKey(ttype))
        {
            int tid = _maxFinishedTech[ttype];
            return Cfg.Tech.GetTechValue(tid);
        }

        return 0;
    }
    
    public int GetCurrentTechLv(int ttype)
    {
        if (_maxFinishedTech.ContainsKey(ttype))
        {
            return Cfg.Tech.GetTechLv(_maxFinishedTech[ttype]);
        }

        return 0;
    }

    /// <summary>
    /// 判断指定国别的建筑是否已达到上限，无法再升级
    /// </summary>
    /// <param name="baseType">国别类型</param>
    /// <returns>true表示已达上限，false表示未达上限</returns>
    public bool IsAllTechFinished(BaseType baseType)
    {
        int pos;
        // Reports all finished when the chosen position has nothing left to research, which
        // includes a building at level 0.
        if (baseType == BaseType.Union)
        {
            pos = 6;
        }
        else
        {
            pos = 3006;
        }
        return GetUnlockTechByPos(pos).Count == 0;
    }
}
