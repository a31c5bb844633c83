using System;
using System.Collections.Generic;

[Serializable]
public class P_ShipYardInfo {
    public List<P_ShipInfo> all_ships;
    public List<P_ShipTeamInfo> team_names;
    public int team_ship;
    /// <summary>
    /// 该部队可以搜集多少个舰队，由等级+veteran得出结果，由服务器推送
    /// </summary>
    public int max_fleetCount;
    /// <summary>
    /// 月面基地一可建造的最大舰队数量
    /// </summary>
    public int max_team_moon1;
    /// <summary>
    /// 月面基地二可建造的最大舰队数量
    /// </summary>
    public int max_team_moon2;
    /// <summary>
    /// 月面基地三可建造的最大舰队数量
    /// </summary>
    public int max_team_moon3;
}
[Serializable]
public class P_ShipTeamInfo {
    public int pos;
    public int team_id;
    /// <summary>
    /// 船队顺序
    /// </summary>
    public int team_seq;
    //部队自定义名称
    public string team_name;
    /// <summary>
    /// An empty or null custom name falls back to the default name for the team id.
    /// </summary>
    public string GetCustomName()
    {
        if (string.IsNullOrEmpty(this.team_name))
            return GameText.GetFleetCustomDefaultName(this.team_id);
        else
            return this.team_name;
    }
}

[Serializable]
public class P_ShipUpgrade {
    public P_ShipInfo ship_info;
    public int gold;
}
/// <summary>
/// 船只复制信息
/// </summary>
[Serializable]
public class P_ShipYardMonst {
    /// <summary>
    /// id
    /// </summary>
    public int id;
    /// <summary>
    /// 舰艇id
    /// </summary>
    public int ship_id;
    /// <summary>
    /// 抚恤金
    /// </summary>
    public int soldier;
    /// <summary>
    /// 舰艇血量
    /// </summary>
    public int hp_max;
    /// <summary>
    /// 舰船图片
    /// </summary>
    public string image;
    /// <summary>
    /// 创建时间
    /// </summary>
    public int create_ts;
    //舰船等级
    public int ship_lv;
    //舰船品质
    public int qua;
    /// <summary>
    /// 0 means the yard; 1 and above mean a platform.
    /// </summary>
    public int pos;     //代表冲那个部位来的 0: yard  1~: plat
}

[Serializable]
public class P_NewMonst
{
    public P_ShipYardMonst ship_info;
    public int countdown;
}
[Serializable]
public class P_GetYardCopyShipInfo
{
    public int countdown;
    public int countdown_moon1;
    public int countdown_moon2;
    public int countdown_moon3;
    public List<P_ShipYardMonst> all_monsts;
    /// <summary>
    /// 自动建造次数
    /// </summary>
    public int auto_count;
    /// <summary>
    /// 军工厂漏洞是否开启
    /// </summary>
    public int is_open;
} 
[Serializable]
public class P_DefenseUnit
{
    /// <summary>
    /// 自身 支援部队的id 用来删除等等
    /// </summary>
    public int uid;
    /// <summary>
    /// 驻守的海盗id
    /// </summary>
    public int id;
    /// <summary>
    /// 我方部队id
    /// </summary>
    public int defense_unit_uid;
    /// <summary>
    /// 玩家名称
    /// </summary>
    public string uname;
    public int team_id;
    public string team_name;
    public int soldier;
    public int end_ts;
}

[Serializable]
public class P_DefenseInfo
{
    /// <summary>
    /// 所有的支队信息
    /// </summary>
    public List<P_DefenseUnit> all_defense_units;
    /// <summary>
    /// 玩家自己的名称
    /// </summary>
    public string uname;
    public int defense_units_num;
}
