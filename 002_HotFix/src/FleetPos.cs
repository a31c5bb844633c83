/// <summary>
/// 编队状态
/// </summary>
public static class FleetPos
{
    /// <summary>
    /// 主基地
    /// </summary>
    public const int MainBase = 100;

    /// <summary>
    /// 主基地的守卫
    /// </summary>
    public const int MainBaseYardMonst = 200;

    /// <summary>
    /// 月球1
    /// </summary>
    public const int Moon1 = 1000;

    /// <summary>
    /// 月球1的守卫
    /// </summary>
    public const int Moon1YardMonst = 1100;

    /// <summary>
    /// 月球2
    /// </summary>
    public const int Moon2 = 2000;

    /// <summary>
    /// 月球2的守卫
    /// </summary>
    public const int Moon2YardMonst = 2100;

    /// <summary>
    /// 死星
    /// </summary>
    public const int DeadStar = 3000;

    /// <summary>
    /// 死星的守卫
    /// </summary>
    public const int DeadStarYardMonst = 3100;
}
