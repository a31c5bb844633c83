/*
 * Singleton mark for upgrading a set of building positions to a target level. ReachLevel counts a
 * building under construction as one level higher unless told otherwise. CheckBuildingEntryButton
 * matches a listed position that is still below the target.
 */
using System.Collections.Generic;

/// <summary>
/// 升级到指定等级的建筑
/// </summary>
public class M_UpgradeBuildings : SingletonMark<M_UpgradeBuildings>
{
    public List<int> _buildingPos { get; private set; }//建筑坐标
    public int _lv { get; private set; }//指定的等级

    private M_UpgradeBuildings(List<int> poses, int lv)
    {
        _buildingPos = poses;
        _lv = lv;
    }

    public static M_UpgradeBuildings Mark(List<int> poses, int lv)
    {
        M_UpgradeBuildings mark = new M_UpgradeBuildings(poses, lv);
        AddMark(mark);
        return mark;
    }

    public bool ReachLevel(int pos, bool includeConstructing = true)
    {
        // For example, with a target of 5, a building at level 4 that is constructing gives 4 + 1
        // = 5, which counts as reached.
        int plus = includeConstructing && BuildingTeamInfo.Instance.IsConstructing(pos) ? 1 : 0;
        int curLv = BuildingInfo.Instance.GetBuildingLv(pos);
        return curLv + plus >= _lv;
    }

    public bool ContainPos(int pos)
    {
        return _buildingPos.Contains(pos);
    }

    //聚焦船舶制造、军械制造、战舰制造
    public bool CheckBuildingEntryButton(int pos)
    {
        return ContainPos(pos) && !ReachLevel(pos);
    }
}
