/*
 * Plain data read by OdysseyInfo.Init for the plan's tier, time window and claims.
 */
using System.Collections.Generic;

public class P_OdysseyData
{
    public List<P_OdysseyRewardData> detail;
    /// <summary>
    /// Value 2 marks the pro tier unlocked.
    /// </summary>
    public int lv_prize;
    public int exp;
    public long end_ts;//结束时间戳

    public long start_ts; //开始时间戳
}

public class P_OdysseyRewardData
{
    public int id;
    public int type; //1普通  2高级
}
