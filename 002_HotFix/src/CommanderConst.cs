/*
 * Holds the integer codes for ship attributes, commander skill buffs, boss buffs and per-location
 * fleet bonuses, and classifies those codes. IsValuePercent checks a fixed list to tell whether a
 * buff value is a percentage. IsShipAttrBuff decides from numeric ranges whether a code adds onto
 * ship attributes: any code up to 500, the 1000-wide fleet blocks declared at the end, and the
 * single code 549. GetBuffName turns a few attribute codes into a localized label and throws for
 * any other code, so callers should pass only codes it lists.
 */
using System.Collections.Generic;
using System;

public static class CommanderConst
{
    /// <summary>
    /// Codes 1 to 26 are per-ship attributes. IsShipAttrBuff treats every code of 500 or less as a
    /// ship attribute, so any new ship attribute has to stay at or below 500 to be accumulated.
    /// </summary>
    public const int BATTLE_SHIP_CANNON = 1;
    public const int BATTLE_SHIP_MISSILE = 2;
    public const int BATTLE_SHIP_LASER = 3;
    public const int BATTLE_SHIP_PLANE = 4;
    public const int BATTLE_SHIP_ARMOR = 5;         // 主戰艦，装甲；自定义模型 装甲点
    public const int BATTLE_SHIP_SHIELD = 6;        // 主戰艦，护盾；自定义模型 护盾
    public const int BATTLE_SHIP_ANTI_AIRCRAFT = 7; // 主戰艦，高射炮；自定义模型，装防空炮
    public const int BATTLE_SHIP_HP_MAX = 8;        // 最大血量
    public const int BATTLE_SHIP_HIT = 9;           // 命中，队伍加成
    public const int BATTLE_SHIP_MISS = 10;         // 闪避，队伍加成
    public const int BATTLE_SHIP_FIRST_ATK = 11;    // 先攻
    public const int BATTLE_SHIP_HP = 12;           // 当前血量
    public const int BATTLE_SHIP_ATK_INTERVAL = 13; // 攻击间隔
    public const int BATTLE_SHIP_HURT_BUFF = 14;    // 受击额外伤害
    public const int BATTLE_SHIP_FIRE_HURT_BUFF = 15; // 开火额外伤害
    public const int BATTLE_SHIP_CHAIN_LIGHT_RATE = 16; // 连环点亮几率
    public const int BATTLE_SHIP_ALL_CHAIN_LIGHT = 17;  //连环全亮
    public const int BATTLE_SHIP_COUNTER_ATTACK_FIRE = 18; //对方攻击倒计时
    public const int BATTLE_SHIP_FIRST_ATK_FIRE_SHIP = 21; //先手船只属性变化
    public const int BATTLE_SHIP_NEXT_ATK_TS = 22; // 下一击时间戳
    public const int BATTLE_SHIP_FIRST_ATK_BY = 23; // 船只先手被动
    public const int BATTLE_SHIP_CHAIN_LIGHT_ON_FIRE = 24; // 船只连环开火时
    public const int BATTLE_SHIP_HP_AFTER_BATTLE = 25;   //战斗后血量
    public const int BATTLE_SHIP_ENERGY = 26;           // 当前船的能量
    // Commander equipment's attribute changes, by the attribute codes above.
    public const int AfterPowerPer3 = BATTLE_SHIP_LASER;
    /// <summary>
    /// These are aliases of the attribute codes, so AfterPowerPer4 == BATTLE_SHIP_PLANE is true. No
    /// alias exists for codes 1, 2 or 5.
    /// </summary>
    public const int AfterPowerPer4 = BATTLE_SHIP_PLANE;
    public const int AfterPowerPer6 = BATTLE_SHIP_SHIELD;
    public const int AfterPowerPer7 = BATTLE_SHIP_ANTI_AIRCRAFT;
    /// <summary>
    /// Each percent code is its base attribute plus 30, so 33 is the percent form of 3. There is no
    /// 35, so armor (5) has no percent form. GetBuffName gives a base code and its percent code the
    /// same label.
    /// </summary>
    public const int BATTLE_SHIP_CANNON_PERCENT = 31;        // BUF, tid=1  % BUF
    public const int BATTLE_SHIP_MISSILE_PERCENT = 32;       // BUF, tid=2
    public const int BATTLE_SHIP_LASER_PERCENT = 33;         // BUF, tid=3
    public const int BATTLE_SHIP_PLANE_PERCENT = 34;         // BUF, tid=4
    public const int BATTLE_SHIP_SHIELD_PERCENT = 36;        // BUF, tid=6
    public const int BATTLE_SHIP_ANTI_AIRCRAFT_PERCENT = 37; // BUF, tid=7
    public const int BATTLE_SHIP_HP_MAX_PERCENT = 38;        // BUF, tid=8

