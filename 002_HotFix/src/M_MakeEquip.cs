/*
 * Singleton mark for a forging guide that targets one equipment eid. It matches manufactory list
 * entries by eid. CheckShipListItem walks a ship's unlocked slots and succeeds in two cases: an
 * equipped item in a slot upgrades directly into the eid, or an empty slot's configured type
 * equals the eid's type while the eid has quality 1.
 */
using System.Collections.Generic;

/// <summary>
/// 锻造
/// </summary>
public class M_MakeEquip : SingletonMark<M_MakeEquip>
{
    private int _aimEid;

    public static M_MakeEquip Mark(int eid)
    {
        M_MakeEquip mark = new M_MakeEquip(eid);
        AddMark(mark);
        return mark;
    }

    private M_MakeEquip(int aimEid)
    {
        _aimEid = aimEid;
    }

    public bool CheckListItem(cfg_manufactory info)
    {
        return info.eid == _aimEid;
    }

    public int GetEid()
    {
        return _aimEid;
    }

    public bool CheckShipListItem(P_ShipInfo info)
    {
        List<P_ShipEquip> list = ShipEquipInfo.Instance.GetShipEquip(info.ship_id);
        int slotNum = Cfg.Equip.UnlockEquipSlotNum(info.ship_id, info.ship_lv);
        // slotNum must not exceed the number of configured slots, otherwise GetRange throws.
        List<ShipEquipSlotData> slotTypeList = Cfg.Ship.GetEquipSlotData(info.ship_id).GetRange(0, slotNum);//每艘船默认出生时的装备种类
        for (int i = 0; i < slotTypeList.Count; i++)
        {
            // uship_slot is 1-based, so list position i corresponds to slot i + 1.
            int slot = i + 1;
            P_ShipEquip nowEquip = GetSlotEquip(list, slot);
            if (nowEquip != null && CanUpgradeToAimEid(nowEquip))
            {
                return true;
            }
            if (nowEquip == null && AimIsMakeEquipType(slotTypeList[i].type))
            {
                return true;
            }
        }
        return false;
    }

    private P_ShipEquip GetSlotEquip(List<P_ShipEquip> list, int slot)
    {
        // Returns the first equip in the given slot, or null when the slot is empty.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].uship_slot == slot)
            {
                return list[i];
            }
        }
        return null;
    }

    public bool CanUpgradeToAimEid(P_ShipEquip nowEquip)
    {
        cfg_equip nowData = Cfg.Equip.GetEquipData(nowEquip.id);
        // Matches only the immediate next tier, so an item two upgrades below the target does not
        // count.
        if (Cfg.Equip.GetNextEquipData(nowData).id == _aimEid)
        {
            return true;
        }
        return false;
    }

    public bool AimIsMakeEquipType(EquipType equipType)
    {
        int qua = Cfg.Equip.GetEquipQua(_aimEid);
        EquipType type = Cfg.Equip.GetEquipData(_aimEid).equipType;
        if (qua == 1 && type == equipType)
        {
            return true;
        }
        return false;
    }
}
