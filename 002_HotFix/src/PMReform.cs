/// <summary>
/// 星球升级
/// </summary>
public enum PMReform
{
    /// <summary>
    /// 升级
    /// </summary>
    Upgrade = 1,

    /// <summary>
    /// 改造
    /// </summary>
    Reform = 2,

    /// <summary>
    /// 永续
    /// </summary>
    Perpetuate = 3
}
