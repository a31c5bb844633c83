using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 排行榜活动 (ActivityManager.GetClassName: 2020-2029 and 2065): the ranking, the reward tiers by rank
/// range and the tiers taken, from avalue["data"]. The rewards open when the ranking settles at rewardTs.
/// </summary>
public class ActInfo_ActivityRank : ActivityInfo
{
    public List<P_ActRankUser> _userData = new List<P_ActRankUser>();
    public List<P_RewardData> _rewardData = new List<P_RewardData>();
    /// <summary>The tier of the player's own rank, 0 outside every tier.</summary>
    public int _rewardLv;
    public long rewardTs;
    public P_ActRankMyInfo _myInfo = new P_ActRankMyInfo();

    public override void InitUnique()
    {
        if (!_data.avalue.ContainsKey("data"))
            return;
        var info = JsonMapper.ToObject<P_ActRankInfo>(_data.avalue["data"].ToString());
        _userData = info.user_data ?? new List<P_ActRankUser>();
        _rewardData = info.reward_data ?? new List<P_RewardData>();
        rewardTs = info.reward_ts;
        _myInfo.cur_rank = info.my_rank;
        _myInfo.rankItem.hasGet.Clear();
        info.get_ids?.ForEach(id => _myInfo.rankItem.hasGet[id] = true);
        _rewardLv = GetRankLv(info.my_rank);
    }

    /// <summary>
    /// The id of the tier whose rank range holds rank, 0 when none does.
    /// </summary>
    public int GetRankLv(int rank)
    {
        var tier = _rewardData.Find(r => rank >= r.min_rank && rank <= r.max_rank);
        return tier == null ? 0 : tier.id;
    }

    public bool IsOpen()
    {
        return TimeManager.ServerTimestamp >= rewardTs;
    }

    /// <summary>
    /// Takes the tier's reward, as FissionSpaceStationInfo.GetRewardById does for its own ranking.
    /// </summary>
    public void GetRewardById(int id, Action ac)
    {
        Rpc.SendWithTouchBlocking<P_ActCommonReward>("getActRankReward", Json.ToJsonString(new object[] { _aid, id }),
            data =>
            {
                Uinfo.Instance.AddItem(data.get_items, true);
                MessageManager.ShowRewards(data.get_items);
                ac?.Invoke();
            });
    }
}

public class P_ActRankInfo
{
    public List<P_ActRankUser> user_data;
    public List<P_RewardData> reward_data;
    public int my_rank;
    public long reward_ts;
    public List<int> get_ids;
}

public class P_ActRankUser
{
    public long uid;
    public string name;
    public int league_id;
    public long value;
    public int cur_rank;
}

public class P_ActRankMyInfo
{
    public int cur_rank;
    public P_ActRankGot rankItem = new P_ActRankGot();
}

/// <summary>
/// The tiers whose reward is taken.
/// </summary>
public class P_ActRankGot
{
    public Dictionary<int, bool> hasGet = new Dictionary<int, bool>();
}
