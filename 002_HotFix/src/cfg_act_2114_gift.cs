public partial class cfg_act_2114_gift
{
    private string _desc;

    /// <summary>
    /// 上架消费内容
    /// </summary>
    public string contents { get; set; }
    /// <summary>
    /// Translated on each read; the setter stores the raw key.
    /// </summary>
    public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }

    /// <summary>
    /// 编号id 
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 支付id 
    /// </summary>
    public int pay_id { get; set; }

    /// <summary>
    /// 价格 
    /// </summary>
    public int price_gold { get; set; }

    /// <summary>
    /// 购买次数 
    /// </summary>
    public int purchase_limit { get; set; }

    /// <summary>
    /// 类型 
    /// </summary>
    public int type { get; set; }

}
