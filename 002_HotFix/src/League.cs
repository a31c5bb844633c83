using System;
using System.Collections.Generic;

/// <summary>
/// 军团创建描述结果
/// </summary>
public class P_NewLeagueDescResult
{
    //是否含有敏感词 0为没有 1为有 
    public Boolean sensitive_words;
}

[Serializable]
public class P_LeagueInfo : IProtocolPostprocess
{
    public int id;  //联盟ID
    public string name;   //联盟名称
    public string icon;    //联盟图标（暂没有用到）
    public int lv;        //联盟等级             
    public int exp;        // 联盟建设值            
    public int power;        // 联盟战力 
    public int create_ts;  //创建时间            
    public int approve;    //加入联盟是否需要审批
    public int auto_remove_ts; //自动清理离线?日             
    public int people_num;  // 当前联盟人数
    public int commander_uid;  // 指挥官uid
    public int auth_uid;  //代理官uid                
    public string desc;    //联盟描述               
    public string commander_name;  //指挥官名字
    public string auth_name;    //代理官名字
    public string language;// 联盟语言 
    public int commander_world_pos;  // 指挥官的世界坐标 
    public int hdmb_count;//已经完成的合盟贡献度任务次数  
    public int max_hdmb; //可领取奖励的最大合盟贡献度任务次数 

    public void OnToObject()
    {
    }
}

public class P_SimpleLeagueInfo
{
    public int id;    //联盟ID
    public int rank;  //排名
    public string name;   //联盟名称
    public int lv;    //联盟等级
    public int power; //联盟战力
    public int people_num;  //当前联盟人数
    public int commander_uid; //指挥官uid
    public string commander_name;  //指挥官名称
    public int approve;   //是否需要审批
    public int apply; //是否已经申请（1为是，0为否）
    public string icon; //联盟图标
    public int world_pos;   //指挥官所在世界坐标
    public string language; //联盟语言
}

public class P_LeagueDetail
{
    public P_LeagueInfo info;
    public List<P_LeagueMember> members;
    public int league_rank;
}

public class P_LeagueRankUp
{
    public P_LeagueInfo league_info;
    public string cost_items;
}

public class P_LeagueMissionRankUp
{
    public P_LeagueInfo league_info;
    public string cost_item;
    public P_LeagueMission league_mission;
}

public class P_LeagueMember
{
    public int uid;  //玩家ID
    public int ulevel;  //玩家等级
    public string uname;    //玩家名字
    public int upower_history;  //玩家历史战力
    public int uchief;  //玩家在联盟中的地位
    public int logout_ts;   //玩家上次登录账号时间
    public int uphoto;  //玩家头像
    public int apply_ts;    //玩家申请加入时间
}

public class P_LeagueBuild
{
    public int face;  //捐献者增加声望数量
    public string need_items;    //捐赠扣除物品
    public int lv;    //联盟升级等级
    public int exp;    //大地图添加联盟图标
}

/// <summary>
/// 创建军团的信息
/// </summary>
public class P_CreateLeagueInfo
{
    public P_LeagueInfo league_info;   //军团信息
    public List<P_LeagueMember> members;  //军团成员列表
    public string cost_items;          //创建军团所消耗的物品
}

/// <summary>
/// 修改军团信息
/// </summary>
public class P_ModifyLeagueInfo
{
    public string cost_items;  //创建军团所消耗的物品
    public int id;     //军团ID
    public string icon;  //图标路径
    public string name;   //军团名称
}

public class P_GetLeagueInfo
{
    public P_LeagueDetail league_info;    //军团详情
    public List<P_LastLeagueInfo> league_ts_info;  //最近一次加入/离开军团时间
    public P_LeagueMission league_mission;        //联盟副本
    public int get_hdmb_reward;    //今日是否已经领取合盟贡献度任务的奖励（1为已领取，0为未领取）
    public int season_countdown;    //联盟副本刷新倒计时（单位秒）
}

public class P_LastLeagueInfo
{
    public int uid;  //玩家uid
    public int league_id;    //联盟ID
    public int join_ts;   //加入时间
    public int leave_ts;  //离开时间
}

public class P_LeagueMission
{
    public int do_count; //已做过次数
    public string castle_ids; //0 为没有存储，大于0为存储了的位置ID
    public int lv;    //联盟副本等级
    public int finished;  //联盟副本占领数量
    public int league_id; //联盟ID
}
