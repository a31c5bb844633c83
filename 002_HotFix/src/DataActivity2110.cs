/*
 * Stores the boss, shop and stamina-exchange config tables for an event, together with fixed
 * limits and costs, and hands the tables out unchanged after Init.
 */
using System.Collections.Generic;

public class DataActivity2110
{
    private Dictionary<int, cfg_act_2110_boss> _dicBoss;
    private List<cfg_act_2110_shop> _listShop;
    private List<cfg_act_2110_tili_shop> _listTili;

    public readonly int MAX_ACT_TILI = 24;
    public readonly int MAX_FREE_FIND_COUNT = 6;
    public readonly int MAX_GOLD_FIND_COUNT = 6;
    public readonly int FIND_BOSS_COST = 50;
    public readonly int MAX_EXIST_SELF_ROOM_COUNT = 4;
    public readonly int BOSS_ROOM_COST_LITI = 2;
    public void Init(Dictionary<int, cfg_act_2110_boss> dicBoss, List<cfg_act_2110_shop> listShop, List<cfg_act_2110_tili_shop> listTili)
    {
        _dicBoss = dicBoss;
        _listShop = listShop;
        _listTili = listTili;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for an unknown id.
    /// </summary>
    public cfg_act_2110_boss GetBossDataById(int id)
    {
        return _dicBoss[id];
    }

    public List<cfg_act_2110_shop> GetShopDataList()
    {
        return _listShop;
    }

    /// <summary>
    /// 获取体力兑换数据
    /// </summary>
    /// <returns></returns>
    public List<cfg_act_2110_tili_shop> GetTiliDataList()
    {
        return _listTili;
    }
}
