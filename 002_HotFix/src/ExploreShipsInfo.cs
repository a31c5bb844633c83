/*
 * Keeps the client copy of the mining-ship slots and the castle repair ships, and sends the server
 * calls that change them. GetAllShipsForMine loads the slot list, the repair list and the daily
 * repair time, indexes slots by index_pos in _mineSlotDic, and then runs
 * RefreshExploreShipsStatus. That pass gives each slot a status and an end time from the fleet
 * lists of WorldFleetInfo and the ship yard. The slot objects are shared by _mineSlots and
 * _mineSlotDic, so the put-on, put-off and replace calls edit them in place and then broadcast
 * MineShipRefresh. The event-driven status passes exist only once AddListenAfterRefresh has
 * registered them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ExploreShipsInfo : Singleton<ExploreShipsInfo>
{
     
    /// <summary>
    /// Assigned only through the MineSlots and MineShips setters, which run in the
    /// getAllShipsForMine reply; until then it is null, so MineSlots, MineShips, IsMineShip and
    /// CurrentMineSlotCount need that reply first.
    /// </summary>
    List<P_ExploreShip> _mineSlots;  

    /// <summary>
    /// Building 26 finishing construction (only once its level reaches the open level) or becoming
    /// active reloads everything from the server. Fleet, mine, repair, loading, unlock and shipyard
    /// events only rerun the local status pass. Push 2650 overwrites DayLeftRepairTime with the
    /// pushed text parsed by int.Parse, which throws on non-numeric data.
    /// </summary>
    public void AddListenAfterRefresh()
    {
        EventCenter.Instance.ConstructingFinish.AddListener((team_info) =>
        {
            int lv = Uinfo.Instance.Building.GetBuildingLv(26);
            int needLv = Uinfo.Instance.StarMeeting.GetOpenLv(1);
            if (team_info.building_pos == 26 && lv >= needLv)
            {
                GetAllShipsForMine(null);
            }
        });

        EventCenter.Instance.OnBuildingActive.AddListener((buildingPos) =>
        {
            if (buildingPos == 26)
            {
                GetAllShipsForMine(null);
            }
        });


        EventCenter.Instance.FleetActionChange_OnPush.AddListener(fa =>
        {
            // Only fleet actions with these four b_type values trigger a status pass; any other
            // type is ignored.
            if (fa.b_type == 3 ||
                fa.b_type == 4 ||
                fa.b_type == 22 ||
                fa.b_type == 21)
            {
                //刷新一下矿船传过去的状态
                Singleton<ExploreShipsInfo>.Instance.RefreshExploreShipsStatus();
            }
        });

        EventCenter.Instance.MineShipRefresh.AddListener((pos) =>
        {
            RefreshExploreShipsStatus();
        });

        EventCenter.Instance.RepairShipRefresh.AddListener(RefreshExploreShipsStatus);

        EventCenter.Instance.FleetBackBase.AddListener((id, type) =>
        {
            // Only fleets of type 3 or 21 returning to base trigger a status pass.
            if (type == 3 || type == 21)
                RefreshExploreShipsStatus();
        });

        EventCenter.Instance.LoadingFinish.AddListener(RefreshExploreShipsStatus);
        EventCenter.Instance.MineSlotUnlock.AddListener(RefreshExploreShipsStatus);
        EventCenter.Instance.ShipYardRefresh.AddListener(RefreshExploreShipsStatus);

        EventCenter.Instance.AddPushListener(2650, (opcode, data) =>
        {
            DayLeftRepairTime = int.Parse(data);
        });
        
    }

    public List<P_ExploreShip> MineSlots
    {
        get
        {
            // Builds a new list sorted by index_pos on every read, so changes to the returned list
            // are not kept; the slot objects inside it are the shared ones.
            return
                _mineSlots.OrderBy(ship => ship.index_pos)
                    .ToList();
        }
        private set { _mineSlots = value; }
    }

    public List<P_ExploreShip> MineShips
    {
        get
        {
            // Same as MineSlots but leaves out empty slots with ship_id 0; for example, slots 1, 2
            // and 3 holding ships 5, 0 and 8 give two entries. Its setter also writes _mineSlots.
            return
                _mineSlots.Where(slot => slot.ship_id != 0)
                    .OrderBy(ship => ship.index_pos)
                    .ToList();
        }
        private set { _mineSlots = value; }
    }

    List<P_RepairingShip> _repairingShips;
    /// <summary>
    /// 正在修复的舰船列表
    /// </summary>
    public List<P_RepairingShip> RepairingShips
    {
        get
        {
            return _repairingShips;
        }
        private set
        {
            _repairingShips = value;
        }
    }

    /// <summary>
    /// 当前开放的矿船栏数目
    /// </summary>
    public int CurrentMineSlotCount
    {
        // Counts every slot the server sent, empty or not.
        get { return MineSlots.Count; }
    }

    /// <summary>
    /// 距离明天定时刷新的剩余时间
    /// </summary>
    public int DayLeftRepairTime { get; private set; }


    /// <summary>
    /// Upper bound of the status pass: slots with an index_pos outside 1 to 6 never get a status
    /// there.
    /// </summary>
    public readonly int MaxExploreSlotCount = 6;

    public bool IsMineShip(int shipid)
    {
        // Linear scan of the raw slot list; passing 0 returns true whenever any slot is empty.
        for (int i = 0; i < _mineSlots.Count; i++)
        {
            var ship = _mineSlots[i];
            if (ship.ship_id == shipid)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Filled with the same P_ExploreShip objects as _mineSlots, so GetSlotShip hands out the
    /// objects that MineSlots lists.
    /// </summary>
    Dictionary<int, P_ExploreShip> _mineSlotDic = new Dictionary<int, P_ExploreShip>(6);  
    public void GetAllShipsForMine(Action callback = null)
    {
        // In the reply, the lists are stored first, then the index is rebuilt and statuses are
        // recomputed; the callback runs last, so it sees fresh statuses.
        Rpc.SendWithTouchBlocking<P_MineFleet>("getAllShipsForMine", null, (data) =>
        {
            MineSlots = data.all_gatherships;
            RepairingShips = data.all_repair_ships;
            DayLeftRepairTime = data.day_repair_castle_left_ts;


            var ships = data.all_gatherships;
            _mineSlotDic.Clear();
            for (int i = 0; i < ships.Count; i++)
            {
                var index_pos = ships[i].index_pos;
                // A repeated index_pos throws inside the reply handler after MineSlots and
                // RepairingShips were already replaced. The index is left partly built, and the
                // status pass and the callback are skipped.
                if (_mineSlotDic.ContainsKey(index_pos))
                {
                    throw new Exception("repeat index_pos in getAllShipsForMine->all_gatherships");
                }
                _mineSlotDic[index_pos] = ships[i];
            }

            RefreshExploreShipsStatus();

            if (callback != null)
                callback.Invoke();
        });
    }

    public P_ExploreShip GetSlotShip(int index_pos)
    {
        P_ExploreShip ship;
        // Returns null for an unknown index_pos, including before the first load, while the
        // dictionary is empty.
        if (_mineSlotDic.TryGetValue(index_pos, out ship))
            return ship;
        return null;
    }

    /// <summary>
    /// 判断是否有可用的空闲栏位
    /// </summary>
    /// <returns></returns>
    public bool HasFreeMinePos()
    {
        int lv = Uinfo.Instance.Building.GetBuildingLv(26);
        //空闲是基于已解锁的栏位,不再限制已解锁的数目

        int needLv = Uinfo.Instance.StarMeeting.GetOpenLv(1);
        // Below the open level of building 26 there is never a free slot, whatever the slot list
        // holds.
        if (lv < needLv)
            return false;

        // True when at least one unlocked slot is empty: 4 slots with 3 ships gives true, and 4
        // slots with 4 ships gives false.
        return CurrentMineSlotCount > MineShips.Count;
    }


    /// <summary>
    /// 刷新矿船状态
    /// </summary>
    public void RefreshExploreShipsStatus()
    {
        // The three id lists come from ListPool and are all released after the loop; none of them
        // is kept past this method.
        List<int> collectingShipIds = ListPool<int>.Get();
        List<int> repairingShipIds = ListPool<int>.Get();
        List<int> exploreShipIds = ListPool<int>.Get();
        GetCollectingShips(collectingShipIds);
        GetExploreShips(exploreShipIds);
        GetRepairingShips(repairingShipIds);
        
        // Maps a ship id to the end time of its explore action; read below to fill end_ts.
        var exploreShips = Singleton<WorldFleetInfo>.Instance.GetExploreShipAction();
        // Walks slot numbers 1 to 6 rather than the slot list, so a missing number is skipped when
        // GetSlotShip returns null.
        for (int i = 1, imax = MaxExploreSlotCount; i <= imax; ++i)
        {
            var mineSlot = GetSlotShip(i);
            if (mineSlot != null)
            {
                var shipId = mineSlot.ship_id;
                if (shipId == 0)
                {
                    mineSlot.status = ExploreShipState.None;
                }
                else
                {
                    bool isCollecting = collectingShipIds.Contains(shipId);
                    bool isRepairing = repairingShipIds.Contains(shipId);
                    bool isExploring = exploreShipIds.Contains(shipId);

                    // Checks run in a fixed priority: collecting, then repairing, then flying,
                    // then the ship yard state. A ship found in both the collecting and the
                    // explore lists ends up Collecting.
                    if (isCollecting)
                    {
                        mineSlot.status = ExploreShipState.Collecting;
                    }
                    else if (isRepairing)
                    {
                        mineSlot.status = ExploreShipState.Repairing;
                    }
                    else if (isExploring)
                    {
                        mineSlot.status = ExploreShipState.Flying;
                    }
                    else
                    {
                        // A ship unknown to the ship yard counts as None even though the slot
                        // holds its id; in_attack 17 or 19 maps to Exploring, and anything else to
                        // Free.
                        var shipInfo = Uinfo.Instance.ShipYard.FindShip(shipId);
                        if (shipInfo == null)
                        {
                            mineSlot.status = ExploreShipState.None;
                        }
                        else if (shipInfo.in_attack == 17
                            ||
                            shipInfo.in_attack == 19)
                        {
                            mineSlot.status = ExploreShipState.Exploring;
                        } 
                        else
                        {
                            mineSlot.status = ExploreShipState.Free;
                        }
                    }

                    // end_ts is reset to 0 for ships without an explore action, so an earlier end
                    // time does not stay on the slot.
                    if (exploreShips.ContainsKey(shipId))
                    {
                        mineSlot.end_ts = exploreShips[shipId];
                    }
                    else 
                    {
                        mineSlot.end_ts = 0;
                    }
                }
            }
        }


        ListPool<int>.Release(collectingShipIds);
        ListPool<int>.Release(repairingShipIds);
        ListPool<int>.Release(exploreShipIds);

        // Broadcast only after every slot is updated and the pooled lists are returned, so
        // listeners read a finished pass.
        EventCenter.Instance.RefreshExploreShipStatus.Broadcast();
    }

    public void GetMineResInfo(int planetId, Action<P_ResHarvest> callback)
    {
        Rpc.Send<P_ResHarvest>("getResCollectInfo", Json.ToJsonString(planetId), (res) =>
        {
            // Stamps the reply with the server time at receipt before handing it to the callback.
            res.check_time = TimeManager.ServerTimestamp;
            if (callback != null)
                callback(res);

        });
    }

    public void GiveUpMine(int planetId, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("giveUpResCastle", Json.ToJsonString(planetId), (data) =>
        {
            if (callback != null)
                callback();

        });
    }

    private class AtkResCost
    {
        public string cost;
        public int battle_id;
    }

    public void AtkMine(int planetId, int shipId, Action callback)
    {
        Rpc.SendWithTouchBlocking<AtkResCost>("doAtkCastleRes", Json.ToJsonString(planetId, shipId),(data) =>
        {
            // The cost string of the reply is applied through AddAndReduceItem with nothing to
            // add.
            ItemHelper.AddAndReduceItem("", data.cost);
            if (callback != null)
                callback();
        });
    }

    public P_ExploreShip FindMineShip(int shipid)
    {
        // Each read of MineSlots builds a fresh sorted list; the first match in index_pos order is
        // returned, and 0 finds the first empty slot.
        for (int i = 0; i < MineSlots.Count; i++)
        {
            if (MineSlots[i].ship_id == shipid)
            {
                return MineSlots[i];
            }
        }
        return null;
    }

    void GetCollectingShips(List<int> shipIds)
    {
        // Parses the comma-separated id string from WorldFleetInfo. A null or empty string leaves
        // the list unchanged, and any part that is not an int makes int.Parse throw. Ids are
        // appended, so callers pass an empty list.
        var shipIdsStr = Singleton<WorldFleetInfo>.Instance.GetCollectingShipIds();
        if (string.IsNullOrEmpty(shipIdsStr))
            return ;

        var arr = shipIdsStr.Split(',');
        for (int i = 0; i < arr.Length; i++)
        {
            shipIds.Add(int.Parse(arr[i]));
        }
    }

    void GetRepairingShips(List<int> shipIds)
    {
        // Same parsing as GetCollectingShips, applied to the repairing id string.
        var shipIdsStr = Singleton<WorldFleetInfo>.Instance.GetRepairingShipIds();
        if (string.IsNullOrEmpty(shipIdsStr))
            return;

        var arr = shipIdsStr.Split(',');
        for (int i = 0; i < arr.Length; i++)
        {
            shipIds.Add(int.Parse(arr[i]));
        }

    }

    void GetExploreShips(List<int> shipIds)
    {
        
        // Adds single-ship fleets whose ship belongs to a mining team in the ship yard. Fleets
        // with no ids, several ids or a ship missing from the ship yard are skipped.
        var fleets = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetAction();
        for (int i = 0; i < fleets.Count; i++)
        {
            var piece = fleets[i];
            //NOTE: 这里有坑，下面如果shipidStr有多个id，那么必定不是采矿编队，也不是修复编队
            var shipidStr = piece.ship_ids;
            if (string.IsNullOrEmpty(shipidStr) || shipidStr.Split(',').Length > 1)
                continue;
            
            
            int shipid = int.Parse(shipidStr);
            var shipInfo = Uinfo.Instance.ShipYard.FindShip(shipid);
            if (shipInfo == null)
                continue;
            if(FleetIds.IsMineFleet(shipInfo.team_id))
                shipIds.Add(shipid);
        }
    }

    public bool IsMineShipWorking(int shipid)
    {
        // This check and the two after it rebuild their id list from WorldFleetInfo instead of
        // reading the slot status, so they do not depend on a status pass having run.
        List<int> collectingShipIds = ListPool<int>.Get();
        GetCollectingShips(collectingShipIds);
        bool isCollecting = collectingShipIds.Contains(shipid);
        ListPool<int>.Release(collectingShipIds);
        return isCollecting;
    }

    public bool IsShipRepairing(int shipid)
    {
        List<int> repairingShipIds = ListPool<int>.Get();
        GetRepairingShips(repairingShipIds);
        bool isRepairing = repairingShipIds.Contains(shipid);
        ListPool<int>.Release(repairingShipIds);
        return isRepairing;
    }

    public bool IsExploreShip(int shipid)
    {
        List<int> exploreShipIds = ListPool<int>.Get();
        GetExploreShips(exploreShipIds);
        bool isExploring = exploreShipIds.Contains(shipid);
        ListPool<int>.Release(exploreShipIds);
        return isExploring;
    }

    public void ReplaceMineShip(P_ExploreShip replacedMineShip, int newShipid, int removeEquip = 0, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ReplaceMineShip>("replaceShipForMine", Json.ToJsonString(replacedMineShip.index_pos, newShipid, removeEquip), (data) =>
        {
            List<P_ShipInfo> changedShips = new List<P_ShipInfo>(2);
            // Old and new ship details are each optional in the reply; only the ones present go to
            // CheckShipAttrChange.
            if (data.old_ship_detail != null)
                changedShips.Add(data.old_ship_detail);
            if (data.new_ship_detail != null)
                changedShips.Add(data.new_ship_detail);

            Uinfo.Instance.ShipYard.CheckShipAttrChange(changedShips, 0);
            Uinfo.Instance.ShipYard.RebuildCacheShips();
            // Runs before ship_id is overwritten below, so the slot's old ship id is still passed
            // as the ship being switched out.
            Uinfo.Instance.ShipYard.CalculateEquipWhenSwitchShips(newShipid, replacedMineShip.ship_id, removeEquip);

            // Editing the shared slot object updates MineSlots and GetSlotShip together; the
            // MineShipRefresh broadcast then triggers the status pass through the listener from
            // AddListenAfterRefresh.
            replacedMineShip.ship_id = newShipid;
            if (removeEquip == 1)
            {
                EventCenter.Instance.ShipTakeDownAllParts.Broadcast();
            }
            EventCenter.Instance.MineShipRefresh.Broadcast(replacedMineShip.index_pos);

            if (callback != null)
                callback();
        });
    }

    public void PutOnMineShip(P_ExploreShip replacedMineShip, int shipid, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ReplaceMineShip>("pickShipUpForMine", Json.ToJsonString(replacedMineShip.index_pos, shipid, 0), data =>
        {
            if (data.new_ship_detail != null)
            {
                Uinfo.Instance.ShipYard.UpdateShipInfo(data.new_ship_detail.ship_id, data.new_ship_detail);
            }

            Uinfo.Instance.ShipYard.RebuildCacheShips();
            // 0 is passed as the outgoing ship because the slot was empty.
            Uinfo.Instance.ShipYard.CalculateEquipWhenSwitchShips(shipid, 0, 0);

            replacedMineShip.ship_id = shipid;
            //立即刷新一下状态
            replacedMineShip.status = ExploreShipState.Free;

            EventCenter.Instance.MineShipRefresh.Broadcast(replacedMineShip.index_pos);

            if (callback != null)
                callback();
        });
    }

    public void PutOffMineShip(P_ExploreShip replacedMineShip, int removeEquip = 0, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ReplaceMineShip>("takeShipDownForMine", Json.ToJsonString(replacedMineShip.index_pos, removeEquip),
            data =>
        {
            if (data.old_ship_detail != null)
            {
                Uinfo.Instance.ShipYard.CheckSingleShipAttrChange(data.old_ship_detail, false);
                Uinfo.Instance.ShipYard.UpdateShipInfo(data.old_ship_detail.ship_id, data.old_ship_detail);
            }

            Uinfo.Instance.ShipYard.RebuildCacheShips();
            // Same order as ReplaceMineShip: the slot's current ship id is passed as the outgoing
            // ship before it is cleared to 0.
            Uinfo.Instance.ShipYard.CalculateEquipWhenSwitchShips(0, replacedMineShip.ship_id, removeEquip);

            replacedMineShip.ship_id = 0;
            //立即刷新一下状态
            replacedMineShip.status = ExploreShipState.None;
            if (removeEquip == 1)
            {
                EventCenter.Instance.ShipTakeDownAllParts.Broadcast();
            }
            EventCenter.Instance.MineShipRefresh.Broadcast(replacedMineShip.index_pos);

            if (callback != null)
                callback();
        });
    }

    public void SendTeamToRepairCastle(P_ExploreShip slotShip, P_WorldUnitInfo planetInfo, int repairTime, Action callback)
    {
        Rpc.SendWithTouchBlocking<int>("sendTeamToRepairCastleCrystal", Json.ToJsonString(planetInfo.planet_id, planetInfo.land_lv, slotShip.ship_id, repairTime),
            data =>
        {
            //扣除氪晶
            Uinfo.Instance.AddItem(ItemId.Crystal, -data, false);

            // The reply value is the crystal amount removed above; RepairShipRefresh also reruns
            // the status pass.
            EventCenter.Instance.RepairShipRefresh.Broadcast();

            if (callback != null)
                callback();
        });
    }


    class P_RepairCastle
    {
        public string get_items;
        public string cost_item;
    }
    public void RevertCastleRepairShip(P_RepairTeamInfo teamInfo, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_RepairCastle>("revertCastleCrystalRepairTeam",
            Json.ToJsonString(teamInfo.team_id, teamInfo.castle_id, teamInfo.ship_id), data =>
            {
                // Rewards are added and shown only when the reply lists some.
                if (!string.IsNullOrEmpty(data.get_items))
                    Uinfo.Instance.AddItemAndShow(data.get_items);
                EventCenter.Instance.RepairShipRefresh.Broadcast();

                if (callback != null)
                    callback();
            });
    }

    public void GetCastleRepairReward(P_RepairTeamInfo teamInfo, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_RepairCastle>("getCastleCrystalRepairReward",
            Json.ToJsonString(teamInfo.team_id, teamInfo.castle_id, teamInfo.ship_id), data =>
            {
                if (!string.IsNullOrEmpty(data.get_items))
                    Uinfo.Instance.AddItemAndShow(data.get_items);
                 
                EventCenter.Instance.RepairShipRefresh.Broadcast();
                if (callback != null)
                    callback();
            });
    }

    public void SpeedUpCastleRepair(P_RepairTeamInfo teamInfo,  Action callback = null)
    {
        int goldCost = Cfg.DataNpcCastleOutput.GetCastleCrystalData(teamInfo.castle_lv).repair_need_gold;
        // Minutes left are rounded up and the price is repair_need_gold times those minutes over
        // 60. For example, 125 seconds left gives 3 minutes, and a cost of 120 gives 120 * 3 / 60
        // = 6. Integer division drops fractions, so 1 minute at a cost of 50 gives 0.
        int timeLeft = (int) Math.Ceiling((teamInfo.end_ts - TimeManager.ServerTimestamp)/60.0f);
        int realNeedGold = goldCost * timeLeft/60;
        var alert = Alert.YesNo(Lang.Get("是否消耗氪晶*{0}使修复立即完成", realNeedGold));
        alert.SetYesCallback(() =>
        {
            // The dialog is closed first; if the gold count is too low, the method returns without
            // sending the request.
            alert.Close();
            if (
                !ItemHelper.IsCountEnoughWithFalseHandle(ItemId.Gold,
                    realNeedGold))
            {
                return;
            }
            Rpc.SendWithTouchBlocking<P_RepairCastle>("accCastleCrystalRepair",
                Json.ToJsonString(teamInfo.team_id, teamInfo.castle_id, teamInfo.ship_id), data =>
                {
                    // The cost is applied first and the rewards second; RepairShipRefresh then
                    // triggers the status pass.
                    Uinfo.Instance.AddItem(data.cost_item, false, false);
                    Uinfo.Instance.AddItemAndShow(data.get_items);
                    EventCenter.Instance.RepairShipRefresh.Broadcast();
                    if (callback != null)
                        callback();
                });                
        });
    }

    public bool CheckMineOpen()
    {
        // Shows an alert and returns false while building 26 is inactive.
        if (!Uinfo.Instance.Building.IsBuildingActive(26))
        {
            Alert.Ok(string.Format(Lang.Get("请先解锁 {0}"), Lang.Get("星际议会")));
            return false;
        }
        return true;
    }
}
