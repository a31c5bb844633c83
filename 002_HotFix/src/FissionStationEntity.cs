/*
 * Plain data classes for the fission station's server replies and its client view, filled by JSON
 * deserialization, so field names follow the reply keys. Integer flags such as can_start,
 * first_introduced and get_reward are compared with or set to 1 for true.
 */
using System.Collections.Generic;

public class P_FissionShopLvUp
{
    public int shop_level;
    public List<P_FissionStationMission> mission_info;
}

public class P_FissionMissionReward
{
    public string get_items;
}

/// <summary>
/// next_hour is compared with server time to trigger the shop refresh. A null card_list leaves the
/// shop lists empty.
/// </summary>
public class P_FissionStation
{
    public P_FissionStationShopInfo shop_info;
    public int first_introduced;
    public int coin_num;
    public int next_hour;
    public List<P_FissionStationShopItem> card_list;
}

public class P_RefreshFissionShopInfo
{
    public P_FissionStationShopInfo shop_info;
    public string cost_item;
    public List<P_FissionStationStoreItem> device_list;
    public List<P_FissionStationActions> action_list;
    public string exec_seq;
}

public class P_FissionStationShopInfo
{
    public int shop_level;
    public int last_coin_ts;
    public int use_coin_num;
}

public class P_FissionStationStartResult
{
    public int fission_coin;
    public int particle;
    public List<P_FissionStationStoreItem> device_list;
    public List<P_FissionStationActions> action_list;
    public P_FissionStationShopInfo shop_info;
    public string exec_seq;
}

public class P_FissionStationDelResult
{
    public int fission_coin;
    public string exec_seq;
}

public class P_FissionStationStoreData
{
    public List<P_FissionStationStoreItem> device_list;
    public List<P_FissionStationActions> action_list;
    public P_FissionStationShopInfo shop_info;
}

/// <summary>
/// Actions is overwritten by HandleActionList with the reply's actions whose id matches this id.
/// </summary>
public class P_FissionStationStoreItem
{
    public int device_id;
    public int particle;
    public int type;
    public int id;
    public List<P_FissionStationActions> Actions;

    public int can_start;
    public string start_condition_count;
}

public class P_FissionStationShopItem
{
    public int device_id;
    public int particle;
    public int base_particle;
    public int type;
    public int count;
}

public class P_FissionStationActions
{
    public int aid;
    public int id;
    public int device_id;
    public int action;
}

/// <summary>
/// Shared view for shop and store entries, told apart by isShop. Shop entries have id 0 and carry
/// leftCount, while store entries carry the instance id and canStart.
/// </summary>
public class P_FissionStationBaseInfo
{
    public int id;
    public int deviceId;
    public string name;
    public int starLv;
    public int particle;
    public int baseParticle;
    public int maxParticle;
    public int type;
    public int deviceType;
    public List<P_FissionStationActions> Actions;
    public bool isShop;
    public bool canStart;
    public string start_condition_count;

    public int tempParticle;
    public int leftCount;
}

public class P_FissionStationMissionInfo
{
    public List<P_FissionStationMission> mission_info;
}

public class P_FissionStationMission
{
    public int tid;
    public int finished;
    public int do_number;
    public int get_reward;
    public long finish_ts;
}

public class P_FissionStationMissionReward
{
    public P_FissionStationMission mission_info;
    public string get_items;
}

/// <summary>
/// DeviceShowTypToCoinType maps GN, SN and TN to their coin items; General, General_Pump and any
/// other value map to the general coin.
/// </summary>
public class FissionDeviceShowType
{
    public const int GN = 1;
    public const int SN = 2;
    public const int TN = 3;
    public const int General = 0;
    public const int General_Pump = 10;
}
