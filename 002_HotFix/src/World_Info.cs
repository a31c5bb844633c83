/*
 * Holds the data for world-map units as the server sends it and derives extra values on the
 * client, and also covers home-planet lookup and the world-map mission button. P_WorldUnitInfo
 * needs InitUnitInfo called once with the server time. That call fills the list of planet IDs the
 * unit covers, rewrites its display names by planet type, and turns relative protection seconds
 * into an absolute end time. Vector2Extension converts between map coordinates and the packed
 * planet IDs used in those lists and in CheckInPosition. WorldHomePlanet is a lazily created
 * singleton that caches the home-planet reply and fetches it again on a push event. WorldMission
 * ties one mission record to an icon, a text label and a finish tag, and sends clicks either to a
 * dialog or to a map action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通过X Y坐标查询该坐标附近对象信息 P_WorldUnitInfo
/// 通过坐标挪行军
/// 通过X坐标查...
/// 炸掉一个基地
/// 通过坐标查询详细资料 P_WorldUnitInfoDetail
/// </summary>
[Serializable]
public class P_WorldUnitInfo
{
    /// <summary>
    /// Second protection counter in seconds; InitProtectTime uses whichever of this and protect_ts
    /// is larger.
    /// </summary>
    public int dj_protect_ts;
    public int prison_status;
    public int binary_status;
    public int coating_id;
    public string area_name;
    /// <summary>
    /// 进攻方的联盟ID
    /// </summary>
    public string atk_league;
    public int planet_id; //星球ID
    public string planet_name; //星球名字
    public string planet_name2; //星球名字2
    public int cqr_uid;
    public int cur_help_count;
    public int g_count;
    public string in_res_uname;
    
    public int is_battle; //当前驻军数
    public int is_def; //是否是我的基地
    public int is_defeat; //胜败
    public int is_under_atk; //是否被进攻
    
    public int land_lv; //星球等级
    public int land_type; //星球类型

    public int max_help_hero; //X个驻军上限

    public int pos_x; //X坐标
    public int pos_y; //Y坐标

    /// <summary>
    /// 保护罩
    /// </summary>
    public int protect_ts; //你的基地还剩XXX秒丨Xd Xh Xm Xs
    /// <summary>
    /// Absolute protection end time, set only by InitProtectTime as the remaining seconds plus the
    /// server time passed in, or 0 when neither counter is positive.
    /// </summary>
    public long longProtectTime;

    public int res_count; //载兵量
    public int sms_count; //合并到达时刻因为兵到达后会修改该数值
    public int sms_ets; //合并剩余时间结束时刻
    public int sms_sts; //合并剩余时间开始时刻
    public int ufs_ets; //星域缓战剩余时间结束时刻
    public int ufs_state; //星域缓战状态1开启
    public int ufs_ulv; //星域自然等级
    public int league_id; //联盟ID

    public int uchief; //联盟旗舰
    public int upeople; //X基地人数
    public int upower; //Y基地等级

    public int corrosion_castle_state; //是否是腐蚀卫兵据点，0= 不是，1=是

    public int extra_int; //额外信息-皇帝或者侯爵的等级

    //@ CampType
    public int ai_npc_type;
    //是否有基地在指定行星点
    public int is_home;

    public BaseType _moonType = BaseType.Default;

    public int npc_status = 0;
    /// <summary>
    /// Computed on each call from land_type alone, so it changes if land_type is reassigned.
    /// </summary>
    public PlanetType GetPlanetType()
    {
        return PlanetTypeID.GetPlanetType(land_type);
    }
    /// <summary>
    /// Unlike GetPlanetType, this also uses land_lv, which lets NPC subtypes such as NPC_Guard be
    /// told apart.
    /// </summary>
    public PlanetType GetNpcDetailType()
    {
        return PlanetTypeID.GetNpcPlanetType_Detail(land_type, land_lv);
    }

    public int nowleft;
    public int allleft;
    public string nebula_name;

    /// <summary>
    /// 战力
    /// </summary>
    public int soldier_count;

    public string drop;

    /// <summary>
    /// Must run after the server fields are filled, because all three steps read them. serverTime
    /// is added to the relative protection seconds.
    /// </summary>
    public void InitUnitInfo(long serverTime)
    {
        InitPositions();
        FormatName(this);
        InitProtectTime(serverTime);
    }

    private void InitProtectTime(long serverTime)
    {
        // Takes the larger counter, so one running shield is enough. Example: protect_ts 300,
        // dj_protect_ts 120 and serverTime 1000 give 1300.
        long dj_time = Mathf.Max(protect_ts, dj_protect_ts);
        // Zero or negative counters both count as no protection, and the result is stored as 0
        // rather than as a time in the past.
        if (dj_time > 0)
        {
            longProtectTime = (dj_time + serverTime);
        }
        else
        {
            longProtectTime = 0;
        }
    }

    /// <summary>
    /// Starts at 1, so a unit whose InitPositions has not run yet is matched in CheckInPosition by
    /// planet_id alone.
    /// </summary>
    private int positionCount = 1;

    /// <summary>
    /// Packed planet IDs of every map cell this unit covers, built by InitPositions with
    /// ToPlanetID. Entries are appended and never cleared.
    /// </summary>
    List<int> _myPositions = new List<int>();

    /// <summary>
    /// 用来放星球的扩展格子
    /// </summary>
    public void InitPositions()
    {
        var type = PlanetTypeID.GetPlanetType(land_type);
        // && binds tighter than ||, so this reads: an NPC that is not NPC_Guard, or FocusPlanet,
        // or StellarPoint, or any of the four M types. All of these cover seven cells.
        if (type == PlanetType.NPC && PlanetTypeID.GetNpcPlanetType_Detail(land_type, land_lv) != PlanetType.NPC_Guard || type == PlanetType.FocusPlanet || type == PlanetType.StellarPoint || (type == PlanetType.GeneralM || type == PlanetType.TNM || type == PlanetType.SNM || type == PlanetType.GNM))
        {
            // Center plus six surrounding offsets. For center (10,10) the IDs are 1010010,
            // 1011010, 1011009, 1010011, 1010009, 1009011 and 1009010.
            var center = GetPosV2();
            AddPos(center);
            AddPos(new Vector2(center.x + 1, center.y + 0));
            AddPos(new Vector2(center.x + 1, center.y - 1));
            AddPos(new Vector2(center.x + 0, center.y + 1));
            AddPos(new Vector2(center.x + 0, center.y - 1));
            AddPos(new Vector2(center.x - 1, center.y + 1));
            AddPos(new Vector2(center.x - 1, center.y + 0));
            // positionCount is kept in step with the number of AddPos calls above, because
            // CheckInPosition branches on it.
            positionCount = 7;
        }
        else if (type == PlanetType.CircularRuins)
        {
            // getPos returns the same vector as GetPosV2. The first seven cells repeat the
            // seven-cell pattern above.
            var center = getPos();
            AddPos(center);
            AddPos(new Vector2(center.x + 1, center.y + 0));
            AddPos(new Vector2(center.x + 1, center.y - 1));
            AddPos(new Vector2(center.x + 0, center.y + 1));
            AddPos(new Vector2(center.x + 0, center.y - 1));
            AddPos(new Vector2(center.x - 1, center.y + 1));
            AddPos(new Vector2(center.x - 1, center.y + 0));
            // The twelve further offsets reach up to two steps on each axis, which makes a 19-cell
            // footprint around the center.
            AddPos(new Vector2(center.x + 2, center.y - 2));
            AddPos(new Vector2(center.x - 2, center.y + 2));
            AddPos(new Vector2(center.x + 1, center.y - 2));
            AddPos(new Vector2(center.x + 2, center.y - 1));
            AddPos(new Vector2(center.x - 1, center.y + 2));
            AddPos(new Vector2(center.x - 2, center.y + 1));
            AddPos(new Vector2(center.x + 0, center.y + 2));
            AddPos(new Vector2(center.x + 2, center.y + 0));
            AddPos(new Vector2(center.x + 0, center.y - 2));
            AddPos(new Vector2(center.x - 2, center.y + 0));
            AddPos(new Vector2(center.x + 1, center.y + 1));
            AddPos(new Vector2(center.x - 1, center.y - 1));
            positionCount = 19;
        }
        else
        {
            // Every other type covers only its own cell.
            AddPos(GetPosV2());
            positionCount = 1;
        }
    }

    private void AddPos(Vector2 pos)
    {
        // Packs the coordinate as 1000000 + x*1000 + y, so (10,10) becomes 1010010.
        _myPositions.Add(pos.ToPlanetID());
    }

    /// <summary>
    /// 用来获取这颗星球周围的格子
    /// </summary>
    /// <returns></returns>
    public List<int> GetPositions()
    {
        // Returns the live list rather than a copy, so changes made by a caller show up in later
        // CheckInPosition calls.
        return _myPositions;
    }

    /// <summary>
    /// 用来获取这颗星球需要使用的位置数量
    /// </summary>
    /// <returns></returns>
    public int GetPositionCount()
    {
        return positionCount;
    }

    /// <summary>
    /// Gives the league id under another name, with no separate state behind it.
    /// </summary>
    public int state
    {
        get
        {
            return league_id;
        }
    }

    public Vector2 GetPosV2()
    {
        return new Vector2(pos_x, pos_y);
    }
    public Vector2 getPos()
    {
        return new Vector2(pos_x, pos_y);
    }

    public string GetPlanetLvName()
    {
        // The format string and the second name both go through Lang.Get. Example: level 5 and a
        // planet_name2 of "X" give "Lv.5 X" once translated.
        return string.Format(Lang.Get("Lv.{0} {1}"), land_lv, Lang.Get(planet_name2));
    }

    /// <summary>
    /// Tests whether a packed planet ID falls inside this unit's footprint.
    /// </summary>
    public bool CheckInPosition(int planetId)
    {
        // Single-cell units compare against the server's planet_id and not the computed list, so
        // they still match if InitPositions never ran.
        if (positionCount == 1)
        {
            return planet_id == planetId;
        }
        // Multi-cell units do a linear scan of at most 19 entries.
        for (int i = 0; i < _myPositions.Count; ++i)
        {
            if (_myPositions[i] == planetId)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns true when the player's own league appears in atk_league, the comma-separated list of
    /// attacking league ids.
    /// </summary>
    public bool HasAttaked()
    {
        // A null or empty atk_league means no attacker, so the result is false.
        if (!string.IsNullOrEmpty(atk_league))
        {
            var split = atk_league.Split(',');
            foreach (var item in split)
            {
                // Int32.Parse throws on an entry that is not an integer, for example an empty
                // piece left by a trailing comma.
                if (Int32.Parse(item) == Uinfo.Instance.Player.Info.league_id)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Looked up again from ServerLeagueList on every access and not cached on this object.
    /// </summary>
    public P_LeagueBasicInfo League
    {
        get
        {
            return ServerLeagueList.Instance.GetLeagueBasicInfo(league_id);
        }
    }

    /// <summary>
    /// 返回我的路线的首页索引，大于等于0的话就是可以展示的，否则隐藏首页
    /// </summary>
    /// <returns></returns>
    public int GetBaseIndex()
    {
        // Maps the base kind to a fixed page index: Player 0, Asteroid 1, Moon 2, DeadStar 3. Any
        // other type gives -1, which hides the page.
        var planetType = GetPlanetType();
        switch (planetType)
        {
            case PlanetType.Asteroid: return 1;
            case PlanetType.Moon: return 2;
            case PlanetType.DeadStar: return 3;
            case PlanetType.Player: return 0;
            default: return -1;
        }
    }

    /// <summary>
    /// The only call passes this, so writes through info and writes to the bare fields change the
    /// same object. Cases that set only planet_name2 keep the server's planet_name.
    /// </summary>
    private void FormatName(P_WorldUnitInfo info)
    {
        switch (PlanetTypeID.GetPlanetType(info.land_type))
        {
            case PlanetType.PirateLegend:
                // The legend pirate name comes from config, keyed by both land_type and land_lv.
                info.planet_name2 = Cfg.LegendPirate.GetLegendPirateName(info.land_type, info.land_lv);
                break;
            case PlanetType.RebelRobot:
                info.planet_name = Lang.Get("机器人叛军");
                info.planet_name2 = Lang.Get("机器人叛军");
                break;
            case PlanetType.RebelCloned:
                info.planet_name = Lang.Get("克隆人叛军");
                info.planet_name2 = Lang.Get("克隆人叛军");
                break;
            case PlanetType.RebelAutonomousMech:
                planet_name = Lang.Get("自主机兵叛军");
                planet_name2 = Lang.Get("自主机兵叛军");
                break;
            case PlanetType.Pirate:
                // Pirates are split by land_type: 602 gets its own fixed name, and every other
                // pirate gets the generic one.
                if (info.land_type == 602)
                {
                    info.planet_name = Lang.Get("逃生舰");
                    info.planet_name2 = Lang.Get("逃生舰");
                }
                else
                {
                    info.planet_name = Lang.Get("海盗");
                    info.planet_name2 = Lang.Get("海盗");
                }
                break;
            // Builds the display name by putting the owner's planet_name into a translated
            // pattern.
            case PlanetType.LAND_TYPE_USER_SPACE:
                info.planet_name2 = String.Format(Lang.Get("{0}的干扰器"), info.planet_name);
                break;
            case PlanetType.ThroneGuard:
                info.planet_name2 = Cfg.ThroneHall.GetMonsterNameByLv(info.land_lv);
                info.planet_name = info.planet_name2;
                break;
            case PlanetType.NPC:
                info.planet_name2 = Cfg.CastleName.GetPlanetName(info.planet_id, info.land_type, info.league_id, info.extra_int);
                break;
            case PlanetType.Res:
                // land_type 605 builds its name from the owner's planet_name. Other resource types
                // look up the name from land_type alone.
                if (info.land_type == 605)
                {
                    info.planet_name2 = Lang.Get("{0}的伤兵回收船", info.planet_name);
                }
                else
                {
                    info.planet_name2 = WorldUtils.Inst.GetResPlanetName(info.land_type);
                }
                break;
            case PlanetType.Player:
                // For player bases the name depends on ai_npc_type. 0 keeps the raw name, 4 and 5
                // get fixed names, and any other value has its name translated before it is
                // copied.
                switch (info.ai_npc_type)
                {
                    case 0:
                        info.planet_name2 = info.planet_name;
                        break;
                    case 4:
                        planet_name = Lang.Get("空间站");
                        planet_name2 = Lang.Get("空间站");
                        break;
                    case 5:
                        planet_name = Lang.Get("极光海盗");
                        planet_name2 = Lang.Get("极光海盗");
                        break;
                    default:
                        info.planet_name = Lang.TranslateJsonString(info.planet_name);
                        info.planet_name2 = info.planet_name;
                        break;
                }
                break;
            case PlanetType.TransportBoat:
                info.planet_name = Lang.Get("黑市货运船");
                info.planet_name2 = Lang.Get("黑市货运船");
                break;
            case PlanetType.HolidayPirates:
                info.planet_name = Lang.Get("度假海盗");
                info.planet_name2 = Lang.Get("度假海盗");
                break;
            case PlanetType.Asteroid:
                info.planet_name2 = Lang.Get("{0}的小行星", info.planet_name);
                break;
            case PlanetType.Moon:
                info.planet_name2 = Lang.Get("{0}的月球", info.planet_name);
                break;
            case PlanetType.DeadStar:
                info.planet_name2 = Lang.Get("{0}的死星", info.planet_name);
                break;
            case PlanetType.WorldBossWeakServant:
                info.planet_name2 = Lang.Get("低级腐蚀卫兵");
                break;
            case PlanetType.WorldBossNormalServant:
                info.planet_name2 = Lang.Get("中级腐蚀卫兵");
                break;
            case PlanetType.WorldBossGrandServant:
                info.planet_name2 = Lang.Get("高级腐蚀卫兵");
                break;
            case PlanetType.KrShip:
                info.planet_name2 = Lang.Get("{0}的贸易舰", info.planet_name);
                break;
            case PlanetType.RebelMetal:
                info.planet_name = Lang.Get("金属走私者");
                info.planet_name2 = Lang.Get("金属走私者");
                break;
            case PlanetType.RebelCrystal:
                info.planet_name = Lang.Get("晶体走私者");
                info.planet_name2 = Lang.Get("晶体走私者");
                break;
            case PlanetType.RebelEnergy:
                info.planet_name = Lang.Get("能源走私者");
                info.planet_name2 = Lang.Get("能源走私者");
                break;
            case PlanetType.RebelTrainShip:
                info.planet_name = Lang.Get("训练靶船");
                info.planet_name2 = Lang.Get("训练靶船");
                break;
            case PlanetType.RebelElite:
                info.planet_name = Lang.Get("精英战斗团");
                info.planet_name2 = Lang.Get("精英战斗团");
                break;
            case PlanetType.CargoPirate:
                info.planet_name = Lang.Get("货运海盗");
                info.planet_name2 = Lang.Get("货运海盗");
                break;
            case PlanetType.StrangePowerPirate:
                info.planet_name = Lang.Get("异能海盗");
                info.planet_name2 = Lang.Get("异能海盗");
                break;
            case PlanetType.JumpPirate:
                info.planet_name = Lang.Get("跃迁海盗");
                info.planet_name2 = Lang.Get("跃迁海盗");
                break;
            case PlanetType.WanderPirate:
                info.planet_name = Lang.Get("游弋海盗");
                info.planet_name2 = Lang.Get("游弋海盗");
                break;
            case PlanetType.WanderRobot:
                info.planet_name = Lang.Get("游荡机体");
                info.planet_name2 = Lang.Get("游荡机体");
                break;
            case PlanetType.UrgentTaskMonster:
                info.planet_name = Lang.Get("战斗狂热者");
                info.planet_name2 = Lang.Get("战斗狂热者");
                break;
            case PlanetType.StellarBuilding:
                info.planet_name2 = Cfg.Stellar.GetSBuildingName(info.land_type);
                break;
            case PlanetType.StellarPoint:
                info.planet_name2 = Lang.Get(info.planet_name);
                break;
            case PlanetType.FocusPlanet:
                info.planet_name2 = Cfg.CastleName.GetPlanetName(info.planet_id, info.land_type, info.league_id, info.extra_int);
                break;
            case PlanetType.GeneralFission://通用
                info.planet_name2 = Lang.Get("通用裂变逃逸者");
                break;
            case PlanetType.TNFission://TN
                info.planet_name2 = Lang.Get("{0}裂变逃逸者", "TN");
                break;
            case PlanetType.SNFission://SN
                info.planet_name2 = Lang.Get("{0}裂变逃逸者", "SN");
                break;
            case PlanetType.GNFission://GN
                info.planet_name2 = Lang.Get("{0}裂变逃逸者", "GN");
                break;
            case PlanetType.GeneralM://通用
                info.planet_name2 = Lang.Get("通用黑洞监测站");
                break;
            case PlanetType.TNM://TN
                info.planet_name2 = Lang.Get("{0}黑洞监测站", "TN");
                break;
            case PlanetType.SNM://SN
                info.planet_name2 = Lang.Get("{0}黑洞监测站", "SN");
                break;
            case PlanetType.GNM://GN
                info.planet_name2 = Lang.Get("{0}黑洞监测站", "GN");
                break;
            case PlanetType.GeneralRemnant://通用
                info.planet_name2 = Lang.Get("通用残余装置仓");
                break;
            case PlanetType.TNRemnant://TN
                info.planet_name2 = Lang.Get("{0}残余装置仓", "TN");
                break;
            case PlanetType.SNRemnant://SN
                info.planet_name2 = Lang.Get("{0}残余装置仓", "SN");
                break;
            case PlanetType.GNRemnant://GN
                info.planet_name2 = Lang.Get("{0}残余装置仓", "GN");
                break;
            case PlanetType.WormHole://虫洞名称
                info.planet_name2 = Lang.Get("{0}的虫洞", info.planet_name);
                break;
            case PlanetType.GeminiBoss://巨兽名称
                planet_name2 = Lang.Get("苏尔特的狂热巨兽");
                break;
            case PlanetType.ObsoleteResWell:
                planet_name = Lang.Get("废弃资源井");
                planet_name2 = Lang.Get("废弃资源井");
                break;
            case PlanetType.ObsoleteDepot:
                planet_name = Lang.Get("废弃补给站");
                planet_name2 = Lang.Get("废弃补给站");
                break;
            case PlanetType.ObsoleteSpaceStation:
                planet_name = Lang.Get("废弃空间站");
                planet_name2 = Lang.Get("废弃空间站");
                break;
            case PlanetType.Act2108StarGate:
                planet_name = Lang.Get("星门");
                planet_name2 = Lang.Get("星门");
                break;
            case PlanetType.CircularRuins:
                planet_name = Lang.Get("环形废墟");
                planet_name2 = Lang.Get("环形废墟");
                break;
            case PlanetType.Act2108ModulePack:
                planet_name = Lang.Get("信标资源包");
                planet_name2 = Lang.Get("信标资源包");
                break;
            case PlanetType.Act2108Pirate:
                planet_name = Lang.Get("机仆主力舰队");
                planet_name2 = Lang.Get("机仆主力舰队");
                break;
            case PlanetType.Act2108LegendPirate:
                planet_name = Lang.Get("机仆主脑舰队");
                planet_name2 = Lang.Get("机仆主脑舰队");
                break;
            case PlanetType.Act2108Boss:
                planet_name = Lang.Get("救赎者核心机仆");
                planet_name2 = Lang.Get("救赎者核心机仆");
                break;
            case PlanetType.Act2110Boss:
                planet_name = Lang.Get("巴德尔的陨灭棱镜");
                planet_name2 = Lang.Get("巴德尔的陨灭棱镜");
                break;
            // Copies the server name into the second name without translating it.
            case PlanetType.Act2108CopyBase:
                planet_name2 = planet_name;
                break;
            case PlanetType.StarSpawn:
                // The thresholds are inclusive. Levels up to 21 get the first name, 22 to 25 the
                // second, and 26 and above the third.
                if (land_lv <= 21)
                {
                    planet_name2 = Lang.Get("具象的星体眷族");
                }
                else if (land_lv <= 25)
                {
                    planet_name2 = Lang.Get("无形的星体眷族");
                }
                else
                {
                    planet_name2 = Lang.Get("不可名状的星体眷族");
                }
                break;

            // These types, and any type not listed, fall through to default and leave both names
            // exactly as the server sent them.
            case PlanetType.Res_Metal:
            case PlanetType.Res_Crystal:
            case PlanetType.Res_Energy:
            case PlanetType.Res_Soldier:
            case PlanetType.Res_Kryp:

            case PlanetType.NPC_Fu:
            case PlanetType.NPC_Ying:
            case PlanetType.NPC_Xian:
            case PlanetType.NPC_JingyingJun:
            case PlanetType.NPC_Jun:
            case PlanetType.NPC_Zhou:
            case PlanetType.NPC_Du:
            case PlanetType.NPC_Ming:
            case PlanetType.NPC_Huang:
            case PlanetType.NPC_Fortress:
            case PlanetType.NPC_Guard:


            case PlanetType.MoonBase:
            case PlanetType.RottenPlanet:
            case PlanetType.LimitTimeLocation:
            default:
                break;
        }
    }
    /// <summary> 是否在2108活动范围内 </summary>
    public bool IsIn2108Area()
    {
        // True for ten activity types, CircularRuins among them.
        var type = GetPlanetType();
        return type == PlanetType.Act2108CopyBase
            || type == PlanetType.Act2108Pirate
            || type == PlanetType.Act2108LegendPirate
            || type == PlanetType.Act2108ModulePack
            || type == PlanetType.Act2108StarGate
            || type == PlanetType.CircularRuins
            || type == PlanetType.ObsoleteDepot
            || type == PlanetType.ObsoleteResWell
            || type == PlanetType.ObsoleteSpaceStation
            || type == PlanetType.Act2108Boss;
    }
}
/// <summary>
/// 世界模式丨沿用世界模式数据结构
/// </summary>
public class P_WorldUnitInfo_sim : IProtocolPostprocess
{
    public int league_id;
    public int planet_id; //星球ID
    public string planet_name; //星球名字
    public string planet_name2; //星球名字
    public int land_lv; //星球等级
    public int land_type; //星球类型
    public int left_ts;
    public int pos_x; //X坐标
    public int pos_y; //Y坐标
    public int rebel_mid;
    public string col_name;

    /// <summary>
    /// Implements IProtocolPostprocess by running both names through Lang.TranslateJsonString and
    /// writing the results back in place.
    /// </summary>
    public void OnToObject()
    {
        planet_name = Lang.TranslateJsonString(planet_name);
        planet_name2 = Lang.TranslateJsonString(planet_name2);
    }


    /// <summary>
    /// Like P_WorldUnitInfo.League, looked up again on every access.
    /// </summary>
    public P_LeagueBasicInfo League
    {
        get
        {
            return ServerLeagueList.Instance.GetLeagueBasicInfo(league_id);
        }
    }
}
/// <summary>
/// Groups three lists of the lighter unit record into one reply object.
/// </summary>
public class P_Res_all_info
{
    public List<P_WorldUnitInfo_sim> ResList;
    public List<P_WorldUnitInfo_sim> AllPirateList;
    public List<P_WorldUnitInfo_sim> AllStoneList;
}

public class P_Current_RebelPos
{
    public int cur_rebel;
    public int next_rebel;
}

/// <summary>
/// 写一些对Vector2的扩展方法
/// </summary>
public static class Vector2Extension
{
    /// <summary>
    /// Reverses ToPlanetID by keeping the thousands block and the last three digits. Example:
    /// 1012345 gives (12,345). The leading million is dropped by the % 1000.
    /// </summary>
    public static Vector2 VectorForPlanetID(this int planetID)
    {
        // The round trip is exact only for x and y from 0 to 999. A y of -1 packs into a
        // neighbouring x's range: (5,-1) gives 1004999, which unpacks as (4,999).
        var cxy = new Vector2((planetID / 1000) % 1000, planetID % 1000);
        return cxy;
    }

    public static int ToPlanetID(this Vector2 vec2)
    {
        // The (int) casts truncate fractional coordinates toward zero before packing.
        var ret = 1000000 + ((int)vec2.x * 1000) + (int)vec2.y;
        return ret;
    }

    public static string CoordFormat(this Vector2 vec2)
    {
        // D3 pads each coordinate to three digits, so (7,45) shows as "[007,045]". ShowFormat
        // below produces the same text.
        return string.Format("[{0:D3},{1:D3}]", (int)vec2.x, (int)vec2.y);
    }
    public static string ShowFormat(this Vector2 vec2)
    {
        return string.Format("[{0:D3},{1:D3}]", (int)vec2.x, (int)vec2.y);
    }
}

public class WorldHomePlanet
{
    /// <summary>
    /// Created on first access to Inst and set back to null on logout. _data stays null until the
    /// first getHomePlanet reply arrives.
    /// </summary>
    private static WorldHomePlanet _inst;
    private P_getHomePlanet _data;
    public static WorldHomePlanet Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new WorldHomePlanet();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Reads the cached reply, so Init or Refresh must have completed a round trip first, or _data
    /// is still null.
    /// </summary>
    public int GetHomePlanet()
    {
        return _data.home_plant;
    }

    /// <summary>
    /// Changing the home planet costs nothing while free changes remain. Example: free_count 1
    /// gives 0, and free_count 0 with change_gold 200 gives 200.
    /// </summary>
    public int GetPrice()
    {
        if (_data.free_count > 0)
        {
            return 0;
        }
        else
        {
            return _data.change_gold;
        }
    }

    public void Refresh()
    {
        // Asynchronous: the cached data is replaced only when the reply callback runs, so reads
        // made before then see the previous value.
        Rpc.Send<P_getHomePlanet>(
            "getHomePlanet",
            null,
            (P_getHomePlanet result) =>
            {
                _data = result;
            });
    }

    /// <summary>
    /// Fetches once at once, then adds two event listeners. Each call to Init adds another pair of
    /// listeners.
    /// </summary>
    public void Init()
    {
        Refresh();
        EventCenter.Instance.Push.AddListener((int id, string data) =>
        {
            // Only push id 2081 triggers a fetch again; all other push ids are ignored.
            if (id == 2081)
            {
                Refresh();
            }
        });
        EventCenter.Instance.Logout.AddListener(() =>
        {
            // Clears the singleton, so the next Inst access builds a fresh instance with no data
            // until it is fetched again.
            _inst = null;
        });
    }

    /// <summary> 判断输入的点是否有玩家的下属基地丨流浪基地 </summary>
    /// <param name="planetId"></param>
    /// <returns></returns>
    public bool CheckHome(int planetId)
    {
        return false;
    }
}

/// <summary>
/// Reply shape for getHomePlanet. GetPrice reads free_count and change_gold, and GetHomePlanet
/// returns home_plant.
/// </summary>
public class P_getHomePlanet
{
    public int home_plant;
    public int change_gold;
    public int free_count;
}

/// <summary>
/// 世界模式任务
/// </summary>
public class WorldMission
{

    UnityEngine.UI.Image _missionIcon;

    UnityEngine.UI.Text _missionDesc;

    GameObject _finishTag;

    P_Mission _missionInfo; //任务信息
    int _missionId;

    /// <summary>
    /// Icon names for specific mission ids. Any id not listed uses the default chosen in RefreshUI.
    /// </summary>
    static Dictionary<int, string> _imgList = new Dictionary<int, string>()
    {
        {20010,"btn_565"},
        {20020,"btn_565"},
        {20130,"btn_564"},
        {20230,"btn_564"}
    };

    /// <summary>
    /// Needs SetItem to have supplied the icon, text and tag, and needs a mission id set, because
    /// all three widgets are written here.
    /// </summary>
    void RefreshUI()
    {
        string imgName;
        // Falls back to the default icon for mission ids that have no entry.
        if (!_imgList.TryGetValue(GetMissionId(), out imgName))
        {
            imgName = "btn_566";
        }
        _missionIcon.sprite = JDResources.Load<UnityEngine.Sprite>("World/Button/" + imgName);
        SetMissionDesc(Cfg.Mission.GetName(GetMissionId()));
        RefreshTag();
    }

    /// <summary>
    /// 刷新使用 update
    /// </summary>
    public WorldMission Refresh()
    {
        // The mission record is fetched first because RefreshUI reads it, through RefreshTag, to
        // decide whether to show the finish tag.
        RefreshMissionInfo();
        RefreshUI();
        return this;
    }


    P_Mission RefreshMissionInfo()
    {
        // Stores whatever FindMission returns, so a missing mission leaves _missionInfo null, and
        // IsFinish then reports true.
        _missionInfo = Uinfo.Instance.Mission.FindMission(GetMissionId());
        return _missionInfo;
    }

    public P_Mission GetMissionInfo()
    {
        return _missionInfo;
    }

    /// <summary>
    /// Counts as done when no mission record exists, or when it is finished and its reward has
    /// already been collected.
    /// </summary>
    public virtual bool IsFinish()
    {
        JDDebug.Dump(GetMissionInfo(), "");
        if (GetMissionInfo() == null || (GetMissionInfo().IsFinished() && GetMissionInfo().HasGetReward()))
        {
            return true;
        }
        return false;
    }

    void FindPirate()
    {
        WorldUtils.MoveToRandomPirate();
    }

    /// <summary>
    /// Returns the map action for three mission ids: 20010 moves to a random pirate, 20130 to the
    /// next galaxy and 20230 to the center area. Any other id returns null.
    /// </summary>
    public virtual System.Action DoMission(int missionId)
    {
        System.Action action = null;
        switch (missionId)
        {
            case (20010):
                action = FindPirate;
                break;
            case (20130):
                action = WorldUtils.MoveBaseToNextGalaxy;
                break;
            case (20230):
                action = WorldUtils.MoveBaseToCenterArea;
                break;
            default:
                break;
        }
        return action;
    }

    /// <summary>
    /// A mission that is finished but has an unclaimed reward opens the reward flow. Otherwise the
    /// click runs or offers the mission's action.
    /// </summary>
    public virtual void OnClick()
    {
        // For 20130 and 20230 the action runs at once with no intermediate dialog. DoMission gives
        // a non-null action for both ids.
        if (GetMissionId() == 20130 || GetMissionId() == 20230)
        {
            if (GetMissionInfo() != null && GetMissionInfo().IsFinished() && !GetMissionInfo().HasGetReward())
            {
                DialogManager.Show<_D_MissionAccomplished>().OnShow(GetMissionInfo());
            }
            else
            {
                DoMission(GetMissionId()).Invoke();
            }
        }
        else
        {
            if (GetMissionInfo() != null && GetMissionInfo().IsFinished() && !GetMissionInfo().HasGetReward())
            {
                // For the other missions the unclaimed reward is shown through the pirate dialog,
                // and the accomplished dialog opens from its callback.
                DialogManager.Show<_D_WorldMission_WantedPirate>().OnShow(_missionInfo, delegate ()
                {
                    DialogManager.Show<_D_MissionAccomplished>().OnShow(GetMissionInfo());
                }, null);
            }
            else
            {
                // These three ids are checked against the player's area first. Every other id
                // passes its DoMission action, which may be null, to the dialog.
                switch (GetMissionId())
                {
                    case 20140://打败一级防守的海盗 镇藏 - 仅在第一级区域有效
                        CheckOutArea();
                        break;
                    case 20160://打败二级防守的海盗 昌光 - 仅在第一级区域有效
                        CheckOutArea();
                        break;
                    case 20190://打败一级三防的海盗 苍宇 - 仅在第一级区域有效
                        CheckOutArea();
                        break;
                    default:
                        DialogManager.Show<_D_WorldMission_WantedPirate>().OnShow(_missionInfo, DoMission(GetMissionId()), null);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Chooses which action the pirate dialog offers, based on the level of the player's current
    /// area.
    /// </summary>
    public void CheckOutArea()
    {
        // In a level 1 area the mission's own action is offered.
        if (WorldConfig.GetAreaLevel(WorldPosition.GetPlayerAreaIndex()) == 1)
        {
            DialogManager.Show<_D_WorldMission_WantedPirate>().OnShow(_missionInfo, DoMission(GetMissionId()), null);
        }
        else
        {
            // Outside level 1 the dialog offers the action for id 20130, which moves the base to
            // the next galaxy, with a custom button label.
            DialogManager.Show<_D_WorldMission_WantedPirate>().OnShow(_missionInfo, DoMission(20130), Lang.Get("传送星域"));
        }
    }


    public virtual void SetActive(bool x)
    {
    }

    /// <summary>
    /// Must be called before Refresh or OnUpdate, because RefreshUI and RefreshTag use these
    /// widgets directly.
    /// </summary>
    public virtual void SetItem(UnityEngine.UI.Image icon, UnityEngine.UI.Text text, GameObject finishTag)
    {
        this._missionIcon = icon;
        this._missionDesc = text;
        this._finishTag = finishTag;
    }
    /// <summary>
    /// 覆盖掉config的文字
    /// </summary>
    public void SetMissionDesc(string str)
    {
        _missionDesc.text = str;
    }

    /// <summary>
    /// Hides the tag first, then shows it only for a finished mission whose reward is unclaimed. A
    /// missing mission record leaves it hidden.
    /// </summary>
    void RefreshTag()
    {
        _finishTag.SetActive(false);
        if (GetMissionInfo() != null && GetMissionInfo().IsFinished() && !GetMissionInfo().HasGetReward())
        {
            _finishTag.SetActive(true);
        }
    }
    /// <summary>
    /// Updates only the tag each frame. The mission record is not fetched again until Refresh runs.
    /// </summary>
    public virtual void OnUpdate()
    {
        RefreshTag();
    }

    /// <summary>
    /// Virtual, so a derived class can supply the id instead of the value stored by SetMissionId.
    /// All the lookups above go through this method.
    /// </summary>
    public virtual int GetMissionId()
    {
        return _missionId;
    }
    public void SetMissionId(int id)
    {
        _missionId = id;
    }

}
