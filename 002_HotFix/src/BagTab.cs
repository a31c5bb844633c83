/// <summary>
/// The bag's tabs; the number is the tab's index in _D_Bag (0 to 3). Captain equipment material
/// has its own list but no tab there.
/// </summary>
public enum BagTab
{
    Undefined = -1,
    Common = 0, // 可使用道具
    Tab1 = Common,
    Parts = 1, // 舰船部件
    Equip = 2, // 装备
    Other = 3, // 其他
    CaptEquip = 4, // 舰长装备材料
}
