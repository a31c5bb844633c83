/// <summary>
/// 加速建筑队
/// </summary>
public class M_SpeedUpBuilding : SingletonMark<M_SpeedUpBuilding>
{
    /// <summary>
    /// Singleton mark for speeding up a building team, holding a building position and an index.
    /// Mark sets both values, and they can be written only inside the class.
    /// </summary>
    public int BuildingPos { get; private set; }

    public int Index { get; private set; }

    public static M_SpeedUpBuilding Mark(int buildingPos, int index)
    {
        M_SpeedUpBuilding mark = new M_SpeedUpBuilding(buildingPos, index);
        AddMark(mark);
        return mark;
    }

    private M_SpeedUpBuilding(int buildingPos, int index)
    {
        this.BuildingPos = buildingPos;
        Index = index;
    }
}
