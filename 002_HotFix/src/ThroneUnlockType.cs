/// <summary>
/// Unlock kinds kept as int constants 0, 1, 2 and 4; no constant has the value 3.
/// </summary>
public static class ThroneUnlockType
{
    public const int RadarBuilding = 0; //星球雷达建筑（去轨道中心派遣勘探队）
    public const int StarMine = 1; // 星球资源抢夺模式
    public const int ShieldSlot = 2; //盾插槽
    public const int MainSlot = 4; //主武器插槽
}
