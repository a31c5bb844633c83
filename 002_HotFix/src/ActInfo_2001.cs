using System.Collections.Generic;

/// <summary>
/// 首充: the first recharge gives a ship (the main reward) and a list of items, taken once.
/// OdysseyInfo keeps it as FirstChargeInfo.
/// </summary>
public class ActInfo_2001 : ActivityInfo
{
    public RewardItem MainReward;
    public List<RewardItem> RewardList = new List<RewardItem>();

    /// <summary>
    /// avalue: main_reward "id|count" and reward "id|count,id|count...".
    /// </summary>
    public override void InitUnique()
    {
        if (_data.avalue == null || !_data.avalue.ContainsKey("reward"))
        {
            return;
        }

        MainReward = new RewardItem(_data.avalue["main_reward"].ToString());
        RewardList.Clear();
        foreach (var item in _data.avalue["reward"].ToString().Split(','))
        {
            RewardList.Add(new RewardItem(item));
        }
    }

    public override bool IsAvaliable()
    {
        return IsDuration() && _data.can_get_reward && !_data.get_all_reward;
    }

    public void RequestGetAward()
    {
        Rpc.SendWithTouchBlocking<string>("getFirstChargeReward", Json.ToJsonString(_aid), getItems =>
        {
            _data.can_get_reward = false;
            _data.get_all_reward = true;
            Uinfo.Instance.AddItemAndShow(getItems);
            EventCenter.Instance.UpdateActivityUI.Broadcast(2001);
        });
    }
}
