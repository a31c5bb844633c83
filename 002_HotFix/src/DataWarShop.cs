/*
 * Holds the battle-coin shop, mission and shop-level tables. The id lookups use the dictionary
 * indexer, so an unknown id throws KeyNotFoundException.
 */
using System.Collections.Generic;


public class DataWarShop {
    private Dictionary<int, cfg_battle_coin_shop> _shopData;
    private Dictionary<int, cfg_battle_coin_shop_mission>  _missionData;
    private Dictionary<int, cfg_battle_coin_shop_lv> _lvData;
	public void Init(Dictionary<int, cfg_battle_coin_shop> data, Dictionary<int, cfg_battle_coin_shop_mission> missionData,
	    Dictionary<int,cfg_battle_coin_shop_lv> lvData) {
	   _shopData = data;
	   _missionData = missionData;
	   _lvData = lvData;
	}

    public cfg_battle_coin_shop GetShopItemData(int id)
    {
        return _shopData[id];
    }

    public cfg_battle_coin_shop_mission GetMissionData(int tid)
    {
        return _missionData[tid];
    }

    public int GetShopLv(int prospersLv)
    {
        // Returns the lv of the first entry, in dictionary enumeration order, whose
        // need_prospers_lv is at most prospersLv, or 0 if no entry qualifies.
        foreach (var kv in _lvData)
        {
            if (kv.Value.need_prospers_lv <= prospersLv)
            {
                return kv.Value.lv;
            }
        }
        return 0;
    }
}
