/*
 * Maps the server's integer land-type ids to client PlanetType values and answers range questions
 * about them. Most ids are named constants, and several are grouped into bands: resources 301–399,
 * legend pirates 210–272, NPC planets 1001–1999 and stellar buildings 2000–2099. GetPlanetType is
 * the main classifier: it checks individual ids in an explicit switch, then falls back to range
 * tests, and ends in Undefined. The _Detail methods refine NPC and resource ids further. A static
 * constructor fills a small reverse table that only GetTypeID reads; reading a constant does not
 * trigger it, because C# constants are compiled into their callers.
 */
using System;
using System.Collections.Generic;

public static class PlanetTypeID
{
    /// <summary>
    /// 海盗的星球
    /// </summary>
    public const int Pirate = 201;
    /// <summary>
    /// 自己的星球
    /// </summary>
    public const int Player = 10001;
    /// <summary>
    /// 什么星球也没有
    /// </summary>
    public const int BlankArea = 0;

    /// <summary>
    /// 101 lies outside every band tested here, so GetPlanetType returns Undefined for it.
    /// </summary>
    public const int Rebel = 101;

    /// <summary>
    /// Same value as LAND_TYPE_CASTLE (1001), so both names refer to one id.
    /// </summary>
    public const int Planet = 1001;

    /// <summary>
    /// Reverse lookup from a land-type id to a coarse PlanetType. The static constructor fills it
    /// once and only GetTypeID reads it. It holds fourteen ids, far fewer than GetPlanetType
    /// handles.
    /// </summary>
    private static Dictionary<int, PlanetType> _list;

    /// <summary>
    /// 主城
    /// </summary>
    public const int LAND_TYPE_CASTLE = 1001;
    //战区城旁边的主城
    public const int LAND_TYPE_CASTLE_SIDE = 1000;
    //玩家
    public const int LAND_TYPE_USER = 10001;
    /// <summary>
    /// 灰矮星
    /// </summary>
    public const int LAND_TYPE_USER_MOON3 = 10004;
    /// <summary>
    /// 战区城
    /// </summary>
    public const int LAND_TYPE_CENTER_CASTLE = 1101;
    //战区城旁边的战区城
    public const int LAND_TYPE_CENTER_CASTLE_SIDE = 1100;
    /// <summary>
    /// The *_SIDE companions 1300, 1200, 1100 and 1000 are multiples of 100, and IsVaildWorldUnit
    /// rejects exactly those four.
    /// </summary>
    public const int LAND_TYPE_CENTER_CAPITAL = 1301;
    //战区城旁边的反战区城
    public const int LAND_TYPE_CENTER_CAPITAL_SIDE = 1300;
    /// <summary>
    /// 1201 has no explicit case in GetPlanetType, so the 1001–1999 range test classifies it as
    /// NPC; GetNpcPlanetType_Detail turns it into NPC_Huang.
    /// </summary>
    public const int LAND_TYPE_CENTER = 1201;
    //战区城旁边的战区城
    public const int LAND_TYPE_CENTER_SIDE = 1200;
    //重献大星球
    public const int LAND_TYPE_FOCUS_CENTER = 1302;
    //要塞城
    public const int LAND_TYPE_FORTRESS_CASTLE = 1401;
    //要塞城
    public const int LAND_TYPE_FORTRESS_CASTLE_SIDE = 1400;
    /// <summary>
    /// GetPlanetType reports this as NPC through the range test, while GetNpcPlanetType_Detail
    /// gives NPC_Guard.
    /// </summary>
    public const int LAND_TYPE_SPACE_STATION = 1501;

    /// <summary>
    /// 1601 lies inside the NPC band, so GetPlanetType reports it as NPC.
    /// </summary>
    public const int TYPE_WILD_REINFORCEMENT = 1601;

