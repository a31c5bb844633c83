/// <summary>
/// 行军类型 (b_type) of a fleet action; these two only need to differ from the codes the other files
/// compare with (up to 125). Plain ints, as GetBattleType returns.
/// </summary>
public static class BattleType
{
    public const int protectObj = 126; //护送目标
    public const int StarDestroyer = 127; //星际毁灭者
}