    /// <summary>
    /// At 100 this is still at or below 500, so IsShipAttrBuff counts it as a ship attribute.
    /// </summary>
    public const int BATTLE_SHIP_QUA_MOD_ADDITION = 100;     // 额外属性

    // Buff from commander skill
    public const int MIN_VALUE_FOR_ALL_SHIP = 500;
    /// <summary>
    /// Codes from 501 up are commander skill buffs rather than ship attributes.
    /// MIN_VALUE_FOR_ALL_SHIP (500) is the inclusive upper bound that IsShipAttrBuff uses for ship
    /// attributes.
    /// </summary>
    public const int BASE_BUILDING_TIME = 501;
    public const int BASE_TECH_TIME = 502;
    public const int METAL_PRODUCT = 510;
    public const int ENERGY_PRODUCT = 511;
    public const int CRYSTAL_PRODUCT = 512;
    public const int BASE_BUY_SOLDIER_SPEED = 513;
    public const int UFACE_GET = 514;
    public const int RES_COLLECT_TIME = 515;
    public const int COMMANDER_EXP = 516;
    public const int PIRATES_GRAPH = 520;
    public const int PIRATES_RES = 521;
    public const int CQHD_HURT_ADD = 522;
    public const int CQHD_TILI_SUB = 523;
    public const int CQHD_MOVE_SPEED = 524;
    public const int CQHD_TILI_LIMIT = 525;
    public const int STORE_CAPACITY = 530;
    public const int SOLDIER_FACTORY_CAPACITY = 531;     // buff, 民用厂 士兵生产速度 20%
    public const int BATTLE_SHIP_EXP = 532;             // buff, 船员经验
    public const int SHIP_MOVE_SPEED = 533;             // 每点航速，每小时秒飞行距离内的秒数
    public const int STATEGIFT_LIMIT = 534;             // 国家赏赐上限
    public const int CAPTAIN_CAPTIVE = 535;             // 俘获几率上升 50%
    public const int CAPTAIN_ESCAPE = 536;              // 被俘虏士兵逃跑几率下降 50%
    public const int TECH_CONSUME = 537;                // 科技消耗水晶降低 X%
    public const int CAPTAIN_CAPTURE = 538;             // 舰队俘获+X 50%
    public const int SHIP_MOVE_SPEED_TIMES = 539;       // 每点航速，每小时秒飞行距离内的秒数，倍率直接加倍（实际叠加：ship_move_speed+ship_move_speed_times*ship_move_speed）
    public const int STATEHELP_LIMIT = 540;             // 上国帮助上限
    public const int STATEHELP_VALUE = 541;             // 上国帮助效果提升(效果=被帮助对象等级*数量*(1+max(statehelp_value))) (与【内政”互助攻防“计算保持一致】)
    public const int CAPTEQUIP_SPEED = 542;             // 割裂装备制造速度(每次制作时间=每个种类的基础装备制作时间/get(captequip_speed))
    public const int ATK_REMNANT_SPEEDUP = 544;         // 攻打残骸先攻概率提升x%
    public const int ATK_MSTAIONWILD_ATKUP = 545;       // 攻打野外军事基地攻击提升x%
    public const int DEF_MSTATION_DEFUP = 546;          // 防守军事基地防御提升x%
    /// <summary>
    /// 549 is the one skill-range code that IsShipAttrBuff still accepts, through its own equality
    /// check. It is also in the percent list.
    /// </summary>
    public const int SHIP_EQUIP_ATTRI_ADD = 549;             //成就增加装备属性id(最后)
    // Pvp Boss Buff
    public const int TO_BOSS_UPDMG = 600;   // buff, 从boss打你的时候.. 减伤x%
    public const int FROM_BOSS_LOWDMG = 601;    // buff, 你打boss..,伤害增加百分百 原值名称：PVP_TO_BOSS_LOWDMG
    public const int FROM_HOLE_LOWDMG = 601;    // buff, 你打黑洞,伤害增加百分百
    