    //空白区域
    public const int LAND_TYPE_BLANK = 0;
    //野怪大区
    public const int LAND_TYPE_RANGE_MONSTER_MIN = 200;
    public const int LAND_TYPE_RANGE_MONSTER_MAX = 300;
    //野怪
    public const int LAND_TYPE_WILD = 201;
    //王座精英
    public const int LAND_TYPE_THRONE_ELITE = 202;
    //机器野蛮人
    public const int LAND_TYPE_WILD_ROBOT = 203;
    //克隆星球野怪
    public const int LAND_TYPE_WILD_CLONE = 204;
    // 加密星球运货海盗
    public const int LAND_TYPE_PIRATE_BLACK_MARKET = 207;
    // 星节海盗
    public const int LAND_TYPE_PIRATE_ON_HOLIDAY = 208;
    // 传说海盗
    public const int LAND_TYPE_PIRATE_LEGEND = 210;
	/// <summary>
	/// 248 falls inside 210–272, so IsPlanetType_PirateLegend accepts it and GetPlanetType maps it
	/// to PirateLegend.
	/// </summary>
	public const int LAND_TYPE_PIRATE_LEGEND_SCOPE = 248;
    //事件-拜访春节
    public const int LAND_TYPE_PIRATE_NEW_YEAR_NORMAL = 273;
    /// <summary>
    /// IsNormalPirate counts 274 together with 201 and 273; 275 is not counted.
    /// </summary>
    public const int LAND_TYPE_PIRATE_NEW_YEAR_CHIEF = 274;
    public const int LAND_TYPE_PIRATE_NEW_YEAR_GENERAL = 275;
    //西尔特野怪的ID
    public const int LAND_TYPE_SIRTE_WILD = 276;
    /// <summary>
    /// GetPlanetType matches these ids as the literals 276 and 277, plus 278, and maps all three to
    /// GeminiBoss.
    /// </summary>
    public const int LAND_TYPE_SIRTE_WILD2 = 277;

    //资源大区
    public const int LAND_TYPE_RANGE_RES_MIN = 300;
    /// <summary>
    /// Both bounds are exclusive: IsPlanetType_Res accepts 301 to 399, so 300 and 400 are not
    /// resource ids.
    /// </summary>
    public const int LAND_TYPE_RANGE_RES_MAX = 400;
    //资源矿点
    public const int LAND_TYPE_RES_METAL = 301;
    public const int LAND_TYPE_RES_CRYSTAL = 302;
    public const int LAND_TYPE_RES_ENERGY = 303;
    /// <summary>
    /// 304 has no case in GetResPlanetType_Detail and yields the generic Res there; Res_Soldier
    /// comes from 605 instead.
    /// </summary>
    public const int LAND_TYPE_RES_SOLDIER = 304;
    public const int LAND_TYPE_RES_GOLD = 305;

    //地形地块
    public const int LAND_TYPE_USER_TERRAIN_MIN = 500;
    /// <summary>
    /// IsPlanetType_FarmRes uses this bound exclusively, with an exclusive lower bound of 501,
    /// which gives 502–599.
    /// </summary>
    public const int LAND_TYPE_USER_TERRAIN_MAX = 600;
    //特殊联盟地块，不显示下面的编号
    public const int LAND_TYPE_USER_SPECIAL_TERRAIN_MIN = 601;
    /// <summary>
    /// The special band 601–700 starts at the same id as LAND_TYPE_USER_SPACE (601).
    /// </summary>
    public const int LAND_TYPE_USER_SPECIAL_TERRAIN_MAX = 700;
    /// <summary>
    /// 联盟地块
    /// </summary>
    public const int LAND_TYPE_USER_SPACE = 601;

    /// <summary>
    /// 逃生船的地块
    /// </summary>
    public const int LAND_TYPE_USER_ESCAPE_SHIP = 602;

    /// <summary>
    /// 物资和战船的舰队海盗
    /// </summary>
    public const int USER_RES_SOLDIER_SHIP = 605;

    /// <summary>
    /// 虫洞
    /// </summary>
    public const int LAND_WORM_HOLE = 606;
    /// <summary>
    /// 剩余铁骑 所有战船的海盗
    /// </summary>
    public const int GNRemnant = 807;
    /// <summary>
    /// 剩余方舟 运输船的海盗
    /// </summary>
    public const int SNRemnant = 808;
    /// <summary>
    /// 剩余圣殿 战斗船的海盗
    /// </summary>
    public const int TNRemnant = 809;
    /// <summary>
    /// 剩余驻扎兵 贴脸船的海盗
    /// </summary>
    public const int GeneralRemnant = 810;
    //流浪机甲
    public const int WanderRobot = 811;
    //限时特殊地点修正：
    public const int Act2105LimitTimeLocation = 813;

