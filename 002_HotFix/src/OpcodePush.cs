/// <summary>
/// Names integer message codes for other code to compare against; nearly all are const, most lie
/// between 2000 and 2700, and a nested World class holds a few more. Values are not in numeric
/// order and group only loosely by feature, so picking a new number means checking every entry,
/// including those in World, for clashes.
/// </summary>
public static class OpcodePush
{
  /// <summary>
  /// As a const, each value is copied into the compiled code that uses it, so changing one needs
  /// every user rebuilt.
  /// </summary>
  public const int RefreshPlayerInfo = 2127;
  public const int PUSH_BROADCAST = 2010;
  public const int NEW_MAIL = 2013;
  public const int UPDATE_POS = 2018;
  public const int BASE_WARP_LEAVE = 2052;
  public const int UPDATERES = 2019;
  public const int FLEET_ACTION = 2015;
  public const int FLEET_ACTION_END = 2016;
  public const int UPDATE_LOCAL_FLEET = 2051;
  public const int GRID_INFO_CHANGE = 2048;
  public const int BEAT_WILD_PRIATES = 2049;
  public const int REFRESH_RESPLANETFARM = 2068;
  public const int HomePlanetChange = 2081;
  public const int LegendPirateDefeated = 2113;
  /// <summary>
  /// Declared static int rather than const, so it is read at run time and cannot serve as a case
  /// label in a switch.
  /// </summary>
  public static int REMAIN_ATTR_SHIP_CHANGE = 2135;
  public const int NewLegendPirateEquip = 2133;
  /// <summary>
  /// Also static int, with the same limits as REMAIN_ATTR_SHIP_CHANGE.
  /// </summary>
  public static int UPDATE_OVERVIER_MISSION = 2208;
  public const int StarDestroyerActive = 2124;
  public const int StarDestroyerStatus = 2126;
  public const int UNLOCK_NEW_EQUIP = 2050;
  public const int GAIN_ITEM = 2031;
  public const int GAIN_ITEM_SHOW = 2160;
  public const int GET_ITEM_FROM_REBEL = 2159;
  public const int EXP_CHANGE = 2024;
  public const int BASE_POS_CHANGE = 2034;
  public const int SHOP_PAGE_UPDATE = 2025;
  public const int UNLOCK_BUILDING = 2027;
  public const int MAIN_MISSION_FINISH = 2028;
  public const int DAILY_MISSION_FINISH = 2029;
  public const int Recharge = 2030;
  public const int GROW_MISSION_PUSH = 2032;
  public const int DAILY_MISSION_PUSH = 2033;
  public const int BATTLE_POWER_PUSH = 2036;
  public const int GROW_TILI_PUSH = 2037;
  public const int Customer_Service_Reply = 2039;
  public const int AUTO_GIVE_SOLDIER = 2040;
  public const int RECENT_MSG_PUSH = 2042;
  public const int ACT_PUSH_UPDATE = 2043;
  public const int ACT_PUSH_UPDATE_All = 2044;
  public const int GET_ROB_BACK_RES = 2045;
  public const int ACT_PUSH_UPDATE2 = 2047;
  public const int BUY_RMB_GIFT_SUCC = 2055;
  public const int BUILDING_TEAM_FREE_ACC = 2056;
  public const int TECH_TEAM_FREE_ACC = 2057;
  public const int SOLDIER_TEAM_FREE_ACC = 2058;
  public const int CAP_EQUIP_TEAM_FREE_ACC = 2110;
  public const int DAILY_MISSION_REFRESH = 2060;
  public const int STATE_RANK_REFRESH = 2061;
  public const int SLXF_MISSION_REFRESH = 2062;
  public const int DAILY_REWARD_REFRESH = 2063;
  public const int PUSH_STATE_BROADCAST = 2064;
  public const int ITEM_DROPS = 2066;
  public const int ATTACK_REWARD_PIRATE_SUCCESS = 2625;
  public const int THRONE_MISSION = 2067;
  public const int MAP_ACT_CROSS_AREA_BATTLE = 2069;
  public const int MAP_ACT_REBEL_BATTLE = 2082;
  public const int PLANET_WAR = 2026;
  public const int LEGEND_WAR = 2100;
  public const int BH_BATTLE_STATE = 2075;
  public const int BH_BATTLE_CUR_KILL = 2076;
  public const int BH_BATTLE_FORTRESS = 2073;
  public const int BH_BATTLE_BLACKHOLE = 2074;
  public const int BH_BATTLE_FLEET = 2071;
  public const int BH_BATTLE_REPORT = 2072;
  public const int BH_BATTLE_FLEETPULLOUT = 2077;
  public const int PAY_TEN_THOUSAND_RMB = 2080;
  public const int UPDATE_ALL_GIFT = 2079;
  public const int GIFT_RECHARGE = 2078;
  public const int UPDATE_SPECIAL = 2083;
  public const int STATE_HELP_REFRESH = 2084;
  public const int WARNING_TOWER_REFRESH = 2085;
  public const int AUTO_KILL_PIRATE_STOP = 2086;
  public const int AUTO_KILL_PRIATE_RESULT = 2087;
  public const int TALK_BOARD = 2088;
  public const int SEARCH_ENERGY = 2101;
  public const int StateGift = 2102;
  public const int YARD_SHIELD_CHANGE = 2629;
  public const int SPACE_TUNNEL_UPDATE = 2104;
  public const int Moon_PlanetID_Change = 2105;
  public const int COMMANDER_TALENT_CHANGE = 2106;
  public const int WORLD_BUFF = 2107;

