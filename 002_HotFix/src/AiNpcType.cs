/// <summary>
/// Integer codes for NPC protection states. 0 means the target cannot be attacked, and 5 marks an
/// actively attacking AI base that can be attacked.
/// </summary>
public class AiNpcType
{
    /// <summary>
    /// 不可以被攻击
    /// </summary>
    public const int NO_NPC = 0;
    /// <summary>
    /// 主城NPC保护
    /// </summary>
    public const int PLANET_NPC = 1;
    /// <summary>
    ///  自由玩家，城市被摧毁
    /// </summary>
    public const int FREE_NPC = 2;
    /// <summary>
    /// 出生保护
    /// </summary>
    public const int STATE_NPC = 3;
    /// <summary>
    /// 入门保护
    /// </summary>
    public const int NpcStarAiBase = 4;
    /// <summary>
    /// 主动攻击的AI NPC 可以被攻击
    /// </summary>
    public const int ActiveAttackAiBase = 5;
}
