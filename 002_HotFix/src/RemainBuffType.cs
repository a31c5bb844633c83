/// <summary>
/// 保存进度的属性类型，每个属性类型的进度都为单条
/// </summary>
public static class RemainBuffType
{
    /// <summary>
    /// 赠送给好友
    /// </summary>
    public const int GIFT_TO_FRIEND = 1;

    /// <summary>
    /// 招募加速
    /// </summary>
    public const int ACC_RECRUIT = 24;

    /// <summary>
    /// 空间加速劫掠
    /// </summary>
    public const int EXPAND_ROB = 25;

    /// <summary>
    /// 自定义招募数量增加
    /// </summary>
    public const int RECRUIT_LIMIT = 28;

    /// <summary>
    /// 基础扩展坞数量增加
    /// </summary>
    public const int BASE_LINK = 29;
}
