using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Client cache of the voyage mode, holding tasks, buffs, fleet order and the current position.
/// Most getters expect Refresh to have filled ArmedInfo first.
/// </summary>
public class StarTravelInfo : Singleton<StarTravelInfo>
{
    public List<P_ST_Buff> BuffList = new();

    public List<int> FleetIds = new();

    public P_StarTravel ArmedInfo;
    public int CurrentPos ;

    public P_ST_Armed_rebel_detail UnSelectedBuffs;

    /// <summary>
    /// Push 2210 triggers a full reload; the shop listens to the same push.
    /// </summary>
    public override void OnLoadingFinish()
    {
        EventCenter.Instance.AddPushListener(2210, (opcode, data) =>
        {
            Refresh(null);
        });
    }

    /// <summary>
    /// The pending-buff check runs after ArmedInfo is assigned, because CheckBuffSelection reads
    /// it.
    /// </summary>
    public void Refresh(Action onFinish)
    {
        Rpc.SendWithTouchBlocking<P_StarTravel>("getArmedRebelInfo", null, data =>
        {
            ArmedInfo = data;
            CurrentPos = ArmedInfo.armed_rebel_info.rebel_pos;
            UnSelectedBuffs = CheckBuffSelection();
            BuffList.Clear();
            FleetIds.Clear();
            for (int i = 0; i < data.buff_list.Count; i++)
            {
                BuffList.Add(data.buff_list[i]);
            }   

            // Takes up to three distinct team ids, in the order the ships appear. This order
            // serves as the fleet order until an order is saved.
            if (!string.IsNullOrEmpty(ArmedInfo.armed_rebel_info.ship_order))
            {
                FleetIds.AddRange(ArmedInfo.armed_rebel_info.ship_order.Split(',').Select(int.Parse));
            }
            else if (ArmedInfo.armed_rebel_ship_detail.Count > 0)
            {
                for (int i = 0;i < ArmedInfo.armed_rebel_ship_detail.Count; i++)
                {
                    int teamid = ArmedInfo.armed_rebel_ship_detail[i].team_id;
                    if (!FleetIds.Contains(teamid))
                    {
                        FleetIds.Add(teamid);
                    }

                    if (FleetIds.Count == 3)
                    {
                        break;
                    }
                }
            }

            EventCenter.Instance.StarTravelUpdate.Broadcast();
            onFinish?.Invoke();
        });
    }

