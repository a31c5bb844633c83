/// <summary>
/// 攻打星球的类型
/// </summary>
public enum PlanetType
{
    /// <summary>
    /// Values are contiguous hex from 0x00 to 0x4f; a new type takes 0x50.
    /// </summary>
    Undefined = 0x00,
    GREAT_WALL = 0x01,
    Player = 0x02,		// 玩家		
    Pirate = 0x03,		// 海盗		
    Res = 0x04,			// 资源		
    Res_Metal = 0x05,   // 资源-金属
    Res_Crystal = 0x06,	// 资源-晶体
    Res_Energy = 0x07,	// 资源-能源
    Res_Soldier = 0x08, // 资源-兵源
    Res_Kryp = 0x09,    // 资源-金兔
    NPC = 0x0A,			// NPC		
    NPC_Fu = 0x0B,		// NPC-国		
    NPC_Ying = 0x0C,	// NPC-营		
    NPC_Xian = 0x0D,	// NPC-县		
    NPC_JingyingJun = 0x0E,     // NPC-精英军
    NPC_Jun = 0x0F,		// NPC-军		
    NPC_Zhou = 0x10,	// NPC-州		
    NPC_Du = 0x11,		// NPC-都		
    NPC_Ming = 0x12,	// NPC-名城		
    NPC_Huang = 0x13,	// NPC-皇庭		
    NPC_Fortress = 0x14,     // NPC-要塞
    NPC_Guard = 0x15,	// NPC-检查哨
    ThroneGuard = 0x16, //帝座防守者
    RebelRobot = 0x17, //叛军机器人
    RebelCloned = 0x18, //叛军克隆坦克
    PirateLegend = 0x19,    // 传奇海盗
    TransportBoat = 0x1A,    // 运输船

    /*以下为活动专用，通过活动动作引导*/
    HolidayPirates = 0x1B,    // 节日周年庆活动专用海盗
    /// <summary>
    /// The four fission, M and remnant groups below each take four values in the same order:
    /// general, then the three named territories.
    /// </summary>
    MoonBase = 0x1C,    // 月球基地
    Asteroid = 0x1D,    // 废弃矿石
    DeadStar = 0x1E,    // 废弃星球
    Moon = 0x1F, //月球
    WorldBossWeakServant = 0x20,    //世界BOSS随从
    WorldBossNormalServant = 0x21, //世界BOSS精英随从
    WorldBossGrandServant = 0x22, //世界BOSS大随从
    RottenPlanet = 0x23, //腐朽危星
    LAND_TYPE_USER_SPACE = 0x24, // 玩家空间
    StellarBuilding = 0x25,//战略建筑
    StellarPoint = 0x26,//战略点
    FocusPlanet = 0x27, // 根据聚焦点确定目标星球
    KrShip = 0x28,      //神秘信号-被动占星
    RebelMetal=0x29,    // 叛军
    RebelCrystal=0x2a,  // 叛军
    RebelEnergy=0x2b,   // 叛军
    RebelTrainShip=0x2c,// 叛军
    RebelElite=0x2d,    // 叛军
    CargoPirate = 0x2e, // 资源海盗
    StrangePowerPirate = 0x2f, // 稀奇力量
    JumpPirate = 0x30, //跃迁海盗
    WanderPirate = 0x31, //巡航海盗
    WanderRobot = 0x32, //漫游机器人
    StarSpawn = 0x33, //天星
    GeminiBoss = 0x34, //双子座Boss
    WormHole = 0x35, //虫洞
    GeneralFission = 0x36, //裂变战荣耀领地
    TNFission = 0x37, //托拉斯领地
    SNFission = 0x38, //南国领地
    GNFission = 0x39, //格莱塔领地
    GeneralM = 0x3a, //王者之治荣耀领地
    TNM = 0x3b, //托拉斯领地
    SNM = 0x3c, //南国领地
    GNM = 0x3d, //格莱塔领地
    GeneralRemnant = 0x3e, //失落文明荣耀领地
    TNRemnant = 0x3f, //托拉斯领地
    SNRemnant = 0x40, //南国领地
    GNRemnant = 0x41, //格莱塔领地
    UrgentTaskMonster = 0x42, //紧急任务怪物
    LimitTimeLocation = 0x43, //限时地点
    ObsoleteResWell = 0x44, //报废资源井
    ObsoleteDepot = 0x45, //废弃仓库
    ObsoleteSpaceStation = 0x46, //废弃空间站
    Act2108StarGate = 0x47, //异民族星际门
    CircularRuins = 0x48, //环形遗迹
    Act2108ModulePack =0x49,   //遗失的补给箱
    Act2108CopyBase=0x4a,//遗弃的开采基地
    Act2108Pirate=0x4b,  //普通海盗船
    Act2108LegendPirate=0x4c,   //传奇海盗船
    Act2108Boss = 0x4d,//boss:2108
    Act2110Boss = 0x4e,//海盗母舰2110反击战,boss
    RebelAutonomousMech = 0x4f,//复苏机器人
    LAND_TYPE_ACT_218 = 218, // 活动地块 218 to 225, values by their names
    LAND_TYPE_ACT_225 = 225,
    RadarJam1 = 0x50,//电磁干扰
    RadarJam2 = 0x51,
    RadarJam3 = 0x52,
    Deco_Flower = 0x53,//装饰星球
    Deco_Memorial = 0x54,
    Deco_GoldenFleet = 0x55,
    RemainA = 0x56,//遗迹
    RemainB = 0x57,
    RemainC = 0x58,
}