    //裂变海盗
    public const int GNFission = 296;
    /// <summary>
    /// Fission ids 296–299 sit outside the legend band 210–272, so each needs its own case in
    /// GetPlanetType; IsFission tests exactly these four.
    /// </summary>
    public const int SNFission = 297;
    public const int TNFission = 298;
    public const int GeneralFission = 299;
    /// <summary>
    /// M空间站
    /// </summary>
    public const int GeneralM = 1205;
    /// <summary>
    /// T能量站
    /// </summary>
    public const int TNM = 1204;
    /// <summary>
    /// S物资站
    /// </summary>
    public const int SNM = 1203;
    /// <summary>
    /// G士兵站
    /// </summary>
    public const int GNM = 1202;

    //战区城废墟
    public const int ObsoleteResWell = 815;
    //物资仓库废墟
    public const int ObsoleteDepot = 816;
    //空间站废墟
    public const int ObsoletSpaceStation = 817;

    //2108模组包
    public const int Act2108ModulePackage = 607;
    //跳跃门
    public const int StarGate = 1901;
    //环形遗迹
    public const int CircularRuins = 1902;

    // 2108区域
    public const int Act2108CopyBase = 10005; //恒星基地2108
    /// <summary>
    /// 818 and 819 each have an explicit case in GetPlanetType that maps them to the same-named
    /// PlanetType.
    /// </summary>
    public const int Act2108Pirate = 818; //神秘海盗-2108
    public const int Act2108LegendPirate = 819; //传说海盗-2108
    public const int Act2108Boss = 820;// 暗星泰坦

    //2110BOSS关卡
    public const int Act2110Boss = 821;

    /// <summary>
    /// GetPlanetType has no case for 1701 and returns NPC through the range test, while both
    /// _Detail methods return RottenPlanet for it.
    /// </summary>
    public const int RottenPlanet = 1701;
    public const int NewRottenPlanet = 1702;

    /// <summary>
    /// Same value as Pirate and LAND_TYPE_WILD (201); the static table and IsNormalPirate use this
    /// name.
    /// </summary>
    public const int LAND_TYPE_PIRATE = 201;

    /// <summary>
    /// Scans the reverse table linearly and returns the first id whose value equals type, or 0 when
    /// none does. Several ids share a value (four map to NPC, four to Res), and the dictionary's
    /// enumeration order decides which one comes back. The first call runs the static constructor,
    /// so _list is filled by then.
    /// </summary>
    public static int GetTypeID(PlanetType type)
    {
        foreach (var kvp in _list)
        {
            if (kvp.Value == type)
                return kvp.Key;
        }

        // 0 is also BlankArea, so a miss cannot be told apart from the blank-tile id.
        return 0;
    }

    /// <summary>
    /// Classifies through GetPlanetType, then IsPlayerPlanet, which is true only for 10001 through
    /// 10005. Example: 10003 becomes Moon, a sub-base, so the result is true.
    /// </summary>
    public static bool IsPlayerTarget(int landType)
    {
        var planetType = GetPlanetType(landType);
        return IsPlayerPlanet(planetType);
    }


