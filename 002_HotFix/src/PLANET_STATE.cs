/// <summary>
/// 领地类型
/// </summary>
public enum PLANET_STATE
{
    /// <summary>
    /// Pirate is zero and is what an unset field reads.
    /// </summary>
    Pirate = 0,
    Empire = 1,
    Union = 2,
    Republic = 3
}
