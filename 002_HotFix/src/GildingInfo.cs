/*
 * Client side of the gilding feature. RPC wrappers apply a chosen or random plating to an
 * equipment piece, confirm a random result, and break plating items down. Each wrapper pushes the
 * reply's equipment, ship and item changes into other singletons, then broadcasts UpdateGilding or
 * FusionGildingsFinish. Query helpers read plating config and bag counts to tell whether a piece's
 * suit is active, how many suit pieces a ship carries, which suits a ship completes and whether
 * any held plating fits a piece. The class keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 刻印系统
/// </summary>
public class GildingInfo : Singleton<GildingInfo>
{
    /// <summary>
    /// Sends the equipment id and the chosen gid. The reply updates the equipment, then ship
    /// attributes, then item counts, and the broadcast carries the equipment's ue_id.
    /// </summary>
    public void AccurateGilding(int equipId, int gid, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_Gilding>("platingEquipPrecision"
            , Json.ToJsonString(equipId, gid)
            , (P_Gilding data) =>
            {
                Singleton<ShipEquipInfo>.Instance.UpdateEquipGilding(data.equip_detail, true);
                Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_detail, true);
                Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
                EventCenter.Instance.UpdateGilding.Broadcast(data.equip_detail.ue_id);

                if (callback != null)
                {
                    callback();
                }
            }
            , null);
    }
    
    public void RandomGilding(int equipId, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_Gilding>("platingEquipRandom"
            , Json.ToJsonString(equipId)
            , (P_Gilding data) =>
            {
                Singleton<ShipEquipInfo>.Instance.UpdateEquipGilding(data.equip_detail, true);
                Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
                // Ship attributes are rechecked only when the reply includes ship data.
                if (data.ship_detail != null)
                {
                    Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_detail, true);
                }
                EventCenter.Instance.UpdateGilding.Broadcast(data.equip_detail.ue_id);

                if (callback != null)
                {
                    callback();
                }
            }
            , null);
    }

    /// <summary>
    /// 是否确认随机结果
    /// </summary>
    public void ConfirmGildingResult(int equipId, int confirm, Action callback = null)
    {
        // No item cost is applied here; only the equipment and, when present, the ship are
        // refreshed.
        Rpc.SendWithTouchBlocking<P_Gilding>("confirmPlatingEquipRandomResult"
           , Json.ToJsonString(equipId, confirm)
           , (P_Gilding data) =>
           {
               Singleton<ShipEquipInfo>.Instance.UpdateEquipGilding(data.equip_detail, true);
               if (data.ship_detail != null)
               {
                   Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_detail, true);
               }
               EventCenter.Instance.UpdateGilding.Broadcast(data.equip_detail.ue_id);
               if (callback != null)
               {
                   callback();
               }
           }
           , null);
    }

    /// <summary>
    /// 分解刻印
    /// </summary>
    public void BreakGilding(List<int> idList,Action callback = null)
    {
        // Any id whose config quaInShow is 5 or more marks the batch. The send is then routed
        // through SaveLockInfo's check instead of running at once.
        bool hasImortant = false;
        // The ids are copied now, so the deferred action sends the list as it was at call time.
        var tmpIdList = new List<int>();
        for (int i = 0; i < idList.Count; i++)
        {
            tmpIdList.Add(idList[i]);
            if (Cfg.Gilding.GetMatData(idList[i]).quaInShow >= 5)
            {
                hasImortant = true;
            }
        }

        System.Action action = () =>
        {
            // Joins the ids with commas, for example [3, 8, 9] becomes "3,8,9", and sends the
            // result as one string argument.
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < tmpIdList.Count; i++)
            {
                sb.Append(tmpIdList[i]);
                if (i < tmpIdList.Count - 1)
                {
                    sb.Append(',');
                }
            }
            Rpc.SendWithTouchBlocking<P_BreakGilding>("resolvePlatingItem"
            , Json.ToJsonString(sb.ToString())
            , (P_BreakGilding data) =>
            {
                Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
                Uinfo.Instance.AddItemAndShow(data.get_item);
                EventCenter.Instance.FusionGildingsFinish.Broadcast();
                if (callback != null)
                {
                    callback();
                }
            }
                , null);
        };

        if (hasImortant)
        {
            // Whether and when action runs is left to CheckGildingImportant.
            Singleton<SaveLockInfo>.Instance.CheckGildingImportant(action);
        }
        else
        {
            action();
        }
    }

    #region 逻辑相关
    //当前刻印是否激活套装
    public bool IsGildingSuitEffect(int gid, P_ShipEquip equipInfo)
    {
        // Equipment that is not on a ship never activates a suit.
        if (!equipInfo.IsOnShip())
        {
            return false;
        }

        var matData = Cfg.Gilding.GetMatData(gid);
        // The activation threshold is the min_suit_num of the first suit entry. Example: a
        // threshold of 2 with one other matching piece on the ship gives a count of 2, which is
        // active.
        var minCount = Cfg.Gilding.GetSuitData(matData.suit_id)[0].min_suit_num;
        var count = GetGildingSuitEffectCount(matData.suit_id, equipInfo);
        return minCount <= count;
    }

    //当前套装生效个数
    public int GetGildingSuitEffectCount(int suitId, P_ShipEquip equipInfo)
    {
        // A uship_id of 0 means the piece is not on a ship, so the count is 0.
        if (equipInfo.uship_id == 0)
        {
            return 0;
        }

        // Starts at 1 to count the given piece itself, without checking its own plating. It then
        // adds every other piece on the same ship whose plating belongs to suitId.
        var count = 1;
        var allEquip = Singleton<ShipEquipInfo>.Instance.GetShipEquip(equipInfo.uship_id);
        for (int i = 0; i < allEquip.Count; i++)
        {
            var allEquipInfo = allEquip[i];
            if (allEquipInfo.ue_id != equipInfo.ue_id)
            {
                if (allEquipInfo.plating_id != 0)
                {
                    var g = Cfg.Gilding.GetMatData(allEquipInfo.plating_id);
                    if (g.suit_id == suitId)
                    {
                        count++;
                    }
                }
            }
        }

        return count;
    }

    //当前刻印需要生效个数
    public int GetGildingSuitEffectCountByGid(int gid, P_ShipEquip equipInfo)
    {
        var matData = Cfg.Gilding.GetMatData(gid);
        return GetGildingSuitEffectCount(matData.suit_id, equipInfo);
    }

    //获得全部刻印材料
    public List<P_Item2> GetAllGildingMat()
    {
        // Expands each held id into one entry per unit, with rate holding the 0-based copy index.
        // Example: 3 of id 50 gives three entries with rate 0, 1 and 2.
        var ids = Cfg.Gilding.GetAllGildingIds();
        var data = new List<P_Item2>();
        for (int i = 0; i < ids.Count; i++)
        {
            var id = ids[i];
            var count = Singleton<BagInfo>.Instance.GetItemCount(ids[i]);
            if (count > 0)
            {
                for (int j = 0; j < count; j++)
                {
                    data.Add(new P_Item2()
                    {
                        id = id,
                        count = 1,
                        rate = j,
                    });
                }
            }
        }

        return data;
    }

    public bool HaveGildingToUse(P_ShipEquip equip)
    {
        var ids = Cfg.Gilding.GetAllGildingIds();
        
        for (int i = 0; i < ids.Count; i++)
        {
            var itemId = ids[i];
            if (Singleton<BagInfo>.Instance.GetItemCount(itemId) > 0)
            {
                var gilding = Cfg.Gilding.GetMatData(itemId);
                //if rune empty || rune can be used
                if (gilding.ListLimitType.Count == 0 || gilding.ListLimitType.Contains((int)equip.e_id))
                {
                    return true;
                }
            }
        }
        return false;
    }

    //当前舰船套装信息
    public List<int> GetGildingSuit(P_ShipInfo shipInfo)
    {
        // Groups the plating ids on the ship by suit. A suit is kept when the suit config has data
        // for that piece count.
        var Gildings = new Dictionary<int, List<int>>();
        var allEquip = Singleton<ShipEquipInfo>.Instance.GetShipEquip(shipInfo.ship_id);
        for (int i = 0; i < allEquip.Count; i++)
        {
            var allEquipInfo = allEquip[i];
            if (allEquipInfo.plating_id != 0)
            {
                var g = Cfg.Gilding.GetMatData(allEquipInfo.plating_id);
                if (!Gildings.ContainsKey(g.suit_id))
                {
                    Gildings.Add(g.suit_id, new List<int>());
                }
                Gildings[g.suit_id].Add(allEquipInfo.plating_id);
            }
        }
        var gildingIds = Gildings.Keys.ToList();
        var rtData = new List<int>();
        for (int i = 0; i < gildingIds.Count; i++)
        {
            int suitId = gildingIds[i];
            if (Cfg.Gilding.GetSuitData(suitId, Gildings[suitId].Count) != null)
            {
                rtData.Add(suitId);
            }
        }

        return rtData;
    }
    #endregion
}

#region 数据来源

public class P_Gilding
{
    public P_ShipEquip equip_detail;
    public P_ShipInfo ship_detail;
    public string cost_item;
}

public class P_BreakGilding
{
    public string cost_item;
    public string get_item;
}

#endregion
