/*
 * Holds shared ids and display tables as constants, mostly groups of int ids (items, activities,
 * chat channels, Unity layers, guide tags, buildings) that other code reads by name. Constans also
 * builds localized name tables through Lang.Get on the first read of each property and caches them
 * in private static fields. Reading a property after ClearCache has nulled its field rebuilds it
 * from Lang.Get. Step2StarField and MapStep turn a numeric map step into text with a switch and
 * return null for steps that have no case. BuildingTypes.IsRobotFactory is a plain range check
 * over building type numbers.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Mixes two kinds of values: const fields, which the compiler copies into every caller at build
/// time, and static readonly arrays or lists, which are read at run time through one shared
/// reference. Changing a const value therefore takes effect only in code compiled after the change.
/// </summary>
public class Constans
{
    /// <summary>
    /// Placeholder text for UI labels that have no value yet.
    /// </summary>
    public const string DefaultUiTextDesc = "---";
    public const int AtkNpcRestrictedLv = 30; //宣战NPC星球的指挥官等级, as the base battles
    /// <summary>
    /// Indexed by the number to display: RomaNum[3] gives "III". Index 0 holds "0", so the table
    /// covers 0 to 10, and any index above 10 or below 0 throws IndexOutOfRangeException. The field
    /// is readonly only as a reference, so a caller can still overwrite single elements.
    /// </summary>
    public static readonly string[] RomaNum = new string[] { "0", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };
    /// <summary>
    /// Sixteen entries, from index 0 to 15. Index 0 is an empty string, so an item with no reform
    /// level shows no suffix, and index 5 gives "+5". Any index above 15 throws.
    /// </summary>
    public static readonly string[] ReformNum = new string[] { "", "+1", "+2", "+3", "+4", "+5", "+6", "+7", "+8", "+9", "+10", "+11", "+12", "+13",
        "+14", "+15"};
    /// <summary>
    /// Grade labels by quality number: index 0 is empty and indices 1 to 6 run from C up to SSS, so
    /// QuaName[4] is "S".
    /// </summary>
    public static readonly string[] QuaName = new string[] { "", "C", "B", "A", "S", "SS", "SSS" };
    /// <summary>
    /// Plain tuning numbers compared against player levels, counts or ids elsewhere; as const
    /// values they cannot be changed at run time.
    /// </summary>
    public const int FreeRepeal = 8;
    public const int MaxBlueDraw = 100;
    public const int OpenStateMissionChapter = 3;
    public const int DefenceShip2LockLv = 81;
    public const int DefenceShip3LockLv = 84;
    /// <summary>
    /// Same value as the id kept apart from CenterMiddleCirclePlanetIds below; it is not in that
    /// list.
    /// </summary>
    public const int BlackHoleId = 1250250;
    public const int FreeRadarLimit = 120;
    public const int OpenShipLvExchangeFun = 120;
    public const int OpenOneClickEquip = 40;
    public const int ShipMaxLv = 200;


    /// <summary>
    /// Backing caches for the lazily built properties below. Each one stays null until its property
    /// is first read, and ClearCache sets some of them back to null.
    /// </summary>
    private static string[] matColorName;
    private static string[] graphColorName;
    private static string[] milityLevelName;
    private static Dictionary<int, string> chiefName;

    /// <summary>
    /// Colour names indexed by colour number. Index 0 holds the literal "0" so that colour 1 maps
    /// to index 1, and indices 1 to 7 are valid, which makes the array eight entries long.
    /// </summary>
    public static string[] MatColorName
    {
        get
        {
            // Returns the cached array once it has been built, so Lang.Get runs only on the first
            // read after start-up or after ClearCache.
            if (matColorName != null)
            {
                return matColorName;
            }
            // Every entry except index 0 goes through Lang.Get, so the names reflect the language
            // that Lang is set to when this array is built, not when it is later read.
            matColorName = new string[] 
            {
                "0",
                Lang.Get("白色"),
                Lang.Get("蓝色"),
                Lang.Get("绿色"),
                Lang.Get("金色"),
                Lang.Get("红色"),  
                Lang.Get("紫色"),  
                Lang.Get("青色"), 
            };
            return matColorName;
        }
    }

    /// <summary>
    /// Same pattern as MatColorName, with each colour name placed into the localized "{0}图纸"
    /// pattern through string.Format. The array has seven entries, indices 0 to 6, with no entry
    /// for index 7.
    /// </summary>
    public static string[] GraphColorName
    {
        get
        {
            if (graphColorName != null)
            {
                return graphColorName;
            }
            // string.Format replaces {0} in the translated pattern with the translated colour
            // name. If a translation lacked the {0} placeholder, the colour would simply not
            // appear in the text.
            graphColorName = new string[]
            {
            "0",
            string.Format(Lang.Get("{0}图纸"), Lang.Get("白色")),
            string.Format(Lang.Get("{0}图纸"), Lang.Get("蓝色")),
            string.Format(Lang.Get("{0}图纸"), Lang.Get("绿色")),
            string.Format(Lang.Get("{0}图纸"), Lang.Get("金色")),
            string.Format(Lang.Get("{0}图纸"), Lang.Get("红色")),
            string.Format(Lang.Get("{0}图纸"), Lang.Get("紫色"))
            };
            return graphColorName;
        }
    }
    /// <summary>
    /// Twenty-five rank names at indices 0 to 24. Unlike the colour tables, index 0 is a real entry
    /// (the lowest rank), so rank number n maps straight to index n with no placeholder slot.
    /// </summary>
    public static string[] MilityLevelName
    {
        get
        {
            if (milityLevelName != null)
            {
                return milityLevelName;
            }
            // The order of entries is the rank order. Inserting a name in the middle would shift
            // every later rank number by one.
            milityLevelName = new string[]
            {
                Lang.Get("预备役"),
                Lang.Get("士兵"),
                Lang.Get("列兵"),
                Lang.Get("上等兵"),
                Lang.Get("下士"),
                Lang.Get("中士"),
                Lang.Get("上士"),
                Lang.Get("军士长"),
                Lang.Get("准尉"),
                Lang.Get("少尉"),
                Lang.Get("中尉"),
                Lang.Get("上尉"),
                Lang.Get("大尉"),
                Lang.Get("准校"),
                Lang.Get("少校"),
                Lang.Get("中校"),
                Lang.Get("上校"),
                Lang.Get("大校"),
                Lang.Get("准将"),
                Lang.Get("少将"),
                Lang.Get("中将"),
                Lang.Get("上将"),
                Lang.Get("大将"),
                Lang.Get("元帅"),
                Lang.Get("大元帅")
            };
            return milityLevelName;
        }
    }

    /// <summary>
    /// Maps role numbers 0 to 5 to localized titles. Reading a key outside 0 to 5 through the
    /// indexer throws KeyNotFoundException, so callers unsure of the key need TryGetValue.
    /// </summary>
    public static Dictionary<int, string> ChiefName
    {
        get
        {
            if (chiefName != null)
            {
                return chiefName;
            }
            // Built in one step and stored in the cache, so all later readers share the same
            // dictionary instance until ClearCache runs.
            chiefName = new Dictionary<int, string>()
        {
            { 0, Lang.Get("成员") },
            { 1, Lang.Get("总司令") },
            { 2, Lang.Get("副司令") },
            { 3, Lang.Get("军长") },
            { 4, Lang.Get("团长") },
            { 5, Lang.Get("军神") },
        };
            return chiefName;
        }
    }

    /// <summary>
    /// Nulls the matColorName, milityLevelName and chiefName caches so that the next read of each
    /// property calls Lang.Get again. This is the path to use after the language changes.
    /// References that callers took earlier keep pointing at the old arrays and dictionary.
    /// </summary>
    public static void ClearCache()
    {
        matColorName = null;
        milityLevelName = null;
        chiefName = null;
    }


    /// <summary>
    /// Fixed event name strings, each lower-case and underscore-separated. All of them except
    /// AchievementUnlocked start with the af_ prefix.
    /// </summary>
    public class DataRecordName
    {
        public const string Level10Achieved = "af_level_10_achieved";
        public const string Level20Achieved = "af_level_20_achieved";
        public const string Level30Achieved = "af_level_30_achieved";
        public const string Level50Achieved = "af_level_50_achieved";
        public const string TutorialCompletion = "af_tutorial_completion";
        public const string ClearRebelChapter3 = "af_clear_rebel_chapter3";
        public const string FirstCustomShip = "af_first_custom_ship";
        public const string LoginD2 = "af_7d_login_d2";
        public const string LoginD3 = "af_7d_login_d3";
        public const string LoginD7 = "af_7d_login_d7";
        public const string Vip1 = "af_buy_vip1";
        public const string Vip2 = "af_buy_vip2";
        public const string Vip3 = "af_buy_vip3";
        public const string MallOpened = "af_mall_opened";
        public const string JoinAlliance = "af_join_alliance";
        public const string CreateAlliance = "af_create_alliance";
        public const string BindAccout = "af_bind_accout";
        public const string RecruitGoldenshipByKr = "af_recruit_goldenship_by_kr";
        public const string RecruitGoldenshipByKr10 = "af_recruit_goldenship_by_kr_10";
        public const string AchievementUnlocked = "achievement_unlocked";
    }

    /// <summary>
    /// Numeric ids grouped with the event names above, kept as const values like everything else in
    /// Constans.
    /// </summary>
    public class DataRecordId
    {
        public const int StageInfoId = 18;
        public const int ShipId = 20107001;
        public const int Act2003Id1 = 2102;
        public const int Act2003Id2 = 3102;
        public const int Act2003Id3 = 7102;
        public const int Vip1GiftId = 50100001;
        public const int Vip2GiftId = 50200001;
        public const int Vip3GiftId = 50300001;
        public const int ShipDisplayId1 = 2;
        public const int ShipDisplayId2 = 11;
        public const int ShipDisplayId3 = 100;
        public const int ShipDisplayId4 = 302;
    }

    /// <summary>
    /// The readonly modifier fixes only the reference: any code can still call Add, Remove or Clear
    /// on this shared list, and every reader would see the change. Contains is a linear scan over
    /// its eight ids.
    /// </summary>
    public static readonly List<int> CenterMiddleCirclePlanetIds = new List<int>
    {
        1230230, 1230250, 1230270, 1250230, 1250270, 1270230, 1270250, 1270270
    };
}

/// <summary>
/// Channel numbers are not contiguous (0, 1, 3 and 100), so they suit comparisons and switch labels
/// but not array indexing.
/// </summary>
public class ChatChannel
{
    public const int State = 1;
    public const int World = 3;
    public const int Broadcast = 100;
    public const int System = 0;
}

/// <summary>
/// Ids grouped under this class name; the values fall between 30001 and 30058 with gaps.
/// </summary>
public class  RemainMtid
{
    public const int DeadStarCallAllies = 30001;
    public const int DropDailyBox = 30010;
    public const int KrCollect = 30008;
    public const int CaptainMultiDimensional = 30013;
    public const int AddYardShip = 30014;
    public const int PlanetProduct = 30021;
    public const int StarDestroyer = 30030;
    public const int EnergyPool = 30031;
    public const int MacroscopicTunnel = 30058;
}

/// <summary>
/// Two fixed league numbers, 0 and 1, that distinguish pirate entries from player entries.
/// </summary>
public class LeagueDefaultID
{
    public const int Pirate = 0;
    public const int Player = 1;
}


/// <summary>
/// Unity layer indices, which must stay in the 0 to 31 range. Default, TransparentFX,
/// IgnoreRaycast, Water and UI (0, 1, 2, 4 and 5) are Unity's built-in layers. The rest must match
/// the layers named in the project settings for GameObject.layer and culling to work.
/// </summary>
public class Layer
{
    public const int Default = 0;
    public const int TransparentFX = 1;
    public const int IgnoreRaycast = 2;
    public const int Water = 4;
    public const int UI = 5;
    /// <summary>
    /// A layer index is not a mask: for cameras and raycasts use 1 &lt;&lt; value, so Stage3D (8)
    /// becomes mask 256 and Ships (15) becomes 32768.
    /// </summary>
    public const int Stage3D = 8;
    public const int StageUI = 9;
    public const int CityBuildingUI = 10;
    public const int MenuUI = 11;
    public const int Effects = 12;
    public const int BroadCastEffect = 13;
    public const int PowerUpEffect = 14;
    public const int Ships = 15;
    public const int ShipsUI = 16;

    public const int City = 17;
    public const int ShipDisplay = 18;
    public const int Planet = 22;
    public const int WorldUI = 23;
    public const int WorldGrid = 25;
    public const int WorldFleet = 26;
    public const int WorldBg = 27;
    public const int World_SpaceBattleGuide = 28;
    public const int World_SpaceBattleGuide_UI = 29;
}

/// <summary>
/// Activity ids, mostly const values in the 2000 range plus ServerChange at 3000. They are not in
/// numeric order in the source, so look an id up by name.
/// </summary>
public static class ActivityID
{
    public const int PlanetWar = 2038;
    public const int DisRepairNpcPlanet = 2039;
    public const int MineReserve = 2040;

    public const int PirateSpeedUp = 2012;
    public const int EveryDaySignIn = 2058;
    public const int SpaceSupply = 2017;
    public const int FissionParticleRank = 2065;
    public const int DefenceShip = 2066;
    public const int BlackHoleBattle = 2068;
    public const int CrossAreaAtkPlanet = 2069;
    public const int CrossAreaAtkEnemy = 2070;
    public const int WorldBoss = 2072;
    public const int GeminiInvasion = 2081;
    public const int StarRuins = 2085;

    public const int ServerChange = 3000;
    //首充
    public const int FirstCharge = 2001;

    public const int NebulaCompetition = 2105; //星云争霸
    /// <summary>
    /// Declared as a mutable static int rather than const, so it can be reassigned at run time and
    /// cannot be used as a switch case label or a default parameter value.
    /// </summary>
    public static int PlanetContend = 2087; //星球争夺
    public const int GrowMission = 2106; // 新手成长计划
    public const int CircularRuinsBattle = 2108; //圆环废墟战
    public const int SecretKey = 2109;
    public const int LyraBattle = 2110;

    public const int StormContest = 2111;

    /// <summary>
    /// Named only by their number, so the name and the value carry the same information.
    /// </summary>
    public const int Act2114 = 2114;
    public const int Act2115 = 2115;

    public const int NewRottenPlanet = 2117; // 星球遗迹
    public const int Act2118 = 2118; // 进击的弗尔特
}

/// <summary>
/// Item and resource ids. The low numbers (1 to 65) are basic resources and counters, and the
/// higher ranges group boosters, buffs, activity currencies and parts. Most values are const, but a
/// few are mutable static ints and behave differently in switch statements.
/// </summary>
public static class ItemId
{
    public const int Metal = 1;
    public const int Crystal = 2;
    public const int Energy = 3;
    public const int HeavyHydrogen = 4;
    public const int MetalForWell = 5;
    public const int CrystalForWell = 6;
    public const int EnergyForWell = 7;
    public const int Gold = 10;
    public const int Exp = 11;
    public const int ActionPoint = 13;
    //vip点
    public const int VipPoint = 14;
    //特权时间
    public const int PrivilegeTime = 15;
    /// <summary>
    /// Holds 16, between ActionPoint (13) and VipPoint (14) on one side and PrivilegeTime (15) on
    /// the other. The numbering in this block is not contiguous, so 12 has no name here.
    /// </summary>
    public const int ProtectTime = 16;
    //建筑队工作时间
    public const int BuildingTeamTime = 17;
    //功勋
    public const int Exploit = 18;
    //建筑建造
    public const int AutoBuild = 19;
    //建筑机器人
    public const int CollectRobot = 20;
    //手动招募士兵完成时间
    public const int SoldierForce = 21;
    //智能研究时间
    public const int SmartResearch = 22;
    //单次加速时间
    public const int RecruitSpeedUp = 24;
    //生产手册
    public const int ProduceBook = 25;
    //高阶单次加速时间
    public const int SeniorRecruitSpeedUp = 26;
    //充值点
    public const int RechargePoint = 27;
    //5m装备生产加速
    public const int EquipProduceSpeedUp5M = 29;
    //5m士兵招募加速
    public const int SolderSpeedUp5M = 30;
    //5m建筑建造加速
    public const int BuildingSpeedUp5M = 31;
    //5m研究加速
    public const int TechSpeedUp5M = 32;
    //每日收割次数
    public const int HarvestCount = 33;
    //船体组件
    public const int ShipSection = 34;
    //录音
    public const int Voice = 36;
    //星球防御卡
    public const int AutoSupplyYardMonst = 37;
    //自动猎人
    public const int AutoKillPriate = 38;
    //图纸恢复时间
    public const int DrawingRecovery = 39;
    //能源采集时间
    public const int SearchEnergy = 40;
    //联合体点
    public const int UniteScore = 42;
    public const int DaylyBox = 45;
    public const int ProtectResBuff = 47;
    public const int Captive = 50;
    public const int YardShieldRecoverBuff = 61;

    //飞船装备
    public const int ShipEquip = 100;
    //雷达碎片
    public const int Radar = 300;
    //士兵
    public const int Soldier = 301;
    //荣耀币
    public const int HonorCoin = 302;
    //船长装备
    public const int CaptEquip = 400;
    //船长
    public const int Captain = 500;
    //船长体验卡
    public const int CaptainSample = 501;
    //舰长遗物
    public const int Remains = 600;
    //喷涂
    public const int Coating = 601;
    //称谓
    public const int Title = 602;
    //世界活动 传说级军舰
    public const int SpecialLegend = 801;
    //圆桌骑士奖励海盗击杀证明
    public const int RewardPirate = 803;
    //2108海盗
    public const int Act2108Pirate = 804;

    //金属勋章
    public const int MetalExchangeMedal = 10021;
    //水晶勋章
    public const int CrystalExchangeMedal = 10022;
    //能源勋章
    public const int EnergyExchangeMedal = 10023;

    //行动基地军团战徽章
    public const int BaseWarToken = 10034;
    //补给机器人上线
    public const int ResRobotBadge = 10036;
    //科研机器人上线
    public const int TechRobotBadge = 10037;
    //青蛙机器人上线
    public const int FrogeRobotBadge = 10038;

    //小型空间基地
    public const int LowerBase = 11000;
    //小型随机方位空间基地
    public const int RandomBase = 11001;
    //小型定向空间基地
    public const int DirectionalBase = 11002;
    //新造星工程调动卡
    public const int FleetTransition = 11003;
    //新造星工程超级调动卡
    public const int SuperFleetTransition = 11004;
    //新造星工程急速召回卡
    public const int FleetRecall = 11005;
    //新造星工程超级急速召回卡
    public const int SuperFleetRecall = 11006;
    //新造星工程护盾援助卡
    public const int Protection = 11007;
    //新造星工程超级护盾援助卡
    public const int SuperProtection = 11008;
    //征途建造手册
    public const int ProtectRes = 11009;

    //限时免费使用新造星工程急速召回卡
    public const int FreeFleetRecall = 12001;
    //限时免费使用新造星工程调动卡
    public const int FreeFleetTransition = 12002;
    //限时免费使用冒险扫荡卡
    public const int FreeRebelSweep = 12003;
    //先限时免费使用小型空间基地
    public const int FreeBaseWarp = 12004;

    //5m次加速
    public const int SpeedUp5M = 13001;
    //12h次加速
    public const int SpeedUp12H = 13003;
    //曲速引擎失效道具id
    public const int ServBuff_WarpEngine = 13004;
    //招募加速失效道具id
    public const int ServBuff_RecruitSpeedUp = 13005;
    //高阶招募加速失效道具id
    public const int ServBuff_SeniorRecruitSpeedUp = 13006;
    //高级头像框失效道具id
    public const int GoldHead = 13007;
    //初级头像框失效道具id
    public const int SilverHead = 13008;
    //传说主题海盗强化Buff失效道具id
    public const int Get_Buff_LegendPirateAtk = 13009;
    //增幅卡buff
    public const int Get_Buff_Attack = 13011;
    //守护卡buff
    public const int Get_Buff_Defense = 13012;
    //驱动卡buff
    public const int Get_Buff_Exp = 13013;
    //新手头像框失效道具id
    public const int GuideHead = 13014;

    //自动补充星球防御卡获得道具id
    public const int AutoSupplyShipYardMonst = 13015;

    /// <summary>
    /// Buff_Attack, Buff_Defense and Buff_Exp (13016 to 13018) differ from the Get_Buff_ ids 13011
    /// to 13013 above, so pick the pair that matches the id the calling code expects.
    /// </summary>
    public const int Buff_Attack = 13016;
    public const int Buff_Defense = 13017;
    public const int Buff_Exp = 13018;

    //传说主题支援卡失效道具id
    public const int LegendPirate_FuelPack = 13021;

    public const int Buff_LegendPirateAtk = 13026;

    //特勤头像框
    public const int DriverHead = 13032;
    //黑市头像框
    public const int BlackMarketHead = 13033;

    //protect generic
    public const int Buff_Protection = 13039;

    //周年庆
    public const int Buff_Anniversary = 13040;

    //裂变之难仙
    public const int Buff_ViolentFission = 13041;

    //叶棉异常 行星增新buff
    public const int Buff_EnergyAnomaly = 13043;

    //异星疫变
    public const int Buff_StrangeField = 13045;

    //星球争夺
    public const int Buff_PlanetContend = 13052;


    //1m加速
    public const int SpeedUp1M = 13100;
    //1h先速
    public const int SpeedUp1H = 13112;
    //24h加速
    public const int SpeedUp24H = 13120;
    //7D加速
    public const int SpeedUp7D = 13124;

    //1m研究加速
    public const int TechSpeedUp1M = 13130;
    //1h研究加速
    public const int TechSpeedUp1H = 13142;
    //24h初级研究加速
    public const int TechSpeedUp24H = 13150;
    //7D高级科研加速
    public const int TechSpeedUp7D = 13154;

    //1m士兵招募加速
    public const int SoldierSpeedUp1M = 13160;
    //15m士兵招募加速
    public const int SoldierSpeedUp15M = 13168;
    //60m士兵招募加速
    public const int SoldierSpeedUp60M = 13172;

    //1m装备加速
    public const int ForgeSpeedUp5M = 13180;
    //10m装备加速
    public const int ForgeSpeedUp10M = 13182;
    //1h星舰加速
    public const int ForgeSpeedUp60M = 13186;

    //世界广播次数
    public const int BroadCast = 14001;
    //改名卡
    public const int ChangeNameCard = 14005;
    //技能增幅卡
    public const int SkillBook = 14006;
    //艾希维茨杀敌积分
    public const int BlackHoleBattle_Score = 14010;
    //舰长潜能点
    public const int CommanderTalentPoint = 14011;
    //重置天赋道具
    public const int ResetTalentItem = 14012;
    //暗黑神像投票券
    public const int VoteTicket = 14013;
    //强化模组扩容券
    public const int ExpandModule = 14017;
    //指挥官芯片扩展手册
    public const int SyncBook = 14018;
    //低等级指挥官芯片扩展手册
    public const int LowLvSyncBook = 14021;
    //指挥官芯片突破手册
    public const int BreakBook = 14022;

    //连续签到补签
    public const int PartRefresh = 14019;
    //星空车票
    public const int StarTicket = 14020;

    //战略武装零件
    public const int StrategicArmPart = 14100;
    //战略武装代币
    public const int StrategicArmCoin = 14110;

    //高级建筑队
    public const int ConstructionTeam0 = 15001;
    //顶级建筑队
    public const int ConstructionTeam1 = 15002;

    //资源卡
    public const int VoucherId = 16301;
    //超级自动补充星球防御卡
    public const int APSupply = 18001;

    /// <summary>
    /// Holds 18001, the same number as APSupply above, so any comparison against one also matches
    /// the other, and a switch cannot list both as case labels.
    /// </summary>
    public const int SpiritBox = 18001;
    
    //勇敢奖励箱
    public const int MetalBravery = 19004;
    //强壮奖励宝箱
    public const int StrongBrigadeBox = 22106;

    /// <summary>
    /// Four consecutive draw-item ids apart from a gap at 30008. RedBlueDraw (30010) shares its
    /// number with RemainMtid.DropDailyBox, which belongs to a separate id table.
    /// </summary>
    public const int BlueDraw = 30006;
    public const int HighBlueDraw = 30007;
    public const int GoldBlueDraw = 30009;
    public const int RedBlueDraw = 30010;

    //补给机器人
    public const int ResRobot = 40017;
    //科研机器人
    public const int TechRobot = 40018;

    public const int BlueHeroBuyGift = 49108;
    public const int GreenHeroBuyGift = 49109;
    public const int GoldHeroBuyGift = 49110;
    public const int RedHeroBuyGift = 49111;

    public const int UniverseBox = 49515;

    public const int Wav = 50001;
    public const int Line = 50002;
    public const int Cube = 50003;

    public const int RebelBattleScore1 = 50004;
    public const int RebelBattleScore2 = 50005;
    public const int RebelBattleHighScore2 = 50019;
    public const int EnergyCore = 50011;

    public const int LuckMedal = 50016;

    //跨服战活动货币
    public const int ServerWar_Money = 60001;
    //荣耀币
    public const int FCaptDecodeTicket = 60002;
    //跨服联赛战斗积分
    public const int WarScore = 60003;

    //星际通行证
    public const int InterstellarPass = 70001;
    //海盗币
    public const int PirateCoin = 70002;
    //庆典船票
    public const int CelebrationTicket = 70003;
    //友谊船通用货币
    public const int FriendShip_Money = 70004;
    //功能炮配件
    public const int FuncCannonPart = 71000;

    public const int FirePlanePart = 71031;

    /// <summary>
    /// Two ids five apart that share a 3013 prefix; only the ends are named here.
    /// </summary>
    public const int UniverseCube1 = 301301;
    public const int UniverseCube5 = 301305;

    public const int BattleAccel = 500101;
    public const int BattleAccelAdv = 500102;
    public const int LeagueToken = 500103;
    public const int LeagueToken_Mid = 500104;
    public const int LeagueToken_High = 500105;

    public const int BodyCurrency = 70045;
    public const int ChasingChip = 70046;

    public const int OdysseyExp = 600101;



    public const int StationMatrix = 70053;
    /// <summary>
    /// These two hold the same numbers as Act2084_Buff_PlayerExp and Act2084_Buff_ShipExp further
    /// down, and as ShipId.Act2084Buff1 and Act2084Buff2, so any of those names matches the same
    /// id.
    /// </summary>
    public const int Act2084Buff1 = 13036;
    public const int Act2084Buff2 = 13037;
    public const int MatrixBadge = 16401;

    // 空间站矩阵玩法
    public const int MatrixPlanGift = 70022;
    public const int ParticleBox = 70019;
    public const int MatrixPlanGiftPro = 70023;


    //空间站矩阵资源
    public const int SpaceCoin = 70010;
    public const int FissionParticle = 70011;
    public const int Fission = 810;
    public const int FissionGN = 811;
    public const int FissionSN = 812;
    public const int FissionTN = 813;
    public const int FissionGeneral = 814;
    public const int FissionCoinGN = 816;
    public const int FissionCoinSN = 817;
    public const int FissionCoinTN = 818;
    public const int FissionCoinGeneral = 819;
    public const int RaderBlue = 70050;
    public const int RaderGreen = 70051;
    public const int RaderGolden = 70052;
    // 船厂占星术资源
    public const int WarshipWeapon2095 = 70055;
    public const int WarshipShield2095 = 70056;
    public const int WarshipCabin2095 = 70057;
    public const int WarshipPuzzle2095 = 70058;

    public const int ShipSectionWrench = 70014; // 船体组件-扳手
    public const int ShipSectionNet = 70015; // 船体组件-机油

    //2084增幅粒子
    public const int ParticleM1 = 70016;
    public const int ParticleM2 = 70017;
    public const int Act2084_Buff_PlayerExp = 13036;
    public const int Act2084_Buff_ShipExp = 13037;
    public const int ShipExpAdd = 70012;
    public const int ShipExpBuff = 70013;
    public const int Essence = 70061;

    //通用战舰零件
    public const int CommonBattleshipPartsBlue = 100300;
    public const int CommonBattleshipPartsGreen = 100301;
    public const int CommonBattleshipPartsGold = 100302;
    public const int CommonBattleshipPartsRed = 100303;
    public const int CommonBattleshipPartsPurple = 100304;
    
    //자원 옮음 도구
    public const int TreasureRoll = 70047;

    // 引力开采抽卡道具
    public const int JuniorVoucher = 70062;
    public const int SeniorVoucher = 70063;

    public const int LuckDrawItemId = 70032;

    public const int WormHole = 11010;
    public const int GiftPoint = 70072;
    /// <summary>
    /// ChipChangeCrystal and ChipChangeECrystal are mutable static ints, not const, so code can
    /// reassign them while running and they cannot serve as case labels.
    /// </summary>
    public static int ChipChangeCrystal = 70073;
    public static int ChipChangeECrystal = 70074;

    public const int ActAF = 70038;
    public const int DissipatedEnergy = 70039;
    public const int BattleCrystal = 70040;
    public const int ChallengeScore = 70041;
    public const int ActAFBox = 18002;
    public const int RuinChipId = 70042;
    public const int Contribution = 65;

    /// <summary>
    /// Mutable static int, like DriveParts, StarSeaParticle, DepartmentPass and DepartmentBadge in
    /// this class. These values are read at run time instead of being copied into callers at
    /// compile time.
    /// </summary>
    static public int TacticPoint = 64;
    public const int SecretKey = 70081;
    public static int DriveParts = 30011;
    public const int Act2087StateScore = 70060; //荣誉值

    public const int HyperSpaceEngine1 = 70083; // 超空间引擎零件1
    public const int HyperSpaceEngine2 = 70084; // 超空间引擎零件2
    public const int HyperSpaceEngine3 = 70085; // 超空间引擎零件3
    public const int Act2108Navigation = 70086; // 联盟指标
    public const int Act2108StateBox = 70087; // 国度荣耀宝箱
    public const int Act2110Tili = 70089;
    public const int Act2110CoreTrigger = 70082;
    public static int StarSeaParticle = 70064;
    public const int Act2110Core = 70090;

    public const int CombatAgent = 70091;
    public const int CombatCrystal = 70092;
    public const int CombatGem = 70093;
    public const int VlvinaFile = 70094;

    public static int DepartmentPass = 70079;
    public static int DepartmentBadge = 70080;

    public const int StarJumpItem = 30012;
    public const int LowDeviceBox = 70096; //低级设备箱子
    public const int HighDeviceBox = 70097; //高级设备箱子

    public const int ZeroMat = 400000;
    public const int NanoSeparator = 410000;
    public const int SkyTreeBox = 49501;
    public const int CaribbeanBox = 49512;
    public const int ElementalOre_Canon = 410001;
    public const int ElementalOre_Origin = 410007;

    public const int Act2114DrawCost = 72001;
    public const int Act2114Score = 72002;
    public const int Act2114FreeSelectChipBox = 72000;
    public const int Act2114RandomChipBox = 72003;
    /// <summary>
    /// A type number rather than an item id, meant for comparison with an item's type field and not
    /// with its id.
    /// </summary>
    public const int ChipType = 310; //道具列表里的引力芯片类型

    public const int Act2115DrawCost = 72009;
    public const int Act2115Score = 72010;
    public const int Act2115SelectBox = 410008;
    public const int Act2117Score = 72012;
    public const int Act2118FireShell = 80101; // 2118活动烟花之壳
    public const int Act2118FirePowder = 80102;
    public const int Act2118FireLine = 80103;
    public const int Act2118Firecracker = 80104;

    public const int GloryMedal = 50017; //2120荣耀勋章
    public const int GloryPoint = 50018; //2120荣耀点
}

/// <summary>
/// Mostly boss ship ids. The BossN names do not follow numeric order (Boss5 is 300151, while Boss4
/// is 170150), and Boss9 appears as two ids, Boss90 and Boss91.
/// </summary>
public class ShipId
{
    //关卡流程action是boss1～boss20
    public const int Boss1 = 170000;
    public const int Boss2 = 170050;
    public const int Boss3 = 170100;
    public const int Boss4 = 170150;
    public const int Boss6 = 170300;
    public const int Boss7 = 170350;
    public const int Boss90 = 170450;
    public const int Boss91 = 170451;
    public const int Boss10 = 170550;
    public const int Boss11 = 170600;
    public const int Boss13 = 170700;
    public const int Boss14 = 170750;
    public const int Boss15 = 170850;
    public const int Boss16 = 170851;
    public const int Boss5 = 300151;
    public const int Boss8 = 300291;
    public const int Boss12 = 300391;

    public const int Boss12_1 = 300366;
    public const int Boss12_2 = 300367;
    public const int Boss12_3 = 300368;
    public const int Boss12_4 = 300369;

    //双子BOSSID
    //601000-601029
    public const int GeminiBossStart = 601000;
    public const int GeminiBossEnd = 601029;

    //兰礼天活动
    public const int LanLi = 50105000;

    /// <summary>
    /// Same numbers as ItemId.Act2084Buff1 and Act2084Buff2 (13036 and 13037), even though they sit
    /// in this ship id class.
    /// </summary>
    public const int Act2084Buff1 = 13036;
    public const int Act2084Buff2 = 13037;

    /// <summary>
    /// Same values as ItemId.LowDeviceBox and HighDeviceBox, so either class resolves to the same
    /// id.
    /// </summary>
    public const int LowDeviceBox = 70096; //低级设备箱子
    public const int HighDeviceBox = 70097; //高级设备箱子
}

/// <summary>
/// A single attribute id, with 0 meaning the base attribute.
/// </summary>
public class ParticleMAttrId
{
    public const int BaseAttr=0;
}

/// <summary>
/// Captain ids kept as const values for direct comparison with a captain's id.
/// </summary>
public class CaptId
{
    public const int Jiekexun = 23;
    public const int Naerxun = 26;
    //贝德尔
    public const int Bidedadi = 31;
    //基里.克劳恩
    public const int Kaili = 43;
    //爱玛
    public const int Aima = 52;
    //乔伊斯
    public const int Qiaoyisi = 73;
    //安妮.史密斯
    public const int Anni = 84;
}

//由ta_building.BuildingType定义
public static class BuildingTypes
{
    /// <summary>
    /// Building type numbers with gaps (4, 5, 18, 19 and others are unused here). Only
    /// RobotFactory1 to RobotFactory3 form a range that code tests as a block.
    /// </summary>
    public const int Unknown = 0;
    public const int MetalField = 1;    //金属矿场
    public const int CrystalField = 2;  //晶体矿场
    public const int EnergyField = 3;   //高能量矿场
    public const int TechCenter = 6;    //科技中心
    public const int ShipFactory = 7;   //造船厂
    public const int ShipYard = 8;  //星舰工坊
    public const int Shop = 9;  //商店
    public const int CommandCenter = 10;    //指挥中心
    public const int Radar = 11;    //雷达站
    public const int StrategicArm = 12; //战略武装
    public const int CaptEquipFactory = 13; //船长装备厂
    public const int Embassy = 14;  //联盟大使馆
    public const int FissionSpaceStation = 15;  //空间站
    public const int Tower = 16;    //防御塔
    public const int Dock = 17; //港口
    public const int Tunnel = 20;   //虫洞
    public const int RobotFactory1 = 21;    //补给机器人工厂
    public const int RobotFactory2 = 22;    //科研机器人工厂
    public const int RobotFactory3 = 23;    //健身机器人工厂
    public const int AnyRobotFactory = 24;  //随机机器人工厂
    public const int StarMeeting = 26;  //龙联星舰镜像
    public const int Workshop = 28; //改造厂
    public const int Storage = 30;  //仓库
    public const int TerrainModifier = 40;  //地形改造器
    public const int CaptainHome = 45;  //船长之家
    public const int IntelligenceShip = 46; //情报艇
    public const int Prison = 50;   //监狱
    public const int StarSea = 51;  //星空

    /// <summary>
    /// Tests whether the type is one of the three concrete robot factories. It uses inclusive
    /// bounds, so 21, 22 and 23 return true, while AnyRobotFactory (24) and 20 return false. Adding
    /// a fourth factory type requires widening this range or giving it the number 24, which is
    /// already taken.
    /// </summary>
    public static bool IsRobotFactory(int buildingType)
    {
        return buildingType >= RobotFactory1 && buildingType <= RobotFactory3;
    }
}

/// <summary>
/// Tags that the guide system uses to find UI elements. The low block runs from 1 to 60 for main
/// buttons and the block from 1001 upward for buttons inside panels.
/// </summary>
public class IconTag
{
    public const int IconCrysal = 1;
    public const int IconMetal = 2;
    public const int IconEnergy = 3;
    public const int IconSoldier = 4;
    public const int QuickActivity = 9;
    public const int Calendar = 10;
    public const int QuickPirate = 11;
    public const int ButtonGift = 13;
    public const int ButtonActivity = 15;
    public const int MenuChat = 16;
    public const int ButtonBase = 17;
    public const int ButtonFleet = 18;
    public const int ButtonTask = 19;
    public const int ButtonMail = 20;
    public const int ButtonBag = 21;
    public const int ButtonSetting = 22;
    public const int ButtonRank = 23;
    public const int ButtonState = 24;
    public const int ButtonSpace = 28;
    public const int ButtonRebel = 31;
    public const int ButtonCaptain = 32;
    //图纸馆
    public const int ButtonMilepost = 33;
    //情报处
    public const int ButtonHelp = 34;
    //其他
    public const int ButtonMore = 35;
    //VIP/小队
    public const int ButtonVIPTeam = 36;
    //NVD大厅/首领舰长
    public const int ButtonNvCaptain = 37;
    //赛季
    public const int ButtonSeason = 38;
    //暗战集团
    public const int ButtonSect = 40;
    //外交官
    public const int ButtonFriend = 41;
    //逐星竞技场
    public const int ButtonArena  = 42;
    //图仓库
    public const int ButtonMilepostBottom = 43;
    //点击外框展开左菜单
    public const int ButtonOpenOutline = 44;
    /// <summary>
    /// Holds 44, the same value as ButtonOpenOutline just above, so a lookup by tag cannot tell the
    /// two apart, and a switch cannot use both as case labels.
    /// </summary>
    public const int ButtonStarSeaButton = 44;
    //点击外框左菜单收回
    public const int ButtonSwitchDeadStarBtn = 45;
    //舰队界面的舰队框类似底栏列表的作用
    public const int ButtonFleetFrame = 46;
    //战术
    public const int ButtonCombat = 48;

    //点击镀金
    public const int ButtonGilding = 49;

    //任务总览-点击跳转
    public const int OverviewMission = 50;

    #region 功能开启提示按钮 Start
    //设施中建筑的点击区域，不知道为什么不靠ta_frame0.tag字段绑定
    //实际工作中要清除所有该Tag引导
    //② 引导系统：自动监听UIButton.onClick事件并触发该事件
    //③ 3D按钮事件：3D按钮需要触发该事件
    public const int ButtonStrategicArms = 60;

    //科研列表中item的按钮点击区域
    public const int ResearchItemButton = 1001;
    //切换主要火力
    public const int ShipSetAtkButton = 1002;
    //立即换装
    public const int ShipChangeButton = 1003;
    //战略武装试驾
    public const int ShipChargeButton = 1004;
    //自动建筑按钮
    public const int AutoBuildButton = 1005;
    //仅为建筑设施tab设置switchingToTab的监听事件，其他按钮通过收到GCAskEvent.EventReadyToDoNext事件来进入下一步的
    public const int SecondBuildingTeamButton = 1006;
    //招募士兵按钮
    public const int SoldierProduceButton = 1007;
    //玩家头像
    public const int PlayerHeadButton = 1008;


    //点击几个常规的方块
    public const int BlockFrame = 1009;
    //点击等级item
    public const int RebelItem = 1010;
    //预解锁图标
    public const int ShipPreunlockIcon = 1011;
    //装备插槽
    public const int ShipEquipSlot = 1012;
    //无人机、粒子、武器等舰船UI
    public const int ShipListItem = 1013;
    //单次加速
    public const int SoldierEmploySpeedUpButton = 1014;
    //对应建筑设施的tab
    public const int BuildingTabFreeButton = 1015;
    //对应资源防护的tab
    public const int ResTabFreeButton = 1016;
    //舰队界面的舰队框类似底栏列表的作用
    public const int ShipListEmptyItem = 1017;
    //军团派遣界面升级建筑按钮
    public const int UpgradeBuildingButton = 1018;
    //准备攻击海盗按钮
    public const int PirateAttackButton = 1019;
    //邮件列表
    public const int MailListItem = 1020;
    //邮件界面关闭按钮
    public const int DialogCloseButton = 1021;

    //任务item 点击跳转按钮
    public const int MissionItemClickButton = 1022;

    //编辑机队，升级建筑按钮
    public const int ListUpgradeBuildingButton = 1023;

    //收获
    public const int SoldierEmployHarvestButton = 1024;
    //建筑设置界面的跳转按钮
    public const int SpeedUpDirectBtn = 1025;
    //手动出怪
    public const int PirateModel = 1026;
    //资源可收
    public const int ResCollectButton = 1027;
    //研究完成收获
    public const int TechHarvestButton = 1028;
    //战斗关闭按钮
    public const int BattleCloseButton = 1029;
    //加速建筑
    public const int SpeedUpBuildingButton = 1030;
    //舰船获得的按钮
    public const int RebelGainShipButton = 1032;
    //冒险5次的按钮
    public const int Rebel5TimesButton = 1033;

    //机甲界面改造按钮
    public const int ModifyEntryButton = 1034;
    //机甲界面升级按钮
    public const int UpgradeShipEntryButton = 1035;
    //机甲界面升级界面道具点击使用按钮
    public const int UpgradeShipUseButton = 1036;
    //机甲界面改造界面最后确认按钮按钮
    public const int ModifyConfirmButton = 1037;

    //机师和船长界面穿戴装备智能穿戴按钮
    public const int EquipPutOnButton = 1038;
    //声纳界面引导指向建筑按钮的开关
    public const int BuildingEntryButton = 1039;


    //设置队长
    public const int SetupCaptainEntry = 1040;
    //装备界面序列塔创建啦
    public const int EquipMake = 1041;
    //聘请机甲匠师的引导开关组件
    public const int HireRobotEntry = 1042;
    //机甲匠师界面聘请按钮
    public const int HireRobot = 1043;
    //机甲匠师界面合成按钮
    public const int DrawShip1 = 1044;
    //绘制机甲页面开始绘制按钮
    public const int DrawShip2 = 1045;
    //图纸绘制界面收获按钮
    public const int Harvest = 1046;
    //研究界面加速按钮
    public const int TechSpeedUp = 1047;
    //研究界面研究按钮
    public const int TechStudy = 1048;
    //每日商店item方块的点击
    public const int KrMakeShipSquare = 1049;
    //特殊商店item方块的点击
    public const int SpecialMakeShipSquare = 1050;
    //教练界面item方块的点击
    public const int TrainCaptainSquare = 1051;
    /// <summary>
    /// Fills the gap at 1052 between TrainCaptainSquare and MissionRewardGetButton.
    /// </summary>
    public const int FreeSpeedUp = 1052;
    //任务完成领取奖励
    public const int MissionRewardGetButton = 1053;
    //加速界面直接加速按钮
    public const int SpeedUpBubble = 1054;
    //出战船长面板点击确认按钮
    public const int CaptainSelectConfirmButton = 1055;
    //剩余可提升按钮 如果等级数值不一致则需要
    public const int RemainCanLvUp = 1056;
    //船长升阶按钮
    public const int BtnCaptainGradeUp = 1057;
    //船长解锁按钮
    public const int BtnCaptainUnlock = 1056;
    //裂变站-第1次开放起始教学-点击开启按钮
    public const int FissionStationOpen = 1058;
    //裂变站-起始教学-点击空闲位置开始安装
    public const int FissionStationInstall = 1059;
    //裂变站-起始教学-点击重新拍摄
    public const int FissionStationRefresh = 1060;
    //裂变站-起始教学-点击接单
    public const int FissionStationStartTab = 1061;

    /// <summary>
    /// The numbering continues consecutively up to 1073, except where a value is reused.
    /// </summary>
    public const int FissionStationStart = 1062;
    public const int FissionStationRankTab = 1063;

    public const int StarTravelShop = 1064;
    public const int StarTravelStore = 1065;
    public const int StarTravelWeapon = 1066;

    public const int StateMissionAhead = 1067;
    public const int StateMissionFinish = 1068;
    public const int StateMissionProcess = 1069;

    public const int WorldCompassBtn = 1070;
    public const int WorldCompassSearchBtn = 1071;

    /// <summary>
    /// Holds 1070, the same value as WorldCompassBtn, so those two tags collide in the same way as
    /// the other pairs with shared values.
    /// </summary>
    public const int ReformShipDoneBtn = 1070;
    public const int FleetCombatUpgradeEntry = 1072;

    public const int FleetCombatActiveBtn = 1073;
    #endregion Start
}

/// <summary>
/// Step ids on the same numeric scale as MapStep (20, 30, 40 and so on), but this class supplies
/// task text for each step, where MapStep supplies era names.
/// </summary>
public static class Step2StarField
{
    public const int StepId1 = 0;
    public const int StepId2 = 20;//占领1/2级星
    public const int StepId3 = 30;//占领6级星
    public const int StepId4 = 40;//占领9级星
    public const int StepId5 = 50;//进入星域
    public const int StepId6 = 60;//占领11级星
    public const int StepId7 = 65;//占领要塞
    public const int StepId8 = 70;//占领16级星
    public const int StepId9 = 80;//占领19级星
    public const int StepId10 = 90;//进入中心宇宙
    public const int StepId11 = 93;//占领21级星
    public const int StepId12 = 97;//占领25级星
    public const int StepId13 = 100;//占领黑洞
    public const int StepId14 = 110;//进入赛季
    public const int StepId15 = 150;//赛季匹配五次
    
    /// <summary>
    /// Returns localized task text for an exact step value. Only the listed constants match, so a
    /// step of 25 or 150 plus one gives null, and so does StepId1. Callers must handle null before
    /// displaying the result.
    /// </summary>
    public static string GetMapStepString(int step)
    {
        switch (step)
        {
            case StepId1: return null;
            // Passes 1 and 2 for the two placeholders, so this text is the only one here with two
            // numbers.
            case StepId2: return Lang.Get("占领{0}/{1}级星", 1,2);
            // Same template text with a single number, 6. Several later cases reuse this template
            // with different numbers (9, 11, 16, 19, 21, 25).
            case StepId3: return Lang.Get("占领{0}级星",6);
            case StepId4: return Lang.Get("占领{0}级星",9);
            case StepId5: return Lang.Get("进入星域");
            case StepId6: return Lang.Get("占领{0}级星",11);
            case StepId7: return Lang.Get("占领要塞");
            case StepId8: return Lang.Get("占领{0}级星",16);
            case StepId9: return Lang.Get("占领{0}级星",19);
            case StepId10: return Lang.Get("进入中心宇宙");
            case StepId11: return Lang.Get("占领{0}级星", 21);
            case StepId12: return Lang.Get("占领{0}级星",25);
            case StepId13: return Lang.Get("占领黑洞");
            case StepId14: return Lang.Get("进入赛季");
            case StepId15: return Lang.Get("赛季匹配五次");
        }

        // Reached for any step that has no case, which gives the same result as StepId1.
        return null;
    }
}

/// <summary>
/// Map steps, ordered by value from 0 to 110. Two boss steps (50 and 90) sit between the planet
/// steps.
/// </summary>
public static class MapStep
{
    public const int OriginPhase = 0;//起始纪元
    public const int AnyPlayerL10 = 10;//角色10级
    public const int OccupyPlanetLv1 = 20;//占领1级星 新手引导
    public const int OccupyPlanetLv5 = 30;//占领5级星
    public const int OccupyPlanetLv9 = 40;//占领9级星
    public const int WorldBoss1 = 50;
    public const int OccupyPlanetLv11 = 60;//占领11级星 星座纪元
    public const int OccupyPlanetLv15 = 70;// 占领15的星 解锁大型虫洞
    public const int OccupyPlanetLv19 = 80;// 占领19级星 星数纪元
    public const int WorldBoss2 = 90;
    public const int OccupyPlanetLv21 = 93;// 占领21级星球
    public const int OccupyPlanetLv25 = 97;
    public const int OccupyBlackHole = 100;
    public const int StartSeason = 110; 

    /// <summary>
    /// Returns an era name only for nine of the fourteen steps. OriginPhase, AnyPlayerL10,
    /// OccupyPlanetLv21, OccupyPlanetLv25 and StartSeason fall through to null, just like any
    /// unknown number.
    /// </summary>
    public static string GetMapStepString(int step)
    {
        switch (step)
        {
            case OccupyPlanetLv1: return Lang.Get("行星纪元");
            case OccupyPlanetLv5: return Lang.Get("恒星纪元");
            case OccupyPlanetLv9: return Lang.Get("星座纪元");
            // A boss step gives the same name as the planet step before it: 50 and 40 both return
            // the 星座纪元 text, and 90 and 80 both return the 星域纪元 text.
            case WorldBoss1: return Lang.Get("星座纪元");
            case OccupyPlanetLv11: return Lang.Get("星系纪元");
            case OccupyPlanetLv15: return Lang.Get("星簇纪元");
            case OccupyPlanetLv19: return Lang.Get("星域纪元");
            case WorldBoss2: return Lang.Get("星域纪元");
            case OccupyBlackHole: return Lang.Get("中心纪元");
        }
        // Null marks a step with no era name, so display code must check for it.
        return null;
    }
}
