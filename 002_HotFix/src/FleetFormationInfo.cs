/*
 * Stores each team's formation, meaning its sect and page, keyed by team id, loaded and updated
 * through blocking RPCs. It also builds the six slot views shown for a team. GetAllFleetFrameInfo
 * creates the dictionary, and lookups and SetFleetFrame use it directly, so a load must run first.
 * Slot building merges the stored formation with the team's ship seats from ShipYardInfo, captain
 * links and radar data, swapping slots 1 and 2. Ship moves and order changes go to the server
 * first; ShipYardInfo then updates its caches and events are broadcast.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 舰队阵型管理器
/// </summary>
public class FleetFrameInfo : Singleton<FleetFrameInfo>
{
    /// <summary>
    /// Server push code; any push received on it reloads every team's formation.
    /// </summary>
    private const int FleetFramePushOpcode = 2637;

    //TeamId -> Info
    private Dictionary<int, P_FleetFrame> _dicFrame;
    public Dictionary<int, P_FleetFrame> DicFrame
    {
        get
        {
            return _dicFrame;
        }
    }

    /// <summary>
    /// Registers the push listener that reloads formations; the payload is ignored.
    /// </summary>
    public void AddListenAfterRefresh()
    {
        EventCenter.Instance.AddPushListener(FleetFramePushOpcode, (int opcode, string data) =>
        {
            GetAllFleetFrameInfo();
        });
    }

    public void Refresh(Action callback)
    {
        GetAllFleetFrameInfo(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 获取阵型信息
    /// </summary>
    public void GetAllFleetFrameInfo(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<List<P_FleetFrame>>("getShipTacticInfo"
            , null
            , (List<P_FleetFrame> data) =>
            {
                // The dictionary is created lazily on the first reply. It is cleared on every
                // reload, so teams missing from the reply are dropped.
                if (_dicFrame == null)
                {
                    _dicFrame = new Dictionary<int, P_FleetFrame>();
                }
                _dicFrame.Clear();
                for (int i = 0; i < data.Count; i++)
                {
                    _dicFrame.Add(data[i].team_id, data[i]);
                }
                EventCenter.Instance.FleetFrameUpdate.Broadcast();

                if (callback != null)
                {
                    callback();
                }
            }
            , null);
    }

    /// <summary>
    /// 设置阵型
    /// </summary>
    public void SetFleetFrame(int sectId, int page, int teamId, Action<P_FleetFrame> callback = null)
    {
        // Sends the sect, page and team. The returned formation is inserted or overwritten under
        // its team_id before FleetFrameUpdate fires.
        Rpc.SendWithTouchBlocking<P_FleetFrame>("setShipTactic"
            , Json.ToJsonString(sectId, page, teamId)
            , (P_FleetFrame data) =>
            {
                if (_dicFrame.ContainsKey(data.team_id))
                {
                    _dicFrame[data.team_id] = data;
                }
                else
                {
                    _dicFrame.Add(data.team_id, data);
                }
                EventCenter.Instance.FleetFrameUpdate.Broadcast();
                if (callback != null)
                {
                    callback(data);
                }

            }
            , null);
    }

    /// <summary>
    /// 当前队伍的阵型信息
    /// </summary>
    public P_FleetFrame GetFrameInfoByTeamId(int teamId)
    {
        if (_dicFrame.ContainsKey(teamId))
        {
            return _dicFrame[teamId];
        }
        return null;
    }

    /// <summary>
    /// 当前队伍的船位信息
    /// teamId：当前队伍
    /// 前排与后排对调
    /// </summary>
    public List<P_FleetFrameSlot> GetFrameSlotInfoByTeamId(int teamId)
    {
        List<P_FleetFrameSlot> slotList = new List<P_FleetFrameSlot>();

        var fleetFrame = GetFrameInfoByTeamId(teamId);
        // Always six slots, built whether or not the team has a formation.
        for(int i = 0; i < 6; i++)
        {
            int slot = i + 1;
            // Slots 1 and 2 swap places: i=0 gives slot 2, i=1 gives slot 1, and i=2..5 give slots
            // 3..6.
            slot = (slot == 1 || slot == 2) ? (3 - slot) : slot;
            slotList.Add(new P_FleetFrameSlot() { slot = slot });
            if (fleetFrame != null)
            {
                slotList[i].page = fleetFrame.tactic_type;
                slotList[i].sect = fleetFrame.sect;
                // Each slot's formation data comes from the sect config for the stored page and
                // that slot number.
                slotList[i].sectData = Cfg.CaptSect.GetSectDataById(fleetFrame.sect).GetSectDataBySlot(fleetFrame.tactic_type, slot);
            }
        }

        // The list comes from a pool and is released before returning, so only values copied out
        // of it survive.
        var slotShipInfo = Singleton<ShipYardInfo>.Instance.FillShipsFromTeam(teamId, ListPool<P_ShipInfo>.Get(), null);
        slotShipInfo.Sort((P_ShipInfo a, P_ShipInfo b) =>
         {
             // The sort key uses the same swap, so seq_battle 1 and 2 sort as 2 and 1 and later
             // seats keep their order.
             int aOrder = a.seq_battle < 3 ? 3 - a.seq_battle : a.seq_battle;
             int bOrder = b.seq_battle < 3 ? 3 - b.seq_battle : b.seq_battle;
             return aOrder - bOrder;
         });

        for (int i = 0; i < slotShipInfo.Count; i++)
        {
            var info = slotShipInfo[i];
            // Maps a seat to its entry in slotList: seq 2 gives index 0, seq 1 gives index 1, and
            // seq k of 3 or more gives index k-1. Each ship therefore lands on the entry whose
            // slot number equals its seat.
            int index = (info.seq_battle == 1 || info.seq_battle == 2) ? (2 - info.seq_battle) : (info.seq_battle - 1);
            var item = slotList[index];
            item.slot = info.seq_battle;
            item.ship_id = info.ship_id;

            // The captain id is filled only when the ship has a captain; otherwise it stays 0.
            if (Singleton<CaptainInfo>.Instance.ShipToCaptain.ContainsKey(info.ship_id))
            {
                item.captain_id = Singleton<CaptainInfo>.Instance.ShipToCaptain[info.ship_id];
            }

            // The radar id is set only when the ship has radar data.
            var radarInfo = Singleton<RadarInfo>.Instance.GetShipRadarInfo(info.ship_id);
            if (radarInfo != null)
            {
                item.radar_uid = radarInfo.id;
            }
        }

        ListPool<P_ShipInfo>.Release(slotShipInfo);
        return slotList;
    }

    /// <summary>
    /// 将船只从当前船位，移动到本阵型船位
    /// </summary>
    public void PutOnShipOnFrame(P_FleetFrameSlot slotInfo, int teamId, int shipId, int replaceShipId, Action<P_FleetFrameShipChange> callback = null)
    {
        // Sends the sect, page, both ship ids, the team and the slot, in that order.
        Rpc.SendWithTouchBlocking<P_FleetFrameShipChange>("putShipOnTactic"
            , Json.ToJsonString(slotInfo.sect, slotInfo.page, shipId, replaceShipId, teamId, slotInfo.slot)
            , (P_FleetFrameShipChange data) =>
            {
                // Swaps the two ships' positions locally, then rechecks attributes for each ship
                // returned in new_infos.
                Singleton<ShipYardInfo>.Instance.Switch2PosOfShips(replaceShipId, shipId, teamId);
                for (int i = 0, len = data.new_infos.Count; i < len; i++)
                {
                    var item = data.new_infos[i];
                    Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(item, true);
                }

                //移除模块
                Singleton<ShipYardInfo>.Instance.CalculateEquipWhenSwitchShips(shipId, replaceShipId, 1);

                EventCenter.Instance.ShipTakeDownAllParts.Broadcast();
                // The ship cache is rebuilt after the equipment recalculation and parts event, so
                // it reflects the moved modules.
                Singleton<ShipYardInfo>.Instance.RebuildCacheShips();

                EventCenter.Instance.ChangeFleetAtk.Broadcast();

                if (callback != null)
                {
                    callback(data);
                }
            }
            , null);
    }

    /// <summary>
    /// 交换舰船出战顺序
    /// </summary>
    public void ChangeShipAttackSeq(int selectShipId, int targetShipId, int targetIndex, int teamId, Action callback)
    {
        // The reply carries nothing. The team's ship list is refetched, and the callback runs only
        // after that refresh completes.
        Rpc.SendWithTouchBlocking<P_None>("changeShipAttackSeq"
            , Json.ToJsonString(selectShipId, targetShipId, targetIndex)
            , (P_None data) =>
            {
                Singleton<ShipYardInfo>.Instance.RefreshShipInfoList(teamId.ToString(), () =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }, true);
            }
            , null);
    }
}

#region 数据结构

//翻页的阵型信息
public class P_FleetFrame
{
    public int tactic_type;//页码，转换为战列位置时，会颠倒
    public int sect;
    public int team_id;
}

//前端用的阵型船位信息
public class P_FleetFrameSlot
{
    public int ship_id;
    public int page;//基于sect，选择哪个页码
    public int sect;//基于sect，选择哪个阵型
    public int captain_id;//船长ID
    public int radar_uid;//雷达外挂
    public int slot;
    public cfg_captain_sect.CidAndRid sectData; //当前船位设置的阵型信息
}

//交换船位的信息
public class P_FleetFrameShipChange
{
    public int new_id;
    public int replace_id;
    public List<P_ShipInfo> new_infos;
}

#endregion
