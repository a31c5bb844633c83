namespace HotFix.UI
{
    // 奖励状态
    public enum RewardState
    {
        // 未达标
        NotReach = 0,
        
        // 可领奖
        CanGet = 1,
        
        // 已领奖
        Claimed = 2
    }
}
