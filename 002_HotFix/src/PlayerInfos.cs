using System;
using System.Collections.Generic;

/// <summary>
/// 玩家全局信息请求的返回数据,包含建筑。
/// </summary>
[Serializable]
public class P_PlayerInfo {
    /// <summary>
    /// The server may leave this out, in which case it stays null.
    /// </summary>
    public string uname;                 //这个字段不一定有  user_name
    /// <summary>
    /// 玩家性别 0-男;1-女
    /// </summary>
    public int usex;
    /// <summary>
    ///   图片ID   user_photo_id
    /// </summary>
    public int uphoto;
    /// <summary>
    ///用户军衔等级   user_level_id
    /// </summary>
    public int league_id;
    /// <summary>
    /// 经验    user_exp
    /// </summary>
    public int uexp;
    /// <summary>
    /// 等级   user_level
    /// </summary>
    public int ulevel;
    /// <summary>
    /// 体力   user_tili
    /// </summary>
    public int u_tili;
    /// <summary>
    /// 微型头像的保存    注意高位移动 减去年 减去月日 
    /// </summary>
    public long uface;
    /// <summary>
    /// 总战力军衔分数   user_power
    /// </summary>
    public int upower;
    /// <summary>
    /// 星球1战斗力 深空站
    /// </summary>
    public int upower_moon_1;
    /// <summary>
    /// 星球2战斗力
    /// </summary>
    public int upower_moon_2;
    /// <summary>
    /// 星球3战斗力 小行星
    /// </summary>
    public int upower_moon_3;
    /// <summary>
    /// 玩家头像框id
    /// </summary>
    public int photo_frame;
    /// <summary>
    /// 钱
    /// </summary>
    public int ugold;
    /// <summary>
    /// 军衔等级
    /// </summary>
    public int uoffice_lv;
    /// <summary>
    /// 上司军衔等级
    /// </summary>
    public int uchief;
    /// <summary>
    /// 玩家偏移量-服务器用
    /// </summary>
    public int castle_id;
    /// <summary>
    /// 海盗攻击保护有效期
    /// </summary>
    public long protect_ts;
    /// <summary>
    /// D战场保护时间戳
    /// </summary>
    public long dj_protect_ts;

    /// <summary>
    /// 新手引导步骤
    /// </summary>
    public int u_step;
    /// <summary>
    /// 购买1体力所需金币数
    /// </summary>
    public int u_tili_buy_need_gold;
    /// <summary>
    /// 体力每5分钟恢复倒计时 -1表示体力已满
    /// </summary>
    public int u_tili_left_ts;
    /// <summary>
    /// 当前玩家购买体力的次数
    /// </summary>
    public int u_tili_buy_count;
    /// <summary>
    /// 当前玩家群投票
    /// </summary>
    public int uvote;
    /// <summary>
    /// 当前玩家vip等级
    /// </summary>
    public int vip;
    /// <summary>
    /// 当前玩家vip经验
    /// </summary>
    public int vip_exp;
    /// <summary>
    /// 当前玩家旧战力-用于排行榜
    /// </summary>
    public int old_power;

    /// <summary>
    /// 上个赛季结束时的选票统计结果
    /// </summary>
    public int vote_num_reward;

    /// <summary>
    /// 当前玩家政府搜索能量
    /// </summary>
    public int u_search_energy;

    /// <summary>
    /// 当前玩家最大政府搜索能量
    /// </summary>
    public int max_u_search_energy;
    /// <summary>
    /// 政府搜索结束时间戳
    /// </summary>
    public long se_finish_time;
    /// <summary>
    /// 曾经达到过最大联盟等级
    /// </summary>
    public int legend_max;

    /// <summary>
    /// 已帮助领奖次数 所有领奖帮助总和
    /// </summary>
    public int help_reward;
    /// <summary>
    /// 1-国防部，0-政府有州长, -1-政府没州长
    /// </summary>
    public int ustate { get { return Singleton<LeagueInfo>.Instance.Info.id; } }
}

/// <summary>
/// 排行榜
/// </summary>
[Serializable]
public class P_RankList
{
    /// <summary>
    /// 广场战场排行榜
    /// </summary>
    public List<P_RankItem> city_battle;
    /// <summary>
    /// 赛季战场排行榜
    /// </summary>
    public List<P_RankItem> state_battle;
    /// <summary>
    /// 建造军衔活动排行榜
    /// </summary>
    public List<P_RankItem> build;
    /// <summary>
    /// 广场战场个人战绩
    /// </summary>
    public P_RankItemMe me_city_battle_rank;
    /// <summary>
    /// 赛季战场个人战绩
    /// </summary>
    public P_RankItemMe me_state_battle_rank;
    /// <summary>
    /// 建造军衔活动个人战绩
    /// </summary>
    public P_RankItemMe me_build_rank;
    /// <summary>
    /// 未领取排行榜奖励的项目
    /// </summary>
    public List<P_GetReward> get_reward;

