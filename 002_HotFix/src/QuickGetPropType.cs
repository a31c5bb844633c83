    /// <summary>
/// 快速获得方式
/// </summary>   
public enum QuickGetPropType
{
    /// <summary>
    /// QuickGetPropType and QuickGuideType share names but not numbers: Blueprint is 4 here and 2
    /// below, so a value from one cannot be cast to the other.
    /// </summary>
    Drawing = 0,    // 图纸
    Material = 1,   // 材料
    ShipPart = 2,   // 船舰部件
    Exploit = 3,    // 功勋
    Blueprint = 4,  // 蓝图
    None = 5,        // 其它
}

/// <summary>
/// 快速获得引导方式
/// </summary>
public enum QuickGuideType
{
    /// <summary>
    /// None is 3 here but 5 in QuickGetPropType.
    /// </summary>
    Drawing = 0,    // 图纸
    Material = 1,   // 材料
    Blueprint = 2,  // 蓝图
    None = 3,        // 其它
}
