/*
 * Keeps the client bag: a list and id map of held items, per-tab lists for the bag UI, and a list
 * of items with expiry timestamps. Refresh rebuilds everything from the server, and AddItem or
 * AddItemWithoutBroadCast keep the three collections in step as counts cross zero. GetItemCount is
 * the common count lookup, sending certain low ids to resource or player data and reporting
 * expired time-limited items as 0. Push listeners registered in OnRequestBagFinish add items or
 * update expiry times, and a scheduled event rebroadcasts UpdatePlayerItem when an expiry time is
 * reached.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class P_UseItem {
    public string cost_items;
    public string get_items;
    public List<P_get_items_detail> get_items_detail;
}

public class P_get_items_detail {
    public int itemid;
    public List<P_ParticleM> particle_matrix_info;
    public int count;
}

public class P_UnlockShip : IProtocolPostprocess {
    //图纸解锁舰船
    //解锁后get_ships里面有解出来的舰船
    //图纸数量减少
    public List<P_ShipInfo> get_ships;

    /// <summary>
    /// Queues each non-empty ship from get_ships on Uinfo.Instance.Temp.
    /// </summary>
    public void OnToObject() {
        foreach (var ship in get_ships)
            if (ship.IsEmpty() == false)
                Uinfo.Instance.Temp.PushShipInfo(ship);
    }
}

/// <summary>
/// Expiry record for a time-limited item; Id and Num expose itemid and count through IItemData.
/// </summary>
public class P_LimitTsItems : IItemData {
    public int itemid;
    public int limit_ts;
    public int count;

    public int Id {
        get { return itemid; }
    }

    public int Num {
        get { return count; }
    }

    /// <summary>
    /// Getter-only auto-property that is never assigned, so it always reads 0.
    /// </summary>
    public int Extra { get; }
}

[Serializable]
public class BagInfo : Singleton<BagInfo> {
    /// <summary>
    /// Replaced wholesale by ProcessLimitTsItems; _limitItemIds mirrors its ids for a quick
    /// membership test.
    /// </summary>
    private List<P_LimitTsItems> _limitTsItems;

    /// <summary>
    /// bagList and bagDic hold the same P_ItemInBag objects, so a count change through either is
    /// seen by both.
    /// </summary>
    private List<P_ItemInBag> bagList = new List<P_ItemInBag>();
    private Dictionary<int, P_ItemInBag> bagDic = new Dictionary<int, P_ItemInBag>();
    /// <summary>
    /// Per-tab lists handed out live by GetListByTab, so later adds and removes show up in lists
    /// callers already hold.
    /// </summary>
    private Dictionary<BagTab, List<P_ItemInBag>> _dic = new Dictionary<BagTab, List<P_ItemInBag>>(3);
    private HashSet<int> _limitItemIds = new HashSet<int>();
    public bool Tab1BtnShowRed { get; set; }

    /// <summary>
    /// Replaces the bag with the server list, rebuilds the id map and tab lists, loads expiry data,
    /// then asks the player object for head-frame and chat-title data before the callback.
    /// </summary>
    public void Refresh(Action callback) {
        Rpc.Send<P_Bag>("getBagAllInfo",
            null,
            (data) => {
                bagList = data.item;
                if (bagList == null)
                    bagList = new List<P_ItemInBag>();
                _dic.Clear();
                bagDic.Clear();
                for (int i = 0, len = bagList.Count; i < len; i++) {
                    var item = bagList[i];
                    AddItemToDic(item);
                    // Dictionary.Add throws on a repeated key, so each itemid is expected only
                    // once in the server list.
                    bagDic.Add(item.itemid, item);
                }

                ProcessLimitTsItems(data.limit_ts_items);
                Uinfo.Instance.Player.GetHeadFrameInfo(null);
                Uinfo.Instance.Player.RefreshChatTitles(null);
                if (callback != null)
                    callback();
            },
            null, true);
    }

    /// <summary>
    /// A timestamp of 0 means no expiry; otherwise the item is expired once server time reaches it.
    /// </summary>
    private bool IsOverTime(long ts) {
        var now = TimeManager.ServerTimestamp;
        return ts <= now && ts != 0L;
    }

    public void OnRequestBagFinish() {
        EventCenter.Instance.AddPushListener(2031, PushAddItem);
        EventCenter.Instance.AddPushListener(2160, PushAddItemAndShow);
        EventCenter.Instance.AddPushListener(2147, PushItemTsChange);
    }

    /// <summary>
    /// Creates and stores an empty list for an unseen tab so the caller never gets null.
    /// </summary>
    public List<P_ItemInBag> GetListByTab(BagTab tab) {
        if (!_dic.ContainsKey(tab)) _dic[tab] = new List<P_ItemInBag>();
        return _dic[tab];
    }

    /// <summary>
    /// Items whose tab is Undefined (not shown in the bag) are kept out of the tab lists.
    /// </summary>
    void AddItemToDic(P_ItemInBag item) {
        var tab = GetTabByData(item.itemid);
        if (tab != BagTab.Undefined) {
            if (!_dic.ContainsKey(tab)) _dic[tab] = new List<P_ItemInBag>(30);
            _dic[tab].Add(item);
        }
    }

    public bool CanReformShipInBagTab1() {
        List<P_ItemInBag> list = Uinfo.Instance.Bag.GetListByTab(BagTab.Parts);
        for (int i = 0; i < list.Count; i++) {
            P_ItemInBag item = list[i];
            int shipId;
            // TryGetValue leaves shipId at 0 when the item maps to no ship, and that 0 is still
            // passed to CanUpgradeShipModel.
            Cfg.Ship.ItemRefShip.TryGetValue(item.itemid, out shipId);
            if (Singleton<ShipYardInfo>.Instance.CanUpgradeShipModel(shipId, item)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 背包里的拼图碎片
    /// </summary>
    public bool CanComposeShipInBagTab1() {
        List<P_ItemInBag> list = Uinfo.Instance.Bag.GetListByTab(BagTab.Parts);
        foreach (var item in list) {
            if (Singleton<ShipYardInfo>.Instance.CanComposeShip(item.itemid, item.count)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns held ids in the 2001–2999 range with positive count, sorted by quality then id; e.g.
    /// 2005 q2, 2003 q1 and 2001 q2 give 2003, 2001, 2005.
    /// </summary>
    public List<int> GetAllGraphList() {
        List<int> list = new List<int>();
        for (int i = 0, len = bagList.Count; i < len; i++) {
            P_ItemInBag item = bagList[i];
            if (IsGraph(item.itemid) && item.count > 0) {
                list.Add(item.itemid);
            }
        }
        if (list.Count > 0) {
            list.Sort((a, b) => {
                int atype = Cfg.Item.GetItemQua(a);
                int btype = Cfg.Item.GetItemQua(b);
                if (atype == btype) {
                    return a-b;
                }
                return atype - btype;
            });
        }
        return list;
    }

    void RemoveItemFromDic(P_ItemInBag item) {
        var tab = GetTabByData(item.itemid);
        if (tab != BagTab.Undefined) {
            if (!_dic.ContainsKey(tab)) return;
            _dic[tab].Remove(item);
        }
    }

    /// <summary>
    /// Only when item 13014 is held does this ask the server for a time limit; a future time
    /// schedules a player refresh one second later, skipped if the same event is already queued.
    /// </summary>
    public void CheckHeadFrame() {
        var item = GetItem(13014);
        if (item != null && item.count > 0) {
            Rpc.Send<int>("getHeadFrameTimeLimit",
                null,
                (ts) => {
                    if (ts > TimeManager.ServerTimestamp) {
                        if (!UpdateManager.Instance.ContainEvent(ts + 1, RefreshHeadFrame))
                            UpdateManager.Instance.AddEvent(ts + 1, RefreshHeadFrame);
                    }
                }, null, true);
        }
    }

    /// <summary>
    /// Push handler: the payload is a JSON list of expiry records handed to ItemHelper.SetLimitTs.
    /// </summary>
    public void PushItemTsChange(int opcode, string data) {
        var dic = JsonMapper.ToObject<List<P_LimitTsItems>>(data);
        ItemHelper.SetLimitTs(dic);
    }

    private void RefreshHeadFrame() {
        Uinfo.Instance.Player.Refresh(null);
    }

    /// <summary>
    /// The payload is an item string that is added through Uinfo; empty payloads are ignored.
    /// </summary>
    public void PushAddItem(int opcode, string data) {
        var items = data;
        if (!string.IsNullOrEmpty(items)) {
            Uinfo.Instance.AddItem(items, true, false);
        }
    }

    public void PushAddItemAndShow(int opcode, string data) {
        PushAddItem(opcode, data);
        if (!string.IsNullOrEmpty(data)) MessageManager.ShowRewards(data);
    }

    public bool IsGraph(int itemId) {
        return itemId > 2000 && itemId < 3000;
    }

    /// <summary>
    /// Filters held ids in the same range by exact quality, then sorts by count descending and id
    /// ascending; e.g. 2001×5, 2003×5 and 2010×9 give 2010, 2001, 2003.
    /// </summary>
    public List<P_ItemInBag> GetAllKindsGraph(int graQua) {
        List<P_ItemInBag> list = new List<P_ItemInBag>();
        for (int i = 0, len = bagList.Count; i < len; i++) {
            P_ItemInBag item = bagList[i];
            if (IsGraph(item.itemid) && graQua == Cfg.Item.GetItemData(item.itemid).qua && item.count > 0) {
                list.Add(item);
            }
        }
        if (list.Count > 0) {
            list.Sort(delegate (P_ItemInBag a, P_ItemInBag b) {
                if (a.count != b.count) return b.count - a.count;
                else return a.itemid - b.itemid;
            });
        }
        return list;
    }

    /// <summary>
    /// 服务器没有发空包，用这个方法集中控制使用道具时是否有数量
    /// </summary>
    public P_ItemInBag GetItem(int itemId) {
        P_ItemInBag pItem;
        bagDic.TryGetValue(itemId, out pItem);
        return pItem;
    }

    /// <summary>
    /// Changes the count, then broadcasts the item update, plus a parts event carrying the delta
    /// for items of the Parts type.
    /// </summary>
    public void AddItem(int id, int count, bool replace = false) {
        AddItemWithoutBroadCast(id, count, replace);
        EventCenter.Instance.UpdatePlayerItem.Broadcast();
        if (Cfg.Item.GetItemType(id, false) == ItemType.Parts)
            EventCenter.Instance.UpdatePlayerShipParts.Broadcast(id, count);
    }

    /// <summary>
    /// Rejects ids 10, 100 and 400 with exceptions naming the call to use instead. For item 30006 a
    /// zero or positive change is refused with a message once 100 are held. A missing entry is
    /// created at 0 and added to the list and map. A count going from 0 to positive enters its tab
    /// list; going from positive to exactly 0 leaves the list, map and tab list. E.g. holding 3 and
    /// adding -3 removes the entry and sets the detached object's count to 0.
    /// </summary>
    public void AddItemWithoutBroadCast(int id, int count, bool replace = false) {
        if (id == 10)
            throw new Exception("Gold is not in bag, use Uinfo.Instance.Player.AddGold to replace!");
        if (id == 100)
            throw new Exception("use Uinfo.Instance.AddItem to replace!");
        if (id == 400)
            throw new Exception("use Uinfo.Instance.AddItem to replace!");
        if (id == 30006 && GetItemCount(30006) >= 100 && count >= 0) {
            MessageManager.Show(Lang.Get("造舰蓝图数量已达上限，不可再获得"));
            return;
        }
        P_ItemInBag pItem = GetItem(id);
        if (pItem == null) {
            pItem = new P_ItemInBag { itemid = id, count = 0 };
            bagList.Add(pItem);
            bagDic.Add(pItem.itemid, pItem);
        }
        int oldCount = pItem.count;
        // replace sets the count directly instead of adding to it.
        int newCount = replace ? count : oldCount + count;
        if (oldCount == 0 && newCount > 0) {
            AddItemToDic(pItem);
        }
        else if (oldCount > 0 && newCount == 0) {
            bagList.Remove(pItem);
            bagDic.Remove(pItem.itemid);
            RemoveItemFromDic(pItem);
        }

        pItem.count = newCount;
        if (pItem.count < 0) {
            throw new Exception("Can't decrease item num < 0, item id = " + id);
        }
    }

    /// <summary>
    /// Ids up to 3 read resources including the well, 5 to 7 read ResourceWellInfo, and 18, 40 and
    /// 10 read player fields. Every other id is the bag count, or 0 when absent or past its expiry
    /// timestamp.
    /// </summary>
    public long GetItemCount(int tid) {
        if (tid <= 3) {
            return Uinfo.Instance.Res.GetResNumWithWell((ResType)tid);
        }
        if (tid >= 5 && tid <= 7) {
            return Singleton<ResourceWellInfo>.Instance.GetResNum(tid);
        }
        if (tid == 18)
            return Uinfo.Instance.Player.Info.uface;
        if (tid == 40) {
            return Uinfo.Instance.Player.Info.u_search_energy;
        }
        if (tid == 10) {
            return Uinfo.Instance.Player.Info.ugold;
        }
        P_ItemInBag pItem = GetItem(tid);
        var limitTs = GetLimitTs(tid);
        if (pItem == null || IsOverTime(limitTs))
            return 0;
        return pItem.count;
    }

    /// <summary>
    /// The array and string overloads both convert to P_Item[] and end in the third overload.
    /// </summary>
    public void CheckBlueDrawAlert(P_Item3[] pItems, Action ac) {
        string str = GlobalUtils.ToItemStr3(pItems);
        CheckBlueDrawAlert(str , ac);
    }

    public void CheckBlueDrawAlert(string str, Action ac) {
        P_Item[] items = GlobalUtils.ParseItem(str);
        CheckBlueDrawAlert(items, ac);
    }

    /// <summary>
    /// Throws on null rewards or callback. When 100 or more of item 30006 are held and the rewards
    /// contain a positive total of it, shows an alert and skips the callback; otherwise the
    /// callback runs.
    /// </summary>
    public void CheckBlueDrawAlert(P_Item[] pItems, Action ac) {
        if (pItems == null) {
            throw  new Exception("rewarditem should not be null");
        }

        if (ac == null) {
            throw new Exception("ac callback should not be null");
        }
        
        long itemCount = Uinfo.Instance.Bag.GetItemCount(30006);
        int count = GetCount(pItems, 30006);
        if (itemCount >= 100 && count > 0) {
            Alert.Ok(string.Format(Lang.Get("造舰蓝图数量已达持有上限，不可领取！"), 100), null);
            return;
        }
        ac();
    }

    /// <summary>
    /// Totals the counts of every entry with the given id, so repeated entries add up.
    /// </summary>
    private int GetCount(P_Item[] pItems, int blueDraw) {
        int count = 0;
        for (int i = 0; i < pItems.Length; i++) {
            if (pItems[i].id == blueDraw)
                count += pItems[i].count;
        }
        return count;
    }

    /// <summary>
    /// Only configs with show_in_bag equal to 1 get a tab. Usable or speed-up items go to Common
    /// before the Parts and CaptEquipMat checks, so a usable part lands in Common.
    /// </summary>
    public BagTab GetTabByData(int itemid) {
        var cfg = Cfg.Item.GetItemData(itemid);
        if (cfg.show_in_bag == 1) {
            if (Cfg.Item.CanUse(itemid) || Cfg.Item.IsSpeedUpItem(cfg))
                return BagTab.Common;
            if (cfg.itemIype == ItemType.Parts) {
                return BagTab.Parts;
            }
            if (cfg.itemIype == ItemType.CaptEquipMat) {
                return BagTab.CaptEquip;
            }
            return BagTab.Other;
        }
        return BagTab.Undefined;
    }

    /// <summary>
    /// Goes through GetItemCount, so expired time-limited items do not count as held.
    /// </summary>
    public bool HaveSpecialTypeItem(ItemType type) {
        if (!Cfg.Item.SpecialItemList.ContainsKey(type)) return false;
        var items = Cfg.Item.SpecialItemList[type];
        int count = items.Count;
        for (int i = 0; i < count; i++) {
            if (GetItemCount(items[i]) > 0) return true;
        }
        return false;
    }

    /// <summary>
    /// Sends the item id as unblock_shipid and, on success, adds one of shipId and deducts needNum
    /// of the item locally.
    /// </summary>
    public void UnlockShip(int shipId, int itemId, int needNum) {
        Rpc.SendWithTouchBlocking("unlockShipByItem", Json.ToJsonString(new { unblock_shipid = itemId })
            , delegate(P_UnlockShip data) {
                Uinfo.Instance.AddItem(shipId, 1);
                Uinfo.Instance.AddItem(itemId, -needNum);
            });
    }

    /// <summary>
    /// Returns 0 for untracked ids; if several entries share the id, the last one's timestamp wins.
    /// </summary>
    public long GetLimitTs(int itemId) {
        long limitTs = 0;
        if (!_limitItemIds.Contains(itemId)) return limitTs;
        for (int i = 0; i < _limitTsItems.Count; i++) {
            if (_limitTsItems[i].itemid == itemId)
                limitTs = _limitTsItems[i].limit_ts;
        }
        return limitTs;
    }

    /// <summary>
    /// Updates every matching entry in place; an unknown id is appended, tracked in _limitItemIds
    /// and given an end check.
    /// </summary>
    public void SetLimitTs(int itemId, int ts) {
        if (LimitTsItemsContainId(itemId)) {
            for (int i = 0; i < _limitTsItems.Count; i++) {
                if (_limitTsItems[i].itemid == itemId)
                    _limitTsItems[i].limit_ts = ts;
            }
        }
        else {
            _limitTsItems.Add(new P_LimitTsItems() { itemid = itemId, limit_ts = ts });
            _limitItemIds.Add(itemId);
            AddLimitTsEndCheck(ts);
        }
    }

    private bool LimitTsItemsContainId(int itemId) {
        for (int i = 0; i < _limitTsItems.Count; i++) {
            if (_limitTsItems[i].itemid == itemId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Takes the server list as-is and schedules an end check per entry; ids are added to
    /// _limitItemIds without clearing it first.
    /// </summary>
    private void ProcessLimitTsItems(List<P_LimitTsItems> data) {
        _limitTsItems = data;
        for (int i = 0; i < _limitTsItems.Count; i++) {
            var item = _limitTsItems[i];
            _limitItemIds.Add(item.itemid);
            AddLimitTsEndCheck(item.limit_ts);
        }
    }

    /// <summary>
    /// Only future timestamps are scheduled, and an event already queued for the same time and
    /// handler is not added twice.
    /// </summary>
    private void AddLimitTsEndCheck(long ts) {
        if (ts > TimeManager.ServerTimestamp) {
            if (!UpdateManager.Instance.ContainEvent(ts, LimitTsItemChange))
                UpdateManager.Instance.AddEvent(ts, LimitTsItemChange);
        }
    }

    /// <summary>
    /// At expiry the broadcast makes listeners re-read counts, which GetItemCount now reports as 0.
    /// </summary>
    private void LimitTsItemChange() {
        EventCenter.Instance.UpdatePlayerItem.Broadcast();
    }
}