    // 基地战船增加
    public const int BASE_SHIP_DEF_LASER = 1000;
    /// <summary>
    /// 1000 to 1004 fall in BASE_SHIP_FIGHT_MIN..MAX, so IsShipAttrBuff accumulates them as ship
    /// attributes.
    /// </summary>
    public const int BASE_SHIP_DEF_CRAFT = 1001;
    public const int BASE_SHIP_HP = 1002;
    public const int BASE_SHIP_SECOND_HURT_LASER = 1003;
    public const int BASE_SHIP_SECOND_HURT_CRAFT = 1004;
    // 道馆战盾
    public const int YARD_SHIELD_MAX = 2100;    // buff, 成型战盾功率+X
    public const int YARD_SHIELD_RECOVER = 2101;    //  buff，成型战盾每10秒回血+X
    public const int YARD_SHIELD_RESIST = 2102;     // buff，减少受电浆冲击干扰时间X秒
    public const int ENERMY_YARD_SHIELD_MAX = 2103; //敌方q的战盾hp
    // 矿区战船增加
    public const int STAR_MINE_SHIP_HP = 3000;  // 战船生命值增加
    /// <summary>
    /// The 3000 block falls in STARMINE_SHIP_FIGHT_MIN..MAX, and the 4000 block below falls in the
    /// SHILED range.
    /// </summary>
    public const int STAR_MINE_SHIP_SECOND_HURT_LASER = 3001;   // 战船激光防御增加
    public const int STAR_MINE_SHIP_SECOND_HURT_CRAFT = 3002;
    public const int STAR_MINE_SHIP_DEF_LASER = 3003;
    public const int STAR_MINE_SHIP_DEF__CRAFT = 3004;
    // 战盾增加
    public const int SHIELD_SHIP_HP = 4000;     // 战盾生命增加
    public const int SHIELD_SHIP_SECOND_HURT_LASER = 4001;  // 战船激光防御增加
    public const int SHIELD_SHIP_SECOND_HURT_CRAFT = 4002;
    public const int SHIELD_SHIP_DEF_LASER = 4003;
    public const int SHIELD_SHIP_DEF_CRAFT = 4004;
    // Moon Add--------------
    // 月球增加
    public const int MOON_SHIP_HP = 5000;
    public const int MOON_SHIP_SECOND_HURT_LASER = 5001;
    public const int MOON_SHIP_SECOND_HURT_CRAFT = 5002;
    public const int MOON_SHIP_DEF_LASER = 5003;
    public const int MOON_SHIP_DEF_CRAFT = 5004;

    /// <summary>
    /// Moon yard codes start at 6001 but still fall in MOON_YARD_SHIP_FIGHT_MIN..MAX (6000 to
    /// 6999).
    /// </summary>
    public const int MOON_YARD_MONST_HP = 6001;
    public const int MOON_YARD_MONST_SECOND_HURT_LASER = 6002;
    public const int MOON_YARD_MONST_SECOND_HURT_CRAFT = 6003;
    public const int MOON_YARD_MONST_DEF_LASER = 6004;
    public const int MOON_YARD_MONST_DEF_CRAFT = 6005;

