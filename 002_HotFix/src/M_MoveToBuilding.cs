/// <summary>
/// 移动建筑
/// </summary>
public class M_MoveToBuilding : SingletonMark<M_MoveToBuilding>
{
    /// <summary>
    /// Singleton mark for moving to a building position. The parameterless CheckItem passes when
    /// the building there is inactive, or when it has a building item but no configured entry.
    /// CheckItem(pos) also requires the given position to equal the stored one.
    /// </summary>
    private int _buildPos;

    public static M_MoveToBuilding Mark(int pos)
    {
        M_MoveToBuilding mark = new M_MoveToBuilding(pos);
        AddMark(mark);
        return mark;
    }

    private M_MoveToBuilding(int pos)
    {
        _buildPos = pos;
    }

    public bool CheckItem(int pos)
    {
        if(pos == _buildPos && CheckItem())
        {
            return true;
        }
        return false;
    }

    public bool CheckItem()
    {
        if(!Uinfo.Instance.Building.IsBuildingActive(_buildPos))
        {
            return true;
        }
        if (_BuildingManager.Instance.GetBuildingItem(_buildPos) != null && !Cfg.Building.HasBuildingEntry(_buildPos))
        {
            return true;
        }
        return false;
    }
}
