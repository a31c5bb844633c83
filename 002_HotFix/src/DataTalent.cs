/*
 * Caches talent rows by id and as a flat list. Using the building level from BuildingInfo, it
 * picks the best talent a robot can use and the building level that first unlocks one. Both switch
 * statements map ResRobot to building type 10 and TechRobot to 6, and leave 0 for any other value.
 */
using System.Collections.Generic;

public class DataTalent
{
    private Dictionary<int, cfg_talent> _data;
    /// <summary>
    /// Flat copy of the values for index loops; Init clears it first, so a repeated Init replaces
    /// rather than appends.
    /// </summary>
    private List<cfg_talent> _list = new List<cfg_talent>();

    public void Init(Dictionary<int, cfg_talent> data)
    {
        _data = data;
        var list = _list;
        list.Clear();
        foreach (var item in data)
        {
            list.Add(item.Value);
        }        
    }

    public cfg_talent GetData(int id)
    {
        cfg_talent res = null;
        _data.TryGetValue(id, out res);
        // Null for an unknown id.
        return res;
    }

    /// <summary>
    /// 获取目前最佳建议信息
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public cfg_talent GetBestRobInfo(BuffBotType type)
    {
        int targetId = 0;
        // Starts from a new empty row, so when nothing qualifies the result is that row, not null.
        var res = new cfg_talent();
        switch (type)
        {
            case BuffBotType.ResRobot:
                targetId = 10;
                break;
            case BuffBotType.TechRobot:
                targetId = 6;
                break;
        }
        var lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(targetId);
        for (int i = 0; i < _list.Count; i++)
        {
            var holder = _list[i];
            // Keeps the highest level among rows for this building whose building_level the
            // current building has reached; on ties the first row in list order stays.
            if (holder.building_type == targetId && holder.building_level <= lv && holder.level > res.level)
            {
                res = holder;
            }
        }
        return res;
    }

    public int GetStartLv(BuffBotType type)
    {
        // 99 is returned when no row has this building type.
        int lv = 99;
        int targetId = 0;

        switch (type)
        {
            case BuffBotType.ResRobot:
                targetId = 10;
                break;
            case BuffBotType.TechRobot:
                targetId = 6;
                break;
        }

        for (int i = 0; i < _list.Count; i++)
        {
            var holder = _list[i];
            if (holder.building_type == targetId && holder.building_level < lv)
            {
                lv = holder.building_level;
            }
        }
        return lv;
    }
    public bool IsTechRobotUnlock()
    {
        // Talent 2001 must exist, since GetData returns null for a missing id and reading
        // building_type then throws; the same holds for 1001 below.
        return Singleton<BuildingInfo>.Instance.GetBuildingLv(GetData(2001).building_type) >= GetStartLv(BuffBotType.TechRobot);
    }

    public bool IsTexRobotUnlock()
    {
        return Singleton<BuildingInfo>.Instance.GetBuildingLv(GetData(1001).building_type) >= GetStartLv(BuffBotType.ResRobot);
    }
}

public class P_TalentInfo
{
    public int talent;
    public int id;
    public int point;
}
