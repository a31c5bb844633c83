/// <summary>
/// 活动一-抽奖-抽奖类型1.1
/// </summary>
public enum LuckDrawType
{
    /// <summary>
    /// Starts at 1, so zero matches no draw type.
    /// </summary>
    NormalDraw = 1,//普通
    SeniorDraw = 2,//高级
    SeniorDraw2 = 3,//高级
}
