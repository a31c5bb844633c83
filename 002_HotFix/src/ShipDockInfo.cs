/*
 * Keeps the client's copy of the dock training rooms: each room's expansion level and the ships
 * training in each building position. Refresh replaces the whole copy. The expand, change and
 * remove calls patch it in place from their replies. After any change to the ship list,
 * RebuildCache refreshes the ship-id set that Contains reads. Every change broadcasts
 * ShipTrainChanged, and Begin reloads everything whenever SpaceTunnelRefresh fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ShipDockInfo : Singleton<ShipDockInfo>
{
    /// <summary>
    /// Null until the first reply. Every member except Refresh and Begin dereferences it, so it
    /// must be loaded first.
    /// </summary>
    private P_DockTrainInfo _data;

    public void Refresh(Action callback = null)
    {
        //获得训练室信息
        Rpc.Send<P_DockTrainInfo>("getDockTrainingRoomInfo", null,
            data =>
            {
                _data = data;
                RebuildCache();
                EventCenter.Instance.ShipTrainChanged.Broadcast();
                if (callback != null)
                {
                    callback();
                }
            });
    }

    /// <summary>
    /// Triggers a full reload whenever SpaceTunnelRefresh is broadcast.
    /// </summary>
    public override void Begin()
    {
        EventCenter.Instance.SpaceTunnelRefresh.AddListener(() => Refresh());
    }

    /// <summary>
    /// Charges the returned cost through AddItem, then raises expansion_lv by 1 on the first room
    /// with this position. If no room matches, only the cost is applied.
    /// </summary>
    public void AddDockPos(int buildingPos, Action callback = null)
    {
        Rpc.Send<P_Cost>("expandDockTraining", Json.ToJsonString(buildingPos),
            data =>
            {
                Uinfo.Instance.AddItem(data.cost_item);
                for (int i = 0; i < _data.dockInfo.Count; i++)
                {
                    if (_data.dockInfo[i].building_pos == buildingPos)
                    {
                        _data.dockInfo[i].expansion_lv++;
                        break;
                    }
                }
                EventCenter.Instance.ShipTrainChanged.Broadcast();
                if (callback != null)
                {
                    callback();
                }
            });
    }


    public void ChangeTrainingShip(int buildingPos, int changeShipId, int shipId, Action callback)
    {
        Rpc.Send<List<P_DockShipInfo>>("changeDockTrainingShip", Json.ToJsonString(buildingPos, changeShipId, shipId),
            data =>
            {
                // Drops every entry for this position, walking backward so RemoveAt does not skip
                // entries. The reply is then taken as the full new set of ships for that position.
                for (int i = _data.dockShipInfo.Count - 1; i >= 0; i--)
                {
                    if (_data.dockShipInfo[i].building_pos == buildingPos)
                    {
                        _data.dockShipInfo.RemoveAt(i);
                    }
                }
                for (int i = 0; i < data.Count; i++)
                {
                    _data.dockShipInfo.Add(data[i]);
                }
                RebuildCache();
                EventCenter.Instance.ShipTrainChanged.Broadcast();
                if (callback != null)
                {
                    callback();
                }
            });
    }

    /// <summary>
    /// The reply is ignored. Only the last entry with this ship_id is removed, whatever its
    /// position.
    /// </summary>
    public void PutDownTrainingShip(int buildingPos, int shipId, Action callback)
    {
        Rpc.Send<List<P_DockShipInfo>>("removeDockTrainingShip", Json.ToJsonString(buildingPos, shipId),
           data =>
           {
               for (int i = _data.dockShipInfo.Count - 1; i >= 0; i--)
               {
                   if (_data.dockShipInfo[i].ship_id == shipId)
                   {
                       _data.dockShipInfo.RemoveAt(i);
                       break;
                   }
               }
               RebuildCache();
               MessageManager.Show(Lang.Get("成功下阵"));
               EventCenter.Instance.ShipTrainChanged.Broadcast();
               if (callback != null)
               {
                   callback();
               }
           });
    }

    /// <summary>
    /// 缓存正在训练的船
    /// </summary>
    private HashSetList<int> _trainingShips = new HashSetList<int>();

    /// <summary>
    /// Must run after any change to dockShipInfo. Otherwise Contains reports stale results.
    /// </summary>
    private void RebuildCache()
    {
        _trainingShips.Clear();
        var list = _data.dockShipInfo;
        for (int i = 0, count = list.Count; i < count; ++i)
            _trainingShips.Add(list[i].ship_id);
    }

    /// <summary>
    /// 特殊指挥所的训练船锭信息
    /// </summary>
    public List<P_DockShipInfo> GetDockShipInfos(int buildingPos)
    {
        // Returns a new list, so callers can change it without touching the cache. The entries
        // themselves are the cached objects.
        var result = new List<P_DockShipInfo>();
        for (int i = 0; i < _data.dockShipInfo.Count; i++)
        {
            var info = _data.dockShipInfo[i];
            if (info.building_pos == buildingPos)
                result.Add(info);
        }
        return result;
    }

    public bool Contains(int shipId)
    {
        return _trainingShips.Contains(shipId);
    }

    /// <summary>
    /// 获得指挥所内的训练船舰ids
    /// </summary>
    public List<int> GetDockShipInfosIds(BaseType baseType)
    {
        // Maps the base type to its fixed dock position and then filters like GetDockShipInfos.
        var buildingPos = GetBuildingPosPara(baseType);
        var result = new List<int>();
        for (int i = 0; i < _data.dockShipInfo.Count; i++)
        {
            var info = _data.dockShipInfo[i];
            if (info.building_pos == buildingPos)
                result.Add(info.ship_id);
        }
        return result;
    }
    
    /// <summary>
    /// Returns 0 for a position with no room record.
    /// </summary>
    public int GetExpansionLv(int buildingPos)
    {
        for (int i = 0; i < _data.dockInfo.Count; i++)
        {
            if (_data.dockInfo[i].building_pos == buildingPos)
            {
                return _data.dockInfo[i].expansion_lv;
            }
        }

        return 0;
    }

    private int GetBuildingPosPara(BaseType baseType)
    {
        // Encodes the position as the base type value times 1000 plus 17. A base type value of 2
        // gives 2017.
        return (int)baseType * 1000 + 17;
    }

    /// <summary>
    /// lv交换
    /// </summary>
    public void ExChangeShipExp(int shipId1, int shipId2, Action callback)
    {
        // On success it reloads this cache and ParticleMInfo, charges needGold, copies the daily
        // exchange count and hands both ships' new data to ShipYardInfo before broadcasting
        // ShipAttributeChanged. The reloads run asynchronously, so the callback may run before
        // they finish.
        Rpc.Send<P_ExchangeExpInfo>("exchangeShipExpLv", Json.ToJsonString(shipId1, shipId2),
            data =>
            {
                Refresh();
                Singleton<ParticleMInfo>.Instance.Refresh();
                Uinfo.Instance.AddItem(data.needGold, false);
                //更新
                Singleton<DailyActionInfo>.Instance.Info.daily_exp_lv_exchange_times = data.daily_exp_lv_exchange_times;
                Singleton<ShipYardInfo>.Instance.CalculateExchangeShipExpAttr(shipId1, shipId2, data.firstShip, data.secondShip);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
                MessageManager.Show(Lang.Get("交换成功"));
                if (callback != null)
                {
                    callback();
                }
            });
    }
}

public class P_DockTrainInfo
{
    public List<P_DockInfo> dockInfo;
    public List<P_DockShipInfo> dockShipInfo;
}

public class P_DockInfo
{
    public int expansion_lv;
    public int building_pos;
}

public class P_DockShipInfo
{
    public int ship_id;
    public int building_pos;
}

class P_Cost
{
    public string cost_item;
}

public class P_ExchangeExpInfo
{
    public P_ShipInfo firstShip;
    public P_ShipInfo secondShip;
    public int daily_exp_lv_exchange_times;
    public string needGold;
}