  public const int TAX_FREE_COUNT_CHANGE = 2108;
  public const int CAPTAIN_STATUS_CHANGE = 2111;
  public const int PRISON_STATUS_CHANGE = 2112;

  public const int MILESOTNE_UPDAGE = 2114;
  public const int MILEPOST_PRESENTE = 2119;
  /// <summary>
  /// Breaks the surrounding run: its value sits in the low 2000s while its neighbours are in the
  /// 2110s.
  /// </summary>
  public const int MILEPOST_RELATIONSHIP = 2020;

  /// <summary>
  /// The 2085 in the name is not the value; the code is 2158.
  /// </summary>
  public const int ACT_2085_GO_NEXT = 2158;

  //联盟
  public const int SERV_LEAGUE = 2200;
  /// <summary>
  /// League entries run consecutively from 2200 to 2205.
  /// </summary>
  public const int CHANGE_LEAGUE = 2201;
  public const int CHANGE_LEAGUE_OFFICE = 2202;
  public const int NEW_LEAGUE_APPROVAL = 2203;
  public const int LEAGUE_DATA_CHANGE = 2204;
  public const int LEAGUE_PLANNET_CHANGE = 2205;

  public const int REMAIN_ADD_ITEM = 2118;
  public const int REMAIN_BUFF_ADD = 2121;
  public const int REMAIN_BUFF_CUT = 2122;
  public const int RRMAIN_REFRESH = 2123;
  public const int AUTOBUILDING_ITEMREFRESH = 2125;
  public const int THRONE_MINE = 2130;
  public const int SAVELOCK_NEEDINPUT = 2131;
  public const int REMAIN_DAILYBOX = 2132;
  /// <summary>
  /// First value in the 2500s; others at 2500, 2502, 2503, 2506, 2507 and 2511 to 2513 are spread
  /// through the rest of the class.
  /// </summary>
  public const int STATE_TRANSFER_PROCESS_CHANGE = 2501;

  //战力大屏
  public const int DRAW_SHIP_ADD1 = 2089;

  public const int REFRESH_CAPTAIN_TRAINING_COUNT = 2136;

  public const int REFRESH_CAPTAIN_EXPERIENCE = 2138;

  public const int UPDATE_CAPTAIN = 2511;

  public const int SERVER_STATE_INFO_CHANGED = 2500;
  public const int CLEAR_PARTICLEM = 2513;

  public const int PARTICLE_MATRIXM_GET = 2606;

  public const int FEMALE_FREE_CHARGE = 2502;

