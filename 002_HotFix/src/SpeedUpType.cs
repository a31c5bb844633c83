/// <summary>
/// CaptEquipSpeedUp (304) is declared after ShipEquipSpeedUp (305). Enum.GetValues returns them by
/// value, not by declaration order.
/// </summary>
public enum SpeedUpType
{
    BuildSpeedUp = 301, //建筑
    SoldierSpeedUp = 302, //士兵
    TechSpeedUp = 303, //科技
    ShipEquipSpeedUp = 305, //船只配装
    CaptEquipSpeedUp = 304, //指挥官配装
}
