/*
 * Key counts, pool state and reward window for activity 2109; ActInfo_2109.InitUnique fills it
 * field by field.
 */
using System.Collections.Generic;
using System.Linq;

public class P_ActInfo2109
{
    public int state_key_num;
    public int state_key_num_max;
    public int main_key_num;
    public int moon_key_num;
    public string already_get_reward;
    public int fixed_key_num;
    public int is_get_free_pool;
    public int personal_pool_num;
    public int buy_state_pool_num;
    public int reward_start_ts;
    public int reward_end_ts;

    private List<int> _gotRewardList;

    public int total_key_num
    {
        get { return main_key_num + moon_key_num; }
    }

    /// <summary>
    /// Lazily splits the comma-separated already_get_reward and caches the result, so "10,20" gives
    /// [10, 20], and null or empty gives an empty list. ResetRewardList must follow any change to
    /// already_get_reward.
    /// </summary>
    public List<int> GotRewardList
    {
        get
        {
            if (_gotRewardList == null)
            {
                _gotRewardList = string.IsNullOrEmpty(already_get_reward)
                    ? new List<int>()
                    : already_get_reward.Split(',').Select(int.Parse).ToList();
            }

            return _gotRewardList;
        }
    }

    public void ResetRewardList()
    {
        _gotRewardList = null;
    }

    public bool IsInRewardStep()
    {
        long ts = TimeManager.ServerTimestamp;

        // Both ends of the window count as inside.
        return ts >= reward_start_ts && ts <= reward_end_ts;
    }
}
