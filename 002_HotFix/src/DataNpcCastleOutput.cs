/*
 * Reads castle and planet output tables to answer questions about crystal recovery, experience
 * gain, contribution, shop output and the rewards that later build levels unlock. Init must run
 * before any getter. It stores the tables, then builds nested lookups keyed by castle level and a
 * sorted list of user-level thresholds for each castle level, and it records the highest build
 * level. The planet-based getters convert a planet id to a world position and take x and y modulo
 * 100. They then scan table rows for that local position plus a level. An unknown castle level
 * throws, while a planet with no matching row yields 0, an empty list or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataNpcCastleOutput
{
    public readonly int MaxDispatchRepairShipCount = 4;

    private Dictionary<int, cfg_castle_output_crystal> _castleCrystalDic;
    private List<cfg_castle_output_exp> _castleOutputExpList;
    /// <summary>
    /// Maps castle level to user level to add_exp. When a castle and user level pair repeats, the
    /// first row's add_exp is kept.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> _castleOutputExpDic;
    /// <summary>
    /// Maps castle level to the user levels listed for it in the experience table, sorted ascending
    /// after Init. GetAddExp searches this list for the threshold that applies.
    /// </summary>
    private Dictionary<int, List<int>> _dic;
    private List<cfg_castle_crystal_npc_lv> _castleCrystalNpcLvList;
    /// <summary>
    /// Maps castle level to npc level to need_items. Only the first row for each pair is kept.
    /// </summary>
    private Dictionary<int, Dictionary<int, string>> _castleCrystalNpcLvDic;
    private List<cfg_castle_output> _outputData;
    private List<cfg_lv_planet_build> _starBuildLv;
    private List<cfg_castle_build_extra_reward> _extraBuildReward;
    private List<cfg_castle_output_step_reward> _rareOutput;
    /// <summary>
    /// Holds the largest build_lv in the build table, or 0 if the table is empty.
    /// </summary>
    public int MaxBuildLv { get; private set; }

    public void Init(Dictionary<int, cfg_castle_output_crystal> dic, List<cfg_castle_output_exp> list,
        List<cfg_castle_crystal_npc_lv> npcLvList, List<cfg_castle_crystal_dev_lv> devList,
        List<cfg_castle_output> output, List<cfg_lv_planet_build> build, 
        List<cfg_castle_build_extra_reward> extraReward, List<cfg_castle_output_step_reward> limitOutput)
    {
        _castleCrystalDic = dic;
        _castleOutputExpList = list;
        _castleCrystalNpcLvList = npcLvList;
        _outputData = output;
        _starBuildLv = build;
        _extraBuildReward = extraReward;
        _rareOutput = limitOutput;
        // Both builders read the list fields assigned just above, so they must run after those
        // assignments.
        InitExpOutputDic();
        InitCastleCrystalNpcLvDic();
        for (int i = 0; i < _starBuildLv.Count; i++)
        {
            cfg_lv_planet_build data = _starBuildLv[i];
            if (MaxBuildLv < data.build_lv)
            {
                MaxBuildLv = data.build_lv;
            }
        }
    }

    private void InitCastleCrystalNpcLvDic()
    {
        _castleCrystalNpcLvDic = new Dictionary<int, Dictionary<int, string>>();
        foreach (var cfg in _castleCrystalNpcLvList)
        {
            // The first row for a castle level creates its inner dictionary. Later rows add only
            // npc levels not yet present.
            if (!_castleCrystalNpcLvDic.ContainsKey(cfg.castle_lv))
            {
                var d = new Dictionary<int, string> {{cfg.npc_lv, cfg.need_items}};
                _castleCrystalNpcLvDic.Add(cfg.castle_lv, d);
            }
            else if (!_castleCrystalNpcLvDic[cfg.castle_lv].ContainsKey(cfg.npc_lv))
            {
                _castleCrystalNpcLvDic[cfg.castle_lv].Add(cfg.npc_lv, cfg.need_items);
            }
        }
    }

    private void InitExpOutputDic()
    {
        _castleOutputExpDic = new Dictionary<int, Dictionary<int, int>>();
        _dic = new Dictionary<int, List<int>>();
        foreach (var cfg in _castleOutputExpList)
        {
            if (!_castleOutputExpDic.ContainsKey(cfg.castle_lv))
            {
                var d = new Dictionary<int, int> {{cfg.user_lv, cfg.add_exp}};
                _castleOutputExpDic.Add(cfg.castle_lv, d);
                // Every row's user level goes into _dic, duplicates included, even though the
                // experience dictionary keeps only the first value.
                _dic.Add(cfg.castle_lv, new List<int>() { cfg.user_lv });
            }
            else
            {
                if (!_castleOutputExpDic[cfg.castle_lv].ContainsKey(cfg.user_lv))
                {
                    _castleOutputExpDic[cfg.castle_lv].Add(cfg.user_lv, cfg.add_exp);
                }

                _dic[cfg.castle_lv].Add(cfg.user_lv);
            }
        }

        // GetAddExp's linear scan depends on this ascending order to find the largest threshold
        // not above the user level.
        foreach (var pair in _dic)
        {
            pair.Value.Sort();
        }
    }

    public cfg_castle_output_crystal GetCastleCrystalData(int castleLv)
    {
        if (_castleCrystalDic.TryGetValue(castleLv, out var v))
        {
            return v;
        }

        // Throwing here, instead of returning null, means every crystal helper below also throws
        // for an unknown castle level.
        throw new Exception($"error castle lv {castleLv}");
    }

    public int GetCastleTotalCrystal(int castleLv)
    {
        return GetCastleCrystalData(castleLv).crystal_sum;
    }

    public int GetCrystalRecoveryValuePerMin(int castleLv, int teamNum)
    {
        var d = GetCastleCrystalData(castleLv);
        // Example: crystal_recovery 5, teamNum 3 and crystal_recovery_base 10 give 5*3+10 = 25 per
        // minute.
        return d.crystal_recovery * teamNum + d.crystal_recovery_base;
    }

    public string GetCrystalRecoveryEfficiency(int castleLv, int teamNum)
    {
        var crystalRecovery = GetCrystalRecoveryValuePerMin(castleLv, teamNum);
        var total = GetCastleTotalCrystal(castleLv);
        // The hourly recovery is divided by the castle total to give a fraction per hour, and "P1"
        // shows it as a percentage with one decimal. Example: 25*60/3000 = 0.5, shown as 50.0
        // percent followed by "/h".
        return (crystalRecovery * 60f / total).ToString("P1") + "/h";
    }

    public string GetDefRecoveryEfficiency(int castleLv, int teamNum, int allLeft)
    {
        var d = GetCastleCrystalData(castleLv);
        var extraRecovery = 0;
        // Only castle levels 9 and 19 add defense_recovery, which is spread across allLeft.
        if (castleLv == 9 || castleLv == 19)
        {
            extraRecovery = d.defense_recovery;
        }

        // The team share of crystal_sum per hour is added to extraRecovery*60/allLeft, and the sum
        // is formatted as a percentage.
        return (d.crystal_recovery * 60f * teamNum / d.crystal_sum + extraRecovery * 60f / allLeft).ToString("P1") +
               "/h";
    }

    /// <summary>
    /// Chooses the largest listed user level that is not above userLv, clamped to the smallest one,
    /// then returns its add_exp. Example with levels [10,20,30]: userLv 25 stops at 30 and uses 20;
    /// userLv 5 uses 10; userLv 40 uses 30.
    /// </summary>
    public int GetAddExp(int castleLv, int userLv)
    {
        int extraLv = 0;
        if (_dic.TryGetValue(castleLv, out var levels))
        {
            var p = 0;
            var count = levels.Count;
            for (p = 0 ; p < count; p++)
            {
                if (levels[p] > userLv)
                {
                    // If even the first threshold is above userLv, the lowest threshold is used
                    // rather than indexing at -1.
                    if (p == 0) // index error
                    {
                        extraLv = levels[0];
                    }
                    else
                    {
                        extraLv = levels[p - 1];
                    }

                    break;
                }
            }

            // The loop ran to the end without breaking, so userLv is at or above every threshold
            // and the last one applies. The list holds at least one element because it is created
            // with one.
            if (p == count) // all smaller than userLv
            {
                extraLv = levels[p - 1];
            }
        }
        else
        {
            throw new Exception($"error castleLv:{castleLv}");
        }

        // extraLv always comes from this castle's own rows, which were added to both lookups in
        // the same loop.
        if (_castleOutputExpDic[castleLv].TryGetValue(extraLv, out int exp))
        {
            return exp;
        }

        throw new Exception($"error userLv:{userLv}");
    }

    public int GetAddContribution(int planetId, int castleLv, int repairHour)
    {
        // Reducing x and y modulo 100 gives the local position that the output table rows are
        // keyed on.
        var pos = WorldPosition.PlanetId_to_WorldPos_V2(planetId);
        pos.x %= 100;
        pos.y %= 100;
        for (int i = 0; i < _outputData.Count; i++)
        {
            var output = _outputData[i];
            if (output.pos_x == pos.x && output.pos_y == pos.y && output.w_lv == castleLv)
            {
                // The first row matching position and castle level wins. Integer division
                // truncates; for example, contribute 5 and repairHour 3 give 5*60*3/100 = 9.
                return output.contribute * 60 * repairHour / 100;
            }
        }

        return 0;
    }

    public int GetPlanetBuildLvUpExp(int planetId, int buildLv)
    {
        var pos = WorldPosition.PlanetId_to_WorldPos_V2(planetId);
        pos.x %= 100;
        pos.y %= 100;
        for (int i = 0; i < _starBuildLv.Count; i++)
        {
            var castleOutput = _starBuildLv[i];
            // Returns the exp of the first row matching the position and build level, or 0 when no
            // row matches.
            if (castleOutput.pos_x == pos.x && castleOutput.pos_y == pos.y && castleOutput.build_lv == buildLv)
            {
                return castleOutput.exp;
            }
        }

        return 0;
    }

    public List<P_Item2> GetPlanetShopOutput(int planetId, int landLv, int buildLv = 0)
    {
        List<P_Item2> ret = new List<P_Item2>();
        var pos = WorldPosition.PlanetId_to_WorldPos_V2(planetId);
        pos.x %= 100;
        pos.y %= 100;
        // At land level 25 or above with a build level set, the reward comes from the build table
        // by build level. Otherwise it comes from the castle output table by land level.
        if (landLv >= 25 && buildLv > 0)
        {
            for (int i = 0; i < _starBuildLv.Count; i++)
            {
                var starBuildLv = _starBuildLv[i];
                if (starBuildLv.pos_x == pos.x && starBuildLv.pos_y == pos.y && starBuildLv.build_lv == buildLv)
                {
                    // The first matching row ends the search, so an empty reward string yields an
                    // empty list.
                    if (string.IsNullOrEmpty(starBuildLv.gain_shop_reward))
                    {
                        break;
                    }

                    ret.AddRange(GlobalUtils.ParseItem2(starBuildLv.gain_shop_reward));
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < _outputData.Count; i++)
            {
                var castleOutput = _outputData[i];
                if (castleOutput.pos_x == pos.x && castleOutput.pos_y == pos.y && castleOutput.w_lv == landLv)
                {
                    if (string.IsNullOrEmpty(castleOutput.gain_shop_reward))
                    {
                        break;
                    }

                    ret.AddRange(GlobalUtils.ParseItem2(castleOutput.gain_shop_reward));
                    break;
                }
            }
        }

        return ret;
    }

    public List<P_Item2> GetPlanetShopFutureOutput(int planetId, int buildLv)
    {
        // With no build level, or at or above the top build level, there is no next level to
        // compare, so the result is empty.
        if (buildLv == 0 || buildLv >= MaxBuildLv)
        {
            return new List<P_Item2>();
        }
        
        P_Item2[] drop1 = null;
        P_Item2[] drop2 = null;
        var pos = WorldPosition.PlanetId_to_WorldPos_V2(planetId);
        pos.x %= 100;
        pos.y %= 100;
        for (int i = 0; i < _starBuildLv.Count; i++)
        {
            var starBuildLv = _starBuildLv[i];
            if (starBuildLv.pos_x == pos.x && starBuildLv.pos_y == pos.y)
            {
                if (starBuildLv.build_lv == buildLv)
                {
                    drop1 = GlobalUtils.ParseItem2(starBuildLv.gain_shop_reward);
                }
                else if (starBuildLv.build_lv == buildLv + 1)
                {
                    drop2 = GlobalUtils.ParseItem2(starBuildLv.gain_shop_reward);
                }
            }

            // The check runs on every iteration, so the method returns as soon as both the
            // current-level row and the next-level row have been parsed.
            if (drop1 != null && drop2 != null)
            {
                var ret = new List<P_Item2>();
                // Items at indexes past the current level's count are treated as new. Example: 2
                // current items and 4 next-level items return drop2[2] and drop2[3]. A next level
                // that is not longer gives an empty list.
                for (int p = drop1.Length; p < drop2.Length; p++)
                {
                    ret.Add(drop2[p]);
                }

                return ret;
            }
        }

        // If either row is missing at this position, the result is empty.
        return new List<P_Item2>();
    }

    public List<P_Item> GetBuildLvLimitOutput(int planetId, int buildLv, List<P_Item> drop)
    {
        List<P_Item> ret = new List<P_Item>();
        // Seeding the set with the ids already in drop excludes those items. Adding each new id
        // afterwards keeps every id to a single entry, taken from the first qualifying row in
        // table order.
        var hashSet = new HashSet<int>();
        for (int i = 0; i < drop.Count; i++)
        {
            hashSet.Add(drop[i].id);
        }

        
        var pos = WorldPosition.PlanetId_to_WorldPos_V2(planetId);
        pos.x %= 100;
        pos.y %= 100;
        for (int i = 0; i < _starBuildLv.Count; i++)
        {
            var starBuildLv = _starBuildLv[i];
            if (starBuildLv.pos_x == pos.x && starBuildLv.pos_y == pos.y && starBuildLv.build_lv > buildLv)
            {
                var list = GlobalUtils.ParseItem2(starBuildLv.w_produce).ToList();
                for (int j = 0; j < list.Count; j++)
                {
                    var p = list[j];
                    if (!hashSet.Contains(p.id))
                    {
                        // extra records the build level of the row where the item first appeared.
                        ret.Add(new P_Item { id = p.id, count = p.count, extra = starBuildLv.build_lv });
                        hashSet.Add(p.id);
                    }
                }
            }
        }

        return ret;
    }

    // 升级行星后获得的额外产出道具
    public List<P_Item> GetBuildLvLimitExtraOutput(int buildLv, int mapStep, List<P_Item> drop)
    {
        List<P_Item> ret = new List<P_Item>();
        var hashSet = new HashSet<int>();
        for (int i = 0; i < drop.Count; i++)
        {
            hashSet.Add(drop[i].id);
        }

        // After this loop, reachStep is the step of the last row for buildLv whose step is at most
        // mapStep. Scanning stops at the first row for that level with a higher step. Example:
        // steps 1, 2 and 4 with mapStep 3 give 2. It stays 0 if no row qualifies.
        int reachStep = 0;
        for (int i = 0; i < _extraBuildReward.Count; i++)
        {
            var data = _extraBuildReward[i];
            if (data.lv == buildLv)
            {
                if (data.step > mapStep)
                {
                    break;
                }

                reachStep = data.step;
            }
        }

        for (int i = 0; i < _extraBuildReward.Count; i++)
        {
            var data = _extraBuildReward[i];
            // Only rows at higher levels with exactly the reached step and a non-empty reward
            // contribute. Ids already in drop or already added are skipped, and each added item is
            // tagged with its level.
            if (data.lv > buildLv && data.step == reachStep && !string.IsNullOrEmpty(data.extra_collect_reward))
            {
                var list = GlobalUtils.ParseItem2(data.extra_collect_reward).ToList();
                for (int j = 0; j < list.Count; j++)
                {
                    var p = list[j];
                    if (!hashSet.Contains(p.id))
                    {
                        ret.Add(new P_Item { id = p.id, count = p.count, extra = data.lv });
                        hashSet.Add(p.id);
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Uses the first row whose castle_id equals the planet id. It returns null rather than an
    /// empty list when no row matches.
    /// </summary>
    public List<P_Item> GetRareOutput(int planetId)
    {
        for (int i = 0; i < _rareOutput.Count; i++)
        {
            var d = _rareOutput[i];
            if (d.castle_id == planetId)
            {
                return GlobalUtils.ParseItem(d.produce_rare_item).ToList();
            }
        }

        return null;
    }
}
