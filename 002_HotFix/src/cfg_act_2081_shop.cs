/// <summary>
/// Not partial, unlike most tables here, so it cannot be extended in another file.
/// </summary>
public class cfg_act_2081_shop
{
    /// <summary>
    /// ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 商品ID 如 73054006021%10#73054006008%10，表示两个商品堆成一堆卖
    /// </summary>
    public string items { get; set; }


    /// <summary>
    /// 消耗资源
    /// </summary>
    public int need_gold { get; set; }
}
