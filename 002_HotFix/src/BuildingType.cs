/// <summary>
/// 建筑类型 (building_type). The numbered ones follow the building names of GameText; the others
/// only need to differ from them and from each other.
/// </summary>
public enum BuildingType
{
    MetalMine1 = 1, //金属矿场
    MetalFactory = 1,
    CrystalMine1 = 2, //晶体矿场
    CrystalMine = 2,
    SiliconFactory = 2,
    EnergyMine1 = 3, //能源矿场
    Building_Tech = 6, //研究中心
    ShipFactory = 7, //战舰工厂
    Shipyard = 8, //军港
    Shop = 9, //商城
    Main = 10, //指挥中心
    MainBase = 10,
    CommandCenter = 10,
    MainBaseCommanderCenter = 10,
    radar_tower = 11, //雷达站
    SpaceRadar = 11,
    Officer = 12, //战略科工所
    Lab = 13, //军备实验室
    Mail = 14, //大使馆
    FissionStation = 15, //裂变空间站
    BUILDING_WARNING_TOWER = 16, //警戒塔
    Dock = 17, //船坞
    Tunnel = 20, //空间隧道
    StarMeet = 26, //星际议会
    Meeting = 26,
    Workshop = 28, //材料工厂
    Warehouse = 30, //仓库
    MoonConstructor = 40, //地形改造器
    CaptainHome = 45, //舰长之家
    IntelligenceCenter = 46, //基地情报舰
    CaptPrison = 50, //星狱
    CatPrison = 50,
    StarSeaWonders = 51, //星海奇观
    Apocalypse = 101,
    BuffFactory,
    Building_Orbit,
    CaptFactory,
    CaptainEquipFac,
    Draw,
    FireRobotFactory,
    FissEnergyFact,
    Fort,
    GuardRobotFactory,
    HuntRobotFactory,
    RadarShop,
    Remains,
    RepairTower,
    RobotAlloy,
    RobotCrystal,
    RobotPolymer,
    ShieldBuilding,
    SpecialBuilding,
    StarTravelCenter,
    TimeWorkShop,
    dark_expert_1,
    dark_expert_2,
    dark_expert_3,
    dog,
    field_hospital,
    monster,
    picture_hall,
    refugee,
    robot,
    tent,
    wall,
}
