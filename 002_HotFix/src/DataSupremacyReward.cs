/*
 * Splits supremacy reward rows into state rewards (type 1) and personal rewards (type 2), and
 * groups rank rewards by map step. While splitting, Init records the highest state condition and
 * the lowest personal condition. The getters then scan those dictionaries for one map step:
 * GetStateData and GetStateBoxRewards compare a score with each state row's condition, and
 * GetPersonalData matches lv and step.
 */
using System.Collections.Generic;

public class DataSupremacyReward
{
    private Dictionary<int, cfg_supremacy_reward> _data;
    private Dictionary<int, cfg_supremacy_reward> _stateDict = new Dictionary<int, cfg_supremacy_reward>();
    private Dictionary<int, cfg_supremacy_reward> _personDict = new Dictionary<int, cfg_supremacy_reward>();
    private Dictionary<int, List<cfg_supremacy_rank_reward>> _stepRankReward; // 排名奖励数据

    /// <summary>
    /// Both scores start at 0 and Init does not reset them, so a second Init keeps an earlier,
    /// larger MaxStateScore.
    /// </summary>
    public int MaxStateScore { get; private set; }
    public int MinPersonalScore { get; private set; }

    public void Init(Dictionary<int, cfg_supremacy_reward> data, List<cfg_supremacy_rank_reward> rewardData)
    {
        _data = data;
        _stateDict.Clear();
        _personDict.Clear();
        foreach (var item in _data)
        {
            // Rows of any other type go into neither dictionary but stay reachable through
            // GetData.
            if (item.Value.type == 1)
            {
                _stateDict.Add(item.Key, item.Value);
                if (MaxStateScore < item.Value.condition)
                    MaxStateScore = item.Value.condition;
            }
            else if (item.Value.type == 2)
            {
                _personDict.Add(item.Key, item.Value);
                // 0 means not yet set, so on a fresh instance the first personal row sets the
                // value and each smaller condition after it replaces it.
                if (MinPersonalScore == 0 || MinPersonalScore > item.Value.condition)
                    MinPersonalScore = item.Value.condition;
            }
        }

        _stepRankReward =  new Dictionary<int, List<cfg_supremacy_rank_reward>>();
        for (int i = 0; i < rewardData.Count; i++)
        {
            var rankReward = rewardData[i];
            // Within each step, rank rewards keep their input order.
            if (!_stepRankReward.ContainsKey(rankReward.step))
                _stepRankReward.Add(rankReward.step, new List<cfg_supremacy_rank_reward>());
            _stepRankReward[rankReward.step].Add(rankReward);
        }
    }

    public cfg_supremacy_reward GetData(int id)
    {
        cfg_supremacy_reward res = null;
        _data.TryGetValue(id, out res);
        // Throws KeyNotFoundException instead of returning null.
        if (res == null)
            throw new System.Collections.Generic.KeyNotFoundException("Can't find the cfg_supremacy_reward data, id = " + id);
        return res;
    }

    /// <summary>
    /// 获取地图宝箱对应数据
    /// </summary>
    /// <param name="condition">当前状态摧毁分</param>
    /// <param name="step">当前地图阶段</param>
    public cfg_supremacy_reward GetStateData(int condition, int step)
    {
        cfg_supremacy_reward res = null;
        // Keeps the last row, in dictionary order, with this step and a condition at or below the
        // score; null if none.
        foreach (var item in _stateDict)
        {
            if (condition >= item.Value.condition && item.Value.step == step)
                res = item.Value;
        }
        return res;
    }

    /// <summary>
    /// 获取个人积分数据
    /// </summary>
    /// <param name="lv">玩家等级,对应data的lv</param>
    /// <param name="step">地图阶段</param>
    /// <returns></returns>
    public cfg_supremacy_reward GetPersonalData(int lv, int step)
    {
        foreach (var item in _personDict)
        {
            if (item.Value.lv == lv && item.Value.step == step)
                return item.Value;
        }
        return null;
    }

    public P_Item[] GetRewardsById(int id)
    {
        var data = GetData(id);
        // Empty reward text gives null, not an empty array.
        if (string.IsNullOrEmpty(data.reward))
            return null;
        return GlobalUtils.ParseItem(data.reward);
    }

    public List<cfg_supremacy_rank_reward> GetRankRewards(int mapStep)
    {
        // Throws KeyNotFoundException for a step with no rank rewards.
        return _stepRankReward[mapStep];
    }

    public List<P_Item2> GetStateBoxRewards(int mapStep, int score)
    {
        var ret = new List<P_Item2>();
        int rare = 0;
        // The first pass collects the normal rewards of every reached row at rate 0 and finds the
        // highest rare_reward_lv among those rows; the second pass needs that value before it can
        // mark rare items.
        foreach (var item in _stateDict)
        {
            //达到这个条件 && 阶段匹配
            if (item.Value.condition <= score && item.Value.step == mapStep)
            {
                if (item.Value.rare_reward_lv > rare)
                    rare = item.Value.rare_reward_lv;
                foreach (var wrap in GlobalUtils.ParseItem4(item.Value.reward))
                {
                    wrap.rate = 0;
                    ret.Add(wrap);
                }
            }
        }
        foreach (var item in _stateDict)
        {
            if (item.Value.condition <= score && item.Value.step == mapStep)
            {
                foreach (var wrap in GlobalUtils.ParseItem4(item.Value.rare_reward))
                {
                    // Only rare items from rows at that highest rare level get rate 999; e.g.
                    // reached rows at rare levels 1 and 3 mark only the level 3 items. If every
                    // reached row has rare level 0, rare stays 0 and all their rare items get 999.
                    wrap.rate = rare == item.Value.rare_reward_lv ? 999 : 0;
                    ret.Add(wrap);
                }
            }
        }
        // Sorts by Extra descending, then by Id and count ascending.
        ret.Sort((a, b) =>
        {
            if (a.Extra != b.Extra)
                return b.Extra.CompareTo(a.Extra);
            if (a.Id != b.Id)
                return a.Id.CompareTo(b.Id);
            return a.count.CompareTo(b.count);
        });
        return ret;
    }
}