    /// <summary>
    /// Refines an NPC id into a finer PlanetType and starts from plain NPC for any id not listed.
    /// Only the castle id uses land_lv.
    /// </summary>
    public static PlanetType GetNpcPlanetType_Detail(int land_type, int land_lv)
    {
        var type = PlanetType.NPC;
        switch (land_type)
        {
            case PlanetTypeID.LAND_TYPE_CASTLE:
                {
                    // Castle level bands: below 5 Ying, 5–8 Xian, 9–10 Jun, 11–14 JingyingJun,
                    // 15–18 Fu, exactly 19 Zhou. Level 20 or higher matches none and stays NPC;
                    // level 12, for example, gives NPC_JingyingJun.
                    if (land_lv < 5)
                        type = PlanetType.NPC_Ying;
                    else if (land_lv >= 5 && land_lv <= 8)
                        type = PlanetType.NPC_Xian;
                    else if (land_lv >= 9 && land_lv <= 10)
                        type = PlanetType.NPC_Jun;
                    else if (land_lv >= 11 && land_lv <= 14)
                        type = PlanetType.NPC_JingyingJun;
                    else if (land_lv >= 15 && land_lv <= 18)
                        type = PlanetType.NPC_Fu;
                    else if (land_lv == 19)
                        type = PlanetType.NPC_Zhou;

                    break;
                }
            case PlanetTypeID.LAND_TYPE_CENTER:
                {
                    type = PlanetType.NPC_Huang;
                    break;
                }
            case PlanetTypeID.LAND_TYPE_CENTER_CAPITAL:
                {
                    type = PlanetType.NPC_Du;
                    break;
                }
            case PlanetTypeID.LAND_TYPE_CENTER_CASTLE:
                {
                    //收割星球
                    type = PlanetType.NPC_Ming;
                    break;
                }
            case PlanetTypeID.LAND_TYPE_FORTRESS_CASTLE:
                {
                    //要塞星球
                    type = PlanetType.NPC_Fortress;
                    break;
                }
            case PlanetTypeID.LAND_TYPE_SPACE_STATION:
                {
                    //武装空间站
                    type = PlanetType.NPC_Guard;
                    break;
                }
            // GetResPlanetType_Detail maps RottenPlanet as well, so either refinement path gives
            // the same type.
            case PlanetTypeID.RottenPlanet:
                {
                    //腐烂行星
                    type = PlanetType.RottenPlanet;
                    break;
                }
            case PlanetTypeID.LAND_TYPE_FOCUS_CENTER:
                {
                    //重献大星球
                    type = PlanetType.FocusPlanet;
                    break;
                }

        }

        return type;
    }

    /// <summary>
    /// Refines a resource id: the listed ids map to specific types, and any other id returns the
    /// generic Res.
    /// </summary>
    public static PlanetType GetResPlanetType_Detail(int land_type)
    {
        switch (land_type)
        {
            case PlanetTypeID.LAND_TYPE_RES_METAL:
                return PlanetType.Res_Metal;

            case PlanetTypeID.LAND_TYPE_RES_CRYSTAL:
                return PlanetType.Res_Crystal;

            case PlanetTypeID.LAND_TYPE_RES_ENERGY:
                return PlanetType.Res_Energy;

            // The unqualified name resolves to this class's constant 605.
            case USER_RES_SOLDIER_SHIP:
                return PlanetType.Res_Soldier;

            case PlanetTypeID.LAND_TYPE_RES_GOLD:
                return PlanetType.Res_Kryp;

            case PlanetTypeID.RottenPlanet:
                return PlanetType.RottenPlanet;

            default:
                break;
        }
        return PlanetType.Res;
    }