  public const int CAPTAIN_GROUP_REFRESH = 2503;
  public const int STAGE_EXCHANGE_TIME_REFRESH = 2091;
  public const int SHEILD_REFRESH = 2506;
  public const int REFRESH_STRATEGY = 2211;
  public const int STARTRAVEL_UPDATE = 2210;
  public const int SOLDIER_FACTORY = 2151;

  public const int EXPL_D_UPDATE = 2153;
  public const int EXPL_SP_UPDATE = 2154;

  public const int WORLD_BOSS = 2038;

  /// <summary>
  /// The 2072 in these names is not their value; they take 2610 to 2612.
  /// </summary>
  public const int ACT_2072_PLANET_ROTTEN = 2610;   //内核腐蚀
  public const int ACT_2072_ROTTEN_END = 2611;   //内核腐蚀结束
  public const int ACT_2072_ROTTEN_SUCCESS = 2612;   //防守成功

  public const int CONTEND_BATTLE_REPORT = 2613;   //兵团对抗战报
  public const int CONTEND_FLEET_REFRESH = 2614;   //兵团对抗舰队刷新
  public const int CONTEND_STELLAR_SOLDIER_UPDATE = 2615;   //主城悬空部队更新

  public const int FOCUS_CASTLE_BUILDING_POINT = 2616;   //重点城池建造强度
  public const int FOCUS_CASTLE_BUILDING_CARD = 2617;   //重点城池卡牌可建造状态

  public const int CONTEND_FLEET_COOLING_UPDATE = 2618; //兵团对抗透传舰队冷却

  public const int UPDATA_STELLAR_BUILING = 2634;   //主城悬空建筑信息更新

  public const int STELLAR_BELONG_CHANGE = 2636; //主城归属变更

  public const int FLEET_FRAME_UPDATE = 2637; //舰队皮肤变更

  public const int ALL_SHIP_EQUIP_UPDATE = 2638; //主力舰队装备变更

  public const int DEFEAT_REBEL_HUNT_MONSTER_REFRESH = 2619;   //叛军主将击败情况刷新

  public const int REFRESH_ROBOT_FACTORY = 2620;   //机器人工厂更新
  public const int ITEM_COUNTDOWN_CHANGE = 2147; //道具倒计时结束 
  public const int LUCKDRAW_UPDATE = 2148; //幸运转盘
  public const int ENTRUSTSHOP_UPDATE = 2149; //寄售商店
  public const int PRELUCKDRAW_UPDATE = 2150;

  public const int REBEL_SHOP_BUTTON_REFRESH = 2622;   //叛军商店按钮

  public const int ODYSSEY_UPDATE = 2213;
  public const int ODYSSEY_CHARGE = 2212;
  public const int LEAGUE_JOIN_SEASON = 2215;

  public const int UPDATE_MATRIX = 2512;   //核心阵列更新

  public const int MStationGarrisonChg = 2626;   //母星舰队屯军变化

  public const int FISSION_SHOP_LV_UPDATE = 2624; //裂变商店等级刷新

  public const int FISSION_MATRIX_UPDATE = 2627; //裂变核心阵列更新

  public const int SPACE_COIN_CHANGE = 2507;  //太空币改变，需要客户端推送

  public const int FISSION_SPACE_CHANGE = 2142;  //裂变太空全部同步(以前是裂变太空坐标滚动查询推送)
  public const int FISSION_SPACE_STORE_CHANGE = 2143;  //裂变太空储量更新
  public const int FISSION_STATION_MISSION_UPDATE = 2603; // 裂变站台任务调度更新

  /// <summary>
  /// Named after 2073 but valued 2604.
  /// </summary>
  public const int ACT2073RECHARGE = 2604;  //2073、2101、2102、2103的单独充值

  //重回星际战区
  public const int REFRESH_RADAR_LIST = 2623;   //雷达侦听列表刷新

  //2075刷新埋点表
  public const int ACT2075UPDATE = 2605;

  //涂装更新
  public const int COATINGCHANGE = 2608;

  //海盗战报
  public const int PIRATE_BATTLE_REPORT = 2157;

  //罗盘更新
  public const int COMPASS_UPDATE = 2632;

