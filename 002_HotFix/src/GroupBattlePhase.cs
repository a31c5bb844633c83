/// <summary>
/// 集结战阶段
/// </summary>
public enum GroupBattlePhase
{
    /// <summary>
    /// Create is zero and is what an unset field reads.
    /// </summary>
    Create = 0,
    Join = 1,
}