    /// <summary>
    /// Exact ids are matched first, then range tests run in default, and the result is Undefined
    /// when nothing matches. Explicit cases take priority over the ranges: 1302 gives FocusPlanet
    /// and 1205 gives GeneralM, although both lie in the NPC band.
    /// </summary>
    public static PlanetType GetPlanetType(int land_type)
    {
        // Undefined remains for ids such as 101, 600, 806 or 1000, which hit no case and no range.
        var type = PlanetType.Undefined;
        switch (land_type)
        {
            case PlanetTypeID.LAND_TYPE_USER:
                type = PlanetType.Player;
                break;
            //联盟的地块
            case PlanetTypeID.LAND_TYPE_USER_SPACE:
                type = PlanetType.LAND_TYPE_USER_SPACE;
                break;
            //逃生船的地块
            case PlanetTypeID.LAND_TYPE_USER_ESCAPE_SHIP:
                // The escape-ship tile is reported as Pirate, the same as 201.
                type = PlanetType.Pirate;
                break;

            // 501 is the first terrain id, and GREAT_WALL matches the static table's entry for it.
            case 501:
                type = PlanetType.GREAT_WALL;
                break;
            case PlanetTypeID.LAND_TYPE_WILD:
                {
                    type = PlanetType.Pirate;
                    break;
                }
            case PlanetTypeID.LAND_TYPE_THRONE_ELITE:
                {
                    type = PlanetType.ThroneGuard;
                    break;
                }
            case PlanetTypeID.LAND_TYPE_WILD_ROBOT:
                {
                    type = PlanetType.RebelRobot;
                    break;
                }
            case PlanetTypeID.LAND_TYPE_WILD_CLONE:
                {
                    type = PlanetType.RebelCloned;
                    break;
                }
            case 205:
                {
                    type = PlanetType.RebelAutonomousMech;
                    break;
                }
            case PlanetTypeID.LAND_TYPE_PIRATE_BLACK_MARKET:
                {
                    type = PlanetType.TransportBoat;
                    break;
                }
            case PlanetTypeID.LAND_TYPE_PIRATE_ON_HOLIDAY:
                {
                    type = PlanetType.HolidayPirates;
                    break;
                }
            // 双子杰的怪物
            case 276:
            case 277:
            case 278:
                type = PlanetType.GeminiBoss;
                break;
            //拜门节小怪
            case 279:
            // Two ids per servant tier: 279/282 weak, 280/283 normal, 281/284 grand.
            case 282:
                type = PlanetType.WorldBossWeakServant;
                break;
            case 280:
            case 283:
                type = PlanetType.WorldBossNormalServant;
                break;
            case 281:
            case 284:
                type = PlanetType.WorldBossGrandServant;
                break;
            case 603:
                type = PlanetType.KrShip;
                break;
            // Rebel variants 801–805; 806 has no case and ends as Undefined.
            case 801:
                type = PlanetType.RebelMetal;
                break;
            case 802:
                type = PlanetType.RebelCrystal;
                break;
            case 803:
                type = PlanetType.RebelEnergy;
                break;
            case 804:
                type = PlanetType.RebelTrainShip;
                break;
            case 805:
                type = PlanetType.RebelElite;
                break;
            case 811:
                type = PlanetType.WanderRobot;
                break;
            case 812:
                type = PlanetType.UrgentTaskMonster;
                break;
            case PlanetTypeID.Act2105LimitTimeLocation:
                type = PlanetType.LimitTimeLocation;
                break;
            // 10002–10004 resolve to the sub-base types that IsSubBase recognises.
            case 10002:
                type = PlanetType.Asteroid;
                break;
            case 10003:
                type = PlanetType.Moon;
                break;
            case 10004:
                type = PlanetType.DeadStar;
                break;
            case 516:
                type = PlanetType.CargoPirate;
                break;
            case 517:
                type = PlanetType.StrangePowerPirate;
                break;
            case 518:
                type = PlanetType.JumpPirate;
                break;
            case 519:
                type = PlanetType.WanderPirate;
                break;
            case PlanetTypeID.LAND_WORM_HOLE:
                type = PlanetType.WormHole;
                break;
            // 星际碎片
            case 1801:
                type = PlanetType.StellarPoint;
                break;
            // Remnant ids 807–810 map one-to-one to the PlanetType values of the same names.
            case GNRemnant:
                type = PlanetType.GNRemnant;
                break;
            case SNRemnant:
                type = PlanetType.SNRemnant;
                break;
            case TNRemnant:
                type = PlanetType.TNRemnant;
                break;
            case GeneralRemnant:
                type = PlanetType.GeneralRemnant;
                break;
            case PlanetTypeID.LAND_TYPE_FOCUS_CENTER:
                type = PlanetType.FocusPlanet;
                break;
            case GNFission:
                type = PlanetType.GNFission;
                break;
            case SNFission:
                type = PlanetType.SNFission;
                break;
            case TNFission:
                type = PlanetType.TNFission;
                break;
            case GeneralFission:
                type = PlanetType.GeneralFission;
                break;
            // M-station ids 1202–1205 lie in the NPC band, and these cases keep them from being
            // reported as NPC.
            case GeneralM:
                type = PlanetType.GeneralM;
                break;
            case TNM:
                type = PlanetType.TNM;
                break;
            case SNM:
                type = PlanetType.SNM;
                break;
            case GNM:
                type = PlanetType.GNM;
                break;
            // 废墟
            case ObsoleteResWell:
                type = PlanetType.ObsoleteResWell;
                break;
            case ObsoleteDepot:
                type = PlanetType.ObsoleteDepot;
                break;
            case ObsoletSpaceStation:
                type = PlanetType.ObsoleteSpaceStation;
                break;
            // 1901 and 1902 are NPC-band ids that get their own types here.
            case PlanetTypeID.StarGate:
                type = PlanetType.Act2108StarGate;
                break;
            case PlanetTypeID.CircularRuins:
                type = PlanetType.CircularRuins;
                break;
            case Act2108ModulePackage:
                type = PlanetType.Act2108ModulePack;
                break;
            // 10005 resolves to Act2108CopyBase, which IsSubBase counts as a player base.
            case Act2108CopyBase:
                type = PlanetType.Act2108CopyBase;
                break;
            case  Act2108Pirate:
                type = PlanetType.Act2108Pirate; break;
            case Act2108LegendPirate:
                type = PlanetType.Act2108LegendPirate; break;
            case Act2108Boss:
                type = PlanetType.Act2108Boss; break;
            case Act2110Boss:
                type = PlanetType.Act2110Boss; break;
            // 295 lies outside 210–272, so it needs its own case.
            case 295://星际碎片偶发生成
                type = PlanetType.StarSpawn; break;
            default:
                // Range fallbacks in this order: NPC 1001–1999, resource 301–399 or 605, legend
                // pirate 210–272, stellar building 2000–2099. The bands do not overlap, so at most
                // one test succeeds. Example: 1101 reaches this point and becomes NPC, and 250
                // becomes PirateLegend.
                if (IsPlanetType_NPC(land_type))
                {
                    type = PlanetType.NPC;
                }
                else if (IsPlanetType_Res(land_type))
                {
                    type = PlanetType.Res;
                }
                else if (IsPlanetType_PirateLegend(land_type))
                {
                    type = PlanetType.PirateLegend;
                }
                else if (IsStellarBuilding(land_type))
                {
                    type = PlanetType.StellarBuilding;
                }


                break;
        }

        return type;
    }

