/// <summary>
/// getWildDropInfo 的掉落类型 (WorldNetwork.GetDrop type).
/// </summary>
public static class WorldUnitDropType
{
    public const int UnitDrop = 1;
}