    /// <summary>
    /// After a save, FleetIds is rebuilt from the server's ship_order, e.g. "2,1,3" gives [2,1,3].
    /// A non-numeric entry throws.
    /// </summary>
    public void SaveArmedRebelBattleOrder(string orderStr, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ST_SaveOrderReseult>("saveArmedRebelShipOrder", Json.ToJsonString(new object[]{ orderStr}), (data) =>
        {
            FleetIds = data.ship_order.Split(',').Select(int.Parse).ToList();
            ArmedInfo.armed_rebel_info.ship_order = data.ship_order;
            ArmedInfo.armed_rebel_ship_detail = data.armed_rebel_ship_detail;
            ArmedInfo.armed_rebel_detail = data.armed_rebel_detail;
            ArmedInfo.armed_rebel_info.ship_fight_base = data.ship_fight_base;
            EventCenter.Instance.StarTravelUpdate.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// pos is 1-based. isBattle picks which half of the reply is read (battle or random), so it
    /// must match the node type.
    /// </summary>
    public void DoArmedRebelBattle(int pos, bool isBattle, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_AtkArmedResult>("atkArmedRebel", Json.ToJsonString(new object[] { pos }), (data) =>
        {
            CurrentPos = data.pos;
            ArmedInfo.armed_rebel_ship_detail = data.armed_rebel_ship_detail;
            BuffList.Clear();
            // Each attack reply also replaces the shop inventory, since nodes can change the
            // equipment.
            Singleton<StarTravelShopInfo>.Instance.StoreInfo = data.armed_equip_list;
            for (int i = 0; i < data.buff_list.Count; i++)
            {
                BuffList.Add(data.buff_list[i]);
            }
            if (isBattle)
            {
                Uinfo.Instance.AddItem(data.battle.prize, true);
                // A battle that offers a buff is stored as a pending choice until SelectBuff
                // clears it.
                if (!string.IsNullOrEmpty(data.battle.buff_id))
                {
                    UnSelectedBuffs = new P_ST_Armed_rebel_detail()
                    {       
                         can_get_buff = data.battle.buff_id,
                         get_reward = 0,
                         pos = pos,
                    };
                }

                if (data.battle.win == 1)
                {
                    // Marks task pos as won. pos is 1-based, so the index is pos - 1.
                    ArmedInfo.armed_rebel_detail[pos - 1].finished = 1; 
                }

                // Rewards are shown only after the battle report finishes playing.
                _Battle.Instance.Show(data.battle.battle_report, () =>
                {
                    MessageManager.ShowRewards(data.battle.prize);
                });
            }
            else
            {
                if (data.random.buff_id != 0)
                {
                    if (DialogManager.IsDialogShown<_D_StarTravel>())
                    {
                        _D_StarTravel.Instance.ShowBuffAni(data.random.buff_id, pos);
                    }
                    
                    
                    MessageManager.Show(Lang.Get("获得增益"));
                }
                if (!string.IsNullOrEmpty(data.random.get_reward))
                {
                    Uinfo.Instance.AddItem(data.random.get_reward, true);
                    MessageManager.ShowRewards(data.random.get_reward);
                }
            }
            EventCenter.Instance.StarTravelMoveToNext.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Buff types 100 and 101 come from task rewards. They are not added to the local list or
    /// animated here.
    /// </summary>
    public void SelectBuff(P_ST_Buff buff, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ST_SelectBuffResult>("selectOneBuff", Json.ToJsonString(new object[] { buff.buffId, buff.id }), (data) =>
        {
            UnSelectedBuffs = null;
            CurrentPos = data.pos;
            Singleton<StarTravelShopInfo>.Instance.StoreInfo = data.armed_equip_list;
            ArmedInfo.armed_rebel_ship_detail = data.armed_rebel_ship_detail;
            // The local BuffList is only added to while the dialog is open. Otherwise it waits for
            // the next Refresh.
            if (DialogManager.IsDialogShown<_D_StarTravel>()
                && buff.type != 100
                && buff.type != 101)
            {
                BuffList.Add(buff);
                _D_StarTravel.Instance.ShowBuffAni(buff.buffId, buff.id);
            }
            EventCenter.Instance.StarTravelMoveToNext.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Once the boss is claimed, CurrentPos moves to the task count, which is the last position.
    /// </summary>
    public void GetBossReward(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<string>("getBossRewards", Json.ToJsonString(Array.Empty<object>()), (data) =>
        {
            Uinfo.Instance.AddItem(data, true);
            MessageManager.ShowRewards(data);
            CurrentPos = ArmedInfo.armed_rebel_detail.Count;
            EventCenter.Instance.StarTravelUpdate.Broadcast();
            callback?.Invoke();
        });
    }

    public P_ST_Armed_rebel_info GetUserInfo()
    {
        return ArmedInfo.armed_rebel_info;
    }

    public List<P_ST_Armed_rebel_detail> GetRebelTasksInfo()
    {
        return ArmedInfo.armed_rebel_detail;
    }

    public int GetTaskCount()
    {
        return ArmedInfo.armed_rebel_detail.Count;
    }

    /// <summary>
    /// pos is 1-based. Returns null when the list is empty, but an out-of-range pos throws.
    /// </summary>
    public P_ST_Armed_rebel_detail GetRebelTaskInfo(int pos)
    {
        if (ArmedInfo.armed_rebel_detail == null || ArmedInfo.armed_rebel_detail.Count <= 0)
        {
            return null;
        }
        return ArmedInfo.armed_rebel_detail[pos - 1];
    }

    /// <summary>
    /// Returns the first task that offers a buff (can_get_buff set) whose reward is not yet
    /// claimed, or null.
    /// </summary>
    public P_ST_Armed_rebel_detail CheckBuffSelection()
    {
        if (ArmedInfo.armed_rebel_detail == null || ArmedInfo.armed_rebel_detail.Count <= 0)
        {
            return null;
        }
        for (int i = 0;i < ArmedInfo.armed_rebel_detail.Count;i++)
        {
            P_ST_Armed_rebel_detail detail = ArmedInfo.armed_rebel_detail[i];
            if (!string.IsNullOrEmpty(detail.can_get_buff) && detail.get_reward == 0)
            {
                return detail;
            }
        }
        return null;
    }

    public List<P_ST_ShipInfo> GetShipInfoByTeamId(int teamId) 
    {  
        List<P_ST_ShipInfo> ret = new List<P_ST_ShipInfo>();
        for (int i = 0; i < ArmedInfo.armed_rebel_ship_detail.Count; i++)
        {
            P_ST_ShipInfo shipInfo = ArmedInfo.armed_rebel_ship_detail[i];
            if (shipInfo.team_id == teamId)
            {
                ret.Add(shipInfo);
            }
        }
        return ret;
    }

    /// <summary>
    /// True only if no task is finished yet; a missing task list counts as unavailable.
    /// </summary>
    public bool IsAvailable()
    {
        if (ArmedInfo.armed_rebel_detail == null)
        {
            return false;
        }
        for (int i = 0; i < ArmedInfo.armed_rebel_detail.Count; i++)
        {
            if (ArmedInfo.armed_rebel_detail[i].finished != 0)
            {
                return false;
            }
        }
        return true;
    }

    public List<P_ST_Buff> GetUserBuffList()
    {
        return BuffList;
    }

    /// <summary>
    /// Sums ship fight values; returns 0 when there are no ships.
    /// </summary>
    public int GetTeamPower()
    {
        int power = 0;
        if (ArmedInfo.armed_rebel_ship_detail == null || ArmedInfo.armed_rebel_ship_detail.Count <= 0)
        {
            return power;
        }
        for (int i = 0; i < ArmedInfo.armed_rebel_ship_detail.Count; i++)
        {
            P_ST_ShipInfo shipInfo = ArmedInfo.armed_rebel_ship_detail[i];
            power += shipInfo.fight;    
        }
        return power;

    }
    
    /// <summary>
    /// Clears fillList and then refills it; a null filter keeps every ship.
    /// </summary>
    public void FillShips(List<P_ST_ShipInfo> fillList, Func<P_ST_ShipInfo, bool> filter)
    {
        fillList.Clear();
        var ships = ArmedInfo.armed_rebel_ship_detail;
        for (int index = 0, len = ships.Count; index < len; index++)
        {
            P_ST_ShipInfo ship = ships[index];
            if (filter == null)
            {
                fillList.Add(ship);
                continue;
            }
            if (filter(ship))
            {
                fillList.Add(ship);
            }
        }
    }

}
