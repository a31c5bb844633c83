/*
 * Holds one ship's stats as received and derives display and growth values from them and from the
 * ship configuration tables. The type field drives most choices: 1 reads cannon, 2 missile, 3 and
 * 4 laser, and 5 plane. GetFirePower, SetFirePower, GetAttackGrowth and GetAttackDelta all share
 * that mapping. Reform timing compares stage_ts with the server clock, where 0 means no reform is
 * set. Each growth getter first calls CaculatePowerGrowth, which refills the private qua_param and
 * stat_mod_arr fields, so those fields hold values only for the latest call.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class P_ShipInfo {
    public int ship_id;          //  舰船 Id   user_ship_id
	public int ship_lv;          //  等级  user_ship_level
    public int uid;             // user_id    player_basics.uid
    public long ship_exp;        // 经验
    /// <summary>
    /// Highest star level; CanReform treats a ship at the top quality with this star level as fully
    /// upgraded.
    /// </summary>
    public const int max_star_lv = 4;                 //最大星级，培养期间有效
    public int seq_battle;      //   对于玩家舰队, 这个的值表示舰队的排序，阵型向有关。
                                //对于叛军等NPC 为npc ownid , 其静态数据见p_toship_info

    public int in_attack;
    public int team_id;        //  舰队 Id   team_id
	public int get_full_lv;      //   line_up_basics.when_full_level,这个值是指能否达到船的最大等级。+1时
                                 //   表示船已经达到最大等级。
    public int pos;              //对于玩家的射船 所在位置  0 -辅防 1-深空站 ...
    public int hit;              //命中
    public int miss;             //閃避
    public int shield;           //護盾
    public int anti_aircraft;    //反飛機
    public int type;            //press 类型，1-炮船，2-导弹船，3-激光船，4-蚊子船，5-战斗机
	public string display;            //舰艇图片名
    public int cannon;          //炮击战力
    public int laser;           //激光战力
    public int missile;         //导弹战力
    public int plane;           //飞行器战力
    public int hp;          //船的当前血量
    public int hp_max;          //船的总血量
    public int fight;           // user_ship_power   战力
    public int star_lv;     // 星级
    private float qua_param;
    private string[] stat_mod_arr;
    public int disable_update_star;  //是否允许升级星级，叛军活动时不允许升级。
    public int qua;     //当前品质
    public int seq;     //10003 ship_id,顺序海军，10004……

    public long stage_ts;

    public string cost_item;        //强化材料
    
    public bool IsMainForce
    {
        get { return FleetIds.IsMainForceFleet(this.team_id);}
    }
    public bool IsMineOrShield
    {
        get { return FleetIds.IsMineOrShieldFleet(this.team_id); }
    }
    public bool IsMine
    {
        get { return FleetIds.IsMineFleet(this.team_id); }
    }
    public bool IsShield
    {
        get { return FleetIds.IsShieldFleet(this.team_id); }
    }
    public bool IsIdle
    {
        get { return FleetIds.IsIdleFleet(this.team_id); }
    }
    /// <summary>
    /// 战舰改装剩余时间
    /// </summary>
    public long ShipReformLeftTime{
        // Returns 0 when no reform is set, otherwise the time left, which goes negative after the
        // end: stage_ts 1000 at server time 1200 gives -200.
        get { 
            if (this.stage_ts == 0)
                return 0;
            return this.stage_ts - TimeManager.ServerTimestamp;
        }
    }
    /// <summary>
    /// 是否已经足够长时间
    /// </summary>
    /// <returns></returns>
    public bool IsReformDone()
    {
        // True from stage_ts onward. IsDuringReform covers the time before it, and both return
        // false when stage_ts is 0.
        return this.stage_ts != 0 && TimeManager.ServerTimestamp >= this.stage_ts;
    }

    public int GetMaxQua()
    {
        // Used as the top quality value, so a table with five entries gives 5.
        return Cfg.Ship.ShipQuaData.Count;
    }
    /// <summary>
    /// 船是否为空
    /// </summary>
    /// <returns>是否是空船</returns>
    public bool IsEmpty()
    {
        return this.ship_id == 0;
    }
    /// <summary>
    /// 获取船的xxx火力数
    /// </summary>
    /// <returns>船的火力</returns>
    public int GetFirePower()
    {
        // Types 3 and 4 share the laser stat. Any type outside 1 to 5 has no fire power and gives
        // 0.
        switch (this.type)
        {
            case 1:
                return this.cannon;
            case 3:
            case 4:
                return this.laser;
            case 2:
                return this.missile;
            case 5:
                return this.plane;
            default:
                return 0;
        }
    }
    /// <summary>
    /// 软件表中使用
    /// </summary>
    /// <param name="quality"></param>
    /// <param name="starLv"></param>
    public void CaculatePowerGrowth(int quality, int starLv)
    {
        // Both the base and the star step come from the quality argument; for
        // example base 1.2 plus step 0.1 times 3 stars gives 1.5.
        this.qua_param = Cfg.Ship.ShipQuaData[quality].ship_qua_mod + Cfg.Ship.ShipQuaData[quality].ship_qua_step_mod * starLv;
        // stat_mod is a '|'-separated list read by position. The growth getters use entries 0 to 3
        // for cannon, laser, missile and plane, 4 for shield, 5 for anti-aircraft and 6 for hp.
        // ship_id must be a valid key of PlayerData, and quality must be a valid index into
        // ShipQuaData.
        this.stat_mod_arr = Cfg.Ship.PlayerData[this.ship_id].stat_mod.Split('|');
    }
    /// <summary>
    /// Recomputes the growth factor, picks the stat_mod entry for this ship's type and divides by
    /// 10000: qua_param 1.5 with an entry of 12000 gives 1.8. Unknown types return 0, and a
    /// non-numeric entry makes int.Parse throw.
    /// </summary>
    public float GetAttackGrowth(int quality, int starLv)
    {
        this.CaculatePowerGrowth(quality, starLv);
        switch (this.type)
        {   
            case 1:
                return this.qua_param * int.Parse(this.stat_mod_arr[0]) / 10000.0f;
            case 3:
            case 4:
                return this.qua_param * int.Parse(this.stat_mod_arr[1]) / 10000.0f;
            case 2:
                return this.qua_param * int.Parse(this.stat_mod_arr[2]) / 10000.0f;
            case 5:
                return this.qua_param * int.Parse(this.stat_mod_arr[3]) / 10000.0f;
            default:
                return 0;
        }
    }
    public int GetAttackDelta(int index)
    {
        // The reform table is looked up with qua minus one when disable_update_star is 1, and with
        // qua itself otherwise. For example, a ship of qua 3 with star updates disabled uses
        // quality 2. The stat returned follows the same type mapping as GetFirePower.
        cfg_ship_stage Ship = Cfg.DataShipReform.GetData(this.ship_id, index, this.disable_update_star == 1 ? this.qua - 1 : this.qua);
        switch (this.type)
        {
            case 1:
                return Ship.cannon;
            case 3:
            case 4:
                return Ship.laser;
            case 2:
                return Ship.missile;
            case 5:
                return Ship.plane;
            default:
                return 0;
        }
    }
    public bool IsDuringReform()
    {
        return this.stage_ts != 0 && TimeManager.ServerTimestamp < this.stage_ts;
    }
    public float GetAircraftGrowth(int quality, int starLv)
    {
        this.CaculatePowerGrowth(quality, starLv);
        // Anti-aircraft growth uses stat_mod entry 5; shield uses 4 and hp uses 6, all with the
        // same factor and divisor.
        return this.qua_param * int.Parse(this.stat_mod_arr[5]) / 10000.0f;
    }
    public float GetShieldGrowth(int quality, int starLv)
    {
        this.CaculatePowerGrowth(quality, starLv);
        return this.qua_param * int.Parse(this.stat_mod_arr[4]) / 10000.0f;
    }
    public float GetHpGrowth(int quality, int starLv)
    {
        this.CaculatePowerGrowth(quality, starLv);
        return this.qua_param * int.Parse(this.stat_mod_arr[6]) / 10000.0f;
    }
    public void SetFirePower(int value)
    {
        // Writes the stat that GetFirePower reads for this type; for any other type the value is
        // dropped.
        switch (this.type)
        {
            case 1:
                this.cannon = value;
                break;
            case 3:
            case 4:
                this.laser = value;
                break;
            case 2:
                this.missile = value;
                break;
            case 5:
                this.plane = value;
                break;
        }
    }
    /// <summary>
    /// 战舰该类战力的类型
    /// </summary>
    /// <returns></returns>
    public string GetEquipTypeName()
    {
        // Types 1, 3 and 4 share one label and types 2 and 5 share another; other types get an
        // empty string. GetEquipTypeGrowthName splits the types the same way, with a format slot
        // for the value.
        if (this.type == 1 || this.type == 3 || this.type == 4)
        {
            return Lang.Get("激光秒伤");
        }
        else if (this.type == 5 || this.type == 2)
        {
            return Lang.Get("制空秒伤");
        }
        return string.Empty;
    }
    /// <summary>
    /// 战舰该类战力成长的类型
    /// </summary>
    /// <returns></returns>
    public string GetEquipTypeGrowthName()
    {
        if (this.type == 1 || this.type == 3 || this.type == 4)
        {
            return Lang.Get("激光秒伤成长:{0}");
        }
        else if (this.type == 5 || this.type == 2)
        {
            return Lang.Get("制空秒伤成长:{0}");
        }
        return string.Empty;
    }
    /// <summary>
    /// 改装战舰展示
    /// </summary>
    /// <returns></returns>
    public ShipAttributeType GetShipPowerType()
    {
        // Unlike the name getters, every type outside 1, 3 and 4, including unknown ones, falls to
        // AirCraft.
        if (this.type == 1 || this.type == 3 || this.type == 4)
        {
            return ShipAttributeType.Laser;
        }
        else 
        {
            return ShipAttributeType.AirCraft;
        }
    }

    public string GetFixedFleetName()
    {
        // For main-force fleets the name uses the ship's pos and the team's sequence from
        // ShipYardInfo, so that team must be found there. Other fleets are named from the team id
        // alone, with position and sequence 0.
        if (FleetIds.IsMainForceFleet(this.team_id))
            return GameText.GetFleetNameOfPos(this.pos, Singleton<ShipYardInfo>.Instance.GetTeamInfoByTeamId(this.team_id).team_seq, this.team_id);
        else
            return GameText.GetFleetNameOfPos(0, 0, this.team_id);
    }

    public override string ToString()
    {
        return string.Format("cannon={0},laser={1},missile={2},plane={3},shield={4},hp_max={5}", this.cannon, this.laser, this.missile, this.plane,this.shield,this.hp_max);
    }
    /// <summary>
    /// vip特权-服务器允许改装，客户端允许改装，当前等级未达到最大等级，允许提升
    /// </summary>
    /// <returns></returns>
    public bool CanReform()
    {
        // Reform is blocked when star updates are disabled, or when quality and star level are
        // both at their maximum. A ship at top quality with star level 3 can still reform.
        if (this.disable_update_star == 1)
            return false;
        if (this.qua == this.GetMaxQua() && this.star_lv == max_star_lv)
            return false;
        return true;
    }
    /// <summary>
    /// 是否可以拿品质点数
    /// </summary>
    /// <returns></returns>
    public bool CanGetCollectPoint()
    {
        // A ship whose configured collect point is 0 never qualifies. Otherwise it qualifies only
        // while get_collect_point is 0.
        if (Cfg.Ship.GetCollectPoint(this.ship_id) == 0)
        {
            return false;
        }
        return this.get_collect_point == 0;
    }
    
    /// <summary>
    /// 是否可以拿品质点数
    /// </summary>
    public int get_collect_point;

    public P_ShipInfo Clone()
    {
        // Copies the listed fields only. pos, get_full_lv, stage_ts, cost_item, get_collect_point
        // and the growth scratch fields keep their defaults in the copy.
        return new P_ShipInfo()
        {
            ship_id = this.ship_id,
            ship_lv = this.ship_lv,
            uid = this.uid,
            ship_exp = this.ship_exp,
            seq_battle = this.seq_battle,
            in_attack = this.in_attack,
            team_id = this.team_id,
            hit = this.hit,
            miss = this.miss,
            shield = this.shield,
            anti_aircraft = this.anti_aircraft,
            fight = this.fight,
            type = this.type,
            display = this.display,
            cannon = this.cannon,
            laser = this.laser,
            missile = this.missile,
            plane = this.plane,
            hp = this.hp,
            hp_max = this.hp_max,
            star_lv = this.star_lv,
            disable_update_star = this.disable_update_star,
            qua = this.qua,
            seq = this.seq,
            tech_clone = this.tech_clone
        };
    }

    public string tech_clone = "";
    
}


public class P_ShipTakeDownInfo
{
    public P_ShipInfo ship_detail;
    public List<P_ShipInfo> fleet_detail; 
}
