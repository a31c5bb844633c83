/// <summary>
/// 点击进入某建筑的某面板
/// </summary>
public class M_EnterBuilding : SingletonMark<M_EnterBuilding>
{
    /// <summary>
    /// Singleton mark naming a building position and an entry type. CheckBuildingEntryButton
    /// matches only when both equal the stored values, so for example (3, 2) fails against a mark
    /// made with (3, 1).
    /// </summary>
    public int buildingPos { get; private set; }
    public int entryType { get; private set; }

    private M_EnterBuilding(int pos, int type)
    {
        buildingPos = pos;
        entryType = type;
    }

    public static M_EnterBuilding Mark(int pos, int type)
    {
        M_EnterBuilding mark = new M_EnterBuilding(pos, type);
        AddMark(mark);
        return mark;
    }
    
    public bool CheckBuildingEntryButton(int pos, int type)
    {
        return buildingPos == pos && entryType == type;
    }
    
}
