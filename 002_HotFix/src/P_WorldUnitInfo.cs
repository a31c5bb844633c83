/*
 * Plain data holders for world-map tiles, fleet actions, planet wars, star destroyer status and
 * summon info, plus small derived views over their fields. Several classes cache a derived value
 * on first read and reuse it afterwards: the planet id, the ship id list, the id code and the
 * target summary. Where a setter exists, the source fields should be changed through it. Fleet
 * action timing helpers choose between ts_start, ts_arrive and ts_end by finished and b_type, and
 * the start and end positions swap once finished is 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#pragma warning disable 1591, 0612, 3021

[Serializable]
public class P_getAreaMap
{
    public int pos_x;
    public int pos_y;
    public string uname;
    public int world_pos;
    public int ulevel;
    public int cqr_uid;
    public int land_type;
    public int land_lv;
    public string planet_name;
    public int league_id;
    public int open;
    public int in_protect;
    public string atk_league;
    public int produce_left_ts;
    public int crystal_num;
    public int crystal_status; //　0不能采　１能采
    public long start_ts;
    public long ready_ts;
    /// <summary>
    /// Zero marks the value as not yet computed. planet_id fills it from pos_x and pos_y on first
    /// read, so a position that converts to 0 is recomputed on every read. Later edits to pos_x or
    /// pos_y do not change the cached id.
    /// </summary>
    private int _planet_id = 0;
    
    public int planet_id
    {
        get
        {
            if(_planet_id == 0)
            {
                _planet_id = new Vector2(pos_x, pos_y).ToPlanetID();
            }
            return _planet_id;
        }
    }
    
    

    
    /// <summary>
    /// 检查信息是否有更新
    /// </summary>
    /// <returns></returns>
    public bool CheckInfoUpdate(P_WorldUnitInfo info)
    {
        // Only land level, league and attacking league are compared, and atk_league is a string,
        // so != compares its contents. When any of the three differs, all three are copied from
        // info and true is returned; other fields such as uname are not updated here.
        if (this.land_lv != info.land_lv
            || this.league_id != info.league_id 
            || this.atk_league != info.atk_league)
        {
            UpdateInfo(info);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    private void UpdateInfo(P_WorldUnitInfo info)
    {
        this.land_lv = info.land_lv;
        this.league_id = info.league_id;
        this.atk_league = info.atk_league;
    }

    public long TotalCrystalValue
    {
        get
        {
            // Looked up from config by land_lv on each read, so it follows the level written by
            // CheckInfoUpdate.
            return Cfg.DataNpcCastleOutput.GetCastleTotalCrystal(land_lv);
        }
    }
    
}


/// <summary>
/// 伤害估算信息
/// </summary>
public class P_checkStarDestroyer
{
    public int atk_castle_id;
    /// <summary>
    /// 防御方城堡id
    /// </summary>
    public int def_castle_id;
    public int id;
    /// <summary>
    /// 伤害估算申请者id
    /// </summary>
    public int uid;
    /// <summary>
    /// 攻击方地块类型要求
    /// </summary>
    public int land_type;
    /// <summary>
    /// 防御方玩家
    /// </summary>
    public int def_uid;
    /// <summary>
    /// 目标地块类型
    /// </summary>
    public int def_land_type;
    /// <summary>
    /// 记录结束时间 判断过了５分钟可以再次申请
    /// </summary>
    public int end_ts;
    /// <summary>
    /// 是否查看中
    /// </summary>
    public int in_handle;
    /// <summary>
    /// 任务类型
    /// </summary>
    public int mtid;
    
}

/// <summary>
/// 太空战舰战报信息，用于客户端发送太空战舰战报查看协议
/// </summary>
#region Twirp
public class P_FleetAction_common
{
    
    /// <summary>
    /// The setter passes every assigned name through Lang.TranslateJsonString, so the field holds
    /// the translated text, and Clone assigns through this same setter.
    /// </summary>
    private string _atk_uname;
    public string atk_uname
    {
        get { return _atk_uname; }
        set { _atk_uname = Lang.TranslateJsonString(value); }
    }
    //战舰id
    public int id;
    //战舰行动类型
    public int b_type;
    //战舰起始区域位置
    public int ori_pos;
    //战舰目标区域位置
    public int aim_pos;
    //战舰行动发起时间
    public int ts_start;
    //战舰行动预计结束时间
    public int ts_end;
    //战舰便宜逐渐到达目标位置时间
    public int ts_arrive;
    //战舰携带id
    public string ship_ids;
    //战舰行动是否已完成 0-未动完 1-已完成
    public int finished;
    //返程的原因
    public int atk_state;
    ///出动星舰的平校状态
    public int state;
    /// <summary>
    /// 发起者uid
    /// </summary>
    public int uid_atk;

    /// <summary>
    /// 被动方uid
    /// </summary>
    public int uid_def;

    /// <summary>
    /// 活墓碑uid
    /// </summary>
    public int gtid;

    public int isStarDestroyer;

    public int atk_base_type;
    
    
    /// <summary>
    /// 在=1时1兵渠道，在=0时2兵渠道
    /// </summary>
    public int parallel_universe;

    /// <summary>
    /// Cache for GetShipList, filled on first call; SetShips clears it.
    /// </summary>
    private List<int> _shipIdList;
    
    public int GetState()
    {
        return state;
    }

    /// <summary>
    /// Copies the listed public fields into a new object. isStarDestroyer and atk_base_type stay 0
    /// in the copy, and its ship list and id code caches start empty, so they are rebuilt from the
    /// copied ship_ids, id and b_type.
    /// </summary>
    public P_FleetAction_common Clone()
    {
        return new P_FleetAction_common()
        {
            atk_uname = atk_uname,
            id = id,
            b_type = b_type,
            ori_pos = ori_pos,
            aim_pos = aim_pos,
            ts_start = ts_start,
            ts_end = ts_end,
            ts_arrive = ts_arrive,
            ship_ids = ship_ids,
            finished = finished,
            atk_state = atk_state,
            state = state,
            uid_atk = uid_atk,
            uid_def = uid_def,
            gtid = gtid,
            parallel_universe = parallel_universe
        };
    }

    public string GetShips()
    {
        return ship_ids;
    }

    public int GetTgtUid()
    {
        return uid_def;
    }

    public int GetUid()
    {
        return uid_atk;
    }

    public int GetBattleType()
    {
        return b_type;
    }

    /// <summary>
    /// Once finished is 1 the endpoints swap. With ori_pos 100 and aim_pos 200, a finished action
    /// ends at 100 and GetStartCid gives 200; an unfinished one ends at 200 and starts at 100.
    /// </summary>
    public int GetEndCid()
    {
        if (finished == 1)
        {
            return ori_pos;
        }
        return aim_pos;
    }

    public Vector2 GetEndPos()
    {
        return WorldPosition.PlanetId_to_WorldPos_V2(GetEndCid());
    }

    /// <summary>
    /// Unfinished actions count from ts_start and finished ones from ts_arrive, in step with the
    /// swapped endpoints in GetStartCid.
    /// </summary>
    public int GetStartTs()
    {
       
        if (finished == 0)
        {
            return ts_start;
        }
        return ts_arrive;
    }

    public int GetCreateTs()
    {
        return ts_start;
    }

    /// <summary>
    /// While finished is below 1 and the times are strictly ordered ts_start &lt; ts_arrive &lt;
    /// ts_end, ts_arrive is the reach time: 10, 40, 70 gives 40. Otherwise, including once
    /// finished, the later of ts_arrive and ts_end is used, 70 here.
    /// </summary>
    public int GetReachTs()
    {
        if (GetStu() < 1)
        {
            if (ts_end > ts_arrive && ts_arrive > ts_start)
            {
                return ts_arrive;
            }
        }
        return Math.Max(ts_arrive, ts_end);
    }
    
    public int GetFinalEndTs()
    {
        // The listed types add the outbound duration (ts_arrive - ts_start) to ts_end, so start
        // 10, arrive 40, end 70 gives 70 + 30 = 100.
        switch (b_type)
        {
            case 6: //反义击
                return ts_end + ts_arrive - ts_start;
            case 98: //打玩家错地
                return ts_end + ts_arrive - ts_start;
            case 99: //打NPC错地
                return ts_end + ts_arrive - ts_start;
            case 101: //跨区打NPC 城
                return ts_end + ts_arrive - ts_start;
            case 103: //打传奇海盗
                return ts_end + ts_arrive - ts_start;  
            default:
                // Unfinished actions of other types project the same outbound duration past
                // ts_arrive (40 + 30 = 70 with the numbers above); finished ones use ts_end.
                if (finished == 0)
                {
                    return ts_arrive + ts_arrive - ts_start;
                }
                return ts_end;
        }
    }

    public int GetEndTs()
    {
        // Every listed type returns ts_end whatever finished holds. This list is wider than the
        // one in GetFinalEndTs.
        switch (b_type)
        {
            case 6: //反义击
                return this.ts_end;
            case 98: //打玩家错地
                return ts_end;
            case 99: //打NPC错地
                return ts_end;
            case 101: //跨区打NPC 城
                return ts_end;
            case 103: //打传奇海盗
                return ts_end;
            case 115:
                return ts_end;
            case 105:
                return ts_end;
            case 108:
                return ts_end;
            case 4:
                return ts_end;
            case 25:
                 return this.ts_end;
            case 22:
                 return this.ts_end;

            case 26:
            case 27:
            case 121:
            case 123:
            case 124:
            case 126:
                 return this.ts_end;


            default:
                // Unfinished actions of unlisted types end at ts_arrive, finished ones at ts_end.
                if (this.finished == 0)
                {
                    return ts_arrive;
                }

                return ts_end;
        }
    }

    public int GetShowEndTs()
    {
        // Type 117 always shows ts_arrive; every other type falls through to GetEndTs.
        if (b_type == 117)
        {
            return ts_arrive;
        }
        return GetEndTs();
    }

    public int GetId()
    {
        return id;
    }


    /// <summary>
    /// -1 marks the id code as not yet computed. GetIdCode fills it once and does not recompute it
    /// when id or b_type change later.
    /// </summary>
    private int idCode = -1;

    public int GetIdCode()
    {
        if (idCode == -1)
        {
            // Packs id and type into one number, so id 42 and b_type 98 give 42098; the two parts
            // stay distinct only while b_type is below 1000.
            idCode = id * 1000 + b_type;
        }
        return idCode;
    }

    public int GetStartCid()
    {
        if (finished == 1)
        {
            return aim_pos;
        }
        return ori_pos;
    }
    public Vector2 GetStartPos()
    {
        return WorldPosition.PlanetId_to_WorldPos_V2(GetStartCid());
    }

    public int GetStu()
    {
        return finished;
    }

    /// <summary>
    /// Writing ship_ids through this method drops the cached list so that GetShipList parses it
    /// again; assigning the field directly leaves the old list in place.
    /// </summary>
    public void SetShips(string shipIds)
    {
        this.ship_ids = shipIds;
        _shipIdList = null;
    }


    public FleetActionType GetActionType()
    {
        return GetActionType(b_type);
    }

    /// <summary>
    /// Several codes share one action type, and any code not listed maps to Undefined. Codes 3 and
    /// 4 are the same pair that IsResType checks.
    /// </summary>
    public static FleetActionType GetActionType(int type)
    {
        switch (type)
        {
            case 1:
                return FleetActionType.Normal;
            case 3:
                return FleetActionType.GotoRes;
            case 4:
                return FleetActionType.Res;
            case 99:
            case 121:
            case 122:
            case 123:
            case 125:
                return FleetActionType.NpcPlanet;
            case 98:
            case 124:
                return FleetActionType.PlayerBase;
            case 101:
                return FleetActionType.CenterAreaGrid;
            case 5:
                return FleetActionType.DefenseFriend_onway;
            case 6:
                return FleetActionType.DefenseFriend;
            case 103:
                return FleetActionType.LegendPirate;
            case 21:
                return FleetActionType.GarrisonOrRepair_onway;
            case 22:
                return FleetActionType.GarrisonOrRepair;
            default:
                return FleetActionType.Undefined;
        }
    }
    
    /// <summary>
    /// 是否是采集类战争
    /// </summary>
    /// <returns></returns>
    public bool IsResType()
    {
        return b_type == 4 ||  b_type == 3;
    }
    

    public int GetFirstShipId()
    {
        // Parses only the text before the first comma, so '12,34' gives 12. int.Parse throws on an
        // empty or non-numeric first entry, and a null ship_ids throws on Split.
        return int.Parse(ship_ids.Split(',')[0]);
    }
    
    public int GetShipId()
    {
        // Parses the whole string as one id, so it suits a single ship only; '12,34' makes
        // int.Parse throw.
        return int.Parse(ship_ids);
    }

    public List<int> GetShipList()
    {
        // Returns the same cached list instance each time, so a caller that edits it changes what
        // later calls return.
        if(_shipIdList!=null) return _shipIdList;
        
        if(string.IsNullOrEmpty(ship_ids))
        {
            // A null or empty ship_ids gives an empty list rather than a parse error.
            _shipIdList = new List<int>();
        }
        else
        {
            // Each comma-separated entry is parsed in order, so '12,34' gives [12, 34]; any blank
            // or non-numeric entry makes int.Parse throw.
            _shipIdList = Enumerable.Select(ship_ids.Split(','), int.Parse).ToList();
        }

        return _shipIdList;
    }
}
#endregion

/// <summary>
/// 星球移动信息
/// </summary>
public struct P_MovePlanet
{
    public int planet_id;
    public int state;

    public P_MovePlanet(int id, int moveState)
    {
        planet_id = id;
        state = moveState;
    }
}

/// <summary>
/// 星球战争信息
/// </summary>
public class P_PlanetWarInfo
{
    public int atk_base_type;
    public int gtid;
    private string _tname;
    public int uid;
    public int ori_pos;
    public int aim_pos;
    public int league_id;
    public int end_ts;
    public int create_ts;
    public int stat;
    public int g_type;
    public int def_league;
    public int add_type;
    public int planet_id;
    public int land_lv;
    public int land_type;
    public string planet_name;
    public string planet_name2;
    public int atk_ship_num;
    public int def_ship_num;
    public int atk_soldier;
    public int def_soldier;
    public int atk_send_help;
    public int def_send_help;
    public int remain_legend;

    private P_WorldUnitInfo_sim _tgt;
    public string tname
    {
        get { return _tname; }
        set { _tname = Lang.TranslateJsonString(value); }
    }

    
    /// <summary>
    /// Built from the land and planet fields on the first call and then reused; later changes to
    /// those fields do not reach the returned object.
    /// </summary>
    public P_WorldUnitInfo_sim _target()
    {
        if (_tgt == null)
        {
            _tgt = new P_WorldUnitInfo_sim();
            _tgt.land_lv = land_lv;
            _tgt.land_type = land_type;
            _tgt.planet_id = planet_id;
            _tgt.planet_name = planet_name;
            _tgt.planet_name2 = planet_name2;
        }

        return _tgt;
    }
}

public class P_StarDestroyerStatus
{
    public const int StatusActive = 0;
    public const int StatusFire = 1;
    public const int StatusClose = 2;

    public int id;
    /// <summary>
    /// 攻击方uid
    /// </summary>
    public int uid;

    /// <summary>
    /// 状态
    /// </summary>
    public int status;

    /// <summary>
    /// 防守方uid
    /// </summary>
    public int def_uid;

    /// <summary>
    /// 攻击方castle
    /// </summary>
    public int atk_castle_id;

    /// <summary>
    /// 防守方castle
    /// </summary>
    public int def_castle_id;
    
    /// <summary>
    /// 状态结束时间
    /// </summary>
    public int end_ts;

    public P_checkStarDestroyer ToStarDestroyerInfo()
    {
        P_checkStarDestroyer info = new P_checkStarDestroyer();
        CopyTo(info);
        return info;
    }

    /// <summary>
    /// Copies six fields. status is not carried over, and the target's land_type, def_land_type,
    /// in_handle and mtid keep what they held, which is 0 for an object made by
    /// ToStarDestroyerInfo.
    /// </summary>
    public void CopyTo(P_checkStarDestroyer info)
    {
        info.id = id;
        info.uid = uid;
        info.def_uid = def_uid;
        info.atk_castle_id = atk_castle_id;
        info.def_castle_id = def_castle_id;
        info.end_ts = end_ts;
    }
}

public class P_SummonsInfo
{
    public int max_players; /// 召唤玩家人数
    public int do_count; /// 已发起的召唤次数
    public int max_times; /// 召唤次数
    public int do_free_count; /// 已发起的免费召唤次数
    public int remain_max_count; /// 可召唤上限
    public string cost_items; /// 消耗物
}
