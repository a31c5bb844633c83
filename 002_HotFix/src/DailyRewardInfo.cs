/*
 * Holds the daily sign-in reward state from the server: the claims left, the last player to claim,
 * and the next reset time. Refresh loads the state and computes NextTime. GetDailyReward claims
 * one reward and decrements left_times locally. AddListenAfterRefresh registers push handlers that
 * reload the state or update release_name, each followed by an UpdateDailyRewardInfo broadcast.
 */
using System;
using System.Collections.Generic;



public class DailyRewardInfo : Singleton<DailyRewardInfo>
{
    /// <summary>
    /// Unix time in seconds of the next midnight in the server's time zone, set on each Refresh.
    /// </summary>
    public long NextTime;
    public int LeftTimes
    {
        get { return Info.left_times; }
    }

    /// <summary>
    /// IsFull treats left_times at or above this value as full.
    /// </summary>
    const int FullNum = 10;
    
    public P_DailyReward Info;

    public void Refresh(Action ac)
    {
        Rpc.SendWithTouchBlocking<P_DailyReward>("getSignInfo", null, delegate (P_DailyReward data) {
            this.Info = data;
            SetRefreshTime();
            EventCenter.Instance.UpdateDailyRewardInfo.Broadcast();
            if (ac != null)
            {
                ac();
            }
        }, null);
    }
    /// <summary>
    /// 在PushListener 初始化后调用
    /// </summary>
    public void AddListenAfterRefresh()
    {
        EventCenter.Instance.Push.AddListener(delegate (int opcode, string msg) {
            // This opcode triggers a full reload of the sign-in state.
            if (opcode != 2063) return;
            this.Refresh(null);
        });

        EventCenter.Instance.Push.AddListener(delegate(int opcode, string msg) {
            if (opcode != NetOpCode.AddDailyRewardTimes) return;
            Info.release_name = msg;
            EventCenter.Instance.UpdateDailyRewardInfo.Broadcast();
        });

    }

    public void AddDailyBox(int count)
    {
        // Pushes may arrive before the first Refresh; this guard skips the update until Info is
        // loaded.
        if (Info == null) return;
        Info.left_times += count;
        EventCenter.Instance.UpdateDailyRewardInfo.Broadcast();
    }

    void SetRefreshTime()
    {
        // Shifts to server-local time, rounds up to the next whole day and shifts back. With
        // svcTimeZone 8 and ServerTimestamp 867600 (01:00 UTC on day 10): 867600 + 28800 = 896400,
        // / 86400 = 10, + 1 = 11, × 86400 = 950400, - 28800 = 921600. That is 16:00 UTC, midnight
        // at UTC+8.
        long nextDayTime = ((TimeManager.ServerTimestamp + 3600*TimeManager.svcTimeZone) / (3600 * 24) + 1) * 3600 * 24 - 3600* TimeManager.svcTimeZone;
        NextTime = nextDayTime;
    }

    public bool IsFull()
    {
        return Info.left_times >= FullNum;
    }

    public bool IsAvaliable()
    {
        return Info.left_times > 0;
    }

    public void GetDailyReward(Action<List<P_DailyRewardItem>> ac)
    {
        Rpc.SendWithTouchBlocking<P_GetDailyReward>("getSignReward", null, delegate (P_GetDailyReward data)
        {
            // The local count is decremented rather than re-fetched, so it depends on the server
            // accepting the claim.
            Info.left_times--;
            Info.release_name = data.release_name;
            EventCenter.Instance.UpdateDailyRewardInfo.Broadcast();
            if (ac != null)
            {
                ac(data.reward);
            }
        }, null);
    }

}




public class P_GetDailyReward
{
    public List< P_DailyRewardItem> reward;
    public string release_name;
}

/// <summary>
/// 每日奖励
/// </summary>
public class P_DailyRewardItem
{
    public int itemid;
    public int count;
    public int vip;
}

public class P_DailyReward
{
    public int left_times; // 还可以领几次奖励
    public string release_name; // 最后一次领取奖励的玩家
}
