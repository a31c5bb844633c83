/// <summary>
/// Same shape as cfg_act_2081_shop and also not partial.
/// </summary>
public class cfg_act_2085_shop
{
    /// <summary>
    /// ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 商品
    /// </summary>
    public string items { get; set; }

    /// <summary>
    /// 消耗资源
    /// </summary>
    public int need_gold { get; set; }
}