    public const int MOON_STAR_MINE_SHIP_HP = 7000;
    public const int MOON_STAR_MINE_SHIP_SECOND_HURT_LASER = 7001;
    public const int MOON_STAR_MINE_SHIP_SECOND_HURT__CRAFT = 7002;
    public const int MOON_STAR_MINE_SHIP_DEF_LASER = 7003;
    public const int MOON_STAR_MINE_SHIP_DEF_CRAFT = 7004;

    public const int MOON_SHIELD_SHIP_HP = 8000;
    public const int MOON_SHIELD_SHIP_SECOND_HURT_LASER = 8001;
    public const int MOON_SHIELD_SHIP_SECOND_HURT_CRAFT = 8002;
    public const int MOON_SHIELD_SHIP_DEF_LASER = 8003;
    public const int MOON_SHIELD_SHIP_DEF_CRAFT = 8004;

    /// <summary>
    /// The 9000 codes are above every fleet range, so they are not ship attributes. All four are in
    /// the percent list.
    /// </summary>
    public const int MOON_SOLDIER_BUY_TIME = 9000;
    public const int MOON_TECH_TIME = 9001;
    public const int MOON_BUILDING_TIME = 9002;
    public const int MOON_ZQ_PRODUCT = 9003;

    /// <summary>
    /// Membership test only: 9 (hit) returns true and 1 (cannon) returns false. The list is scanned
    /// linearly on each call.
    /// </summary>
    public static bool IsValuePercent(int buffId)
    {
        if (percentBuffId.Contains(buffId))
            return true;

        return false;
    }

    /// <summary>
    /// Any code missing from this list, for example 534 or 1002, is treated as a flat value by
    /// IsValuePercent.
    /// </summary>
    static List<int> percentBuffId = new List<int>
        { BATTLE_SHIP_HIT, BATTLE_SHIP_MISS, BASE_BUILDING_TIME, BASE_TECH_TIME, METAL_PRODUCT, ENERGY_PRODUCT, CRYSTAL_PRODUCT,
        BASE_BUY_SOLDIER_SPEED, UFACE_GET, RES_COLLECT_TIME, COMMANDER_EXP,
        PIRATES_GRAPH, PIRATES_RES, CQHD_HURT_ADD, CQHD_TILI_SUB, CQHD_MOVE_SPEED,
        STORE_CAPACITY, SOLDIER_FACTORY_CAPACITY, BATTLE_SHIP_EXP, SHIP_MOVE_SPEED,
        CAPTAIN_CAPTIVE, CAPTAIN_ESCAPE, TECH_CONSUME, CAPTAIN_CAPTURE,
        CAPTEQUIP_SPEED,ATK_REMNANT_SPEEDUP,ATK_MSTAIONWILD_ATKUP,DEF_MSTATION_DEFUP,
        MOON_SOLDIER_BUY_TIME, MOON_TECH_TIME, MOON_BUILDING_TIME,MOON_ZQ_PRODUCT,
        YARD_SHIELD_MAX, YARD_SHIELD_RECOVER,SHIP_EQUIP_ATTRI_ADD,
        BATTLE_SHIP_CANNON_PERCENT, BATTLE_SHIP_MISSILE_PERCENT, BATTLE_SHIP_LASER_PERCENT, BATTLE_SHIP_PLANE_PERCENT,
        BATTLE_SHIP_SHIELD_PERCENT, BATTLE_SHIP_ANTI_AIRCRAFT_PERCENT, BATTLE_SHIP_HP_MAX_PERCENT};

