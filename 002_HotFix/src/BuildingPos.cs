/// <summary>
/// 建筑位置 (building_pos). Those named as a BuildingType take its value (pos and type agree for the
/// main buildings); the others only need to differ from them and from each other.
/// </summary>
public enum BuildingPos
{
    SILICON_FACTORY = 28, //材料工厂
    Shop = 9, //商城
    MAIN = 10, //主基地
    Radar = 11, //雷达
    Officer = 45, //舰长之家
    RadarShop = 112,
    StarTravelCenter = 12, //战略武装
    LASER_B1 = 201, //光炮
    LASER_M1,
    LASER_T1,
    DefFac_B1, //生产建筑
    DefFac_M1,
    DefFac_T1,
    CENTER_PROCESS, //铁矿总加工
    IORECOVERY_B1, //铁矿
    IORECOVERY_M1,
    IORECOVERY_T1,
    CENTER_STORAGE,
    SPACE_STORAGE_B1,
    SPACE_STORAGE_M1,
    SPACE_STORAGE_T1,
    SUPPLY_BASE, //前线补给基地
    MAIN_INSTITUTE_1,
    MAIN_INSTITUTE_2,
    MAIN_INSTITUTE_3,
    LAB_BASE_POLY_1, //研究所
    LAB_BASE_POLY_2,
    LAB_BASE_POLY_3,
    LAB_MAIN_1,
    LAB_MAIN_2,
    LAB_MAIN_3,
    LAB_TB,
    BASE_RADAR, //基地雷达
    LAB_DOCK,
    CampArea,
}
