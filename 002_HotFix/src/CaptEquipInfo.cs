/*
 * Keeps the client-side record of the player's captain equipment: the owned list, lookups by id
 * and by slot type, a wear table of four schemes by six slots, and the summed buffs of worn
 * pieces. Refresh replaces everything from the server, and ClassifyEquip routes each piece through
 * AddEquip into the maps and the wear table, so Begin must have built that table first. Wear and
 * take-off requests change local state only in their RPC replies, then recompute buffs and
 * broadcast CaptEquipChange and CaptEquipRefresh. Material helpers count how much of a material
 * family can be reached by converting between qualities, and cache the totals in quality-1 units.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CaptEquipInfo : Singleton<CaptEquipInfo>
{
    public const int MaxCdrWearStyleCount = 4; //舰长最大装备方案个数
    public const int MaxCdrWearSlotCount = 6; //舰长装备槽个数

    /// <summary>
    /// 按方案分类
    /// 数组的第一个int代表方案序号，第二个int表示slotType
    /// </summary>
    private int[][] _commanderWear;

    /// <summary>
    /// Returns the stored array itself, not a copy; entries are equipment ids, 0 marks an empty
    /// slot, and the scheme and slot are each shifted down by one.
    /// </summary>
    public int[][] CommanderWear
    {
        get { return _commanderWear; }
    }

    /// <summary>
    /// 拥有的equip列表
    /// </summary>
    private List<P_CaptEquip> _captEquips;

    /// <summary>
    /// Buff id to the sum of that buff over every worn piece in every scheme, rebuilt from scratch
    /// by RefreshCommanderWearBuff.
    /// </summary>
    private readonly Dictionary<int, int> _commanderWearBuff = new Dictionary<int, int>();

    /// <summary>
    /// One entry per equipment id; AddEquipToDic throws on a repeat, so an id can be held only once
    /// here.
    /// </summary>
    private readonly Dictionary<int, P_CaptEquip> _dicCaptEquipsById = new Dictionary<int, P_CaptEquip>();
    /// <summary>
    /// Owned pieces grouped by the slotType read from config; each list is created on first use and
    /// is emptied, not removed, on Refresh.
    /// </summary>
    private readonly Dictionary<CaptEquipType, List<P_CaptEquip>> _dicCaptEquipsByType = new Dictionary<CaptEquipType, List<P_CaptEquip>>();
    /// <summary>
    /// Shared result buffer for the GetFree methods; each call clears and refills it, so a list
    /// returned earlier changes under the caller.
    /// </summary>
    private readonly List<P_CaptEquip> _temp = new List<P_CaptEquip>(10);

    /// <summary>
    /// Cache of convertible material totals, keyed by the quality-1 id of a material family and
    /// measured in quality-1 units; an entry is filled on first read and changes only through
    /// UpdateMatBaseNum.
    /// </summary>
    private Dictionary<int, int> _matBaseNum = new Dictionary<int, int>(50);
    /// <summary>
    /// Suit types reported by the server, filled from a comma-separated string by Refresh and by
    /// push 2133; IsSuitTypeUnlock requires membership.
    /// </summary>
    HashSet<int> unlockSuitList = new HashSet<int>();

    public override void Begin()
    {
        base.Begin();
        // Built only once, so a later Begin keeps current wear. Refresh clears every slot before
        // it rebuilds wear from the server list.
        if (_commanderWear == null)
        {
            _commanderWear = new int[MaxCdrWearStyleCount][];
            for (int i = 0; i < _commanderWear.Length; i++)
            { _commanderWear[i] = new int[MaxCdrWearSlotCount]; }
        }
    }

    //每次刷新后监听，防止进进出出导致监听重复或者丢失的情况
    public void AddListenAfterRefresh()
    {
        // Receives the new and old ids; 0 on either side means an empty slot, as sent by
        // RemoveEquip, PutOnCaptEquip and TakeOffCaptEquip.
        EventCenter.Instance.CaptEquipChange.AddListener((int newId, int oldId) =>
        {
            ShowEquipChangeAttriMsg(newId, oldId);
            if (DialogManager.IsDialogShown<_D_Commander>()) //在装备界面换的就不用刷新船坞
            { return; }
            Singleton<ShipYardInfo>.Instance.Refresh(null);
        });
        // The push data replaces the whole suit set; an empty string leaves it empty, and
        // int.Parse throws on any entry that is not a whole number.
        EventCenter.Instance.AddPushListener(2133, (id, data) =>
        {
            unlockSuitList.Clear();
            if(!string.IsNullOrEmpty(data)) {
                var guideIDList = data.Split(',');
                if(guideIDList.Length>0) {
                    for(int i = 0; i < guideIDList.Length; i++ ) {
                        unlockSuitList.Add(int.Parse(guideIDList[i]));
                    }
                }
                
            }
        });

    }

    //刷新commander列表
    public void Refresh(Action ac)
    {
        // While 13 is in the block list no request is sent: an empty owned list is set, the
        // refresh event fires, and ac still runs.
        if (GlobalUtils._blockFunction.Contains(13))
        {
            _captEquips = new List<P_CaptEquip>();
            EventCenter.Instance.CaptEquipRefresh.Broadcast();
            if (ac != null)
            {
                ac();
                return;
            }
            return;
        }
        Rpc.SendWithTouchBlocking<P_GetAllCdrEquipInfo>("getAllCdrEquipInfo", null, (P_GetAllCdrEquipInfo data) =>
        {
            // The new list replaces the old one, and the maps and wear are emptied before
            // ClassifyEquip adds to them again, since AddEquipToDic throws on a repeated id.
            _captEquips = data.list;
            _dicCaptEquipsById.Clear();
            foreach (var equips in _dicCaptEquipsByType.Values)
            { equips.Clear(); }
            for (int i = 0; i < _commanderWear.Length; i++)
            { Array.Clear(_commanderWear[i], 0, _commanderWear[i].Length); }
            // ClassifyEquip needs the cleared maps and wear table; buffs are summed only after it
            // because they are read from the refilled wear table.
            ClassifyEquip();
            RefreshCommanderWearBuff();
            EventCenter.Instance.CaptEquipRefresh.Broadcast();
            // The suit set is rebuilt from data.show in the same way as for push 2133.
            unlockSuitList.Clear();
            if(!string.IsNullOrEmpty(data.show)) {
                var guideIDList = data.show.Split(',');
                if(guideIDList.Length>0) {
                    for(int i = 0; i < guideIDList.Length; i++ ) {
                        unlockSuitList.Add(int.Parse(guideIDList[i]));
                    }
                }
                
            }
            if (ac != null)
            {
                ac();
            }
        });
    }

    //合成装备材料
    public void MergeEquipMaterial(int fromId, int toId, int mul, Action ac = null)
    {
        // Arguments go as a JSON array in the order fromId, toId, mul; the reply's gained and
        // spent items are applied to the inventory before the rewards are shown and ac runs.
        Rpc.SendWithTouchBlocking<P_UseItem>("mergeEquipMaterial", Json.ToJsonString(new object[] { fromId, toId, mul }),
            (P_UseItem data) =>
            {
                Uinfo.Instance.AddAndReduceItem(data.get_items, data.cost_items, false, false);
                MessageManager.ShowRewards(data.get_items);
                if (ac != null)
                {
                    ac();
                }
            });
    }

    //拆解装备材料
    public void ResolveEquipMaterial(int fromId, int toId, int mul, Action ac = null)
    {
        // Same argument order and reply handling as MergeEquipMaterial.
        Rpc.SendWithTouchBlocking<P_UseItem>("resolveEquipMaterial", Json.ToJsonString(new object[] { fromId, toId, mul }),
            (P_UseItem data) =>
            {
                Uinfo.Instance.AddAndReduceItem(data.get_items, data.cost_items, false, false);
                MessageManager.ShowRewards(data.get_items);
                if (ac != null)
                {
                    ac();
                }
            });
    }

    //将列表里的装备按照种类分类
    public void ClassifyEquip()
    {
        // Passes false so pieces already in _captEquips are not added to it a second time; each
        // still goes into both maps and, if worn, into the wear table.
        for (int i = 0; i < _captEquips.Count; i++)
        {
            P_CaptEquip equip = _captEquips[i];
            AddEquip(equip, false);
        }
    }

    /// <summary>
    /// 增加装备
    /// </summary>
    public void AddEquip(P_CaptEquip info, bool addToList = true)
    {
        // Callers whose piece already sits in _captEquips pass false, as ClassifyEquip does.
        if (addToList)
        {
            _captEquips.Add(info);
        }
        AddEquipToDic(info);
        PutOnEquip(info);
    }

    /// <summary>
    /// 穿上装备
    /// </summary>
    /// <returns>穿戴改变返回true, 否则返回false</returns>
    private bool PutOnEquip(P_CaptEquip info)
    {
        // index is the 1-based scheme number, 0 meaning not worn; the slot comes from config and
        // is also 1-based. For example index 2 with slot 3 writes _commanderWear[1][2]. Whatever
        // id sat there is overwritten, and true comes back only when the id differs.
        if (info.index != 0)
        {
            cfg_commander_equip staticinfo = Cfg.CaptEquip.GetData(info.id);
            int styleSuit = info.index;
            int slot = staticinfo.slot;
            int newId = info.id;
            int oldId = _commanderWear[styleSuit - 1][slot - 1];
            _commanderWear[styleSuit - 1][slot - 1] = newId;
            return newId != oldId;
        }
        return false;
    }

    /// <summary>
    /// 脱下装备
    /// </summary>
    /// <returns>穿戴改变返回true, 否则返回false</returns>
    private bool PutOffEquip(P_CaptEquip info)
    {
        // Clears the slot that the piece's scheme and config slot point at, whatever id it holds,
        // and resets index to 0 so the piece counts as free.
        if (info.index != 0)
        {
            cfg_commander_equip staticinfo = Cfg.CaptEquip.GetData(info.id);
            int styleSuit = info.index;
            int slot = staticinfo.slot;
            int newId = 0;
            int oldId = _commanderWear[styleSuit - 1][slot - 1];
            _commanderWear[styleSuit - 1][slot - 1] = newId;
            info.index = 0;
            return newId != oldId;
        }
        return false;
    }

    /// <summary>
    /// The type list for a slotType is created the first time a piece of that type arrives.
    /// </summary>
    public void AddEquipToDic(P_CaptEquip info)
    {
        cfg_commander_equip data = Cfg.CaptEquip.GetData(info.id);
        //先存类型序列
        if (!_dicCaptEquipsByType.ContainsKey(data.slotType))
        {
            List<P_CaptEquip> list = new List<P_CaptEquip>();
            _dicCaptEquipsByType.Add(data.slotType, list);
        }

        _dicCaptEquipsByType[data.slotType].Add(info);

        //再将id对应的equip存起来
        if (_dicCaptEquipsById.ContainsKey(info.id))
        { throw new Exception("repeat CaptEquip id=" + info.id); }
        _dicCaptEquipsById.Add(info.id, info);
    }

    public void RemoveEquip(P_CaptEquip info)
    {
        // Config is read first because the type list is keyed by slotType; the piece must be in
        // _captEquips, or this throws before any map is touched.
        cfg_commander_equip data = Cfg.CaptEquip.GetData(info.id);
        if (!_captEquips.Remove(info))
        { throw new Exception("have no this equip can't remove equipId=" + info.id); }

        if (_dicCaptEquipsById.ContainsKey(info.id))
        {
            _dicCaptEquipsById.Remove(info.id);
        }

        if (!_dicCaptEquipsByType.ContainsKey(data.slotType))
        { throw new Exception("_dicCaptEquipsByType list find no slotType id=" + info.id); }
        _dicCaptEquipsByType[data.slotType].Remove(info);

        // PutOffEquip runs after the piece has left every collection; buffs and the change event
        // follow only when a worn slot was actually emptied.
        if (PutOffEquip(info))
        {
            RefreshCommanderWearBuff();
            EventCenter.Instance.CaptEquipChange.Broadcast(0, info.id);
        }
    }

    public void RemoveEquip(int id)
    {
        // Removes the first piece with this id and throws if no piece has it.
        for (int i = 0; i < _captEquips.Count; i++)
        {
            if (_captEquips[i].id == id)
            {
                P_CaptEquip info = _captEquips[i];
                RemoveEquip(info);
                return;
            }
        }
        throw new Exception("have no this equip can't remove equipId=" + id);
    }

    /// <summary>
    /// 穿装备
    /// </summary>
    /// <param name="style">舰长装备方案</param>
    /// <param name="slot">舰长装备槽位</param>
    /// <param name="oldId">原装备,如果该槽位无装备则为0</param>
    /// <param name="newId">新装备</param>
    /// <param name="ac">成功回调</param>
    public void PutOnCaptEquip(int style, CaptEquipType slot, int oldId, int newId, Action ac)
    {
        // Both pieces are looked up before sending; an oldId of 0 gives null, while newId must be
        // owned because the reply sets newEquip.index.
        P_CaptEquip oldEquip = GetEquip(oldId);
        P_CaptEquip newEquip = GetEquip(newId);
        // Server arguments go in the order slot, style, oldId, newId.
        Rpc.SendWithTouchBlocking<P_None>("putOnCdrEquip", Json.ToJsonString(new object[] { (int)slot, style, oldId, newId}), (P_None data) =>
        {
            newEquip.index = style;
            PutOnEquip(newEquip);
            // PutOnEquip has already overwritten the slot with the new id, so the old piece only
            // gets index 0: calling PutOffEquip on it would zero the slot just filled.
            if (oldEquip != null)
            { oldEquip.index = 0; }
            RefreshCommanderWearBuff();
            EventCenter.Instance.CaptEquipChange.Broadcast(newEquip.id, oldEquip == null ? 0 : oldEquip.id);
            EventCenter.Instance.CaptEquipRefresh.Broadcast();
            if (ac != null)
            {
                ac();
            }
        });
    }

    /// <summary>
    /// 卸下装备
    /// </summary>
    /// <param name="style">舰长装备方案</param>
    /// <param name="slot">舰长装备槽位</param>
    /// <param name="id">要卸下的装备</param>
    /// <param name="ac">成功回调</param>
    public void TakeOffCaptEquip(int style, CaptEquipType slot, int id, Action ac)
    {
        // The piece is found before sending, but only style and slot go to the server; the reply
        // clears the slot through the piece's own index and config slot.
        P_CaptEquip equip = GetEquip(id);
        Rpc.SendWithTouchBlocking<P_None>("takeOffCdrEquip", Json.ToJsonString(new object[] {style, (int)slot }), (P_None data) =>
        {
            PutOffEquip(equip);
            RefreshCommanderWearBuff();
            EventCenter.Instance.CaptEquipChange.Broadcast(0, equip.id);
            EventCenter.Instance.CaptEquipRefresh.Broadcast();
            if (ac != null)
            {
                ac();
            }
        });
    }

    /// <summary>
    /// 消耗装备
    /// </summary>
    public void ReduceCaptEquip(P_CaptEquip info, bool broadcast = true)
    {
        RemoveEquip(info);
        if (broadcast)
        { EventCenter.Instance.CaptEquipRefresh.Broadcast(); }
    }

    /// <summary>
    /// 消耗装备
    /// </summary>
    public void ReduceCaptEquip(int id, bool broadcast = true)
    {
        RemoveEquip(id);
        if (broadcast)
        { EventCenter.Instance.CaptEquipRefresh.Broadcast(); }
    }

    /// <summary>
    /// 添加装备
    /// </summary>
    public void AddCaptEquip(P_CaptEquip info, bool broadcast = true)
    {
        AddEquip(info);
        if (broadcast)
        { EventCenter.Instance.CaptEquipRefresh.Broadcast(); }
    }

    /// <summary>
    /// 添加装备
    /// </summary>
    public void AddCaptEquip(int id)
    {
        // An already owned gift equipment is skipped; otherwise a new unworn piece with index 0 is
        // built from the config id, added, and broadcast.
        if (_dicCaptEquipsById.ContainsKey(id) && Cfg.CaptEquip.IsGiftEquip(id))
        {
            return;
        }
        cfg_commander_equip data = Cfg.CaptEquip.GetData(id);
        P_CaptEquip info = new P_CaptEquip()
        {
            index = 0,
            id = data.id
        };
        AddCaptEquip(info);
    }

    /// <summary>
    /// 如果有更高品质的装备，则返回true
    /// </summary>
    public bool HasHighQuaEquip(int id)
    {
        // Checks each quality above the piece's own up to PurpleQua, mapping the piece to its
        // group id at that quality; for example quality 2 with PurpleQua 4 checks qualities 3 and
        // 4.
        int qua = Cfg.CaptEquip.GetQua(id);
        int maxQua = Cfg.CaptEquip.PurpleQua;
        for (int i = qua + 1; i <= maxQua; i++)
        {
            int eid = Cfg.CaptEquip.GetEquipByEidQua(id, i);
            if (_dicCaptEquipsById.ContainsKey(eid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否存在这个装备
    /// </summary>
    public bool HaveEquip(int id)
    {
        return _dicCaptEquipsById.ContainsKey(id);
    }

    /// <summary>
    /// 获取装备的信息
    /// </summary>
    public P_CaptEquip GetEquip(int id)
    {
        // Returns null for an unowned id, including 0, which PutOnCaptEquip uses for an empty
        // slot.
        if (!_dicCaptEquipsById.ContainsKey(id))
        {
            return null;
        }
        return _dicCaptEquipsById[id];
    }


    //获取消耗的装备信息
    public P_CaptEquip GetCostEquipInfo(cfg_commander_equip data)
    {
        // Returns the owned piece that config names as needed to make data, or null when none is
        // needed or it is not owned.
        cfg_commander_equip makeNeedEquip = Cfg.CaptEquip.GetMakeNeedEquip(data);
        if (makeNeedEquip != null)
        {
            return GetEquip(makeNeedEquip.id);
        }
        return null;
    }

    public P_Item CheckMatEnough(int id)
    {
        cfg_commander_equip org = Cfg.CaptEquip.GetData(id);
        return CheckMatEnough(org);
    }

    public P_Item CheckMatEnough(cfg_commander_equip data)
    {
        // Returns the first requirement that is not met, or null when all are met.
        P_Item[] items = data.needItems;
        for (int i = 0; i < items.Length; i++)
        {
            // An entry with id 400 is matched against owned equipment, with its count holding the
            // equipment id; any other entry is compared with the plain bag count.
            if (items[i].id == 400)
            {
                if (GetEquip(items[i].count) == null)
                {
                    return items[i];
                }
            }
            else
            {
                if (Singleton<BagInfo>.Instance.GetItemCount(items[i].id) < items[i].count)
                {
                    return items[i];
                }
            }
        }
        return null;
    }

    public P_Item CheckMatEnoughIfTrans(cfg_commander_equip data)
    {
        P_Item[] items = data.needItems;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].id == 400)
            {
                if (GetEquip(items[i].count) == null)
                {
                    return items[i];
                }
            }
            else
            {
                // Need and stock are both in quality-1 units of the family: for example a need of
                // 2 with GetToBaseNum 9 requires 18, and GetMatBaseNum counts higher qualities
                // converted down.
                int needNum = items[i].count * Cfg.CaptEquip.GetToBaseNum(items[i].id);
                if (GetMatBaseNum(items[i].id) < needNum)
                {
                    return items[i];
                }
            }
        }
        return null;
    }

    public bool MatEnough(cfg_commander_equip data)
    {
        // Counts materials as convertible between qualities, not the plain bag count.
        return CheckMatEnoughIfTrans(data) == null;
    }

    //按套装类型，获取要显示的装备
    private readonly List<cfg_commander_equip> _tempEquips = new List<cfg_commander_equip>(6);
    public List<cfg_commander_equip> GetShowListBySuitType(int suitType)
    {
        // Fills the shared _tempEquips with one entry per base equipment of the suit type, so each
        // call overwrites the list returned by the last.
        _tempEquips.Clear();
        List<int> baseEquipListByType = Cfg.CaptEquip.GetBaseEquipListByType(suitType);
        for (int i = 0, iMax = baseEquipListByType.Count; i < iMax; i++)
        {
            int showEquip = GetShowEquipByEid(baseEquipListByType[i]);
            cfg_commander_equip cfg = Cfg.CaptEquip.GetData(showEquip);
            _tempEquips.Add(cfg);
        }
        return _tempEquips;
    }

    private int GetShowEquipByEid(int eid)
    {
        //已拥有，返回已拥有
        int eidWithQua = GetHaveByEidGroup(eid, true);
        if (eidWithQua == -1)
        {
            //只返回 已拥有，或 最大品阶的装备
            eidWithQua = GetEquipMaxQuaEid(eid);
        }
        return eidWithQua;
    }

    /// <summary>
    /// 组合里每个品阶，返回拥有的装备
    /// returnMaking 当组合所有都未拥有时，是否返回生产中的装备为“已拥有”
    /// </summary>
    public int GetHaveByEidGroup(int eid, bool returnMaking)
    {
        int makingEid = ((CaptEquipProduceInfo)Singleton<ProduceManager>.Instance.GetProduceTeam(13)).GetMakingEid();
        List<int> equipList = GetEquipGroupByEid(eid);
        // Group members run from highest quality down, so the first match wins: an owned piece or,
        // with returnMaking, the one in production, whichever ranks higher. -1 means neither was
        // found.
        for (int i = 0, iMax = equipList.Count; i < iMax; i++)
        {
            if (HaveEquip(equipList[i]))
            {
                return equipList[i];
            }
            if (returnMaking && equipList[i] == makingEid)
            {
                return equipList[i];
            }
        }
        return -1;
    }

    //返回组合里生产中的那个
    public int GetMakingByEidGroup(int eid)
    {
        int makingEid = ((CaptEquipProduceInfo)Singleton<ProduceManager>.Instance.GetProduceTeam(13)).GetMakingEid();
        List<int> equipList = GetEquipGroupByEid(eid);
        for (int i = 0, iMax = equipList.Count; i < iMax; i++)
        {
            if (equipList[i] == makingEid)
            {
                return equipList[i];
            }
        }
        // -1 when no member of the group is in production.
        return -1;
    }

    /// <summary>
    /// 返回最高品阶的装备
    /// </summary>
    public int GetEquipMaxQuaEid(int eid)
    {
        // The top quality is 6 once tech 32001 is finished and 5 before, through MaxQua.
        return Cfg.CaptEquip.GetEquipByEidQua(eid, MaxQua());
    }

    public int GetEquipMinQuaEid(int eid)
    {
        int minQua = Cfg.CaptEquip.CaptMinQua;
        return Cfg.CaptEquip.GetEquipByEidQua(eid, minQua);
    }


    //可生产某取向的装备
    public bool CanMakeSuitType(int suitType)
    {
        // True as soon as any equipment of the suit type passes CanMakeEquip.
        List<cfg_commander_equip> list = Cfg.CaptEquip.GetEquipListByType(suitType);
        for (int i = 0, iMax = list.Count; i < iMax; i++)
        {
            if (CanMakeEquip(list[i]))
            {
                return true;
            }
        }
        return false;
    }

    //检查组合里是否有装备可以生产
    public bool CanMakeEquipInGroup(int eid)
    {
        return GetCanMakeEquipInGroup(eid) != null;
    }

    //返回组合里是否有装备可以生产的第一个
    public cfg_commander_equip GetCanMakeEquipInGroup(int eid)
    {
        // Scans from MaxQua down to CaptMinQua and returns the highest-quality member that can be
        // made, or null.
        for (int iMin = Cfg.CaptEquip.CaptMinQua, i = MaxQua(); i >= iMin; i--)
        {
            int tempEId = Cfg.CaptEquip.GetEquipByEidQua(eid, i);
            cfg_commander_equip data = Cfg.CaptEquip.GetData(tempEId);
            if (CanMakeEquip(data))
            {
                return data;
            }
        }
        return null;
    }

    //获取组合里所有的eid,按照紫装开始
    private List<int> _tempEquipGroup = new List<int>(6); 
    private List<int> GetEquipGroupByEid(int eid)
    {
        // Fills the shared _tempEquipGroup top quality first; with MaxQua 5 and CaptMinQua 1 it
        // holds five ids. The next call overwrites it.
        _tempEquipGroup.Clear();
        for (int iMin = Cfg.CaptEquip.CaptMinQua, i = MaxQua(); i >= iMin; i--)
        {
            int tempEId = Cfg.CaptEquip.GetEquipByEidQua(eid, i);
            _tempEquipGroup.Add(tempEId);
        }
        return _tempEquipGroup;
    }

    //对应下的装备是否满足生产条件
    public bool CanMakeEquip(cfg_commander_equip equip)
    {
        // Qualities above MaxQua cannot be made yet; otherwise the state must be NotHave, so
        // owning the piece or a higher one, or producing either, blocks making, and materials are
        // counted with conversion.
        if (equip.qua > MaxQua())
        { return false; }
        return GetCaptEquipState(equip) == CaptEquipState.NotHave && MatEnough(equip);
    }

    //获取持有某件装备所有的数量
    public int GetEquipCount(int id)
    {
        int equipCount = 0;
        // Counts entries in the owned list rather than the id map.
        for (int i = 0; i < _captEquips.Count; i++)
        {
            if (_captEquips[i].id == id)
            { equipCount++; }
        }
        return equipCount;
    }

    public List<P_CaptEquip> GetCaptEquipsBySlot(CaptEquipType slot)
    {
        // A new slot gets an empty stored list, so the result is never null and is the stored list
        // itself.
        if (!_dicCaptEquipsByType.ContainsKey(slot))
        {
            _dicCaptEquipsByType.Add(slot, new List<P_CaptEquip>());
        }
        return _dicCaptEquipsByType[slot];
    }

    //服装
    //是否能非空闲的方案装备
    public bool CanPutOnEquip()
    {
        // Schemes are numbered 1 to MaxCdrWearStyleCount.
        for (int i = 1; i <= MaxCdrWearStyleCount; i++)
        {
            if (CanPutOnEquip(i))
            {
                return true;
            }
        }
        return false;
    }

    //方案styleSuit能否装备非空闲装备
    public bool CanPutOnEquip(int styleSuit)
    {
        // A scheme whose first slot is still locked counts as unavailable as a whole.
        if (!IsSuitSlotUnlock(styleSuit, 1))
        {
            return false;
        }
        for (int i = 1; i <= MaxCdrWearSlotCount; i++)
        {
            if (CanPutOnEquip(styleSuit, i))
            {
                return true;
            }
        }
        return false;
    }

    //方案styleSuit的第slot个位置能否装备非空闲装备
    public bool CanPutOnEquip(int styleSuit, int slot)
    {
        if (!IsSuitSlotUnlock(styleSuit, slot))
        {
            return false;
        }
        if (IsSuitSlotHaveEquip(styleSuit, slot))
        {
            return false;
        }
        // The slot number is cast straight to CaptEquipType, so slots 1 to 6 are taken to match
        // the enum values; any free piece of that type whose need_lv is within the player level
        // makes this true.
        List<P_CaptEquip> list = GetFreeCaptEquipsBySlot((CaptEquipType)slot);
        for (int i = 0, iMax = list.Count; i < iMax; i++)
        {
            cfg_commander_equip cfg = Cfg.CaptEquip.GetData(list[i].id);
            if (Singleton<PlayerInfo>.Instance.Info.ulevel >= cfg.need_lv)
            {
                return true;
            }
        }

        return false;
    }

    //该槽位是否有装备
    public bool IsSuitSlotHaveEquip(int styleSuit, int slot)
    {
        // Both arguments are 1-based and throw outside their range; the wear table itself is
        // 0-based.
        if (styleSuit < 1 || styleSuit > MaxCdrWearStyleCount)
        { throw new Exception("styleSuit should in[1-" + MaxCdrWearStyleCount + "] now=" + styleSuit); }
        if (slot < 1 || slot > MaxCdrWearSlotCount)
        { throw new Exception("slot should in[1-" + MaxCdrWearSlotCount + "] now=" + slot); }
        return _commanderWear[styleSuit - 1][slot - 1] != 0;
    }

    //该槽位是否已解锁
    public bool IsSuitSlotUnlock(int styleSuit, int slot)
    {
        if (styleSuit < 1 || styleSuit > MaxCdrWearStyleCount)
        { throw new Exception("styleSuit should in[1-" + MaxCdrWearStyleCount + "] now=" + styleSuit); }
        if (slot < 1 || slot > MaxCdrWearSlotCount)
        { throw new Exception("slot should in[1-" + MaxCdrWearSlotCount + "] now=" + slot); }
        // Config unlock levels are indexed 0-based; the slot opens once the player level reaches
        // that level.
        return Cfg.CaptEquip.GetCommanderWearUnlockLv(styleSuit - 1, slot - 1) <=
               Uinfo.Instance.Player.Info.ulevel;
    }

    //获取处于空闲的装备列表
    public List<P_CaptEquip> GetFreeCaptEquipsBySlot(CaptEquipType slot)
    {
        List<P_CaptEquip> equipList = GetCaptEquipsBySlot(slot);
        _temp.Clear();
        for (int i = 0; i < equipList.Count; i++)
        {
            // index 0 marks a piece not worn in any scheme.
            if (equipList[i].index == 0)
            {
                _temp.Add(equipList[i]);
            }
        }
        return _temp;
    }

    //获取指定方案的部位的装备列表，包括空闲和这个方案的装备
    public List<P_CaptEquip> GetFreeCaptEquipsBySlotSuitIndex(CaptEquipType slot, int suitIndex)
    {
        List<P_CaptEquip> equipList = GetCaptEquipsBySlot(slot);
        _temp.Clear();
        for (int i = 0; i < equipList.Count; i++)
        {
            // Pieces worn in this scheme are kept alongside free ones, so the current piece of the
            // slot is also listed.
            if (equipList[i].index == 0 || equipList[i].index == suitIndex)
            {
                _temp.Add(equipList[i]);
            }
        }
        return _temp;
    }

    //获取装备列表
    public List<P_CaptEquip> GetFreeCaptEquips()
    {
        // Free pieces of every slot type, again written into the shared _temp.
        List<P_CaptEquip> equipList = _captEquips;
        _temp.Clear();
        for (int i = 0; i < equipList.Count; i++)
        {
            if (equipList[i].index == 0)
            {
                _temp.Add(equipList[i]);
            }
        }
        return _temp;
    }

    /// <summary>
    /// 获取所有装备
    /// </summary>
    public List<P_CaptEquip> GetCaptEquipList()
    {
        // The stored list itself is returned.
        return _captEquips;
    }

    /// <summary>
    /// 刷新装备增加的buff
    /// </summary>
    void RefreshCommanderWearBuff()
    {
        // Rebuilt from zero: every non-zero id in every scheme adds its config buffs, so a buff
        // given by several pieces is summed; two pieces giving one buff 100 and 200 leave 300.
        _commanderWearBuff.Clear();
        foreach (int[] wearList in _commanderWear)
        {
            foreach (var id in wearList)
            {
                if (id != 0)
                {
                    var wearBuffs = Cfg.CaptEquip.GetCommanderWearBuff(id);
                    foreach (var pair in wearBuffs)
                    {
                        if (!_commanderWearBuff.ContainsKey(pair.Key))
                        {
                            _commanderWearBuff.Add(pair.Key, pair.Value);
                        }
                        else
                        {
                            _commanderWearBuff[pair.Key] += pair.Value;
                        }
                    }

                }
            }
        }
    }

    public int GetMatBaseNum(int id)
    {
        // Every quality of a family maps to its quality-1 id, so all share one cache entry; a
        // missing entry is computed on first read and then kept until UpdateMatBaseNum runs.
        int typeBaseId = Cfg.CaptEquip.GetMatIdByQua(id, 1);
        if (!_matBaseNum.ContainsKey(typeBaseId))
        { UpdateMatBaseNum(typeBaseId); }
        return _matBaseNum[typeBaseId];
    }

    /// <summary>
    /// Pass quality-1 ids, since GetMatBaseNum reads entries under those keys.
    /// </summary>
    public void UpdateMatBaseNum(HashSet<int> list)
    {
        foreach (var id in list)
        {
            UpdateMatBaseNum(id);
        }
    }

    private void UpdateMatBaseNum(int id)
    {
        int baseNum = GetMatMaxByTrans(id);
        if (!_matBaseNum.ContainsKey(id))
        {
            _matBaseNum.Add(id, baseNum);
        }
        else
        {
            _matBaseNum[id] = baseNum;
        }
    }

    //用于计算绿材料最多能转换到的具体别的材料个数
    private Dictionary<int, int> _matCount = new Dictionary<int, int>(5);
    public int GetMatMaxByTrans(int toId)
    {
        // A family's ids are taken as a base id plus quality 1 to 5, the base being toId with its
        // last digit zeroed.
        int baseId = (toId / 10) * 10;

        int toQua = Cfg.CaptEquip.GetMatQua(toId);
        int firstQua = 1;
        int lastQua = 5;

        _matCount.Clear();
        //将材料临时数量读入
        for (int qua = firstQua; qua <= lastQua; qua++)
        {
            int id = baseId + qua;
            int count = (int)Singleton<BagInfo>.Instance.GetItemCount(id);
            _matCount.Add(id, count);
        }

        //按照拥有的材料将近下一级
        for (int qua = firstQua; qua < toQua; qua++)
        {
            int id = baseId + qua;
            int nextId = baseId + qua + 1;
            int needCount = Cfg.CaptEquip.GetNeedCount(id, nextId);
            _matCount[nextId] += _matCount[id] / needCount;
        }
        //将上一级转化为下一级
        for (int qua = lastQua; qua > toQua; qua--)
        {
            int id = baseId + qua;
            int prevId = baseId + qua - 1;
            int rewardCount = Cfg.CaptEquip.GetRewardCount(id, prevId);
            _matCount[prevId] += _matCount[id] * rewardCount;
        }
        // For example toId 1233 at quality 3, bag counts 10, 1, 2, 1, 0 for qualities 1 to 5, and
        // 3 per step both ways: 1232 becomes 1+10/3=4, 1233 becomes 2+4/3=3, 1234 stays 1+0*3=1,
        // then 1233 becomes 3+1*3=6, so 6 is returned.
        return _matCount[toId];
    }

    public bool CanTransform(int fromId, int toId, int state, int mul)
    {
        // The bag must hold matNum times mul of fromId, for example 3 per step with mul 4 needs
        // 12; state 0 then requires fromId below toId and state 1 above it, and any other state
        // gives false.
        int matNum = Cfg.CaptEquip.GetNeedCount(fromId, toId);
        if (Singleton<BagInfo>.Instance.GetItemCount(fromId) >= matNum * mul)
        {
            if (state == 0 && fromId < toId)
            {
                return true;
            }
            if (state == 1 && fromId > toId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获取buff最终的值
    /// </summary>
    public float GetCommanderWearBuffByBuffId(int buffId)
    {
        if (!_commanderWearBuff.ContainsKey(buffId))
        { return 0; }
        // Percent buffs are summed in units of 1/10000, so 2500 comes back as 0.25; others are
        // returned unscaled.
        return _commanderWearBuff[buffId]/(CommanderConst.IsValuePercent(buffId) ? 10000f : 1f);
    }
    /// <summary>
    /// Same sum without scaling, and 0 for a buff no worn piece gives.
    /// </summary>
    public int GetCommanderWearBuffByBuffId2( int buffId) {

        if (!_commanderWearBuff.ContainsKey(buffId))
        { return 0; }
        return _commanderWearBuff[buffId];
    }

    public CaptEquipState GetCaptEquipState(cfg_commander_equip data)
    {
        // The checks run in this order, so owning the piece beats owning a higher one, which beats
        // both production states.
        if (HaveEquip(data.id))
        { return CaptEquipState.Have; }
        if (HasHighQuaEquip(data.id))
        { return CaptEquipState.HaveHigher; }
        CaptEquipProduceInfo teamInfo = (CaptEquipProduceInfo)Singleton<ProduceManager>.Instance.GetProduceTeam(13);
        if (teamInfo.IsMakingEid(data.id))
        { return CaptEquipState.Producing; }
        if (teamInfo.IsMakingHigherEid(data.id))
        { return CaptEquipState.ProduceHigher; }
        return CaptEquipState.NotHave;
    }

    public int MaxQua()
    {
        if (TechUnlock())
        { return 6; }
        return 5;
    }

    public bool ResolveMatUnlock()
    {
        // Same tech check as TechUnlock, so unlocking resolve and raising MaxQua to 6 happen
        // together.
        return Singleton<TechInfo>.Instance.HasFinished(32001);
    }

    private bool TechUnlock()
    {
        return Singleton<TechInfo>.Instance.HasFinished(32001);
    }

    public bool IsSuitTypeUnlock(int suitType)
    {
        // Both the configured map step and membership in unlockSuitList are required; the set
        // stays empty until Refresh or push 2133 fills it.
        if(WorldUtils.Inst.GetMapStep()<Cfg.CaptEquip.SuitUnlockMapStep(suitType)) { return false; }
        if(!unlockSuitList.Contains(suitType)) { return false; }
        return true;
    }

    void ShowEquipChangeAttriMsg(int newId, int oldId)
    {
        // An id of 0 stands for an empty slot and adds nothing. Each shown attribute is new buff
        // minus old, so 300 against 100 gives 200, and a buff missing on one side counts as 0.
        var dicCur = newId == 0 ? new Dictionary<int, int>() : Cfg.CaptEquip.GetCommanderWearBuff(newId);
        var dicOld = oldId == 0 ? new Dictionary<int, int>() : Cfg.CaptEquip.GetCommanderWearBuff(oldId);
        MessageManager.Show(new P_ShipAttrChange()
        {
            laser = (dicCur.ContainsKey(CommanderConst.AfterPowerPer3) ? dicCur[CommanderConst.AfterPowerPer3] : 0)
                - (dicOld.ContainsKey(CommanderConst.AfterPowerPer3) ? dicOld[CommanderConst.AfterPowerPer3] : 0),
            aircraft = (dicCur.ContainsKey(CommanderConst.AfterPowerPer4) ? dicCur[CommanderConst.AfterPowerPer4] : 0)
                - (dicOld.ContainsKey(CommanderConst.AfterPowerPer4) ? dicOld[CommanderConst.AfterPowerPer4] : 0),
            shield= (dicCur.ContainsKey(CommanderConst.AfterPowerPer6) ? dicCur[CommanderConst.AfterPowerPer6] : 0)
                - (dicOld.ContainsKey(CommanderConst.AfterPowerPer6) ? dicOld[CommanderConst.AfterPowerPer6] : 0),
            anti_aircraft = (dicCur.ContainsKey(CommanderConst.AfterPowerPer7) ? dicCur[CommanderConst.AfterPowerPer7] : 0)
                - (dicOld.ContainsKey(CommanderConst.AfterPowerPer7) ? dicOld[CommanderConst.AfterPowerPer7] : 0),
            hp_change = (dicCur.ContainsKey(8) ? dicCur[8] : 0)
                - (dicOld.ContainsKey(8) ? dicOld[8] : 0),
        }); ;
    }
}