    /// <summary>
    /// 否是Npc星球
    /// </summary>
    /// <returns><c>true</c> if this instance is planet type NP the specified planet type native land_type land_lv ; otherwise, <c>false</c>.</returns>
    /// <param name="land_type">Land type.</param>
    public static Boolean IsPlanetType_NPC(int land_type)
    {
        // Strict bounds give 1001 through 1999. The side id 1000 is excluded, but 1100, 1200, 1300
        // and 1400 are included.
        return (land_type > LAND_TYPE_CASTLE_SIDE && land_type < 2000);
    }

    /// <summary>
    /// 是否Res星球
    /// </summary>
    /// <returns><c>true</c> if this instance is planet type R land_lv ; otherwise, <c>false</c>.</returns>
    /// <param name="land_type">Land type.</param>
    public static Boolean IsPlanetType_Res(int land_type)
    {
        // 301–399, with both bounds excluded, plus 605, which lies outside that band.
        return (land_type > LAND_TYPE_RANGE_RES_MIN && land_type < LAND_TYPE_RANGE_RES_MAX) || land_type == USER_RES_SOLDIER_SHIP;
    }

    /// <summary>
    /// 是否农场资源区
    /// </summary>
    /// <param name="land_type"></param>
    /// <returns></returns>
    public static Boolean IsPlanetType_FarmRes(int land_type)
    {
        // Both bounds are strict, so the result is 502 through 599, and 501 itself is left out.
        return (land_type > 501 && land_type < LAND_TYPE_USER_TERRAIN_MAX);
    }

    public static bool IsPlanetType_PirateLegend(int land_type)
    {
        // Inclusive on both ends, 210 through 272, which covers 248 but not 273–275.
        return land_type >= LAND_TYPE_PIRATE_LEGEND && land_type <= 272;
    }

    public static bool IsStellarBuilding(int land_type)
    {
        // 2000 inclusive to 2100 exclusive, directly above the NPC band that ends at 1999.
        return land_type >= 2000 && land_type < 2100;
    }

    /// <summary>
    /// 是否是新年一般海盗
    /// </summary>
    /// <param name="land_type"></param>
    /// <returns></returns>
    public static bool IsNormalPirate(int land_type)
    {
        // True for 201, 273 and 274 only.
        return land_type == LAND_TYPE_PIRATE ||
            land_type == LAND_TYPE_PIRATE_NEW_YEAR_NORMAL ||
            land_type == LAND_TYPE_PIRATE_NEW_YEAR_CHIEF;
    }

