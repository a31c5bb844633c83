/*
 * Keeps a client-side cache of per-building shipyard shield records fetched from the server, and
 * answers shield queries for the UI. RefreshYardShield replaces the whole list. A repair response
 * patches only the current shield and free repair count of the matching record. Both paths then
 * broadcast ShieldValueChange and YardFreeRepairChange. Maximum, recovery and resist values are
 * not read from the cache; they are recomputed from building level config plus buffs. Lookups scan
 * _info by pos, so a refresh must have completed before any query runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShipYardShieldInfo : Singleton<ShipYardShieldInfo>
{
    /// <summary>
    /// Broadcast after every refresh and every repair response, after the cache has been updated.
    /// </summary>
    public JDEvent ShieldValueChange = new JDEvent("");
    public JDEvent YardFreeRepairChange = new JDEvent("");   // 用于判断当星球护盾消失，免费修盾按钮处于消失时间，是否需要重新出现

    /// <summary>
    /// Null until the first getShipYardShieldInfo response arrives, and every lookup indexes it
    /// without a null check; records are matched by their pos field.
    /// </summary>
    List<P_ShipYardShieldByPos> _info;

    /// <summary>
    /// Registers re-fetches for server push opcode 2629 and for the server hour ticking over to 0.
    /// </summary>
    public void AddListenAfterRefresh()
    {
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            if (opcode != 2629) return;

            RefreshYardShield(null);
        });
        EventCenter.Instance.ServerRefreshHour.AddListener((hour) =>
        {
            // Only the hour-0 tick refreshes; every other hourly tick is ignored.
            if (hour != 0) return;
            RefreshYardShield(null);
        });
    }

    /// <summary>
    /// Replaces the cached list wholesale with the response, then fires both events and finally the
    /// callback, so listeners and the caller all see the new data.
    /// </summary>
    public void RefreshYardShield(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<List<P_ShipYardShieldByPos>>(
                "getShipYardShieldInfo", null,
                data =>
                {
                    _info = data;
                    ShieldValueChange.Broadcast();
                    YardFreeRepairChange.Broadcast();
                    callback?.Invoke();
                }
            );
    }

    /// <summary>
    /// Sends the repair request. The response carries the cost to apply and the new cur_shield and
    /// free_repair_count for this building.
    /// </summary>
    void RepairShipShield(int buildingPos, int type, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ShipYardShieldRepair>("repairYardShield", Json.ToJsonString(buildingPos, type), data => {
            // 本次消耗稀有资源量
            if (!String.IsNullOrEmpty(data.cost))
            {
                ItemHelper.AddItem(data.cost, false, false, false);
            }
            // Only those two fields are patched; shield_max, link_add_shield and the other fields
            // keep their values from the last full refresh.
            UpdateBaseShield(buildingPos, data);
            ShieldValueChange.Broadcast();
            YardFreeRepairChange.Broadcast();
            callback?.Invoke();
        });
    }

    // type:1 普通 2快捷
    public void RepairShipShieldByNotice(int buildingPos, int type, Action callback = null)
    {
        // Type 2 asks for confirmation first. Any other type sends the request at once, without a
        // dialog or an item check.
        if (type == 2)
        {
            P_Item item = RepairCost();
            // If the player lacks the items, this branch ends without a dialog and without a
            // request.
            if (ItemHelper.IsCountEnough(item.id, item.count))
            {
                var recover = Cfg.FuncAttr.GetKrRecoverShieldPercent();
                ItemForShow itemShow = ItemForShow.Create(item.id, item.count, -1);
                // Placeholders are the qua-4 colour, the item name, the formatted item count and
                // the recover percent from config.
                string content = Lang.Get("是否消耗<color={0}>{1}x{2}</color>补充{3}%护盾值", _ColorConfig.GetQuaColorText(4), itemShow.GetName(), GLobal.NumFormat(itemShow.GetCount()), recover);
                _AlertYesNo alert = Alert.YesNo(content, (string)null);
                // The dialog is closed before the request is sent, and no completion callback is
                // passed on.
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    RepairShipShield(buildingPos, type, null);
                });
            }
        }
        else
        {
            RepairShipShield(buildingPos, type, null);
        }
    }

    void UpdateBaseShield(int buildingPos, P_ShipYardShieldRepair data)
    {
        // The loop does not break, so every record with this pos is patched; an unknown pos
        // changes nothing.
        for (int i = 0; i < _info.Count; i++)
        {
            if (_info[i].pos == buildingPos)
            {
                _info[i].free_repair_count = data.free_repair_count;
                _info[i].cur_shield = data.cur_shield;
            }
        }
    }

    #region external call

    /// <summary>
    /// 船坞修盾花费稀有资源数
    /// </summary>
    public P_Item RepairCost()
    {
        return Cfg.FuncAttr.GetRepairYardShieldCost();
    }

    // 当前护盾数值
    public int GetNowShieldValue(int buildingPos)
    {
        // An unknown pos yields 0, so ShieldFull and CanRepair treat it as an empty shield.
        for (int i = 0; i < _info.Count; i++)
        {
            if (_info[i].pos == buildingPos)
            {
                return _info[i].cur_shield;
            }
        }
        return 0;
    }

    /// <summary>
    /// 星系护盾加成额外护盾值
    /// </summary>
    public int GetNowShieldLinkAddValue(int buildingPos)
    {
        for (int i = 0; i < _info.Count; i++)
        {
            if (_info[i].pos == buildingPos)
                return _info[i].link_add_shield;
        }
        return 0;
    }

    //免费维修
    public int FreeNum(int buildingPos)
    {
        for (int i = 0; i < _info.Count; i++)
        {
            if (_info[i].pos == buildingPos)
                return _info[i].free_repair_count;
        }
        return 0;
    }

    // 最大免费次数
    public int MaxFreeNum()
    {
        return Cfg.FuncAttr.FreeRepairYardShieldCount();
    }

    /// <summary>
    /// 船坞护盾是否已经满
    /// </summary>
    public bool ShieldFull(int buildingPos)
    {
        // Example: at building level 0 the max is 0 and the current value is 0, so the shield
        // counts as full.
        return GetNowShieldValue(buildingPos) >= GetYardShieldMax(buildingPos);
    }

    // 基地属性 - 船坞护盾

    /// <summary>
    /// 返回船坞护盾值上限
    /// </summary>
    public int GetYardShieldMax(int buildingPos)
    {
        var buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        var maxByConfig = GetMaxByBuildingLv(buildingLv);
        // BUFF Current
        var maxByBuff = Singleton<BuffInfo>.Instance.GetYardShieldMaxBuff(buildingPos);
        // The buff is in ten-thousandths and integer division truncates. Example: config 5000 with
        // buff 2000 gives 5000 * 12000 / 10000 = 6000.
        return maxByConfig * (10000 + maxByBuff) / 10000;
    }

    public int GetYardShieldRecover(int buildingPos)
    {
        var buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        var recoverByConfig = GetRecoverByBuildingLv(buildingLv);
        // BUFF Current
        var recoverByBuff = Singleton<BuffInfo>.Instance.GetYardShieldRecoverBuff(buildingPos);
        // Same scaling as the maximum; the config value is an amount per hour, as
        // GetRecoverByBuildingLv enforces.
        return recoverByConfig * (10000 + recoverByBuff) / 10000;
    }

    public int GetYardShieldResistEnermy(int buildingPos)
    {
        var buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        var resistByConfig = GetResistByBuildingLv(buildingLv);
        // BUFF current
        var resistByBuff = Singleton<BuffInfo>.Instance.GetYardShieldResistEnermyBuff(buildingPos);
        // The resist buff is added as a flat amount, not scaled like the max and recover buffs.
        return resistByConfig + resistByBuff;
    }

    // 建筑等级 -> 配置表详细数据
    int GetMaxByBuildingLv(int lv)
    {
        // Level 0 short-circuits to 0 only here; the recover and resist lookups pass the level
        // straight to config.
        if (lv == 0) return 0;
        return Cfg.ShipYard.GetShieldData(lv).shield_max;
    }

    int GetRecoverByBuildingLv(int lv)
    {
        // upgrade_speed is read as "amount|seconds". Example: "120|3600" returns 120. Any period
        // other than 3600 throws, a value without '|' fails on temp[1], and non-numeric parts make
        // int.Parse throw.
        var temp = Cfg.ShipYard.GetShieldData(lv).upgrade_speed.Split('|');
        var singleRecover = int.Parse(temp[0]);
        if (int.Parse(temp[1]) != 3600) throw new Exception("cfg_lv_yard_shield -> upgrade_speed only support hour base");
        return singleRecover;
    }

    /// <summary>
    /// 船坞护盾抵消敌人的伤兵能量值
    /// </summary>
    /// <returns></returns>
    int GetResistByBuildingLv(int lv)
    {
        return Cfg.ShipYard.GetShieldData(lv).cost_soldier;
    }

    #endregion

    // 界面状态标识
    public bool CanRepair(int pos)
    {
        // Exactly the negation of ShieldFull.
        return GetNowShieldValue(pos) < GetYardShieldMax(pos);
    }

    public bool CanFreeRepair(int buildingPos)
    {
        // Needs both a remaining free count and room below the maximum.
        return FreeNum(buildingPos) > 0 && CanRepair(buildingPos);
    }

    public bool IsYardShieldOpen(int buildingPos)
    {
        // The shield counts as open once the building at that position has any level above 0.
        return Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos) > 0;
    }

    public bool IsYardShieldOpen(BaseType baseType)
    {
        // Resolves which position holds the shield building on the given base, then applies the
        // level check.
        int buildingPos = Cfg.Building.GetBuildingPosByBaseTBuildT((int)baseType, (int)BuildingType.ShieldBuilding);
        return IsYardShieldOpen(buildingPos);
    }
}

#region Networking

/// <summary>
/// Repair response: the new shield value, the remaining free repairs and a cost string for
/// ItemHelper.AddItem.
/// </summary>
public class P_ShipYardShieldRepair
{
    public int cur_shield;
    public int free_repair_count;
    public string cost;
}

/// <summary>
/// One cached record per building position, as returned by getShipYardShieldInfo.
/// </summary>
public class P_ShipYardShieldByPos
{
    public int pos;
    public int cur_shield;
    public int link_add_shield;            // 星系护盾造成额外加成护盾值
    public int shield_max;                 // 护盾能量最大值
    public int shield_resist;              // 护盾吸收伤兵能量值
    public int shield_recover;             // 护盾能量恢复值
    public int free_repair_count;          // 当任务完成度满足条件并且未重建时，免费重建次数
}
#endregion
