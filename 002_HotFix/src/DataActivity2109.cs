/*
 * Prepares key-submission tiers and key-pool exchange costs for an event. Init links each submit
 * tier to the next tier's threshold. It also turns the per-type pool rows into consecutive
 * inclusive count ranges, which GetExchangeCost and GetPoolMaxCount then search.
 */
using System.Collections.Generic;

public class DataActivity2109
{
    public List<cfg_act_2109_state_key_submit> _submitData;
    public List<cfg_2109_end_reward> _rewardData;
    public List<cfg_act_2109_key_pool> _poolData;
    private Dictionary<int, List<P_2109KeyPoolCost>> _dicPoolCost;
    public void Init(List<cfg_act_2109_state_key_submit> sub,List<cfg_2109_end_reward> reward,List<cfg_act_2109_key_pool> poolData)
    {
        _submitData = sub;
        _rewardData = reward;
        _poolData = poolData;
        // Each tier except the last gets the following tier's submit_num as its upper bound; the
        // last keeps whatever next_num it already had.
        for(int i=0;i<_submitData.Count;++i)
        {
            cfg_act_2109_state_key_submit data = _submitData[i];
            if(i<_submitData.Count-1)
            {
                data.next_num = _submitData[i+1].submit_num;
            }
        }

        _dicPoolCost = new Dictionary<int, List<P_2109KeyPoolCost>>();
        // Rows are read back to front, so for each type the last listed row covers 0 to its
        // pool_num and each earlier row continues from the previous max. Rows listed with pool_num
        // 5 and then 10 become the ranges 11 to 15 and 0 to 10.
        for(int i=_poolData.Count-1;i>=0;--i)
        {
            cfg_act_2109_key_pool data = _poolData[i];
            if (!_dicPoolCost.ContainsKey(data.type))
            {
                _dicPoolCost.Add(data.type, new List<P_2109KeyPoolCost>());
                _dicPoolCost[data.type].Add(new P_2109KeyPoolCost() { type = data.type, min = 0, max = data.pool_num, need_items = data.need_items });
            }
            else
            {
                P_2109KeyPoolCost lastData = _dicPoolCost[data.type][_dicPoolCost[data.type].Count - 1];
                P_2109KeyPoolCost cost = new P_2109KeyPoolCost() { type = data.type, min = lastData.max + 1, max = lastData.max + data.pool_num, need_items = data.need_items };
                _dicPoolCost[data.type].Add(cost);
            }
        }
    }

    /// <summary>
    /// Returns the last submit_num in list order that haveCount reaches, or 0 if none.
    /// </summary>
    public int GetNeedSubmitKeyCount(int haveCount)
    {
        int result = 0;
        for(int i=0;i<_submitData.Count;++i)
        {
            cfg_act_2109_state_key_submit data = _submitData[i];
            if(haveCount>=data.submit_num)
            {
                result = data.submit_num;
            }
        }
        return result;
    }

    /// <summary>
    /// Finds the tier whose range, from submit_num up to next_num, holds the count, with next_num 0
    /// meaning no upper bound. It then scales the count by state_point_ratio in ten-thousandths:
    /// ratio 15000 and 40 keys give 60.
    /// </summary>
    public int GetExchangeKeyCount(int submitCount)
    {
        for(int i=0;i<_submitData.Count;++i)
        {
            cfg_act_2109_state_key_submit data = _submitData[i];
            if(data.submit_num<=submitCount)
            {
                if(data.next_num>submitCount||data.next_num==0)
                {
                    return (int)((data.state_point_ratio / 10000f) * submitCount);
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Sorts a copy by do_num, so _rewardData keeps its own order.
    /// </summary>
    public List<cfg_2109_end_reward> GetRewardList()
    {
        List<cfg_2109_end_reward> result = new List<cfg_2109_end_reward>();
        for (int i = 0; i < _rewardData.Count; ++i)
        {
            cfg_2109_end_reward data = _rewardData[i];
            result.Add(data);
        }
        result.Sort((a, b) =>
        {
            return a.do_num.CompareTo(b.do_num);
        });
        return result;
    }

    /// <summary>
    /// The indexing throws for a type with no pool rows. Returns null when leftCount falls outside
    /// every range.
    /// </summary>
    public P_Item[] GetExchangeCost(int type,int leftCount)
    {
        List<P_2109KeyPoolCost> list = _dicPoolCost[type];
        for(int i=0;i<list.Count;++i)
        {
            if (list[i].min <= leftCount && list[i].max >= leftCount)
                return GlobalUtils.ParseItem(list[i].need_items);
        }
        return null;
    }

    /// <summary>
    /// Returns the largest max, which equals the sum of that type's pool_num values.
    /// </summary>
    public int GetPoolMaxCount(int type)
    {
        List<P_2109KeyPoolCost> list = _dicPoolCost[type];
        int count = 0;
        for(int i=0;i<list.Count;++i)
        {
            if (list[i].max > count)
                count = list[i].max;
        }
        return count;
    }
}

/// <summary>
/// Inclusive count range, from min to max, for one pool row and the items it costs.
/// </summary>
class P_2109KeyPoolCost
{
    public int type;
    public int min;
    public int max;
    public string need_items;
}
