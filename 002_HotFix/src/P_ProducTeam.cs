/*
 * Production, research and speedup reply data built around P_ProduceItem, the per-queue record.
 * Most classes only carry server fields. P_ProduceItem adds timers: GetLeftTime clamps the
 * server's left_time. GetCanFreeTalentSpeedUpLeftTime picks which buff to subtract from the
 * building type at building_pos and from produceType. It reads talent buffs from TalentInfo and
 * the VIP free build time from VipShopInfo.
 */
using System;
using System.Collections.Generic;

public class P_HarvestTech
{
    public int tid;
    public int tstep;
    public int finished;
    public int ttype;
    public long ts;
}

public class P_IncreaseProduceTeam
{
    public int gold;
    public string get_items;
}

[Serializable]
public class P_ProduceResult //造船厂生产结果
{
    public string need_items;
    public P_ProduceItem pro_info;
}

public class P_ProduceCancel //取消生产
{
     public string recover_items;
}

public class P_ProduceOneClick //一键生产
{
    public string need_items;
    public List<P_ProduceItem> pro_info;
    public int teamLen;
}

public class P_ProduceOneClickFinish //一键领取
{
    public int gold;
    public string items_info;
    public List<P_ProduceItem> soldier_team; 
    public int new_id;   
    public int soldier_count;
}

public class P_ProduceSpeedup //加速生产
{
    public int gold;
    public int new_id;
    public P_TalentInfo talent_info;
}

public class P_ProduceSpeedupByProp //道具加速生产
{
    public int gold;
    public int cost_help_score;
    public List<P_ProduceItem> soldier_team;
    public List<P_ProduceItem> tech_team;
    public P_ProduceItem produce_team;
}

public class P_SpeedupOneKey//道具加速生产
{
    public int new_id;
    public List<P_ProduceItem> soldier_team;
    public List<P_ProduceItem> tech_team;
    public List<P_ProduceItem> produce_team;
    public P_TalentInfo talent_info;
}

[Serializable]
public class P_ProduceTeam //造船队列信息
{
    public int promote_lv;
    public int barr_time_lv;
    public int building_pos;
    public List<P_ProduceItem> produce_team;
}

[Serializable]
public class P_ProduceItem
{
    public int id; //team_id, 造船队序号
    public int team_id;
    public int left_time; //剩余多少秒
    public int total_time; //总共需要多少秒
    public int other_free;
    public ProduceState used; //造船队是否正在生产，0=空闲，1=繁忙
    public int count; //正在制造什么
    public int building_pos; //对于造船记录来说，这个字段是位置的编号，对于建筑/军校是类型编号(与P_BuildingTeamInfo含义一致)
    public int pid; //兵法教学等级或生产军舰的整船等级
    public int nid; //兵法id或军舰id 或者 id为建筑的 位置++；ex：t_buildings为 100270101 nid为1 则指：100270102
    public int reproduce_count; //兵法教学中，已生产(["正在制作" 或 "完成"])的数量，与兵法续作有关
    public int reprepare_produce_count; //兵法教学中，已生产(["正在制作" 或 "完成"])的数量(已修正servertime)，与兵法生产有关
    public string pre_json_data; //P_PreProduceItem
    public string out_put_rewards; //生产后给予玩家的道具([{"out_put_type":xxx, out_put_count:xxx}] 如果out_put_type等于0，表示生产军舰)
    public int place; //指定船位
    public bool __isFinishing__;
    public ProduceType produceType;

    //服务器可能返回负数
    public int GetLeftTime()
    {
        // Negative server values read as 0.
        if (left_time >= 0)
            return left_time;

        return 0;
    }

    /// <summary>
    /// 获取当前正在造船的 免费建造队列剩余时间(-1表示不存在可以免费的队列)
    /// </summary>
    /// <returns></returns>
    public int GetCanFreeTalentSpeedUpLeftTime()
    {
        // -1 marks a queue that can't be sped up for free, and an idle queue returns -1.
        if(used != ProduceState.Busy)
            return -1;

        // The building type is checked first, so a type 6 building uses the TechRobot talent buff
        // whatever its produceType is.
        if(Cfg.Building.GetBuildingTypeByPos(building_pos) == 6)//兵法教学
        {
            BuffBotType type = BuffBotType.TechRobot;
            // With left_time 300, a buff of 120 leaves 180, and a buff of 400 clamps to 0.
            int time = left_time - Singleton<TalentInfo>.Instance.GetTalentBuff(type);

            return time <= 0 ? 0 : time;
        }
        else if(produceType == ProduceType.TacticByTech)
        {
            // Same TechRobot talent buff as the type 6 branch.
            BuffBotType type = BuffBotType.TechRobot;
            int time = left_time - Singleton<TalentInfo>.Instance.GetTalentBuff(type);

            return time <= 0 ? 0 : time;
        }
         else if(produceType == ProduceType.TacticByBuild)
         {
             // Subtracts the VIP free build time instead of a talent buff, as P_BuildingTeamInfo
             // does for its free speedup.
             int buffTime = (int)Singleton<VipShopInfo>.Instance.GetCurrentVipBuildFreeTime();

             int time = left_time - buffTime;
             return time <= 0 ? 0 : time;
         }

       // A Busy queue that matches none of the branches also gets -1.
       return -1;
    }
}

[Serializable]
public class P_PreProduceItem
{
    public int out_put_type;
    public int out_put_count;
    public int total_time;
}

public class P_AddSoliderToShip
{
    public int soldier;
}
