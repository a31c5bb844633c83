/// <summary>
/// 航线以及格子动作id
/// </summary>
public static class MapActID
{
    /// <summary>
    /// 在门口攻击NPC星球
    /// </summary>
    public const int CROSSAREA_PLANET = 10001;

    /// <summary>
    /// 在门口攻击玩家
    /// </summary>
    public const int CROSSAREA_PLAYER = 10002;

    /// <summary>
    /// 叛军狩猎
    /// </summary>
    public const int REBEL_HUNTING = 20001;

    /// <summary>
    /// 叛军防守
    /// </summary>
    public const int REBEL_DEFENSE = 20002;

    /// <summary>
    /// 叛军[高效防御]
    /// </summary>
    public const int REBEL_HIGH_EFENCE = 20003;

    /// <summary>
    /// 海盗[巡航加速]
    /// </summary>
    public const int PIRATE_SPEEDUP = 2012;
}
