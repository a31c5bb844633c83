/*
 * Singleton mark for equipping one EquipType. The slot and put-on checks compare against that
 * type. CheckShipListItem succeeds when the ship has an unlocked slot that is still empty and
 * whose configured type matches.
 */
using System.Collections.Generic;

public class M_WearEquip : SingletonMark<M_WearEquip>
{
    public EquipType _type { get; private set; }

    private M_WearEquip(EquipType type)
    {
        _type = type;
    }

    public static M_WearEquip Mark(EquipType type)
    {
        M_WearEquip mark = new M_WearEquip(type);
        AddMark(mark);
        return mark;
    }

    public bool CheckEquipSlot(EquipType eid)
    {
        return eid == _type;
    }

    public bool CheckShipListItem(P_ShipInfo info)
    {
        List<P_ShipEquip> list = ShipEquipInfo.Instance.GetShipEquip(info.ship_id);
        int slotNum = Cfg.Equip.UnlockEquipSlotNum(info.ship_id, info.ship_lv);
        List<ShipEquipSlotData> slotTypeList = Cfg.Ship.GetEquipSlotData(info.ship_id).GetRange(0, slotNum);//每艘船默认出生时的装备种类

        List<int> slotList = new List<int>();//能装备几个

        bool result = false;

        // This runs only when the ship has fewer equips than unlocked slots. For example, 3
        // unlocked slots with equips in slots 1 and 3 leave index 1 (slot 2) free, which passes if
        // slot 2's type is the target.
        if (slotTypeList.Count > list.Count)//仓位满了不存在置换可能
        {
            for (int i = 0, len = list.Count; i < len; i++)
            {
                slotList.Add(list[i].uship_slot - 1);
            }

            for (int i = 0, len = slotTypeList.Count; i < len; i++)
            {
                if (!slotList.Contains(i))//有空
                {
                    if (Cfg.Ship.GetEquipTypeBySlot(info.ship_id, i + 1) == _type)//且合适
                    {
                        result = true;
                    }
                }
            }
        }

        return result;
    }

    public bool CheckEquipPutOnButton(P_ShipEquip equip)
    {
        return equip.e_id == _type;
    }
}
