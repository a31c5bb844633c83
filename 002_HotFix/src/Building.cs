/*
 * Server building and build-queue records, with helpers that turn queue timers into display
 * values. The queue helpers subtract the current VIP free build time from the server's left_time
 * or total_time, and return -1 when the queue is not in the state they handle.
 */
using System;

/// <summary>
/// 服务器建筑结构体
/// </summary>
[Serializable]
public class P_BuildingInfo
{
    public int building_level;
    public int building_pos;
    public int building_type;
    public bool reachBuildingLimit;
    public bool IsActive
    {
        get { return building_level > 0; }
    }
}

/// <summary>
/// 服务器队列结构体
/// </summary>
[Serializable]
public class P_BuildingTeamInfo
{
    public int building_level;
    public int building_pos;
    public int building_type;
    public bool do_free;
    public int other_free;
    public int is_delete;
    public ProduceState used;
    public int team_id;
    public int left_time; //剩余冷却时间
    public int total_time; //总冷却时间
    public long team_left_time;
    public long team_endts;

    //服务器可能返回负数
    public int GetLeftTime()
    {
        // Negative values read as 0, so -3 returns 0.
        if (left_time >= 0)
            return left_time;

        return 0;
    }

    /// <summary>
    /// VIP加速是否存在 是否存在
    /// </summary>
    /// <returns></returns>
    public int GetCanFreeVipSpeedUpLeftTime()
    {
        // -1 means no free VIP speedup applies; the queue must have do_free set and be Busy.
        if (!do_free || used != ProduceState.Busy)
            return -1;

        int buffTime = (int)Singleton<VipShopInfo>.Instance.GetCurrentVipBuildFreeTime();

        // Clamped at 0: left 500 with buff 300 gives 200, and buff 600 gives 0.
        int time = left_time - buffTime;
        return time <= 0 ? 0 : time;
    }

    public int GetRealTotalTime()
    {
        if (used != ProduceState.Busy)
            return -1;

        int buffTime = (int)Singleton<VipShopInfo>.Instance.GetCurrentVipBuildFreeTime();
        // Not clamped, so a buff larger than total_time gives a negative result.
        return total_time - buffTime;
    }

    #region DLL临时存储变量

    public bool __isFinishing__ { get; set; }

    public bool __isEndEffectPlayed__ { get; set; }

    #endregion
}
