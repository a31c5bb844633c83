public enum ShipAtkState
{
    /// <summary>
    /// The values are explicit and have gaps. No member has 2, 10 to 14, 16 or 18, so do not assume
    /// they are contiguous.
    /// </summary>
    Idle = 0, //空闲
    
    BattleNormal = 1,//攻击
    
    BattleRes = 3,//采集
    
    BattleInRes = 4, //采集中
    
    BattleDefense = 5,//行军
    
    BattleInDefense = 6,//驻守
    
    BattleBlackHole =7,//背包满，等待卸货
    
    BattleAutoAtkPirate =8,//自动打怪
    
    BattleSpaceTunnel=9,//空间地道

    MStationGarrision = 15, //联盟母港驻守
    
    Exploring = 17,//探索
    
    Recovery = 19,//打捞回收
}