    /// <summary>
    /// Built from get_reward by ParseReward, one entry for each id.
    /// </summary>
    public List<P_GotReward> got_reward = new List<P_GotReward>();

    /// <summary>
    /// 解析未领取的奖励
    /// </summary>
    public void ParseReward()
    {
        this.got_reward.Clear();
        for (int i = 0; i < this.get_reward.Count; i++)
        {
            string[] ids = this.get_reward[i].reward_ids.Split(',');
            for (int j = 0; j < ids.Length; j++)
            {
                this.got_reward.Add(new P_GotReward() 
                {
                    id = int.Parse(ids[j]),
                    type = this.get_reward[i].type,
                });
            }
        }
    }
}
/// <summary>
/// 排行榜中单项玩家数据
/// </summary>
[Serializable]
public class P_RankItem
{
    public int uid;
    public int ulevel;
    public string uname;
    /// <summary>
    /// 军衔积分
    /// </summary>
    public int count;
    public int uphoto;
}
/// <summary>
/// 排行榜中个人玩家数据
/// </summary>
public class P_RankItemMe
{
    /// <summary>
    /// 军衔积分
    /// </summary>
    public int count;
    /// <summary>
    /// 排名
    /// </summary>
    public int rank;
}
/// <summary>
/// 未领取的排行榜奖励
/// </summary>
public class P_GetReward
{
    /// <summary>
    /// ','分割的reward_historyids id
    /// </summary>
    public string reward_ids;
    /// <summary>
    /// 奖励类型 type
    /// </summary>
    public int type;
}
public class P_GotReward
{
    public int id;
    public int type;
}

/// <summary>
/// 军衔当前升级状态
/// </summary>
public class P_Rebel {
    /// <summary>
    /// 当前选择的军衔	cur_rebel
    /// </summary>
    public int cur_rebel;
    /// <summary>
    /// 下一个等级的军衔 next_rebel
    /// </summary>
    public int next_rebel;
}
[Serializable]
public class P_ResInfo
{
    /// <summary>
    /// 金属资源 公式:lelel.p_base_spendmetal*p_metal_coe
    /// </summary>
    public long num_metal;
    /// <summary>
    /// 晶体资源 公式:lelel.p_base_spendcrystal*p_crystal_coe
    /// </summary>
    public long num_crystal;
    /// <summary>
    /// 能源 lelel.p_base_spendenergy*p_energy_coe
    /// </summary>
    public long num_energy;
    /// <summary>
    /// 液体资源
    /// </summary>
    public long num_hydro;
}

/// <summary>
/// 全局信息协议
/// </summary>
public class P_SeasonInfo
{
    /// <summary>
    /// 上个赛段持续时间
    /// </summary>
    public P_SeasonTs season_ts;
    
    /// <summary>
    /// 玩家星系var获得战功数量
    ///key(mapname)value(count)键值方式更容易扩展
    /// </summary>
    public List<SeasonScoreInfo> season_score;

    /// <summary>
    /// 赛季状态 1 开启赛季、 2 赛季奖励期 、0非赛季
    /// </summary>
    public int season_mode;
    /// <summary>
    /// 匹配次数
    /// </summary>
    public int season_match_count;

    /// <summary>
    /// 本服分组战场ID
    /// </summary>
    public int group_battle_sid;
    /// <summary>
    /// 如果是第一次进入该赛季，并且开启赛段，且给予玩家300军令状 该变量为0-显示提示框 1-不显示
    /// </summary>
    public int show_season;
    /// <summary>
    /// 赛段开始有玩家进入，则让该数据变为1，其他客户端下次打开Semason界面都会收到服务器推送，不再显示领取框
    /// </summary>
    public int first_enter;

    /// <summary>
    /// True only while season_mode is nonzero and the server time is within [start_ts, end_ts);
    /// season_ts must not be null.
    /// </summary>
    public bool IsInSeason()
    {
        long ts = TimeManager.ServerTimestamp;
        return this.season_mode > 0 && ts >= this.season_ts.start_ts && this.season_ts.end_ts > ts;
    }
    
}

public class P_SeasonTs
{
    /// <summary>
    /// 赛段 id
    /// </summary>
    public int id;
    /// <summary>
    /// （服务器忽略）这个值减去服务器当前时间戳，表示这次赛段的开始倒计时
    /// </summary>
    public int start_ts;

    /// <summary>
    /// （服务器忽略）真实反馈的时间戳,用来定时反馈奖励
    /// </summary>
    public int reward_ts;

