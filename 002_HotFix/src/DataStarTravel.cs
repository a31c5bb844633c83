/*
 * Stores five armed tables that Init sets together. The dictionary getters use the indexer, so
 * they throw KeyNotFoundException for an unknown id. GetEquipLinkToRId and GetShopInfo scan
 * instead and return null when nothing matches.
 */
using System.Collections.Generic;

public class DataStarTravel
{
    Dictionary<int, cfg_armed_battle> _dataBattle;
    Dictionary<int, cfg_armed_random> _dataRandom;
    Dictionary<int, cfg_armed_buff> _dataBuff;
    List<cfg_armed_shop> _dataShop;
    Dictionary<int, cfg_armed_equip> _dataEquip;

    public void Init(Dictionary<int, cfg_armed_battle> battle, Dictionary<int, cfg_armed_random> randoms, Dictionary<int, cfg_armed_buff> buffs,
        List<cfg_armed_shop> shops, Dictionary<int, cfg_armed_equip> euqip)
    {
        _dataBattle = battle;
        _dataRandom = randoms;
        _dataBuff = buffs;
        _dataShop = shops;
        _dataEquip = euqip;
    }

    public cfg_armed_battle GetBattleInfo(int id)
    {
        return _dataBattle[id];
    }

    public cfg_armed_random GetRandomInfo(int id)
    {
        return _dataRandom[id];
    }

    public cfg_armed_buff GetBuffInfo(int id)
    {
        return _dataBuff[id];
    }

    public cfg_armed_equip GetEquipInfo(int id)
    {
        return _dataEquip[id];
    }

    public cfg_armed_equip GetEquipLinkToRId(int rid)
    {
        // Returns the first equip, in enumeration order, whose link_radar_id equals rid.
        foreach (var item in _dataEquip.Values)
        {
            if (item.link_radar_id == rid)
            {
                return item;
            }
        }

        return null;
    }

    public cfg_armed_shop GetShopInfo(int id)
    {
        // Shop rows are kept as a list, so this lookup is linear and returns the first row with
        // the id.
        for (int i = 0; i < _dataShop.Count; i++)
        {
            cfg_armed_shop shop = _dataShop[i];
            if (shop.id == id)
            {
                return shop;
            }
        }
        return null;
    }
}
