/// <summary>
/// 编队动作类型，和客户端FleetActionType没关系
/// </summary>
public enum FLEET_ACTION_TYPE
{
    /// <summary>
    /// Values must stay contiguous from 0 to 37 as listed; a new action takes 38.
    /// </summary>
    PIRATE = 0,  //出击海盗
    PIRATE_LEGEND = 1,  //出击传奇海盗
    PIRATE_LEGEND_JOIN = 2,  //加入传奇海盗
    PLANET = 3,  //攻打星球
    PLAYER = 4,  //攻击玩家
    RES = 5,  //掠夺资源
    GUARD = 6,  //前往防御
    REINFORCE = 7,  //增援玩家
    BLACKHOLE = 8,  //黑洞战
    CREATE_PLAYERATTACK = 9,  //发起玩家攻击
    RAID = 10, //异民族入侵           
    /// <summary>
    /// From here on each value is fixed; inserting in the middle would renumber nothing but must
    /// not reuse a number.
    /// </summary>
    LAND_TYPE_USER_SPACE = 11, // 在太空上建造基地
    TRANSPORT_SHIP = 12, // 运输船
    GEMINI_BOSS = 13,  //星球Boss
    PLANET_CONTEND = 14, //抢夺星球
    PLANET_REBEL = 15, //叛军
    MSTATION_GARRISON = 16, //军事基地-驻守
    MSTATION_ATK = 17,  //军事基地-攻
    MSTATIONWild_ATK = 18,  //军事基地-野攻
    URGENT_MONSTER = 19,  //紧急怪物
    STAR_SPAWN = 20,  //天星
    WANDER_ROBOT = 21,  //巡航机器人
    NpcPlanetGarrisonOrRepair = 22, // 星盾驻守或者修复
    LIMIT_TIME_LOCATION = 23, //限时地点任务
    OBSOLETE_BASE = 24, // 废弃基地
    OBSOLETE_STAR = 25, // 废弃星球
    SIMULATE_BASE = 26, // 模拟基地
    CREATE_SIMULATE_BASE = 27, // 创建模拟基地
    ACT_2108_PIRATE = 28, // 2108作战歼灭活动，普通海盗
    ACT_2108_LEGEND_PIRATE = 29, // 2108作战歼灭活动，传奇海盗
    STAR_GATE_JOIN = 30, // 2110星际门援助
    SIMULATE_BASE_JOIN = 31, // 模拟基地加入
    ACT_2108_LEGEND_PIRATE_JOIN = 32, // 加入2108作战歼灭活动，传奇海盗
    CIRCLE_RUINS = 33, //环形遗迹
    ACT_2108_PIRATE_BOSS = 34,//2108作战歼灭活动boss
    ACT_2110_PIRATE_BOSS = 35,//2110反击战
    ACT_AURORA_PIRATE=36,//极光行动
    ACT_2071_REBEL=37,//2071狩猎
    NONE = -1, //无动作 (value chosen: below every action)
}
