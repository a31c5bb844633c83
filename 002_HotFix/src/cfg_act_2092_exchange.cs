public partial class cfg_act_2092_exchange
{
    /// <summary>
    /// 段落ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 商品 道具ID|数量
    /// </summary>
    public string good { get; set; }

    /// <summary>
    /// 消耗 道具ID|数量
    /// </summary>
    public string cost_item { get; set; }

}
