/*
 * Indexes captain equipment config by id and derives per-suit lists, suit unlock steps and
 * material sets from it. Init must run first: it fills every cache except the material sets, which
 * GetSuitNeedMat builds lazily on its first miss. Equipment ids pack four decimal fields as
 * type*1000 + quality*100 + slot*10 + smallId, and most lookups compose or split ids with that
 * arithmetic before reading the config. Material ids keep their quality in the last digit, and
 * QuaToNum converts counts between material qualities. Suit and slot names come back as localized
 * text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DataCaptEquip
{
    /// <summary>
    /// Lowest equipment quality; only equips of this quality enter the collection lists, and
    /// GetPreQuaCdrEquip refuses to step below it.
    /// </summary>
    public int CaptMinQua = 1;
    public int PurpleQua = 6;

    /// <summary>
    /// Base-unit worth of one material at each quality index 0–6; conversion counts are ratios of
    /// two entries, and a quality outside 0–6 throws IndexOutOfRangeException.
    /// </summary>
    public int[] QuaToNum = { 0, 1, 4, 16, 64, 256, 512 };

    /// <summary>
    /// Suit type to material ids with the quality digit removed; filled by SetSuitTypeMat, with
    /// AllSuitType holding the union of all suits.
    /// </summary>
    private Dictionary<int, HashSet<int>> _suitTypeNeeMatIds = new Dictionary<int, HashSet<int>>(16);
    Dictionary<int, cfg_commander_equip> _data;

    // 套装类型
    List<int> _suitTypes;
    public List<int> SuitTypes { get { return _suitTypes; } }

    //基础品质装备，收集界面显示
    Dictionary<int, List<int>> _equipList;

    //套装
    Dictionary<int, List<cfg_commander_equip>> _equipTypeList;

    
    /// <summary>
    /// Suit type to the map_step of the first config entry seen with that type; read by
    /// SuitUnlockMapStep.
    /// </summary>
    Dictionary<int, int> _suitUnlockLimit;

    /// <summary>
    /// Key under which SetSuitTypeMat stores the union of every suit's materials, kept apart from
    /// real suit types.
    /// </summary>
    public const int AllSuitType = 10000;

    public const int MatMaxQua = 5;
    public const int MatMinQua = 1;

    /// <summary>
    /// key CaptainEquip 的id
    /// </summary>
    public void Init(Dictionary<int, cfg_commander_equip> data)
    {
        _data = data;
        _suitTypes = new List<int>(7);
        _equipList = new Dictionary<int, List<int>>(7);
        _equipTypeList = new Dictionary<int, List<cfg_commander_equip>>(7);
        _suitUnlockLimit = new Dictionary<int, int>(17);

        // One pass builds all caches; type 0 entries enter the per-type lists but are never
        // registered as a suit type or given an unlock step.
        foreach (var equip in _data.Values)
        {
            //套装类型
            if (!_suitTypes.Contains(equip.type) && equip.type != 0)
            {
                _suitTypes.Add(equip.type);
                _suitUnlockLimit.Add(equip.type, equip.map_step);
            }

            //套装数据
            if (!_equipTypeList.ContainsKey(equip.type))
            {
                List<cfg_commander_equip> subList = new List<cfg_commander_equip>() { equip };
                _equipTypeList.Add(equip.type, subList);
            }
            else
            {
                _equipTypeList[equip.type].Add(equip);
            }

            // Called on each entry during this pass, so it runs once per Init.
            equip.ResolveCaptEquip();

            //收集界面的
            if (!_equipList.ContainsKey(equip.type))
            {
                var subList = new List<int>(6);
                _equipList.Add(equip.type, subList);
            }

            if (equip.qua == CaptMinQua)
            {
                _equipList[equip.type].Add(equip.id);
            }
        }

        // Ascending order by suit type, e.g. 3, 1, 2 becomes 1, 2, 3.
        _suitTypes.Sort((a, b) => { return a - b; });
    }

    public cfg_commander_equip GetData(int eid)
    {
        cfg_commander_equip data;
        _data.TryGetValue(eid, out data);
        // A missing id throws instead of returning null, so callers never receive a null entry.
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_commander_equip data, eid = " + eid);
        }
        return data;
    }

    //材料转换需要的数量
    public int GetNeedCount(int fromId, int toId)
    {
        // Only the last digit of each material id matters; the count comes from the quality ratio
        // in QuaToNum.
        int fromQua = GetMatQua(fromId);
        int toQua = GetMatQua(toId);
        return GetNeedCountByQua(fromQua, toQua);
    }

    //材料转换得到的数量
    public int GetRewardCount(int fromId, int toId)
    {
        int fromQua = GetMatQua(fromId);
        int toQua = GetMatQua(toId);
        return GetRewardCountByQua(fromQua, toQua);
    }

    public int GetToBaseNum(int id)
    {
        int qua = GetMatQua(id);
        return QuaToNum[qua];
    }

    public int GetNeedCountByQua(int fromQua, int toQua)
    {
        // Upgrading costs the ratio of worths with integer division: quality 1 to 3 needs 16 / 1 =
        // 16 inputs; a same or lower target costs 1.
        if (toQua > fromQua)
        {
            return QuaToNum[toQua] / QuaToNum[fromQua];
        }
        return 1;
    }

    public int GetRewardCountByQua(int fromQua, int toQua)
    {
        // Downgrading yields the ratio: quality 3 to 1 gives 16 / 1 = 16; a same or higher target
        // yields 1.
        if (toQua >= fromQua)
        {
            return 1;
        }
        return QuaToNum[fromQua] / QuaToNum[toQua];
    }


    //===============根据类型获取===============
    public string GetTypeName(int type)
    {
        // Suit type codes 1–15 map to localized names; any other code throws.
        switch (type)
        {
            case 1: return Lang.Get("皇家总督套装");
            case 2: return Lang.Get("天空树套装");
            case 3: return Lang.Get("加勒比套装");
            case 4: return Lang.Get("黑胡子套装");
            case 5: return Lang.Get("海军上将套装");
            case 6: return Lang.Get("罗伯兹套装");
            case 7: return Lang.Get("摩根套装");
            case 8: return Lang.Get("黑萨姆套装");
            case 9: return Lang.Get("异次元套装");
            case 10: return Lang.Get("钢铁意志套装");
            case 11: return Lang.Get("衔尾蛇套装");
            case 12: return Lang.Get("霍金斯套装");
            case 13: return Lang.Get("虚空套装");
            case 14: return Lang.Get("援助套装");
            case 15: return Lang.Get("白萨姆套装");
            default: throw new Exception("find not type" + type);
        }
    }

    public bool IsGiftEquip(int id)
    {
        // Ids below 1000 decode to suit type 0 under the eid packing.
        return (id < 1000);
    }

    public string GetEquipName(int id)
    {
        return GetData(id).e_name;
    }

    public List<int> GetBaseEquipListByType(int type)
    {
        List<int> data;
        _equipList.TryGetValue(type, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_commander_equip list data, type = " + type);
        }
        return data;
    }

    public List<cfg_commander_equip> GetEquipListByType(int type)
    {
        List<cfg_commander_equip> data;
        _equipTypeList.TryGetValue(type, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_commander_equip list data, type = " + type);
        }
        return data;
    }

    /// <summary>
    /// 通过类型和部件位置查找
    /// </summary>
    public cfg_commander_equip GetEquiByTypeQuaSlot(int type, int qua, CaptEquipType slotType, int smallId)
    {
        int eid = GetEquipEid(type, qua, slotType, smallId);
        return GetData(eid);
    }
    //===============根据唯一ID获取===============
    public int GetEquipByEidQua(int eid, int qua)
    {
        // Clears the quality digit and writes the new one: eid 2314 with qua 5 gives 2304 + 500 =
        // 2514.
        int eid2 = GetEquipEidNoQua(eid);
        return eid2 + qua * 100;
    }

    //根据装备的信息查找下一阶品质的装备
    public cfg_commander_equip GetNextQuaCdrEquip(cfg_commander_equip data)
    {
        // Quality cannot step past Golden.
        if (data.qua + 1 > (int)ComConfig.EquipQuaType.Golden) throw new Exception("can't GetNextQuaCdrEquip now qua=" + data.qua);
        int eid = GetEquipEid(data.type, data.qua + 1, data.slotType, data.small_id);
        return GetData(eid);
    }

    public cfg_commander_equip GetPreQuaCdrEquip(cfg_commander_equip data)
    {
        if (data.qua - 1 < CaptMinQua) throw new Exception("can't GetPreQuaCdrEquip now qua=" + data.qua);
        int eid = GetEquipEid(data.type, data.qua - 1, data.slotType, data.small_id);
        return GetData(eid);
    }

    //获取强化需要的装备id
    public cfg_commander_equip GetMakeNeedEquip(cfg_commander_equip data)
    {
        cfg_commander_equip preQuaEquip = null;
        //品质不为最小可以合成
        if (data.qua > Cfg.CaptEquip.CaptMinQua)
        {
            preQuaEquip = Cfg.CaptEquip.GetPreQuaCdrEquip(data);
        }
        return preQuaEquip;
    }
    public int SuitUnlockMapStep(int suit)
    {
        // Unknown suits, including type 0, throw here.
        if (!_suitUnlockLimit.ContainsKey(suit))
        {
            throw new Exception("find no suit=" + suit);
        }

        return _suitUnlockLimit[suit];
    }

    //判断两个装备id显示是一个，但是品质是不同的
    public bool IsSameClassEquip(int id1, int id2)
    {
        // Equal when every digit except the hundreds (quality) digit matches: 2314 and 2514 share
        // type 2, slot 1 and smallId 4.
        if (id1 / 1000 == id2 / 1000 && id1 % 100 == id2 % 100) return true;
        return false;
    }

    //判断两个装备是否是一个装备，而且id2品质更高
    public bool IsHighQuaEquip(int id1, int id2)
    {
        int qua1 = GetQua(id1);
        int qua2 = GetQua(id2);
        // Example: 2314 and 2514 give true; swapped, qua2 is 3 and not higher, so false.
        if (IsSameClassEquip(id1, id2) && qua2 > qua1) return true;
        return false;
    }

    //------------辅助----------------
    //获得图标
    public Sprite GetCaptEquipIcon(int id)
    {
        var data = GetData(id);
        return GetCaptEquipSprite(data);
    }

    public Sprite GetCaptEquipSprite(cfg_commander_equip data)
    {
        // Icons load from the Equip resource folder by the config's icon name.
        return JDResources.Load<Sprite>("Equip/" + data.icon);
    }

    public int GetEquipEid(int type, int qua, CaptEquipType slot, int smallId)
    {
        // qua, slot and smallId must each be 0–9, or the digits overlap and GetQua, GetSlot and
        // GetSmallId decode wrong values; type 2, qua 3, slot 1, smallId 4 gives 2314.
        return type * 1000 + qua * 100 + ((int)slot) * 10 + smallId;
    }

    //获取eid去掉品质
    int GetEquipEidNoQua(int eid)
    {
        int type = GetSuitType(eid);
        int slot = GetSlot(eid);
        int smallId = GetSmallId(eid);
        return GetEquipEid(type, 0, (CaptEquipType)slot, smallId);
    }

    public int GetQua(int eid)
    {
        // Hundreds digit: 2314 gives 3.
        int qua = (eid / 100) % 10;
        return qua;
    }
    //获取部件
    int GetSlot(int eid)
    {
        int slot = (eid / 10) % 10;
        return slot;
    }

    //获取套装枚举类型
    int GetSuitType(int eid)
    {
        int type = eid / 1000;
        return type;
    }

    //小类型
    int GetSmallId(int eid)
    {
        int smallId = eid % 10;
        return smallId;
    }

    public int GetMatQua(int matId)
    {
        // Material quality is the last digit.
        return matId % 10;
    }

    //根据id和品质 获取一个具体的mat的id
    public int GetMatIdByQua(int matId, int qua)
    {
        // Replaces the last digit: 4512 with qua 5 gives 4515.
        return (matId / 10) * 10 + qua;
    }

    //========穿戴相关=======
    //根据族群id求穿戴位置解锁的等级
    public int GetCommanderWearUnlockLv(int styleId, int slotId)
    {
        return Cfg.Role.GetCommanderWearUnlockLv(styleId, slotId);
    }

    public int GetOpenCommanderWearNum()
    {
        return Cfg.Role.GetOpenCommanderWearNum();
    }

    public int GetWearQua(int eid)
    {
        // The indexer throws KeyNotFoundException for an unknown eid.
        return _data[eid].qua;
    }

    public string GetCaptEquipSlotName(CaptEquipType slot)
    {
        switch (slot)
        {
            case CaptEquipType.Weapon: return Lang.Get("武器");
            case CaptEquipType.Hand: return Lang.Get("副手");
            case CaptEquipType.Armor: return Lang.Get("护甲");
            case CaptEquipType.Leg: return Lang.Get("腿部");
            case CaptEquipType.Head: return Lang.Get("头部");
            case CaptEquipType.Ring: return Lang.Get("饰品");
            // Any slot outside the six listed values throws.
            default: throw new AccessViolationException("cannot find the equipType:" + slot);
        }
    }

    //根据eid，即商店表id，获得增加的属性字典
    public Dictionary<int, int> GetCommanderWearBuff(int eid)
    {
        return GetData(eid).DicBuff;
    }

    //指挥官穿戴界面要显示品质
    public int EquipIndexToQua(int index)
    {
        // Index 1 maps to Golden, the top quality, descending to Purple at 5; any other index
        // gives 1.
        switch (index)
        {
            case 1:
                return (int)ComConfig.EquipQuaType.Golden;
            case 2:
                return (int)ComConfig.EquipQuaType.DarkGold;
            case 3:
                return (int)ComConfig.EquipQuaType.Orange;
            case 4:
                return (int)ComConfig.EquipQuaType.Red;
            case 5:
                return (int)ComConfig.EquipQuaType.Purple;
            default:
                return 1;
        }
    }

    /// 指定的套装是由哪个材料合成生成的
    public HashSet<int> GetSuitNeedMat(int suitType)
    {
        // Lazy build: the first miss runs SetSuitTypeMat; a suit type still absent afterwards
        // makes the indexer throw KeyNotFoundException.
        if (_suitTypeNeeMatIds.ContainsKey(suitType))
        {
            return _suitTypeNeeMatIds[suitType];
        }

        SetSuitTypeMat();
        return _suitTypeNeeMatIds[suitType];
    }

    public void SetSuitTypeMat()
    {
      
        // The AllSuitType set is replaced on each call and seeded with one fixed id; per-type sets
        // are created only when missing and otherwise added to.
        _suitTypeNeeMatIds[AllSuitType] = new HashSet<int>();
        _suitTypeNeeMatIds[AllSuitType].Add(30130);
        foreach (var v in _data.Values)
        {

            if (v.type == 0)
            {
                continue;
            }

            if (!_suitTypeNeeMatIds.ContainsKey(v.type))
            {
                _suitTypeNeeMatIds.Add(v.type, new HashSet<int>());
            }

            for (int i = 0; i < v.needItems.Length; i ++)
            {
                int id = v.needItems[i].id;
                // Only ids present in the item table, of type CaptEquipMat and for which
                // IsUniverseCube is false, count; id / 10 drops the quality digit.
                if (Cfg.Item.ContainsKey(id) && Cfg.Item.GetItemType(id,false) == ItemType.CaptEquipMat && !Cfg.Item.IsUniverseCube(id))
                {
                    _suitTypeNeeMatIds[v.type].Add(id / 10);
                    _suitTypeNeeMatIds[AllSuitType].Add(id / 10);

                }

            }


        }
    }
}
