public partial class cfg_act_xksr_shop    // (cfg_act_2122_shop.cs 新客石英商店)
{
    /// <summary>
    /// Public field holding the raw name key; reading it directly skips the translation that name
    /// applies.
    /// </summary>
    public string _name;

    /// <summary>
    /// id
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 道具id
    /// </summary>
    public int itemid { get; set; }

    /// <summary>
    /// 阶段 就是活动期数
    /// </summary>
    public int step { get; set; }

    /// <summary>
    /// 对应的道具
    /// </summary>
    public string reward { get; set; }

    /// <summary>
    /// 购买需要的道具id 测试1->4月-石英充值&quot;1&quot; 正式测试&quot;5&quot;
    /// </summary>
    public int buy_itemid { get; set; }

    /// <summary>
    /// 购买时优惠的金额
    /// </summary>
    public int reduce_buy_gold { get; set; }

    /// <summary>
    /// 最多优惠的钻石数量 达到满足时会掉落道具
    /// </summary>
    public int max_gold { get; set; }

    /// <summary>
    /// 购买道具的数量
    /// </summary>
    public int count { get; set; }

    /// <summary>
    /// 商品名称
    /// </summary>
    public string name {
        // Translates on every get, so the result follows the current language.
        get { return Lang.TranslateFromDb(_name); }
        set { _name = value; }
    }
}
