/*
 * Keeps a client-side cache of ship equipment grouped by owning ship id, with key 0 holding free
 * (unequipped) items, and keeps that cache in step with server calls. A full reload or a per-ship
 * load fills the dictionary. Equip, unequip, upgrade, resolve and one-click actions send an RPC;
 * in the success callback they move items between ship lists and the free list, recompute the best
 * free item per type, and broadcast change events. The best-free table, the unlocked manufacture
 * list and the sorted important-free list are derived caches that the red-point and upgrade checks
 * read, so they are rebuilt after the underlying data changes. Begin creates the string builder
 * and list that the resolve and sorted-list methods use, so it must run before them.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class ShipEquipInfo : Singleton<ShipEquipInfo>
{
    public bool IsOneClickEquipOpen
    {
        // Unlocks once the player's level reaches 40: level 39 gives false and level 40 gives
        // true.
        get { return Singleton<PlayerInfo>.Instance.Info.ulevel >= 40; }
    }
    #region dic wear ref
    #region ship equip list
    // key zero is unequipe
    private Dictionary<int, List<P_ShipEquip>> _equipDic = new Dictionary<int, List<P_ShipEquip>>();
    /// <summary>
    /// Holds the best free item for each equipment type, keyed by e_id cast to int. The best item
    /// has the highest model, and ties go to the higher enhance level derived from hid. Only
    /// RecordHightest rebuilds this table.
    /// </summary>
    private Dictionary<int, P_ShipEquip> _freeHighestE = new Dictionary<int, P_ShipEquip>(6);

    /// <summary>
    /// Reloads every item from the server and groups the items by uship_id. It then adds an empty
    /// list for each shipyard ship that has no gear, so lookups for those ships find an entry. The
    /// unlock lists and the best-free table are rebuilt before the callback runs, so the callback
    /// sees consistent derived data.
    /// </summary>
    public void RefreshAllShipEquip(Action callback)
    {
        Rpc.SendWithTouchBlocking<List<P_ShipEquip>>("getAllShipEquipInfo", null, data =>
        {
            // The cache is cleared only when the response arrives, so the old data stays readable
            // while the request is pending.
            _equipDic.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                P_ShipEquip info = data[i];
                // Items with uship_id 0 take this same path and end up in the free list under key
                // 0.
                if (!_equipDic.ContainsKey(info.uship_id))
                {
                    _equipDic.Add(info.uship_id, new List<P_ShipEquip>());
                }
                _equipDic[info.uship_id].Add(info);
            }
            for (int i = 0; i < Singleton<ShipYardInfo>.Instance.AllShips.Count; i++)
            {
                int shipId = Singleton<ShipYardInfo>.Instance.AllShips[i].ship_id;
                if (!_equipDic.ContainsKey(shipId))
                {
                    _equipDic.Add(shipId, new List<P_ShipEquip>());
                }
            }
            // 更新解锁信息
            UpdateUnlockList();
            // 记录最强的
            RecordHightest();
            // The enhance-side unlock list is refreshed along with this class's own list, so both
            // reflect the newly loaded equipment.
            Singleton<ShipEquipEnhanceInfo>.Instance.UpdateUnlockList();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Scans the free list once. The first item seen of a type is recorded. A later item of that
    /// type replaces it when its model is higher, or when the models are equal and its enhance
    /// level is higher. Example: the record is model 5 at level 3; a model 5 at level 4 replaces
    /// it, while a model 4 at level 9 does not. On a full tie the first item seen stays.
    /// </summary>
    private void RecordHightest()
    {
        _freeHighestE.Clear();
        List<P_ShipEquip> free = GetFreeEquips();
        for (int i = 0; i < free.Count; i++)
        {
            P_ShipEquip equip = free[i];
            int type = (int)equip.e_id;
            if (!_freeHighestE.ContainsKey(type))
            {
                _freeHighestE.Add(type, equip);
            }
            else
            {
                P_ShipEquip record = _freeHighestE[type];
                // 如果品质更优直接覆盖
                if (equip.model > record.model)
                {
                    _freeHighestE[type] = equip;
                }
                else
                {
                    // 品质一样, 看强化等级
                    int enhanceLv = Cfg.EquipEnhance.GetEnhanceLv(equip.hid);
                    int recordLv = Cfg.EquipEnhance.GetEnhanceLv(record.hid);

                    // The equality check is needed because this else branch is also reached when
                    // the new item's model is lower than the record's.
                    if (equip.model == record.model && enhanceLv > recordLv)
                    {
                        _freeHighestE[type] = equip;
                    }
                }
            }
        }
    }
    #endregion

    #region fleex
    /// <summary>
    /// Creates _sb and _equipsList. ResolveEquip and GetFreeEquipsResolve dereference these fields,
    /// so they need this to have run first.
    /// </summary>
    public override void Begin()
    {
        base.Begin();
        this._sb = new StringBuilder(20);
        this._equipsList = new List<P_ShipEquip>();
    }
    /// <summary>
    /// Registers event handlers. A level-up rebuilds the unlocked manufacture list. A
    /// free-equipment change marks the sorted list dirty and rebuilds it at once. Push opcode 2638
    /// triggers a full reload, whose callback broadcasts FreeEquipChange and so re-enters the dirty
    /// handler. Each call to this method adds another set of handlers.
    /// </summary>
    public void AddListenAfterRefresh()
    {
        Singleton<ShipEquipEnhanceInfo>.Instance.AddListenAfterRefresh();
        EventCenter.Instance.PlayerLvUp.AddListener(() =>
        {
            UpdateUnlockList();
        });
        EventCenter.Instance.PlayerLvUp.AddListener(() =>
        {
            UpdateUnlockList();
        });
        EventCenter.Instance.FreeEquipChange.AddListener(() =>
        {
            _isDirty = true;
            GetFreeEquipsResolve();
        });
        // 任何装备的改变都直接刷新一次
        EventCenter.Instance.AddPushListener(2638, (opcode, data) =>
        {
            RefreshAllShipEquip(() =>
            {
                EventCenter.Instance.FreeEquipChange.Broadcast();
            });
        });
    }
    #endregion
    #endregion

    public bool ContainsKey(int shipId)
    {
        return _equipDic.ContainsKey(shipId);
    }
    /// <summary>
    /// Never returns null. An unknown ship id gets a new empty list stored in the dictionary, so
    /// items added through the returned list persist in the cache.
    /// </summary>
    public List<P_ShipEquip> GetShipEquip(int shipId)
    {
        if (_equipDic.ContainsKey(shipId))
        {
            return _equipDic[shipId];
        }
        else
        {
            _equipDic.Add(shipId, new List<P_ShipEquip>());
            return _equipDic[shipId];
        }
    }

    /// <summary>
    /// Serves the cached list when the key exists, without contacting the server. An empty entry
    /// created earlier by GetShipEquip also counts as present, so no fetch happens for it.
    /// Otherwise the method fetches the ship's list, stores it, broadcasts the equipment and
    /// attribute events, and passes the data to the callback.
    /// </summary>
    public void RefreshShipEquip(int id, Action<List<P_ShipEquip>> callback)
    {
        if (_equipDic.ContainsKey(id))
        {
            if (callback != null)
            {
                callback(_equipDic[id]);
            }
        }
        else
        {
            Rpc.SendWithTouchBlocking<List<P_ShipEquip>>("getShipEquipInfo", Json.ToJsonString(id), data =>
            {
                _equipDic.Add(id, data);
                EventCenter.Instance.ShipEquipUpdata.Broadcast(0);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
                if (callback != null)
                {
                    callback(data);
                }
            });
        }
    }
    /// <summary>
    /// 这个只针对舰娘身上的装备更新, 空闲装备不管
    /// </summary>
    public void UpdateEquipGilding(P_ShipEquip info, bool sendBroadcast = true)
    {
        if (_equipDic.ContainsKey(info.uship_id))
        {
            List<P_ShipEquip> wears = _equipDic[info.uship_id];
            for (int i = 0; i < wears.Count; i++)
            {
                P_ShipEquip ship = wears[i];
                if (ship.ue_id == info.ue_id)
                {
                    ship.Clone(info);
                    return;
                }
            }
        }
    }
    #region P_Equip Mgr
    /// <summary>
    /// 优先走下面方法
    /// </summary>
    public void ReduceEquip(int ue_id)
    {
        // Searches every list, free list included, and throws when no item has this ue_id. It then
        // removes the item with a ship refresh and a broadcast.
        P_ShipEquip equip = GetShipEquipByUeId(ue_id);
        if (equip == null)
        {
            throw new Exception("cant reduce Equip ueid=" + ue_id);
        }
        ReduceEquip(equip, true, true);
    }
    /// <summary>
    /// Removes the item from its wearer's list or from the free list, depending on IsOnShip. For a
    /// worn item, it can ask the shipyard to refresh that ship, passing the id as a string; the
    /// broadcast flag has no effect in that case. For a free item, a true broadcast flag rebuilds
    /// the best-free table and fires FreeEquipChange.
    /// </summary>
    public void ReduceEquip(P_ShipEquip equip, bool refrsShip = true, bool broadcast = true)
    {
        if (equip.IsOnShip())
        {
            GetShipEquip(equip.uship_id).Remove(equip);
            if (refrsShip)
            {
                Singleton<ShipYardInfo>.Instance.RefreshSingleShipInfo(equip.uship_id + "", null);
            }
        }
        else
        {
            GetShipEquip(0).Remove(equip);
            if (broadcast)
            {
                RecordHightest();
                EventCenter.Instance.FreeEquipChange.Broadcast();
            }
        }
    }

    public void AddEquip(int id)
    {
        // Pops the pending item info that OnToObject of the response classes pushed into the Temp
        // store. When that info is missing, the method reloads the free list from the server
        // instead.
        P_ShipEquip equip = Uinfo.Instance.Temp.PopEquipInfo(id);
        if (equip != null)
        {
            AddEquip(equip, true);
        }
        else
        {
            ForceRefreshShipEquip(0, null);
        }
    }
    /// <summary>
    /// 优先走ID参数方法
    /// </summary>
    public void AddEquip(P_ShipEquip equip, bool broadcast = true)
    {
        // Appends the item to the list keyed by its current uship_id. The best-free table and the
        // event are updated only for a free item with broadcast set; a worn item is added
        // silently.
        GetShipEquip(equip.uship_id).Add(equip);
        if (!equip.IsOnShip() && broadcast)
        {
            RecordHightest();
            EventCenter.Instance.FreeEquipChange.Broadcast();
        }
    }
    #endregion

    #region Api
    /// <summary>
    /// r_equip is the item currently in the slot, and 0 is sent when the slot is empty. The server
    /// arguments are slot, shipId, the incoming ue_id and the replaced ue_id. Local moves happen
    /// only after success. On error the whole cache is reloaded, then the message is shown and the
    /// upgrade dialog closes when the player acknowledges it.
    /// </summary>
    public void PutOnEquip(int shipId, int slot, P_ShipEquip equip, P_ShipEquip r_equip, Action callback = null)
    {
        int r_ue_id;
        if (r_equip == null)
        {
            r_ue_id = 0;
        }
        else
        {
            r_ue_id = r_equip.ue_id;
        }
        Rpc.SendWithTouchBlocking<P_ShipInfo>("putOnEquip", Json.ToJsonString(slot, shipId, equip.ue_id, r_ue_id),
            data =>
            {
                // 把被替换的装备放空闲队列
                if (r_equip != null)
                {
                    // The item is removed from its current ship's list before uship_id is reset.
                    // Swapping these steps would make later lookups use key 0 instead of the old
                    // owner.
                    _equipDic[r_equip.uship_id].Remove(r_equip);
                    r_equip.uship_id = 0;
                    r_equip.uship_slot = 0;
                    GetShipEquip(0).Add(r_equip);
                }

                // 换入的装备
                _equipDic[equip.uship_id].Remove(equip);
                equip.uship_id = shipId;
                equip.uship_slot = slot;
                GetShipEquip(shipId).Add(equip);

                RecordHightest();
                // The ship info returned by the server updates the ship's attributes before the
                // events fire, so listeners read the new values.
                Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data, true);
                EventCenter.Instance.FreeEquipChange.Broadcast();
                EventCenter.Instance.ShipEquipUpdata.Broadcast(0);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
                if (callback != null)
                {
                    callback();
                }
            }, error =>
            {
                // 报错的时候重新拉取全部装备
                RefreshAllShipEquip(() =>
                {
                    EventCenter.Instance.FreeEquipChange.Broadcast();
                    Alert.Ok(Lang.TranslateJsonString(error, false)).
                        SetCallback(DialogManager.CloseDialog<_D_ShipEquipUpgrade>);
                });
            });
    }
    /// <summary>
    /// After the server succeeds, moves the item from its wearer's list to the free list with the
    /// slot zeroed. It then rebuilds the best-free table and applies the returned ship info. As
    /// above, Remove has to run while uship_id still names the wearer.
    /// </summary>
    public void TakeOffEquip(P_ShipEquip equip, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ShipInfo>("takeOffEquip", Json.ToJsonString(equip.ue_id), data =>
        {
            GetShipEquip(equip.uship_id).Remove(equip);
            equip.uship_id = 0;
            equip.uship_slot = 0;
            GetShipEquip(0).Add(equip);
            RecordHightest();
            Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data, true);
            EventCenter.Instance.ShipEquipUpdata.Broadcast(0);
            EventCenter.Instance.FreeEquipChange.Broadcast();
            EventCenter.Instance.ShipAttributeChanged.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Joins the ue_ids with commas: ids 11, 12 and 13 give "11,12,13", and an empty list gives an
    /// empty string. After success, each item moves to the free list in the same way as a single
    /// take-off.
    /// </summary>
    public void TakeOffEquipGroup(int shipId, List<P_ShipEquip> equips, Action callback = null)
    {
        // 都到空闲去
        string eqIds = string.Empty;
        for (int i = 0; i < equips.Count; i++)
        {
            eqIds += equips[i].ue_id.ToString();
            if (i < equips.Count - 1)
            {
                eqIds += ",";
            }
        }
        Rpc.SendWithTouchBlocking<P_ShipInfo>("takeOffEquipGroup", Json.ToJsonString(shipId, eqIds),
            data =>
            {
                for (int i = 0; i < equips.Count; i++)
                {
                    P_ShipEquip at = equips[i];
                    GetShipEquip(at.uship_id).Remove(at);
                    at.uship_id = 0;
                    at.uship_slot = 0;
                    GetShipEquip(0).Add(at);
                }
                RecordHightest();
                Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data, true);
                EventCenter.Instance.ShipEquipUpdata.Broadcast(0);
                EventCenter.Instance.FreeEquipChange.Broadcast();
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
                if (callback != null)
                {
                    callback();
                }
            });
    }

    #region faseed resolve
    /// <summary>
    /// Creates the selection list lazily with capacity 6. ResolveEquip reads the field directly and
    /// expects this method to have created it.
    /// </summary>
    public List<P_ShipEquip> GetResolveList()
    {
        if (_resolveList == null)
        {
            _resolveList = new List<P_ShipEquip>(6);
        }
        return _resolveList;
    }
    private List<P_ShipEquip> _resolveList;

    /// <summary>
    /// Writes the selected ue_ids into _sb as a comma list and clears the selection before sending.
    /// If the response has no get_items, the method returns without touching the cache. Otherwise
    /// it adds the items to the bag, re-splits _sb to remove each id from the free list, rebuilds
    /// the best-free table, calls ac, and broadcasts. The callback relies on _sb still holding this
    /// request's ids.
    /// </summary>
    public void ResolveEquip(Action<P_ResolveItem> ac)
    {
        if (_resolveList.Count == 0)
        {
            return;
        }
        _sb.Length = 0;
        _sb.Append(_resolveList[0].ue_id);
        for (int i = 1; i < _resolveList.Count; i++)
        {
            _sb.Append(',');
            _sb.Append(_resolveList[i].ue_id);
        }
        _resolveList.Clear();
        Rpc.SendWithTouchBlocking<P_ResolveItem>("resolveEquip", Json.ToJsonString(this._sb.ToString()), data =>
        {
            if (string.IsNullOrEmpty(data.get_items))
            {
                return;
            }
            Uinfo.Instance.AddItem(data.get_items, true, false);
            // Example: "5,9" splits into "5" and "9", and each is parsed and looked up in the free
            // list only, under key 0.
            string[] ids = this._sb.ToString().Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                P_ShipEquip el = GetShipEquip(0, int.Parse(ids[i]));
                GetShipEquip(0).Remove(el);
            }
            RecordHightest();
            if (ac != null)
            {
                ac(data);
            }
            EventCenter.Instance.FreeEquipChange.Broadcast();
        });
    }
    /// <summary>
    /// Response shape for a build. OnToObject runs after deserialization and pushes each non-empty
    /// returned item into the Temp store, where AddEquip(int) later pops it by id.
    /// </summary>
    private class FastBuildEquip : IProtocolPostprocess
    {
        public P_ShipEquip[] get_equips;
        public string get_items;
        public string need_items;
        public void OnToObject()
        {
            if (get_equips != null && Uinfo.Instance != null)
            {
                for (int i = 0; i < get_equips.Length; i++)
                {
                    P_ShipEquip eq = get_equips[i];
                    if (!(eq.IsEmpty()))
                    {
                        Uinfo.Instance.Temp.PushEquipInfo(eq);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Response shape for resolving. The cost and gain strings use the item|count format, and
    /// returned items are stashed in the Temp store the same way.
    /// </summary>
    public class P_ResolveItem : IProtocolPostprocess
    {
        /// <summary>
        /// 格式: item_id|item_count_delta,#,item_id|item_count_delta
        /// </summary>
        public string cost_items;
        /// <summary>
        /// 格式同上
        /// </summary>
        public string get_items;

        public P_ShipEquip[] get_equips;
        public void OnToObject()
        {
            if (get_equips != null && Uinfo.Instance != null)
            {
                for (int i = 0; i < get_equips.Length; i++)
                {
                    P_ShipEquip eq = get_equips[i];
                    if (!(eq.IsEmpty()))
                    {
                        Uinfo.Instance.Temp.PushEquipInfo(eq);
                    }
                }
            }
        }
    }
    #endregion
    #region 新手功能补偿
    /// <summary>
    /// 这个是新手功能强制刷新
    /// </summary>
    public void ForceRefreshShipEquip(int id, Action<List<P_ShipEquip>> callback = null)
    {
        Rpc.SendWithTouchBlocking<List<P_ShipEquip>>("getShipEquipInfo", Json.ToJsonString(id), data =>
        {
            if (_equipDic.ContainsKey(id))
            {
                _equipDic[id] = data;
            }
            else
            {
                _equipDic.Add(id, data);
            }
            RecordHightest();
            if(id == 0)
            {
                EventCenter.Instance.FreeEquipChange.Broadcast();
            }
            EventCenter.Instance.ShipNewEquip.Broadcast(id);
            if (callback != null)
            {
                callback(data);
            }
        });
    }
    #endregion

    /// <summary>
    /// Returns the free items for which CheckEquipImportant is true, sorted. The list is rebuilt
    /// only when _isDirty is set, and the same list instance is returned each time.
    /// </summary>
    public List<P_ShipEquip> GetFreeEquipsResolve()
    {
        if (_isDirty)
        {
            _equipsList.Clear();
            List<P_ShipEquip> free = GetFreeEquips();
            SaveLockInfo save = Singleton<SaveLockInfo>.Instance;
            for (int i = 0; i < free.Count; i++)
            {
                if (save.CheckEquipImportant(free[i].id))
                {
                    _equipsList.Add(free[i]);
                }
            }
            SortOrder();
            _isDirty = false;
        }
        return _equipsList;
    }
    // 排序先品质, 再Model, 再id
    private void SortOrder()
    {
        // Orders items by ascending configured quality first. Within the same quality, equal
        // models sort by ascending id, and otherwise by descending model. Example: quality 2 comes
        // before quality 3; at equal quality, model 5 comes before model 4; at equal model, id 7
        // comes before id 9.
        _equipsList.Sort((a, b) =>
        {
            int aqua = Cfg.Equip.GetEquipQua(a.id);
            int bqua = Cfg.Equip.GetEquipQua(b.id);
            if (aqua != bqua)
            {
                return aqua - bqua;
            }
            if (a.model == b.model)
            {
                return a.id - b.id;
            }
            else
            {
                return b.model - a.model;
            }
        });
    }

    /// <summary>
    /// 获取空闲的装备
    /// </summary>
    public List<P_ShipEquip> GetFreeEquips()
    {
        // Ensures key 0 exists and returns the live free list, so callers can add to it or clear
        // it directly.
        if (!_equipDic.ContainsKey(0))
        {
            _equipDic.Add(0, new List<P_ShipEquip>());
        }
        return _equipDic[0];
    }
    /// <summary>
    /// Counts free items that match both the type and the model. Returns 0 when the free list has
    /// not been created yet, and does not create it.
    /// </summary>
    public int GetFreeShipEquipCount(EquipType type, int model)
    {
        if (_equipDic.ContainsKey(0))
        {
            List<P_ShipEquip> equips = _equipDic[0];
            int count = 0;
            for (int i = 0; i < equips.Count; i++)
            {
                if (equips[i].e_id == type && equips[i].model == model)
                {
                    ++count;
                }
            }
            return count;
        }
        return 0;
    }
    #region single Equip get
    /// <summary>
    /// Walks every key, including 0, and returns the first item with a matching ue_id, or null when
    /// there is none.
    /// </summary>
    public P_ShipEquip GetShipEquipByUeId(int ue_id)
    {
        P_ShipEquip equip;
        foreach (var item in _equipDic.Keys)
        {
            equip = GetShipEquip(item, ue_id);
            if (equip != null)
            {
                return equip;
            }
        }
        return null;
    }
    /// <summary>
    /// 返回装备信息
    /// </summary>
    public P_ShipEquip GetShipEquip(int ship_id, int ue_id)
    {
        if (_equipDic.ContainsKey(ship_id))
        {
            List<P_ShipEquip> wears = _equipDic[ship_id];
            for (int i = 0; i < wears.Count; i++)
            {
                P_ShipEquip eq = wears[i];
                if (eq.ue_id == ue_id)
                {
                    return eq;
                }
            }
        }
        return null;
    }
    #endregion

    #region ShipItemHandler
    /// <summary>
    /// Decides whether a ship shows a red point. Each unlocked slot from 1 to openNum is checked: a
    /// filled slot counts when a better free item exists or the item can be upgraded; an empty slot
    /// counts when a free item of the slot's type exists or a white item can be built. Example:
    /// openNum 3 checks slots 1, 2 and 3, and the first hit returns true.
    /// </summary>
    public bool ShipItemEquipsRedPoint(int shipid)
    {
        // 视为没穿装备
        if (!_equipDic.ContainsKey(shipid))
        {
            _equipDic.Add(shipid, new List<P_ShipEquip>());
        }
        if (!_equipDic.ContainsKey(0))
        {
            _equipDic.Add(0, new List<P_ShipEquip>());
        }
        List<P_ShipEquip> equips = _equipDic[shipid];
        _tempSearch.Clear();
        for (int i = equips.Count - 1; i >= 0; i--)
        {
            // Keyed by slot, so each slot may hold at most one item; a second item in the same
            // slot would make Add throw.
            _tempSearch.Add(equips[i].uship_slot, equips[i]);
        }
        // The number of open slots depends on the ship's current level from the shipyard.
        int openNum = Cfg.Equip.UnlockEquipSlotNum(shipid, Singleton<ShipYardInfo>.Instance.GetShipLv(shipid));
        for (int i = 0; i < openNum; i++)
        {
            //遍历解锁的装备槽
            int slot = i + 1;
            P_ShipEquip wear;
            _tempSearch.TryGetValue(slot, out wear);
            if (wear != null)
            {
                if (HaveHigherFreeEquip(wear.id, wear.hid))
                {
                    return true;
                }
                if (CanUpgrade(wear))
                {
                    return true;
                }
            }
            else
            {
                EquipType type = Cfg.Ship.GetEquipTypeBySlot(shipid, slot);
                if (HaveFreeEquip(type))
                {
                    return true;
                }
                if (CanBuildWhite(shipid, slot))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Walks the slots in the same way as ShipItemEquipsRedPoint but checks only for better or
    /// available free items, skipping the upgrade and build checks.
    /// </summary>
    public bool CanSwitchBetter(int shipid)
    {
        // 视为没穿装备
        if (!_equipDic.ContainsKey(shipid))
        {
            _equipDic.Add(shipid, new List<P_ShipEquip>());
        }
        if (!_equipDic.ContainsKey(0))
        {
            _equipDic.Add(0, new List<P_ShipEquip>());
        }
        List<P_ShipEquip> equips = _equipDic[shipid];
        _tempSearch.Clear();
        for (int i = equips.Count - 1; i >= 0; i--)
        {
            _tempSearch.Add(equips[i].uship_slot, equips[i]);
        }
        int openNum = Cfg.Equip.UnlockEquipSlotNum(shipid, Singleton<ShipYardInfo>.Instance.GetShipLv(shipid));
        for (int i = 0; i < openNum; i++)
        {
            //遍历解锁的装备槽
            int slot = i + 1;
            P_ShipEquip wear;
            _tempSearch.TryGetValue(slot, out wear);
            if (wear != null)
            {
                if (HaveHigherFreeEquip(wear.id, wear.hid))
                {
                    return true;
                }
            }
            else
            {
                EquipType type = Cfg.Ship.GetEquipTypeBySlot(shipid, slot);
                if (HaveFreeEquip(type))
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region common
    public bool ShipEquipTypeCanMake(EquipType type)
    {
        // True when at least one unlocked recipe of this type has enough materials, with resources
        // excluded by the default flag.
        return GetHighestQuaCanMake(type) != null;
    }
    public bool MakeShipEquipMatEnough(int eid, bool judgeRes)
    {
        cfg_manufactory data = Cfg.ShipEquip.GetData(eid);
        return MatEnough(data.NeedItem, judgeRes);
    }

    /// <summary>
    /// Throws on a null or empty string; otherwise it parses the string into items and checks them.
    /// </summary>
    public bool MatEnough(String needitem, bool judgeRes)
    {
        if (string.IsNullOrEmpty(needitem))
        {
            throw new Exception("MakeShipEquip need Mat should not empty");
        }
        P_Item[] items = GlobalUtils.ParseItem(needitem);
        return MatEnough(items, judgeRes);
    }
    /// <summary>
    /// Each needed item must be covered by the bag count; when judgeRes is false, items that
    /// DataItem.IsRes reports as resources are skipped. An empty array returns true. Example: a
    /// need of 10 with 9 in the bag gives false.
    /// </summary>
    public bool MatEnough(P_Item[] needitem, bool judgeRes = true)
    {
        for (int i = 0; i < needitem.Length; i++)
        {
            if (judgeRes || !DataItem.IsRes(needitem[i].id))
            {
                long cur = Singleton<BagInfo>.Instance.GetItemCount(needitem[i].id);
                if (needitem[i].count > cur)
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// 考虑材料外, 白装不显示红点提示
    /// </summary>
    public bool NeedShowCanMakeRemind(int eid)
    {
        // Quality 1 recipes never show the reminder. Other recipes check materials while ignoring
        // resources.
        if (Cfg.ShipEquip.GetData(eid).quality == 1)
        {
            return false;
        }
        return MakeShipEquipMatEnough(eid, false);
    }
    #region upgrade
    /// <summary>
    /// 判断是否满足升级条件
    /// </summary>
    public bool CheckUpgradeConditionMeet(int id, int hid)
    {
        if(string.IsNullOrEmpty(UpgradeConditionFailMsg(id, hid)))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns an empty string when the upgrade is allowed and a localized reason otherwise. For
    /// model 6, it checks in order: the type can be enhanced, the player meets the unlock level,
    /// the item is not at max level, and the enhance feature is open. For other models, it checks
    /// the quality cap and then the use level of the next tier. The first failing check decides the
    /// message.
    /// </summary>
    public string UpgradeConditionFailMsg(int eid, int hid)
    {
        cfg_equip eq = Cfg.Equip.GetEquipData(eid);
        int model = eq.model;
        if (model == 6)
        {
            if (!Cfg.EquipEnhance.EquipCanEnhance(eid))
            {
                return Lang.Get("该类型装备不能强化");
            }
            int lv = Cfg.EquipEnhance.GetEidUnlockLv(eid);
            if (Singleton<PlayerInfo>.Instance.Info.ulevel < lv)
            {
                return Lang.Get("指挥官{0}级解锁强化", lv);
            }
            if (Cfg.EquipEnhance.IsMaxLv(hid))
            {
                return Lang.Get("该装备已强化至满级");
            }
            if (!Singleton<ShipEquipEnhanceInfo>.Instance.OpenFunc())
            {
                int season = Singleton<ServerStateList>.Instance.SeasonInfo.season_match_count;
                return Lang.Get("赛季开启5次后开启强化功能, 当前为{0}", season);
            }
        }
        else
        {
            // MaxQua returns 5 only when the season is inactive, so model 5 items are blocked from
            // upgrading only in that state.
            if (model == 5 && model == this.MaxQua())
            {
                return Lang.Get("跨服阶段开启后可升级紫装");
            }
            cfg_equip data = Cfg.Equip.GetNextEquipData(eq);
            int lv = Cfg.ShipEquip.GetData(data.id).uselv;
            if (Singleton<PlayerInfo>.Instance.Info.ulevel < lv)
            {
                return Lang.Get("指挥官{0}级解锁该装备升级", lv);
            }
        }
        return string.Empty;
    }
    public bool CanUpgrade(P_ShipEquip equip)
    {
        return CanUpgrade(equip.id, equip.hid);
    }
    /// <summary>
    /// Resolves the slot's equipment type for this ship, then applies the type-based build check.
    /// </summary>
    public bool CanBuildWhite(int shipId, int slot)
    {
        EquipType type = Cfg.Ship.GetEquipTypeBySlot(shipId, slot);
        return CanBuildWhite(type);
    }

    /// <summary>
    /// Checks the player level against the recipe's use level first, then the completion of mission
    /// 380. Returns an empty string when both pass.
    /// </summary>
    public string BuildWhiteConditionFailMsg(int eid)
    {
        int lv = Cfg.ShipEquip.GetData(eid).uselv;
        if (Singleton<PlayerInfo>.Instance.Info.ulevel < lv)
        {
            return Lang.Get("指挥官{0}级解锁该装备打造", lv);
        }
        if (!Singleton<MissionInfo>.Instance.IsMissionFinished(380))
        {
            return Lang.Get("需完成打造任务");
        }
        return string.Empty;
    }

    public bool CanBuildWhite(EquipType equipType)
    {
        // Uses the quality 1 equipment id of the type. The build also needs enough materials,
        // resources included.
        int eid = Cfg.Equip.GetEquipEid(equipType, 1);
        if (!string.IsNullOrEmpty(BuildWhiteConditionFailMsg(eid)))
        {
            return false;
        }
        return MakeShipEquipMatEnough(eid, true);
    }
    /// <summary>
    /// Runs the condition check first. Quality 6 items then need enhance materials; other items
    /// need the materials for the recipe of the same type at the next quality.
    /// </summary>
    public bool CanUpgrade(int eid, int hid)
    {
        if (!CheckUpgradeConditionMeet(eid, hid))
        {
            return false;
        }

        int qua = Cfg.Equip.GetEquipQua(eid);
        if (qua == 6)
        {
            return Singleton<ShipEquipEnhanceInfo>.Instance.EquipEnhanceMatEnough(eid, hid);
        }
        EquipType type = Cfg.Equip.GetEquipData(eid).equipType;
        cfg_equip nextEquip = Cfg.Equip.GetEquipData(type, qua + 1);
        return MakeShipEquipMatEnough(nextEquip.id, true);
    }
    #endregion
    #region make
    /// <summary>
    /// 立即更新下
    /// </summary>
    private void UpdateUnlockList()
    {
        _unlockMake.Clear();
        List<cfg_manufactory> l = Cfg.ShipEquip.GetData();
        int playerLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].uselv <= playerLv && l[i].quality <= MaxQua())
            {
                _unlockMake.Add(l[i]);
            }
        }
        EventCenter.Instance.ShipEquipUnlockListChange.Broadcast();
    }

    public int MaxQua()
    {
        // An active season raises the quality cap from 5 to 6.
        if (Singleton<ServerStateList>.Instance.SeasonActive)
        {
            return 6;
        }
        else
        {
            return 5;
        }
    }

    public List<cfg_manufactory> UnlockList()
    {
        return _unlockMake;
    }
    // 返回指定等级解锁的装备
    public cfg_manufactory GetUnlockByLv(int lv)
    {
        // Returns the first recipe in config order whose use level equals lv exactly and whose
        // quality is within the cap, or null.
        List<cfg_manufactory> l = Cfg.ShipEquip.GetData();
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].uselv == lv && l[i].quality <= MaxQua())
            {
                return l[i];
            }
        }
        return null;
    }
    private readonly List<cfg_manufactory> _preShow = new List<cfg_manufactory>(2);
    /// <summary>
    /// Scans recipes from the end and collects those that are visible but not yet usable, that is
    /// showlv ≤ level &lt; uselv, within the cap. After the first hit, at most three more entries
    /// are examined: with a hit at index 20, indices 19, 18 and 17 are checked and the loop breaks
    /// at 16. The shared list is reused and overwritten on each call.
    /// </summary>
    public List<cfg_manufactory> GetPreUnlock()
    {
        _preShow.Clear();
        int playerLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        List<cfg_manufactory> l = Cfg.ShipEquip.GetData();
        int count = 0;
        for (int i = l.Count - 1; i >= 0; i--)
        {
            cfg_manufactory data = l[i];
            if (_preShow.Count >= 1)
            {
                ++count;
                if (count > 3)
                {
                    break;
                }
            }
            if (playerLv >= data.showlv && playerLv < data.uselv && l[i].quality <= MaxQua())
            {
                _preShow.Add(data);
            }
        }
        return _preShow;
    }
    // 根据类型获取该装备最高的解锁装备
    public cfg_manufactory GetHighestQuaUnlock(EquipType type, bool canBeNull = false)
    {
        // Returns the last unlocked recipe of the type. When none exists, it returns null if
        // canBeNull is set and throws otherwise.
        List<cfg_manufactory> unlocks = UnlockList();
        for (int i = unlocks.Count - 1; i >= 0; i--)
        {
            if (unlocks[i].equipType == type)
            {
                return unlocks[i];
            }
        }
        if (canBeNull)
        {
            return null;
        }
        throw new Exception("shipequipfactory can't make equip type=" + type);
    }
    public cfg_manufactory GetHighestQuaInFactory(EquipType type, bool canBeNull = false)
    {
        // 查找已解锁
        cfg_manufactory result = GetHighestQuaUnlock(type, true);
        // Falls back to the preview list when nothing of this type is unlocked yet.
        if (result != null)
        {
            return result;
        }
        // 查找预展示
        List<cfg_manufactory> infactory = GetPreUnlock();
        for (int i = 0; i < infactory.Count; i++)
        {
            if (infactory[i].equipType == type)
            {
                return infactory[i];
            }
        }
        if (canBeNull)
        {
            return null;
        }
        throw new Exception("shipequipfactory can't make equip type=" + type);
    }
    // 返回解锁种类的最强装备
    public cfg_manufactory GetHighestQuaCanMake(EquipType type, bool res = false)
    {
        // Returns the last unlocked recipe of the type whose materials are enough, or null.
        List<cfg_manufactory> unlocks = UnlockList();
        for (int i = unlocks.Count - 1; i >= 0; i--)
        {
            if (unlocks[i].equipType == type && MakeShipEquipMatEnough(unlocks[i].eid, res))
            {
                return unlocks[i];
            }
        }
        return null;
    }
    // 返回解锁种类的最强装备
    public cfg_manufactory GetHighestQuaMake(EquipType type, P_ShipEquip p_Ship)
    {
        // Takes the last unlocked recipe of the type. It returns that recipe only if no free item
        // already has the same type and model, and the given item is not of that same type and
        // model; otherwise it returns null.
        List<cfg_manufactory> unlocks = UnlockList();
        cfg_manufactory data = null;
        //先找到最大的品质
        for (int i = unlocks.Count - 1; i >= 0; i--)
        {
            if (unlocks[i].equipType == type)
            {
                data = unlocks[i];
                break;
            }
        }
        //如果当前的装备比最大品质还小就返回null
        if (data != null && CompareEquip(data) && CompareSelfEquip(type, p_Ship, data))
        {
            return data;
        }
        return null;
    }
    private bool CompareSelfEquip(EquipType type, P_ShipEquip p_Ship, cfg_manufactory data)
    {
        if (p_Ship == null)
        {
            return true;
        }
        // Example: a worn model 4 item of the same type with a model 5 recipe gives true; a worn
        // model 5 item gives false.
        return !(p_Ship.e_id == type && p_Ship.model == Cfg.Equip.GetEquipData(data.eid).model);

    }
    private bool CompareEquip(cfg_manufactory data)
    {
        int model = Cfg.Equip.GetEquipData(data.eid).model;
        EquipType type = data.equipType;
        List<P_ShipEquip> frees = GetShipEquip(0);
        for (int i = 0; i < frees.Count; i++)
        {
            if (frees[i].model == model && frees[i].e_id == type)
            {
                return false;
            }
        }
        return true;

    }
    public void OneClickPutOnEquip(int shipId, Action callback = null, Action errorCallback = null)
    {
        // The server picks the equipment. On success, the free list and the ship's list are
        // cleared and refilled with the returned lists, so references to these list instances see
        // the new contents. Errors are only forwarded to errorCallback, and the cache is left as
        // it was.
        Rpc.SendWithTouchBlocking<P_OneClickPutOnEquip>("oneClickPutOnEquip", Json.ToJsonString(shipId), data =>
        {
            Singleton<ShipYardInfo>.Instance.ModifyShipAttri(data.ship_info, true);
            GetShipEquip(0).Clear();
            for (int i = 0; i < data.equip_list_free.Count; i++)
            {
                GetShipEquip(0).Add(data.equip_list_free[i]);
            }
            GetShipEquip(data.ship_info.ship_id).Clear();
            for (int i = 0; i < data.equip_list_ship.Count; i++)
            {
                GetShipEquip(data.ship_info.ship_id).Add(data.equip_list_ship[i]);
            }
            RecordHightest();
            EventCenter.Instance.FreeEquipChange.Broadcast();
            EventCenter.Instance.ShipEquipUpdata.Broadcast(0);
            EventCenter.Instance.ShipAttributeChanged.Broadcast();
            if (callback != null)
            {
                callback();
            }
        }, err =>
        {
            if (errorCallback != null)
            {
                errorCallback();
            }
        });
    }

    public class P_OneClickPutOnEquip
    {
        public P_ShipInfo ship_info;
        public List<P_ShipEquip> equip_list_ship;
        public List<P_ShipEquip> equip_list_free;
    }

    public bool HaveHigherFreeEquip(P_ShipEquip equip)
    {
        return HaveHigherFreeEquip(equip.id, equip.hid);
    }
    public bool HaveFreeEquip(EquipType equipType)
    {
        return _freeHighestE.ContainsKey((int)equipType);
    }
    /// <summary>
    /// Looks up the best free item for this item's configured type. Returns true when that item's
    /// model is higher, or when both are model 6 and the free one has a higher enhance level. Equal
    /// models below 6 never count. Example: a current model 4 with a best free model 5 gives true.
    /// </summary>
    private bool HaveHigherFreeEquip(int eid, int hid)
    {
        cfg_equip curEquip = Cfg.Equip.GetEquipData(eid);
        int cqua = curEquip.model;
        int type = curEquip.type;
        if (!_freeHighestE.ContainsKey(type))
        {
            return false;
        }
        P_ShipEquip equip = _freeHighestE[type];
        if (equip.model > cqua)
        {
            return true;
        }
        else if (cqua == 6 && equip.model == 6)
        {
            int curEnhance = Cfg.EquipEnhance.GetEnhanceLv(hid);
            if (Cfg.EquipEnhance.GetEnhanceLv(equip.hid) > curEnhance)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    #endregion

    #region RpcUpgradeEquip
    /// <summary>
    /// 装备品质升级, 提取这个方法, 因为新手改造里需要用到, 品质升级
    /// </summary>
    public void EquipUpgrade(P_ShipEquip costEquip, int hid, int shipid, int slot, Action callback = null)
    {
        int needUe;
        if (costEquip == null)
        {
            needUe = 0;
        }
        else
        {
            needUe = costEquip.ue_id;
        }
        Rpc.SendWithTouchBlocking<P_EquipUpgrade>("equipUpgrade", Json.ToJsonString(needUe, slot, shipid, hid), data =>
        {
            ItemHelper.AddItem(data.need_item, false, false, false);
            if (costEquip != null)
            {
                ReduceEquip(costEquip, false);
            }
            AddEquip(data.equip_detail);
            Singleton<ShipYardInfo>.Instance.DetectTechCloneCondUpdate("100", new P_TechCloneDetectCondition() { ship_id = shipid, qua = data.equip_detail.model, oldQua = costEquip == null ? 0 : costEquip.model });
            Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_detail, true);
            EventCenter.Instance.ShipEquipUpdata.Broadcast(0);
            EventCenter.Instance.ShipAttributeChanged.Broadcast();
            EventCenter.Instance.EquipUpgrade.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }
    private class P_EquipUpgrade
    {
        public P_ShipInfo ship_detail;
        public P_ShipEquip equip_detail;
        public string need_item;
    }
    #endregion
    // 缓存字典, 用来查找已经穿戴的装备
    private Dictionary<int, P_ShipEquip> _tempSearch = new Dictionary<int, P_ShipEquip>(9);
    private List<cfg_manufactory> _unlockMake = new List<cfg_manufactory>(10);
    #endregion
    #region ShipEquip fleex
    private List<P_ShipEquip> _equipsList;
    private StringBuilder _sb;
    #endregion
    /// <summary>
    /// Starts true so the first call to GetFreeEquipsResolve builds the list.
    /// </summary>
    private bool _isDirty = true;
}