    /// <summary>
    /// 是否是剩余
    /// </summary>
    /// <param name="land_type"></param>
    /// <returns></returns>
    public static bool IsRemnant(int land_type)
    {
        // True for 807–810 exactly; 811 is not included.
        return land_type == GNRemnant || land_type == SNRemnant || 
            land_type == TNRemnant || land_type == GeneralRemnant;
    }

    /// <summary>
    /// 是否裂变海盗
    /// </summary>
    /// <param name="land_type"></param>
    /// <returns></returns>
    public static bool IsFission(int land_type)
    {
        // True for 296–299 exactly.
        return land_type == GNFission || land_type == SNFission || 
            land_type == TNFission || land_type == GeneralFission;
    }

    /// <summary>
    /// 是否是流浪机甲
    /// </summary>
    /// <param name="land_type"></param>
    /// <returns></returns>
    public static bool IsWanderRobot(int land_type)
    {
        return land_type == WanderRobot;
    }

    /// <summary>
    /// 是否是限时特殊地点
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool IsLimitTimeLocation(int id)
    {
        return id == Act2105LimitTimeLocation;
    }

    /// <summary>
    /// std_getLocalMapByPos drops every unit this rejects. Only multiples of 100 from 1000 to 1300
    /// fail: 1000, 1100, 1200 and 1300. 1400 is also a multiple of 100 but lies above the bound and
    /// passes; 1001 passes because 1001 % 100 is 1.
    /// </summary>
    public static bool IsVaildWorldUnit(int land_type)
    {
        //1001.1101.1201 及其 n*100 + 100 格式的都不是方块
        if (land_type % 100 == 0 && land_type >= LAND_TYPE_CASTLE_SIDE && land_type <= LAND_TYPE_CENTER_CAPITAL_SIDE)
            return false;

        return true;
    }

    /// <summary>
    /// True for Asteroid, Moon, DeadStar and the 2108 copy base.
    /// </summary>
    public static bool IsSubBase(PlanetType type)
    {
        return type == PlanetType.Asteroid
            || type == PlanetType.Moon
            || type == PlanetType.DeadStar
            || type == PlanetType.Act2108CopyBase;
    }

    /// <summary>
    /// True for the player's own base or any sub-base.
    /// </summary>
    public static bool IsPlayerPlanet(PlanetType type)
    {
        return type == PlanetType.Player
            || IsSubBase(type);
    }


    /// <summary>
    /// Runs once, before the first static method call or the first read of _list. Every key must be
    /// distinct, because Dictionary.Add throws on a duplicate, and an exception here leaves the
    /// whole type unusable.
    /// </summary>
    static PlanetTypeID()
    {
        var dic = new Dictionary<int, PlanetType>();
        dic.Add(10002, PlanetType.Asteroid);
        dic.Add(10003, PlanetType.Moon);
        dic.Add(LAND_TYPE_USER_MOON3, PlanetType.DeadStar);
        dic.Add(LAND_TYPE_CASTLE, PlanetType.NPC);
        dic.Add(LAND_TYPE_CENTER_CAPITAL, PlanetType.NPC);
        dic.Add(LAND_TYPE_CENTER, PlanetType.NPC);
        dic.Add(LAND_TYPE_CENTER_CASTLE, PlanetType.NPC);
        dic.Add(LAND_TYPE_USER, PlanetType.Player);
        dic.Add(501, PlanetType.GREAT_WALL);
        dic.Add(LAND_TYPE_RES_SOLDIER, PlanetType.Res);
        dic.Add(LAND_TYPE_RES_ENERGY, PlanetType.Res);
        dic.Add(LAND_TYPE_RES_CRYSTAL, PlanetType.Res);
        dic.Add(LAND_TYPE_RES_METAL, PlanetType.Res);
        dic.Add(LAND_TYPE_PIRATE, PlanetType.Pirate);

        // The field is assigned only after all entries are added, so no reader sees a partly
        // filled table.
        _list = dic;
    }
}
