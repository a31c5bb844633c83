/// <summary>
/// Not partial, unlike most tables here.
/// </summary>
public class cfg_act_2117_shop
{
    /// <summary>
    /// 段落ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 商品
    /// </summary>
    public string items { get; set; }

    /// <summary>
    /// 需要的道具
    /// </summary>
    public string need_items { get; set; }

    /// <summary>
    /// 第几期活动
    /// </summary>
    public int step { get; set; }
}
