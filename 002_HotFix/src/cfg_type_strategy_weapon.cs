/*
 * Collects one strategy weapon type's level rows, keyed by lv, along with the highest lv reachable
 * at each required star.
 */
using System.Collections.Generic;

public class cfg_type_strategy_weapon
{
    // <星级,最大等级>
    public Dictionary<int, int> starMaxLv = new Dictionary<int, int>();

    // <等级,等级数据>
    public Dictionary<int, cfg_lv_strategy_weapon> lvData = new Dictionary<int, cfg_lv_strategy_weapon>();

    /// <summary>
    /// A later row with the same lv replaces the earlier one in lvData, while each starMaxLv entry
    /// only grows; e.g. rows lv 1 to 5 at star_need 1 leave starMaxLv[1] = 5.
    /// </summary>
    public void HandleLvData(cfg_lv_strategy_weapon data)
    {
        lvData[data.lv] = data;

        if (!starMaxLv.ContainsKey(data.star_need))
        {
            starMaxLv[data.star_need] = data.lv;
        }
        else if (starMaxLv[data.star_need] < data.lv)
        {
            starMaxLv[data.star_need] = data.lv;
        }
    }
}
