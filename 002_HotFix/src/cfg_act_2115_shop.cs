/// <summary>
/// 2115 春庙 祈愿商店
/// </summary>
public partial class cfg_act_2115_shop
{
    /// <summary>
    /// ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 道具
    /// </summary>
    public string items { get; set; }

    /// <summary>
    /// No summary is given; this is a raw string.
    /// </summary>
    public string need_items { get; set; }

    /// <summary>
    /// 限制兑换数量 如果为0 表示没有限制
    /// </summary>
    public int limit_num { get; set; }
}
