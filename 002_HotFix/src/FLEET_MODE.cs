/// <summary>
/// 编队模式
/// </summary>
public enum FLEET_MODE
{
    /// <summary>
    /// Explicit values 0 to 3; a default field reads as SINGLE.
    /// </summary>
    SINGLE = 0,
    ENTIRE = 1,
    AT_WILL = 2,
    ALWAYS_SINGLE = 3,
}
