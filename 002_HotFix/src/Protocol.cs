using System.Collections.Generic;

/// <summary>
/// 采矿编队所有的信息
/// </summary>
public class P_MineFleet
{
    /// <summary>
    /// 所有采矿船信息(上限6+(可能活动增加的)3个),key是ship_id,data是栏位信息
    /// </summary>
    public List<P_ExploreShip> all_gatherships;
    /// <summary>
    /// 远征补给站修复舰船信息，key是ship_pos，data看下面的数据结构
    /// </summary>
    public List<P_RepairingShip> all_repair_ships;
    public int day_repair_castle_left_ts;
}

public class P_ExploreShip
{
    public int uid;
    /// <summary>
    /// 该栏位中的船id,0表示空栏位
    /// </summary>
    public int ship_id;

    /// <summary>
    /// Key of _mineSlotDic, and must be unique within a reply.
    /// </summary>
    public int index_pos;


    /// <summary>
    /// Set locally by RefreshExploreShipsStatus and by the put-on and take-off calls.
    /// </summary>
    public ExploreShipState status;
    /// <summary>
    /// Server timestamp when the explore action ends, 0 when there is none.
    /// </summary>
    public long end_ts;
}


/// <summary>
/// 远征补给站修复的船
/// </summary>
public class P_RepairingShip
{
    /// <summary>
    /// 船的id，对应ship表下的id
    /// </summary>
    public int ship_id;
    /// <summary>
    /// 该船所在的行星id
    /// </summary>
    public int castle_id;
}

public class P_ReplaceMineShip
{
    /// <summary>
    /// 更新后的栏位信息
    /// </summary>
    public P_ExploreShip pos_info;

    /// <summary>
    /// 新船详细信息
    /// </summary>
    public P_ShipInfo new_ship_detail;


    /// <summary>
    /// 被替换的那条船的详细信息
    /// </summary>
    public P_ShipInfo old_ship_detail;
}

/// <summary>
/// Names of the fission station's server calls (the call names in camel case, as the other Rpc calls are written).
/// </summary>
public static class Protocol
{
    public const string GetFissionActRankReward = "getFissionActRankReward";
    public const string GetFissionShopInfo = "getFissionShopInfo";
    public const string GetUserFissionDevice = "getUserFissionDevice";
    public const string StartUpDevice = "startUpDevice";
    public const string DeleteFission = "deleteFission";
    public const string GetFissionMissionReward = "getFissionMissionReward";
    public const string GetFissionDeviceCoinInfo = "getFissionDeviceCoinInfo";
    public const string FissionQuickInstall = "fissionQuickInstall";
}