    /// <summary>
    /// 根据战船属性id 决定是否需要累加
    /// </summary>
    /// <returns>If typeId is a ship attr buff accumulated </returns>
    public static bool IsShipAttrBuff(int typeId)
    {
        // The test is inclusive, so 500 itself, 0 and negative codes also return true.
        if (typeId <= MIN_VALUE_FOR_ALL_SHIP)
            return true;

        // Base ship add
        if (typeId >= BASE_SHIP_FIGHT_MIN && typeId <= BASE_SHIP_FIGHT_MAX)
            return true;

        // Star Mine
        if (typeId >= STARMINE_SHIP_FIGHT_MIN && typeId <= STARMINE_SHIP_FIGHT_MAX)
            return true;

        // SHiled
        if (typeId >= SHILED_SHIP_FIGHT_MIN && typeId <= SHILED_SHIP_FIGHT_MAX)
            return true;

        // Moon
        if (typeId >= MOON_BASE_SHIP_FIGHT_MIN && typeId <= MOON_BASE_SHIP_FIGHT_MAX)
            return true;

        // The moon blocks continue in steps of 1000 up to 8999. For example, 7003 returns true and
        // 9001 falls through to false.
        if (typeId >= MOON_YARD_SHIP_FIGHT_MIN && typeId <= MOON_YARD_SHIP_FIGHT_MAX)
            return true;

        if (typeId >= MOON_STARMINE_SHIP_FIGHT_MIN && typeId <= MOON_STARMINE_SHIP_FIGHT_MAX)
            return true;

        if (typeId >= MOON_SHILED_SHIP_FIGHT_MIN && typeId <= MOON_SHILED_SHIP_FIGHT_MAX)
            return true;

        // Checked last because 549 lies between 500 and 1000, outside every range above. 2100
        // reaches the final false.
        if (typeId == SHIP_EQUIP_ATTRI_ADD)
            return true;

        return false;
    }

    /// <summary>
    /// 属性加成的名称（根据类型的名称）
    /// </summary>
    public static string GetBuffName(int type)
    {
        // Attributes 1 and 3 and their percent forms 31 and 33 share one label, as do 2, 4, 32 and
        // 34. Armor (5), every skill buff except 549, and every fleet code reach default and
        // throw.
        switch (type)
        {
            case 1:
            case 3:
            case 31:
            case 33:
                return Lang.Get("激光秒伤");
            case 2:
            case 4:
            case 32:
            case 34:
                return Lang.Get("制空秒伤");
            case 6:
            case 36:
                return Lang.Get("激光防御");
            case 7:
            case 37:
                return Lang.Get("制空防御");
            case 8:
            case 38:
                return Lang.Get("士兵载量");
            // These cases use the named constants 9, 10 and 549, where the cases above use bare
            // numbers.
            case CommanderConst.BATTLE_SHIP_HIT: return Lang.Get("命中率");
            case CommanderConst.BATTLE_SHIP_MISS: return Lang.Get("闪避率");
            case CommanderConst.SHIP_EQUIP_ATTRI_ADD: return Lang.Get("本装备属性");
            default:
                throw new Exception("can not find type:" + type);
        }
    }
    // Fleet Ids

    public const int BASE_SHIP_FIGHT_MIN = 1000;
    public const int BASE_SHIP_FIGHT_MAX = 1999;

    public const int STARMINE_SHIP_FIGHT_MIN = 3000;
    public const int STARMINE_SHIP_FIGHT_MAX = 3999;

    public const int SHILED_SHIP_FIGHT_MIN = 4000;
    public const int SHILED_SHIP_FIGHT_MAX = 4999;

    public const int MOON_BASE_SHIP_FIGHT_MIN = 5000;
    public const int MOON_BASE_SHIP_FIGHT_MAX = 5999;

    public const int MOON_YARD_SHIP_FIGHT_MIN = 6000;
    public const int MOON_YARD_SHIP_FIGHT_MAX = 6999;

    public const int MOON_STARMINE_SHIP_FIGHT_MIN = 7000;
    public const int MOON_STARMINE_SHIP_FIGHT_MAX = 7999;

    public const int MOON_SHILED_SHIP_FIGHT_MIN = 8000;
    public const int MOON_SHILED_SHIP_FIGHT_MAX = 8999;
}
