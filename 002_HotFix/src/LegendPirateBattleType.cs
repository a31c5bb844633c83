/// <summary>
/// 传奇海盗战斗类型
/// </summary>
public enum LegendPirateBattleType
{
    /// <summary>
    /// Starts at 1, so zero matches no battle type.
    /// </summary>
    Type1 = 1,       //玩家vs传奇海盗
    Type2 = 2,       //玩家vs传奇海盗+boss
    Type3 = 3,       //玩家vs boss
}
