/// <summary>
/// 2115礼包
/// </summary>
public partial class cfg_act_2115_gift
{
    /// <summary>
    /// ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 礼包描述
    /// </summary>
    private string _desc;
    /// <summary>
    /// 礼包描述
    /// </summary>
    public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
    
    /// <summary>
    /// 活动类型
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 购买上限
    /// </summary>
    public int purchase_limit { get; set; }

    /// <summary>
    /// 价格
    /// </summary>
    public int price_gold { get; set; }

    /// <summary>
    /// 支付id
    /// </summary>
    public int pay_id { get; set; }

    /// <summary>
    /// 上架条件
    /// </summary>
    public string contents { get; set; }
}
