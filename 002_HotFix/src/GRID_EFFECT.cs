/// <summary>
/// 网格效果类型
/// </summary>
public enum GRID_EFFECT
{
    /// <summary>
    /// Only FLASH is given a value; the rest follow as 1 and 2.
    /// </summary>
    FLASH = 0,  // 闪烁
    VICTORY,    // 胜利
    PROTECT     // 保护
}
