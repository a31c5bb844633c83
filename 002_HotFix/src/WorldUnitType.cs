/// <summary>
/// 世界单位类型; _PlnItemMod.Init takes it as the slot count per row, Nebula as wide as the pirate
/// panels' rows (5).
/// </summary>
public enum WorldUnitType
{
    Nebula = 5, //星云
}
