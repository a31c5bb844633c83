/*
 * Tracks special shipyard draw pools, grouped by base type in InfoDict. Refresh takes a server
 * snapshot and empties each cached list. It regroups ships by the base type of their display id,
 * parses their unit strings, drops expired ships and schedules another removal pass one tick after
 * each remaining end time. DrawSpecialShip merges the returned unlock state into the cached entry,
 * reports the newly gained unit, and applies rewards and the gold price locally. Lookups go
 * through GetInfoByBaseType, which creates empty entries on demand, so callers get non-null lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialShipInfo : Singleton<SpecialShipInfo>
{
    /// <summary>
    /// Keyed by the base type that Cfg.ShipDisplay gives for a display id. Entries are created on
    /// demand and later emptied, never removed.
    /// </summary>
    public Dictionary<BaseType, P_SpecialListUnlock> InfoDict = new Dictionary<BaseType, P_SpecialListUnlock>();
    /// <summary>
    /// Set from each refresh response; IsSpOpened treats only the value 1 as opened.
    /// </summary>
    int _openedSp;

    public override void Begin()
    {
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            // Server push 2083 triggers a full refresh.
            if (opcode == 2083)
            {
                Refresh(null);
            }
        });

        EventCenter.Instance.OnBuildingUnlock.AddListener((int pos) =>
        {
            // The unlocked position is compared with the numeric value of
            // BuildingType.SpecialBuilding.
            if (pos == (int)BuildingType.SpecialBuilding)
            {
                Refresh(null);
            }
        });
    }

    /// <summary>
    /// Fills in a missing entry, or missing list and progress fields, so the returned object never
    /// has null members.
    /// </summary>
    public P_SpecialListUnlock GetInfoByBaseType(BaseType t)
    {
        if (!InfoDict.ContainsKey(t))
        {
            InfoDict[t] = new P_SpecialListUnlock()
            {
                special_ships = new List<P_SpecialUnlock>(),
                special_progress = new P_ShipShopUnlock()
            };
        }
        else
        {
            if (InfoDict[t].special_ships == null)
                InfoDict[t].special_ships = new List<P_SpecialUnlock>();
            if (InfoDict[t].special_progress == null)
                InfoDict[t].special_progress = new P_ShipShopUnlock();
        }
        return InfoDict[t];
    }

    /// <summary>
    /// Returns the first base, in dictionary order, whose list holds the ship; Undefined if none
    /// does.
    /// </summary>
    public BaseType GetBaseByShipId(int shipId)
    {
        foreach (var sp in InfoDict)
        {
            var ssu = sp.Value.special_ships;
            if (ssu == null) continue;
            for (int i = 0; i < ssu.Count; i++)
            {
                if (ssu[i].ship_id == shipId)
                {
                    return sp.Key;
                }
            }
        }
        return BaseType.Undefined;
    }

    /// <summary>
    /// Undefined falls back to the base of the current scene.
    /// </summary>
    public P_SpecialListUnlock InfoByBase(BaseType type)
    {
        if (type == BaseType.Undefined)
        {
            type = _GameSceneManager.Instance.GetCurrentBaseType();
        }

        return GetInfoByBaseType(type);
    }

    public P_SpecialListUnlock InfoByPos(int pos)
    {
        BaseType t = Cfg.Building.GetBaseTypeByPos(pos);
        return InfoByBase(t);
    }

    public void Refresh(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ClassForRcv>("getShipSpecialInfo", null,
                data =>
                {
                    _openedSp = data.opened;

                    //清除特殊船坞内所有船
                    foreach (var t in InfoDict.Values)
                    {
                        t.special_ships?.Clear();
                        if (t.special_progress != null)
                            t.special_progress.unlock_ship_id = 0;
                    }

                    var ssList = data.special_ships;
                    for (int i = 0; i < ssList.Count; i++)
                    {
                        // Each ship goes under the base type of its display id; entries created
                        // here start with null progress.
                        var t = Cfg.ShipDisplay.GetBaseTypeById(ssList[i].display_id);
                        if (!InfoDict.ContainsKey(t))
                            InfoDict[t] = new P_SpecialListUnlock();
                        if (InfoDict[t].special_ships == null)
                            InfoDict[t].special_ships = new List<P_SpecialUnlock>();
                        InfoDict[t].special_ships.Add(ssList[i]);
                    }

                    var speList = data.special_progress;
                    for (int i = 0; i < speList.Count; i++)
                    {
                        // If several progress records map to one base, the last one in the
                        // response wins.
                        var t = Cfg.ShipDisplay.GetBaseTypeById(speList[i].display_id);
                        if (!InfoDict.ContainsKey(t))
                            InfoDict[t] = new P_SpecialListUnlock();
                        InfoDict[t].special_progress = speList[i];
                    }

                    // Parses units on the same objects just added to the cached lists. Bad or
                    // repeated units throw, which skips the remaining steps and the callback.
                    for (int i = 0; i < data.special_ships.Count; i++)
                    {
                        ResolveUnit(data.special_ships[i]);
                    }

                    // Drops ships that have already expired before timers are scheduled for the
                    // rest.
                    CheckAndRemove();

                    // 注册添加超时事件
                    var ssl = data.special_ships;
                    for (int i = 0; i < ssl.Count; i++)
                    {
                        // Only future end times are scheduled, at end_ts + 1, when the end_ts <=
                        // now check in CheckAndRemove holds; ContainEvent stops a second
                        // registration for the same time.
                        if (ssl[i].end_ts - TimeManager.ServerTimestamp > 0
                            && !UpdateManager.Instance.ContainEvent(ssl[i].end_ts + 1, CheckAndRemove))
                            UpdateManager.Instance.AddEvent(ssl[i].end_ts + 1, CheckAndRemove);
                    }
                    callback?.Invoke();
                });
    }

    public bool IsSpOpened()
    {
        return _openedSp == 1;//1:已解锁 2:未解锁
    }

    /// <summary>
    /// 当时间超过特殊船坞内结束时间时进行判断
    /// </summary>
    void CheckAndRemove()
    {
        foreach (var t in InfoDict.Keys)
        {
            var list = GetInfoByBaseType(t).special_ships;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].end_ts <= TimeManager.ServerTimestamp && list[i].end_ts != 0)
                {
                    list.RemoveAt(i);
                }
            }
        }
        EventCenter.Instance.ShipSpecialUpdate.Broadcast();
    }

    /// <param name="ship_id"> 新强化舰id奖池方案设计中,配置表ship_unlock</param>
    public void DrawSpecialShip(int ship_id, int displayId, bool free, Action<int, P_DrawSpecial> callback)
    {
        // On success the returned unlock is merged first, then rewards and items are added, then
        // the gold price is deducted unless free. The callback gets the newly gained unit id, or 0
        // if none.
        Rpc.SendWithTouchBlocking<P_DrawSpecial>("drawSpecialShip", Json.ToJsonString(ship_id, displayId),
            (P_DrawSpecial data) =>
        {
            var unlockId = CheckInfo(ship_id, data.ship_unlock);
            Uinfo.Instance.AddItem(data.get_reward, true, false);
            Uinfo.Instance.AddItem(data.get_items, true, true);

            //免费 = 0 ，付费货币枚举 = 10
            var price = Cfg.ShipUnlock.GetShipUnlock(ship_id, displayId).gold;
            if (!free) Uinfo.Instance.AddItem(ItemId.Gold, -price, true);

            EventCenter.Instance.ShipSpecialOneUpdate.Broadcast();

            callback?.Invoke(unlockId, data);
            
            // Logs the analytics event only on oversea builds, and only when the first returned
            // ship has id 20107001.
            if( PlatformWrap.IsOversea() && data.get_ships != null && data.get_ships.Count > 0 && data.get_ships[0].ship_id == 20107001) {
                //T32 ⾸次特殊⾈专属限时⾸抽 "af_first_custom_ship"
                PlatformSdk.GetInstance().AFLogEvent( "af_first_custom_ship" , "");
            }
        });
    }

    /// <summary>
    /// 根据pos判断具体某个舰是否可以免费
    /// </summary>
    public bool IsCanFreeDraw(int pos)
    {
        // True if any ship on the position's base currently allows a free draw.
        var t = Cfg.Building.GetBaseTypeByPos(pos);
        var list = GetInfoByBaseType(t).special_ships;
        // 当在限定时间内的时候是免费的 特殊船坞解锁的时候判断
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].free_draw) return true;

        }
        return false;
    }

    /// <summary>
    /// Like IsCanFreeDraw, but the player's ulevel must also reach the user_lv configured for that
    /// ship.
    /// </summary>
    public bool IsAvailable(int pos)
    {
        var t = Cfg.Building.GetBaseTypeByPos(pos);
        var list = GetInfoByBaseType(t).special_ships;
        for (int i = 0; i < list.Count; i++)
        {
            var level = Cfg.ShipUnlock.GetShipUnlock(list[i].ship_id, list[i].display_id).user_lv;
            if (list[i].free_draw && Singleton<PlayerInfo>.Instance.Info.ulevel >= level)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    ///  shipId和某个舰船的Id相对应传入该舰船进来
    /// </summary>
    /// <param name="shipId"></param>
    /// <returns></returns>
    public bool IsShipFreeDraw(int shipId, int pos)
    {
        // Checks the free flag only for the given ship on the position's base.
        var t = Cfg.Building.GetBaseTypeByPos(pos);
        var list = GetInfoByBaseType(t).special_ships;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].free_draw && list[i].ship_id == shipId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 校验新数据并且更新数据updateinfo,返回第几级的
    /// </summary>
    int CheckInfo(int ship_id, P_SpecialUnlock info)
    {
        // The incoming units must be parsed before UpdateInfo compares them with the cached ones.
        ResolveUnit(info);
        return UpdateInfo(ship_id, info);
    }

    /// <summary>
    /// Drops every ship whose unit count already equals the number needed to unlock it.
    /// </summary>
    public void RemoveUnlockedInfo()
    {
        foreach (var t in InfoDict.Keys)
        {
            var list = GetInfoByBaseType(t).special_ships;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (HasUnlockedShip(list[i]))
                {
                    list.RemoveAt(i);
                }
            }
        }
    }

    public P_SpecialUnlock GetInfo(int shipId, BaseType t)
    {
        var list = GetInfoByBaseType(t).special_ships;
        // Searches from the end, so with duplicate ship ids the last one wins; returns null if
        // absent.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].ship_id == shipId)
            {
                return list[i];
            }
        }
        return null;
    }

    public P_SpecialUnlock GetInfo(int shipId)
    {
        BaseType t = _GameSceneManager.Instance.GetCurrentBaseType();
        return GetInfo(shipId, t);
    }

    /// <summary>
    /// 是否有一艘舰正好解锁了，那么顶掉一个锁
    /// </summary>
    public bool HasUnlockedShip(P_SpecialUnlock info)
    {
        // Only an exact match counts; a list longer than unit_num is not treated as unlocked.
        var needCount = Cfg.ShipUnlock.GetShipUnlock(info.ship_id, info.display_id).unit_num;
        if (info.units.Count == needCount)
            return true;
        return false;
    }

    /// <summary>
    /// 直接通过key 索引列表更新
    /// </summary>
    int UpdateInfo(int key, P_SpecialUnlock info)
    {
        // Returns the last unit in the new list that the cached list lacked, or 0 if none.
        // Example: cached [1,3] and new [1,3,5] return 5. Matching entries on every base are
        // overwritten, and the cached units list is replaced by the incoming list object.
        int index = 0;
        foreach (var t in InfoDict.Keys)
        {
            var list = GetInfoByBaseType(t).special_ships;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].ship_id == key)
                {
                    for (int j = 0; j < info.units.Count; j++)
                    {
                        if (!list[i].units.Contains(info.units[j]))
                        {
                            index = info.units[j];
                        }
                    }

                    list[i].free_draw = info.free_draw;
                    list[i].end_ts = info.end_ts;
                    list[i].ship_id = info.ship_id;
                    list[i].ship_unit = info.ship_unit;
                    list[i].units = info.units;
                    list[i].draw_max = info.draw_max;
                    list[i].draw_num = info.draw_num;
                }
            }
        }
        return index;
    }

    /// <summary>
    /// 根据数据层转成相应的 数组或列表 什么的 助于处理 转换单元ids为数组解析
    /// </summary>
    void ResolveUnit(P_SpecialUnlock info)
    {
        // A capacity of 6 matches the six unit ids in SpecialShipUnit.
        if (info.units == null)
        {
            info.units = new List<int>(6);
        }

        // An empty ship_unit leaves any existing units untouched rather than clearing them.
        if (string.IsNullOrEmpty(info.ship_unit))
        {
            return;
        }

        // Example: "2,5" becomes [2,5]. "2,,5" throws on the empty part, and "2,2" throws as a
        // repeat.
        var units = info.ship_unit.Split(',');
        info.units.Clear();
        for (int i = 0; i < units.Length; i++)
        {
            int temp;
            if (!int.TryParse(units[i], out temp))
            {
                throw new Exception("RPC return P_SpecialUnlock info.ship_unit wrong format");
            }

            if (info.units.Contains(temp))
            {
                throw new Exception("drawSpecialShip return repeat unit");
            }

            info.units.Add(temp);
        }
    }
}

/// <summary>
/// ship_unit arrives from the server; units is filled only by ResolveUnit.
/// </summary>
public class P_SpecialUnlock
{
    public int ship_id;                     // 舰船Id
    public string ship_unit;                // 部件组装信息(1,2,3,4,5,6)代表数字1到6，服务器返回客户端，字符串去逗号解析为数组units
    public bool free_draw;                  // 是否可以免费抽奖
    public int end_ts;                      // 关闭时间，时间戳
    public int display_id;
    public List<int> units;                 // 展示矩阵中每一个位置的状态
    public int draw_max;                    // 抽奖最大值(允许开启的最大值)
    public int draw_num;                    // 抽奖次数(投入了多少次)
}

/// <summary>
/// Unit ids 1 to 6 as named constants, matching the numbers carried in ship_unit.
/// </summary>
public class SpecialShipUnit
{
    public const int Body = 1;
    public const int Plane = 2;
    public const int Engine = 3;
    public const int Cannon = 4;
    public const int Emitter = 5;
    public const int Afterburners = 6;
}

public class P_DrawSpecial : IProtocolPostprocess
{
    public string get_reward;
    public string get_items;
    public List<P_ShipInfo> get_ships;
    public P_SpecialUnlock ship_unlock;

    /// <summary>
    /// Queues every non-empty ship from the draw response into Uinfo.Instance.Temp.
    /// </summary>
    public void OnToObject()
    {
        foreach (var ship in get_ships)
        {
            if (!ship.IsEmpty())
                Uinfo.Instance.Temp.PushShipInfo(ship);
        }
    }
}

/// <summary>
/// Per-base cache entry: the ships in the draw pool plus that base's unlock progress.
/// </summary>
public class P_SpecialListUnlock
{
    public List<P_SpecialUnlock> special_ships;
    public P_ShipShopUnlock special_progress;
}

public class P_ShipShopUnlock
{
    public int unlock_ship_id;
    public int unlock_ship_progress;
    public int display_id;
}

/// <summary>
/// Refresh response: ships and progress arrive as flat lists and are regrouped by base type from
/// their display ids.
/// </summary>
public class P_ClassForRcv
{
    public List<P_SpecialUnlock> special_ships;
    public List<P_ShipShopUnlock> special_progress;
    public int opened;
}
