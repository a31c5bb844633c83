/*
 * Answers robot-factory capacity and production-queue questions from two config lists. Init groups
 * level rows under a key of place + type * 100, sorts each group by barr_lv and records its top
 * level in CapRealMaxLv. GetData then indexes a group by level - 1. GetPlaceByPos maps a building
 * position to the same key and adds 100 for the camp area. The gold list is scanned linearly on
 * each lookup and matched on level, place and a type of 1 for the camp area or 0 elsewhere.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 机器人工厂
/// </summary>
public class DataRobotFactory
{
    private readonly Dictionary<int, List<cfg_lv_barr>> _data = new Dictionary<int, List<cfg_lv_barr>>();
    /// <summary>
    /// Holds the highest barr_lv per group, keyed like _data.
    /// </summary>
    public Dictionary<int, int> CapRealMaxLv = new Dictionary<int, int>();

    public void Init(List<cfg_lv_barr> data,List<cfg_lv_gold_barr> goldData)
    {
        _goldData = goldData;
        for (int i = 0, count = data.Count; i < count; i++)
        {
            var item = data[i];
            // For example, place 3 with type 1 gives key 103, which is what GetPlaceByPos produces
            // for a camp area at place 3.
            var posId = item.place + item.type * 100;
            if (!_data.ContainsKey(posId))
            {
                _data.Add(posId, new List<cfg_lv_barr>());
            }
            _data[posId].Add(item);
        }
        foreach (KeyValuePair<int, List<cfg_lv_barr>> pair in _data)
        {
            List<cfg_lv_barr> levelRows = pair.Value;
            int index = pair.Key;
            // Sorted by level so levelRows[lv - 1] holds level lv; assumes levels start at 1 with
            // no gaps.
            levelRows.Sort((a, b) => a.barr_lv - b.barr_lv);
            if (!CapRealMaxLv.ContainsKey(index))
            {
                CapRealMaxLv.Add(index, 0);
            }
            CapRealMaxLv[index] = levelRows[levelRows.Count-1].barr_lv;
        }
    }

    public int GetRobotCap(int buildingLv, int buildingPos)
    {
        // Returns 0 when the level or the position has no row.
        var data = GetData(buildingLv, buildingPos);
        if (data != null)
        {
            return data.barr_max;
        }

        return 0;
    }

    public bool CanGetNewQueue(int buildingLv, int buildingPos)
    {
        // 下一等级配置存在；格子差大于0
        var nextLvData = GetData(buildingLv + 1, buildingPos);
        if (nextLvData == null)
        {
            return false;
        }

        // True only when the next level exists and has more free_queue slots than the current
        // level.
        return nextLvData.free_queue - GetData(buildingLv, buildingPos).free_queue > 0;
    }

    /// <summary>
    /// 获取生产线下一线的领取等级
    /// </summary>
    public int GetNextQueueLv(int buildingLv, int buildingPos)
    {
        var curNum = GetData(buildingLv, buildingPos).free_queue;

        var place = GetPlaceByPos(buildingPos);
        var datas = _data[place];
        // After sorting, index buildingLv holds level buildingLv + 1. The scan returns the first
        // later level whose free_queue is exactly one more than the current count. For example, at
        // level 4 with 2 queues, it returns the first higher level with 3.
        for (int i = buildingLv; i < datas.Count; i++)
        {
            var data = datas[i];
            if (data.free_queue == curNum + 1)
            {
                return data.barr_lv;
            }
        }

        // 未找到，说明已是最高等级
        return 0;
    }

    public cfg_lv_barr GetData(int buildingLv, int buildingPos)
    {
        int place = GetPlaceByPos(buildingPos);

        // Returns null for an unknown position key or for a level outside 1..the group's row
        // count.
        if (_data.ContainsKey(place) && buildingLv > 0 && buildingLv <= _data[place].Count)
        {
            return _data[place][buildingLv - 1];
        }

        return null;
    }

    private int GetPlaceByPos(int buildingPos)
    {
        var place = Cfg.Building.GetBuildingPlaceByPos(buildingPos);
        if (buildingPos == (int)BuildingPos.CampArea)
        {
            place += 100;
        }

        return place;
    }

    private List<cfg_lv_gold_barr> _goldData;

    public cfg_lv_gold_barr GetData2(int lv, int buildingPos)
    {
        cfg_lv_gold_barr target = null;
        var place = Cfg.Building.GetBuildingPlaceByPos(buildingPos);
        // Camp-area rows are matched with type 1, and all other positions with type 0.
        var type = buildingPos == (int)BuildingPos.CampArea ? 1 : 0;
        for (int i = 0; i < _goldData.Count; i++)
        {
            var data = _goldData[i];
            if (data.g_lv == lv && data.place == place && data.type == type)
            {
                target = data;
                break;
            }
        }

        // A missing row yields a new empty cfg_lv_gold_barr instead of null, so callers read its
        // default field values.
        if (target == null)
        {
            return new cfg_lv_gold_barr();
        }

        return target;
    }

    public int GetRobotCapByTeamNum(int addedProduceListNum, int buildingPos)
    {
        int add = 0;
        // Sums g_add_max over extra teams 1..addedProduceListNum. Zero teams gives 0.
        for (int i = 1; i <= addedProduceListNum; i++)
        {
            add += GetData2(i, buildingPos).g_add_max;
        }
        return add;
    }

    public int GetRobotIncreaseCap(int addedProduceListNum, int buildingPos)
    {
        // Gives the capacity the next extra team would add, or 0 once addedProduceListNum has
        // reached the highest g_lv.
        if (addedProduceListNum + 1 <= GetMaxTeamIncreaseCount())
        {
            return GetData2(addedProduceListNum + 1, buildingPos).g_add_max;
        }
        return 0;
    }

    public bool CanAddProduceTeam(int lv)
    {
        return true;
    }

    public int GetIncreaseTeamPrice(int teamIndex, int buildingPos)
    {
        // Reads need_gold from the gold row whose g_lv equals teamIndex at this position's place
        // and type.
        var data = GetTeamIncreaseData(teamIndex, buildingPos);
        return data.need_gold;
    }

    private cfg_lv_gold_barr GetTeamIncreaseData(int teamIndex, int buildingPos)
    {
        var place = Cfg.Building.GetBuildingPlaceByPos(buildingPos);
        var type = buildingPos == (int)BuildingPos.CampArea ? 1 : 0;
        cfg_lv_gold_barr data = new cfg_lv_gold_barr();
        foreach (var item in _goldData)
        {
            if (item.g_lv == teamIndex && item.place == place && item.type == type)
            {
                data = item;
                break;
            }
        }

        if (data == null)
        {
            throw new Exception("can't find the data of cfg_lv_barr_gold, teamIndex = " + teamIndex);
        }

        return data;
    }

    public int GetMaxTeamIncreaseCount()
    {
        // Finds the highest g_lv across all gold rows, regardless of place and type, or 0 for an
        // empty list.
        int last = 0;

        foreach (var item in _goldData)
        {
            if (item.g_lv > last)
            {
                last = item.g_lv;
            }
        }

        return last;
    }
}
