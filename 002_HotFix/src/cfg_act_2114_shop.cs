/// <summary>
/// 2114宝物殿 中心占据获胜后可以能兑换 一些商品时，记录兑换次数勒的表
/// </summary>
public partial class cfg_act_2114_shop
{
    /// <summary>
    /// ID 主键 
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 道具 || 隔开
    /// </summary>
    public string items { get; set; }

    /// <summary>
    /// 限制获取次数 
    /// </summary>
    public int limit_num { get; set; }
    /// <summary>
    /// No summary is given; this is a raw string like items.
    /// </summary>
    public string need_items { get; set; }


}
