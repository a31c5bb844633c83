/*
 * Holds the state of one NPC-held planet or castle as public fields, plus a few helpers that read
 * them. The two computed properties look up crystal output config by land_lv on every read. The
 * repair-team helpers count the teams that are not in garrison, and sort the current user's teams
 * to the front. GetPlanetName prefers the stored planet_name and otherwise builds a name from
 * config. GetTeamInRepairCount and Sort both walk repair_team_list, so it must be non-null before
 * either is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class P_NpcPlanetParams
{
    public int rebuild; //是否允许重建, 0不允许，1允许 [系统生成，未保存DB]
    public string drop; //占领掉落100%掉落资源 00[系统生成，未保存DB]
    public string extra_drop; //有机会掉落资源[系统生成，未保存DB]
    public string max_drop; //必然掉落资源[系统生成，未保存DB]
    public long ready_ts; //攻击倒计时[系统生成，未保存DB] 
    public int goldbuild; //立体建设所需金币(-1代表不允许打造)[系统生成，未保存DB]
    public int planet_id; //目标的主城id[系统生成，未保存DB]
    public string uname; //当前拥有者名称[系统生成，未保存DB]
    public int allleft; //防守值上限[系统生成，未保存DB]
    public string rebuildItem; //主题为 主炮/准备射击 时, 重筑部队可用物品
    public int cqr_ts; //临时占领的时间戳, 判断是否为临时占领用[系统生成，未保存DB]
    public string repairItem; //维修部队可勇敢物品[系统生成，未保存DB]
    public int nowleft; //防守值当前值[系统生成，未保存DB]
    public int ustate; //主城的保护状态，0安全保护，1海盗占领，2玩家占领，3废弃中，4可以占领，5星球被废弃[系统生成，未保存DB]
    public int isAtker; //判断攻防关系，0防守，1进攻[系统生成，未保存DB]
    public string PlanetName2; //系统收藏时的名字[系统生成，保存DB]
    public int svc_ts; //[系统生成，未保存DB]
    public int term_ts; //[系统生成，检查是否需要重置保存DB]
    public string need_item; //打造需要的物品[系统生成，未保存DB]
    public int land_type; //主城占据的岛屿类型, 0红资源1橙资源2绿资源3蓝资源4主城岛屿[系统生成，未保存DB]
    public int land_lv; //主城占据的岛屿等级[系统生成，保存DB]
    public int cqr_uid; //临时占领者的uid, 临时领80001现状实际上的归属[系统生成，未保存DB]
    public string planet_name; //系统收藏时的名字[系统生成，未保存DB]
    public long need_time; //占领需求时间[系统生成，未保存DB]
    public long start_ts; //已经占领的时间[系统生成，未保存DB]
    public int in_elec; //是否可以领取总矿，0不可以，系列差不多最高人归属[系统生成，未保存DB]
    public int can_elec; //是否可以查看选举界面[系统生成，未保存DB]
    public int is_me_elec; //[系统生成，未保存DB]
    public ElecPlayer[] elec_list; //选举数据[系统生成，未保存DB]
    public int atk_time; //可以开始挑战的时间戳[系统生成，未保存DB]
    public int home_planet; //玩家的等级, 0未登录, 1海盗岛, 2玩家岛[系统生成，未保存DB]
    public int crystal_status; //0正常状态，1生产状态[系统生成，未保存DB]
    public int day_get_exp; //玩家角色当天经验值[系统生成，未保存DB]
    public int day_get_exp_limit; //玩家角色当天经验上限[系统生成，未保存DB]
    public long gain_castle_ts; //获取海盗岛时间[系统生成，未保存DB]
    public List<P_RepairTeamInfo> repair_team_list; //驻守列表[系统生成，未保存DB]
    public long reset_cqr_ts; //重置按钮的倒计时器[系统生成，未保存DB]
    public long bh_open_ts; //海盗危机开始时间[系统生成，未保存DB]
    public int show_league_token; //是否显示联盟代币[系统生成，未保存DB]
    public int step;
    public int move_times;
    
    /// <summary>
    /// Neither property is cached, so each read queries config again and follows any later change
    /// to land_lv.
    /// </summary>
    public string extra_drop_no_season => Cfg.DataNpcCastleOutput.GetCastleCrystalData(land_lv).extra_produce_pool_no_season;
    public long TotalCrystalValue => Cfg.DataNpcCastleOutput.GetCastleTotalCrystal(land_lv);

    /// <summary>
    /// Counts every team whose status is not 2 (garrison). For example, statuses 2, 4 and 6 give a
    /// count of 2. A null repair_team_list throws here.
    /// </summary>
    public int GetTeamInRepairCount()
    {
        var count = 0;
        foreach (var item in repair_team_list)
        {
            if (!item.IsInGarrison())
                count++;
        }

        return count;
    }

    /// <summary>
    /// 是否是结算领取期
    /// </summary>
    /// <returns></returns>
    public bool IsInCollectPeriod()
    {
        return crystal_status == 1;
    }

    /// <summary>
    /// 海盗占领
    /// </summary>
    /// <returns></returns>
    public bool CheckIsPirateOccupy()
    {
        // Any cqr_uid of zero or below counts as pirate-held, so an unset temporary occupier also
        // reads as pirate occupation.
        return cqr_uid <= 0 ? true : false;
    }

    public string GetTips()
    {
        // Returns an empty string whatever the field values are.
        return string.Empty;
    }

    public void Sort()
    {
        repair_team_list.Sort(CompareRule);
    }

    /// <summary>
    /// Ranks the current user's teams first. If x is the user's and y is not, the result is 0 - 1 =
    /// -1, so x sorts before y. Two teams in the same group compare as 0, and List.Sort is not
    /// stable, so their relative order may change.
    /// </summary>
    private int CompareRule(P_RepairTeamInfo x, P_RepairTeamInfo y)
    {
        var x0 = x.uid == User.Uid ? 1 : 0;
        var y0 = y.uid == User.Uid ? 1 : 0;
        return y0 - x0;
    }


    /// <summary>
    /// 获取星球名字， 系统收藏的命名将使用这里命名
    /// </summary>
    /// <returns></returns>
    public string GetPlanetName()
    {
        // A non-empty stored name wins. Otherwise the name comes from the castle name config,
        // keyed by planet id, land type, protection state and land level.
        if (!string.IsNullOrEmpty(planet_name))
            return planet_name;
        var _v = Vector2Extension.VectorForPlanetID(planet_id);
        return Cfg.CastleName.GetPlanetName(planet_id,land_type, ustate, land_lv);
    }
}
