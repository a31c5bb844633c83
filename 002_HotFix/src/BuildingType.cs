/// <summary>
/// 建筑类型 (building_type). The numbered ones follow the building names of GameText, the ones that
/// BuildingItem opens a dialog for follow BuildingDialog's types; the others only need to differ
/// from them and from each other. Plain ints: callers pass them as building types and positions.
/// </summary>
public static class BuildingType
{
    /// <summary>
    /// MetalMine1, CrystalMine1 and EnergyMine1 are field positions per their notes; the later
    /// values from 102 to 132 differ from all three.
    /// </summary>
    public const int MetalMine1 = 101; //金属矿场 (the first field's pos)
    /// <summary>
    /// MetalFactory, Building_Tech and Lab all equal 6, so a comparison with any of them matches
    /// the same building, and a switch cannot list two of them as separate cases.
    /// </summary>
    public const int MetalFactory = 6; //研究中心 (its research harvest)
    public const int CrystalMine1 = 201; //晶体矿场 (the first field's pos)
    public const int CrystalMine = 2;
    public const int SiliconFactory = 28; //材料工厂 (its produce)
    public const int EnergyMine1 = 301; //能源矿场 (the first field's pos)
    public const int Building_Tech = 6; //研究中心
    public const int ShipFactory = 7; //战舰工厂
    public const int Shipyard = 8; //军港
    public const int Shop = 9; //商城
    /// <summary>
    /// Four names for 10; they compare equal, so any may be used.
    /// </summary>
    public const int Main = 10; //指挥中心
    public const int MainBase = 10;
    public const int CommandCenter = 10;
    public const int MainBaseCommanderCenter = 10;
    public const int radar_tower = 11; //雷达站
    public const int SpaceRadar = 11;
    public const int Officer = 45; //舰长之家 (the bubble of its captains)
    public const int Lab = 6; //研究中心 (BuildingItem opens _D_TechCenter)
    /// <summary>
    /// Mail shares 9 with Shop.
    /// </summary>
    public const int Mail = 9; //商城 (BuildingItem opens _D_Mall)
    public const int FissionStation = 15; //裂变空间站
    public const int BUILDING_WARNING_TOWER = 16; //警戒塔
    public const int Dock = 17; //船坞
    public const int Tunnel = 20; //空间隧道
    public const int StarMeet = 26; //星际议会
    public const int Meeting = 26;
    public const int Workshop = 28; //材料工厂
    public const int Warehouse = 30; //仓库
    public const int MoonConstructor = 40; //地形改造器
    public const int CaptainHome = 45; //舰长之家
    public const int IntelligenceCenter = 46; //基地情报舰
    public const int CaptPrison = 50; //星狱
    public const int CatPrison = 50;
    public const int StarSeaWonders = 51; //星海奇观
    /// <summary>
    /// Apocalypse and StarTravelCenter share 12, and CaptainEquipFac takes 13, inside the numbered
    /// range.
    /// </summary>
    public const int Apocalypse = 12;
    public const int BuffFactory = 102;
    public const int Building_Orbit = 103;
    public const int CaptFactory = 104;
    public const int CaptainEquipFac = 13;
    public const int Draw = 106;
    /// <summary>
    /// FireRobotFactory, GuardRobotFactory and HuntRobotFactory take 21 to 23; Fort shares 16 with
    /// BUILDING_WARNING_TOWER and FissEnergyFact shares 15 with FissionStation.
    /// </summary>
    public const int FireRobotFactory = 21;
    public const int FissEnergyFact = 15;
    public const int Fort = 16;
    public const int GuardRobotFactory = 22;
    public const int HuntRobotFactory = 23;
    public const int RadarShop = 112;
    public const int Remains = 113;
    public const int RepairTower = 114;
    public const int RobotAlloy = 115;
    public const int RobotCrystal = 116;
    public const int RobotPolymer = 117;
    /// <summary>
    /// ShieldBuilding is Shipyard's 8, so a test for it also matches Shipyard.
    /// </summary>
    public const int ShieldBuilding = 8; //军港 (its shield)
    public const int SpecialBuilding = 119;
    public const int StarTravelCenter = 12; //战略武装 (the bubble of its strategic arms)
    public const int TimeWorkShop = 121;
    /// <summary>
    /// From here the values run one apart up to 132; a new constant needs an int no other entry
    /// uses unless it is meant as an alias.
    /// </summary>
    public const int dark_expert_1 = 122;
    public const int dark_expert_2 = 123;
    public const int dark_expert_3 = 124;
    public const int dog = 125;
    public const int field_hospital = 126;
    public const int monster = 127;
    public const int picture_hall = 128;
    public const int refugee = 129;
    public const int robot = 130;
    public const int tent = 131;
    public const int wall = 132;
}
