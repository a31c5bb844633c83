/// <summary>
/// 提示类型
/// </summary>
public enum HelpType
{
    //"无"
    None = 0,
    //"联盟指挥部"
    Commander = 1,
    //"快捷建造"
    QuickBuild = 2,
    //"指挥中心"
    CommandCenter = 3,
    //"科技中心"
    TechCenter = 4,
    //"材料工厂"
    MatFactory = 5,
    //"船舰锻造工厂"
    ShipYard = 6,
    //"资源仓库"
    ResStorage = 7,
    //"资源矿区"
    ResField = 8,
    //"援军营地"
    Camp = 9,
    //"叛军"
    Rebel = 10,
    //"海盗"
    Pirate = 13,
    //"星球"
    Planet = 12,
    //"星系地图"
    StarMap = 14,
    //"掉落资源"
    FallRes = 15,
    //"太空大亨"
    SpaceTrader = 11,
    //"导航"
    Navigate = 16,
    //"飞艇"
    AirShip = 17,
    //"装备工坊"
    Equip = 18,
    //"联盟建筑"
    UnionBuild = 19,
    //"办公室"
    Office = 20,
    //"荣耀等级"
    HonorRank = 21,
    //"军备"
    Military = 22,
    //"军事任务"
    Mission = 23,
    //"仓库"
    Bag = 24,
    //"邮箱"
    Mail = 25,
    //"世界排行"
    WorldRank = 26,
    //"装备工厂"
    ShipFactory = 27,
    //"充值"
    Recharge = 28,

    //星际会战开启提示
    StarMeeting = 29,
    //雷达站
    Radar = 30,
    //黑洞战
    BlackHoleBattle = 31,
    //船上装备工厂
    ShipEquipFactory = 32,
    //指挥官能力
    CommanderTalent = 33,
    //叛军
    RebelBattle = 34,
    //国战
    StateWar = 35,
    //国家礼包
    StateGift = 36,
    //国战说明
    StateHelp = 37,
    //舰船规避侦察
    BaseIntelligenceShip = 38,
    /// <summary>
    /// Members are not listed in value order and some values are skipped; a new help topic must
    /// check the whole list for its number before picking one.
    /// </summary>
    WarningTower = 39,
    //码头
    Dock = 40,
    //船长装备工厂
    CaptEquipFactory = 41,
    //船长基地
    CaptainHome = 42,

    //"传奇海盗"
    LegendPirate = 44,
    //监狱
    Prison = 45,
    //星海
    StarSea = 46,
    //里程碑
    Milepost = 47,
    //作战区：太空战争
    ServerWar = 48,
    //跨服战区
    CrossState = 49,
    //日常奖励
    DailyReward = 50,
    //星际废墟
    InterstellarDebris = 51,
    //星球建造
    PlanetConstruction = 52,
    //作战区：太空战争2
    ServerWar2 = 53,
    //周年庆礼包
    CelebrationGift = 54,
    /// <summary>
    /// 43 is not used by any member.
    /// </summary>
    FemaleCapt = 55,
    /// <summary>
    /// 进驻军事基地
    /// </summary>
    StrategyWeapon = 59,
    /// <summary>
    /// 进驻舰船占据
    /// </summary>
    FriendShip = 60,
    /// <summary>
    /// 星际探索
    /// </summary>
    StarTravel = 58,
    /// <summary>
    /// 星球裂变战
    /// </summary>
    FissionStation = 63,
    /// <summary>
    /// 星际迷航
    /// </summary>
    MatrixPlan = 65,
    /// <summary>
    /// 61, 64 and 68 are not used by any member.
    /// </summary>
    ParticleM=66,//星球跃迁
    /// <summary>
    /// 星球裂变战重构
    /// </summary>
    ParticleMReform = 67,
    /// <summary>
    /// 异服迁移活动
    /// </summary>
    CrossServerTransfer = 69,

    /// <summary>
    /// Values from here are scattered; Act2073 at 62 and EggMachine at 56 sit further down out of
    /// order.
    /// </summary>
    OverVieMission = 70,

    LuckDraw = 73,
    /// <summary>
    /// 九月-00
    /// </summary>
    Act2081 = 78,
    SupportArm = 79,
    /// <summary>
    /// 太空小商城
    /// </summary>
    StarTravelShop = 80,
    //太空探索商店
    StarTravelStore = 81,
    /// <summary>
    /// 没用的东西
    /// </summary>
    Act2072 = 82,
    //尤里西斯试炼
    Odyssey = 83,
    /// <summary>
    /// 诅咒降临
    /// </summary>
    Act2085 = 85,

    Act2087 = 90,
    //时空轮盘
    Act2088 = 91,
    //海盗自动出战
    AutoKillPirate=92,
    //飞升叛军
    FlightRebel=93,
	/// <summary>
	/// 星系争夺，兵营
	/// </summary>
	SeasonCamp=94,

	StarLink=95,
	/// <summary>
	/// 裂变商店
	/// </summary>
	FissionShop=100,
    //裂变矩阵
    FissionMatrix = 101,
    FlightRebelChip = 102,
	/// <summary>
	/// 关卡快速攻克
	/// </summary>
	StageSweep=106,
    /// <summary>
    /// Placed out of order; its value falls between CrossState entries above.
    /// </summary>
    Act2073 = 62,
    Act2075 = 72,
    //节日活动-抽奖，Act2097
    Act2097 = 107,
    ActRotaryIndiana = 96,
    //节日1.0海上大冒险
    Act2092 = 97,
    /// <summary>
    /// Fills the gap between FemaleCapt at 55 and StarTravel at 58.
    /// </summary>
    EggMachine = 56,
    IntegralShop = 57,
    //活动-2074
    Act2074 = 77,
    //活动-2095
    Act2095 = 105,
    //伤兵修复
    WoundedRecovery = 108,
    //援助战舰
    GarrisonOrRepair = 111,
    //星空宝藏
    StarSeaCollection = 112,
    //银河宝藏
    Act2105 = 116,
    //达勒姆试炼
    Glory = 117,
    /// <summary>
    /// 113 to 115 are not used by any member.
    /// </summary>
    Tactic = 118,
    //2110反击战
    Act2110 = 119,
    WarShopCoin = 120,
    //四周年1--02
    Act2113 = 121,
    //二零四四
    Act2044 = 122,
    //星球收获宝藏
    StarHarvestTips = 123,
    FleetChip = 124,
    //奇异真菌
    Act2114 = 125,
    //世界争霸
    Act2115 = 126,
    //新版本迁移
    Act2117 = 127,
    /// <summary>
    /// The machine-war topics follow it at 129 and 130.
    /// </summary>
    Act2118 = 128,
    //机甲战赛季提示
    MachineWarSeasonTips = 129,
    //机甲战
    MachineWarSystem = 130,
}
