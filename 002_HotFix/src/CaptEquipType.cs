/// <summary>
/// 舰长装备部位, the slot numbers 1 to 6 of cfg_commander_equip.
/// </summary>
public enum CaptEquipType
{
    Weapon = 1, //武器
    Hand = 2, //副手
    Armor = 3, //护甲
    Leg = 4, //腿部
    Head = 5, //头部
    Ring = 6, //饰品
}
