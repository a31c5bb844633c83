/*
 * Plain reply data for buying stamina and for listing the equipped cdr slots; each type holds
 * server fields with no logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 购买体力
/// </summary>
public class P_BuyTili
{
    public int gold;
    public int u_tili;
    public int u_tili_buy_count;
    public int u_tili_left_ts;
    public int u_tili_buy_need_gold;//再次购买需要钻石数
}

/// <summary>
/// 身上正在装备的cdr
/// </summary>
[Serializable]
public class P_CaptEquip
{
    public int index;
    public int id;
}

/// <summary>
/// 获取身上正在装备的cdr
/// </summary>
public class P_GetAllCdrEquipInfo
{
    public List<P_CaptEquip> list;
    public string show;
}
