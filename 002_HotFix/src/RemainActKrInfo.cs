/*
 * Holds the server's state for an investment activity and decides which hints and pages the UI
 * shows for it. Refresh, InvestGold, DeleteInvest and GetReturnGold each send a request. Their
 * response handlers update Info and broadcast RemainActKr so that listeners redraw. Refresh also
 * schedules a broadcast just after un_used_end_ts and just after end_ts, so views update when
 * those deadlines pass without another request. RewardAvailable, IsRedPoint and ShowInvestPage
 * compare Info with the server clock. They need a completed Refresh, because Info is null until
 * then.
 */
using System;
using LitJson;

public class RemainActKrInfo : Singleton<RemainActKrInfo>
{
    public P_ActKr Info;

    public void Refresh(Action ac)
    {
        Rpc.SendWithTouchBlocking("getInvestInfo", null, (P_ActKr data) =>
        {
            Info = data;
            SetCountDownNotice();
            EventCenter.Instance.RemainActKr.Broadcast();
            if (ac != null)
            {
                ac();
            }
        });
    }

    private void SetCountDownNotice()
    {
        // An event is added only for a future deadline and only once per timestamp, so repeated
        // Refresh calls do not stack duplicate broadcasts. Scheduling at deadline + 1 puts the
        // broadcast past the deadline itself. For example, end_ts 1000 is scheduled at 1001, when
        // end_ts < ServerTimestamp already holds.
        if (Info.un_used_end_ts > TimeManager.ServerTimestamp && !UpdateManager.Instance.ContainEvent(Info.un_used_end_ts + 1, ActKrInfoBroadcast))
        {
            UpdateManager.Instance.AddEvent(Info.un_used_end_ts + 1, ActKrInfoBroadcast);
        }
        if (Info.end_ts > TimeManager.ServerTimestamp && !UpdateManager.Instance.ContainEvent(Info.end_ts + 1, ActKrInfoBroadcast))
        {
            UpdateManager.Instance.AddEvent(Info.end_ts + 1, ActKrInfoBroadcast);
        }
    }

    private void ActKrInfoBroadcast()
    {
        EventCenter.Instance.RemainActKr.Broadcast();
    }
    public void DeleteInvest(Action ac = null)
    {
        Rpc.SendWithTouchBlocking("deleteInvest", null, (string data) =>
        {
            Uinfo.Instance.AddItem(data, true, false);
            MessageManager.ShowRewards(data);
            // Clear sets start_ts to 0 and used to false, so IsRedPoint and ShowInvestPage both
            // return false afterwards.
            Info.Clear();
            EventCenter.Instance.RemainActKr.Broadcast();
            if (ac != null)
            {
                ac();
            }
        });
    }

    public void InvestGold(int num, Action ac = null)
    {
        Rpc.SendWithTouchBlocking("investGold",Json.ToJsonString(num), (P_ActKr data) =>
        {
            // The item string joins the fixed id 10 with the response's invest_gold. For example,
            // invest_gold 500 gives "10|500", passed with the second flag false.
            Uinfo.Instance.AddItem(10 + "|" + data.invest_gold, false, false);
            Info = data;
            EventCenter.Instance.RemainActKr.Broadcast();
            if (ac != null)
            {
                ac();
            }
        });
    }


    public void GetReturnGold(Action ac = null)
    {
        Rpc.SendWithTouchBlocking("getReturnGold", null, (string data) =>
        {
            Uinfo.Instance.AddItem(data, true, false);
            MessageManager.ShowRewards(data);
            Info.Clear();
            // Clear leaves gotReward unchanged, so it is set explicitly here after the claim.
            Info.gotReward = true;
            EventCenter.Instance.RemainActKr.Broadcast();
            if (ac != null)
            {
                ac();
            }
        });
    }

    public bool RewardAvailable()
    {
        // True only after investing, before claiming, and once end_ts has strictly passed. At
        // exactly ServerTimestamp == end_ts, IsRedPoint is already true but this is still false.
        if (Info.used && !Info.gotReward && Info.end_ts < TimeManager.ServerTimestamp)
        {
            return true;
        }
        return false;
    }

    public bool IsRedPoint()
    {
        // start_ts 0 marks missing or cleared activity data, so neither case lights the point in
        // that state.
        if (Info.start_ts != 0 && !Info.used && Info.un_used_end_ts > TimeManager.ServerTimestamp)
        {
            return true;
        }
        if (Info.start_ts != 0 && Info.used && Info.end_ts <= TimeManager.ServerTimestamp)
        {
            if (!Info.gotReward)
            {
                return true;
            }
        }
        return false;
    }

    public bool ShowInvestPage()
    {
        // Unlike IsRedPoint, the invested case does not wait for end_ts. The page stays visible
        // for the whole invested period until the reward is claimed.
        if (!Info.used && Info.un_used_end_ts > TimeManager.ServerTimestamp)
        {
            return true;
        }
        if (Info.used && !Info.gotReward)
        {
            return true;
        }
        return false;
    }
}
public class P_ActKr
{
    public int start_ts;
    public int end_ts;
    public int un_used_end_ts;
    //投资下限
    public int invest_lower_limit;
    //投资上限
    public int invest_upper_limit;
    //返还率
    public int rate;
    //投资金额
    public int invest_gold;
    //返还金额
    public int return_gold;
    //如果为true 说明已投资
    public bool used;
    //玩家名字
    public string user_name;
    //领取奖励
    public bool gotReward;
    /// <summary>
    /// Resets only the three timestamps and the used flag. Amounts, limits, rate, user_name and
    /// gotReward keep their values.
    /// </summary>
    public void Clear()
    {
        start_ts = 0;
        end_ts = 0;
        un_used_end_ts = 0;
        used = false;
    }
}
