/// <summary>
/// Opcodes of server pushes that are matched as plain ints (after PushOpcode's 2001-2004).
/// </summary>
public static class NetOpCode
{
    public const int AddDailyRewardTimes = 2005; // 每日奖励次数增加
    public const int EndCrossSeason = 2006; // 跨服赛季结束
    public const int ExchangeCoating = 2007; // 涂装兑换
    public const int GetDayCount = 2008; // 每日次数
    public const int RefreshStateReward = 2009; // 国家奖励刷新
    public const int SendEmail = 2010; // 发送邮件（完成中转任务次数）
    public const int YardCleanPirate = 2011; // 清理海盗
}