  //情报船更新
  public const int INTELLIGENCYSHIP_UPDATE = 2631;

  //虫洞消失
  public const int WORM_HOLE_DISAPPEAR = 2633;

  //裂变装置金币掷骰结果
  public const int FISSION_DEVICE_COIN_UPDATE = 2641;

  //赠礼点更新
  public const int REFRESH_GIFT_POINT = 2646;

  //抽取船只刷新
  public const int REFRESH_DRAW_SHIP = 2053;

  //添加不稳定粒子
  public const int UPDATE_UNSTABLE_PARTICLE = 2647;

  //刷新星海采集物
  public const int REFRESH_STAR_SEA_COLLECT = 2640;
  //减少体力推送通知
  public const int ACT_TILI_UPDATE = 2152;
  //维修舰队更新
  public const int UPDATE_LEFT_REPAIR_TIME = 2650;
  //更新赛季积分
  public const int UPDATE_SEASON_SCORE = 2163;
  //星门连接更新
  public const int STAR_GATE_LINK_UPDATE = 2651;
  //神月殿更新
  public const int ACT_2108_BATTLE_UPDATE = 2652;
  //传奇海盗更新
  public const int ACT_2108_LEGEND_PIRATE_UPDATE = 2653;
  //中心的宇宙战场
  public const int ACT_2108_CENTER_BATTLE_REPORT = 2654;

  /// <summary>
  /// Together with the 2652 to 2654 entries just above, the ACT_2108 codes run from 2652 to 2657;
  /// the 2108 in the names is not a value.
  /// </summary>
  public const int ACT_2108_TEAM_UPDATE = 2655;
  public const int ACT_2108_STAR_GATE_TRANSLATE = 2656;
  public const int ACT_2108_UPDATE_COPY_BASE_POS = 2657;
  //更新战术研究
  public const int UPDATE_TACTIC_STUDY = 2648;
  //更新赛季荣耀
  public const int UPDATE_GLORY_VALUE = 2649;

  /// <summary>
  /// Takes 2658, directly after the ACT_2108 run; the 2110 in its name is not its value.
  /// </summary>
  public const int ACT_2110_BOSS_APPEAR = 2658;

  //玛尔斯瑞星门
  public const int REMAIN_LINK_APPEAR = 2659;
  public const int REMAIN_LINK_DISAPPEAR = 2660;

  //战术中心更新
  public const int COMBAT_MISSION_UPDATE = 2661;

  public const int STATE_HELP_SHOP_REFRESH = 2662; //国家外交商店刷新（共用国家任务商店刷新协议）

  public const int TITLE_UPDATE = 2663;   //称号变更

  public const int HEAD_FRAME_MISSION_UPDATE = 2664;   //头像框解锁进度变更

  //远征商店
  public const int WAR_SHOP_UPDATE = 2665;

    /// <summary>
    /// ACT_2114_RECHARGE below has the same value, so code receiving 2666 cannot tell the two
    /// apart, and one switch cannot list both as case labels.
    /// </summary>
    public const int ACT_2113_RECHARGE = 2666;

    public const int ACT_2114_RECHARGE = 2666;

    public const int ACT_2118_RECHARGE = 2667;

    public const int PUSH_EVENT_NPC_CHANGE = 2668; // number chosen: next free

    public const int PUSH_CIRCLERUINS_END = 2669; // number chosen: next free

    /// <summary>
    /// Nested codes, referenced as OpcodePush.World plus the name; they share the same number space
    /// as the outer class.
    /// </summary>
    public static class World
  {
    /// <summary>
    /// BATTLE_PIRATE through HOSTILE_ATTACK_DELETE use 10001 to 10003, outside every other range
    /// here.
    /// </summary>
    public const int BATTLE_PIRATE = 10001;

    public const int HOSTILE_ATTACK = 10002;

    public const int HOSTILE_ATTACK_DELETE = 10003;

    /// <summary>
    /// These two fall inside the outer class's 2000s range, so they also count when checking for
    /// clashes there.
    /// </summary>
    public const int Daily_Priates_Limited = 2059;

    public const int MAP_STEP_UPDATE = 2035;
  }
}