    /// <summary>
    /// （服务器忽略）这个值减去服务器当前时间戳，表示这次赛段的结束倒计时
    /// </summary>
    public int end_ts;

    /// <summary>
    /// 玩家是否参加战争，1-参加，0-未参加，2-服务器满员参加
    /// </summary>
    public int join_season;

    /// <summary>
    /// The reward window is [reward_ts, end_ts); it does not check season_mode.
    /// </summary>
    public bool IsInReward()
    {
        long ts = TimeManager.ServerTimestamp;
        return ts >= this.reward_ts && this.end_ts > ts;
    }

    public bool JoinedSeason()
    {
        // Only 1 counts; 2 (joined because the server was full) returns false.
        return this.join_season == 1;
    }
}

public class ServerStateInfo
{
    public int group_battle_sid;

    public string icon;

    public string name;

    public string state_declaration;

    public string commander_name;

    public int state;
}

public class P_getSeasonMatchList : ServerStateInfo
{
    /// <summary>
    /// 积分排名
    /// </summary>
    public int rank;
}

public class SeasonScoreInfo
{
    /// <summary>
    /// 已经积累的战功数量
    /// </summary>
    public int honor_score;

    public string state_flag;

    public string state_name;

    public string state_declaration;

    public string commander_name;

    public int state;

    /// <summary>
    /// group_battle_sid is not copied and stays 0, and honor_score is dropped.
    /// </summary>
    public ServerStateInfo ToServerStateInfo()
    {
        ServerStateInfo info = new ServerStateInfo();
        info.commander_name = this.commander_name;
        info.icon = this.state_flag;
        info.name = this.state_name;
        info.state_declaration = this.state_declaration;
        info.state = this.state;

        return info;
    }
}

/// <summary>
/// 锋芒切换界面所需数据
/// </summary>
public class P_getChangeStateInfo
{
    /// <summary>
    /// 需要扣除的道具 {"item_id":1009,"quantity":0},{"item_id":1131,"quantity":0}']
    /// </summary>
    public string need_items;
    /// <summary>
    /// 以扣除道具后的排名进行展示 type_id == 100014以数量展示
    /// </summary>
    public int user_rank;

}

/// <summary>
/// 下一个战场开启ID
/// </summary>
public class OpenTsInfo
{
    public int id;
    /// <summary>
    /// （服务器忽略）这个值减去服务器当前时间戳，表示这次赛段的开始倒计时
    /// </summary>
    public long start_ts;
    public long reward_ts;
    public long end_ts;
    public int status;
    /// <summary>
    /// （服务器忽略）停战结束时间
    /// </summary>
    public long stop_ts_from;
    public long stop_ts_to;
    public int join_season_start_ts;
    public int join_season_end_ts;
}
    
public class P_getNextSeasonInfo
{
    public OpenTsInfo season_ts;
    public Dictionary<string, string> state_info;
    public int group_battle_sid;
    public string my_state_name;
    /// <summary>
    /// 当前玩家服务器州的名字
    /// </summary>
    public string my_server_state_name;
    public int is_open;
    public int join_season;
    /// <summary>
    /// 州归属变换相关信息
    /// </summary>
    public TwoServerName change_info;
}

public class P_StateRankRewardInfo
{
    public string reward;
    public int chief;
    public int min_rank;
    public int max_rank;
}

public class NextSeasonData
{
    /// <summary>
    /// Returns null for null input; the other checks convert the 0/1 ints into bools.
    /// </summary>
    public static NextSeasonData ConvertFrom(P_getNextSeasonInfo info)
    {
        if (info == null)
            return null;

        NextSeasonData data = new NextSeasonData();
        data.SeasonData = info.season_ts;
        data.BattleZoneId = info.group_battle_sid;
        data.MyStateName = info.my_state_name;
        data.MyServerStateName = info.my_server_state_name;
        data.IsOpen = info.is_open == 1;
        data.JoinedSeason = info.join_season == 1;
        data.changeInfo = info.change_info;
        return data;
    }

    public OpenTsInfo SeasonData { get; private set; }
    public int BattleZoneId { get; private set; }
    public string MyStateName { get; private set; }
    /// <summary>
    /// 服务器组名字
    /// </summary>
    public string MyServerStateName { get; private set; }
    public bool IsOpen { get; private set; }
    public bool JoinedSeason { get; set; }
    /// <summary>
    /// 州归属变换相关信息
    /// </summary>
    public TwoServerName changeInfo { get; set; }

    /// <summary>
    /// 是否处于入伍时间
    /// </summary>
    /// <returns></returns>
    public bool InJoinPeriod()
    {
        long ts = TimeManager.ServerTimestamp;
        return ts >= this.SeasonData.join_season_start_ts && ts <= this.SeasonData.join_season_end_ts;
    }
}
