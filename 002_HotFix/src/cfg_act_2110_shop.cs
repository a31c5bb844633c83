public partial class cfg_act_2110_shop
{
    /// <summary>
    /// 段落ID
    /// </summary>
	public int id { get; set; }

    /// <summary>
    /// 奖励
    /// </summary>
	public string items { get; set; }

    /// <summary>
    /// 需要道具
    /// </summary>
	public string need_item { get; set; }

    /// <summary>
    /// 道具兑换次数,如果为0 则返回Int标准最大值
    /// </summary>
	public int limit_num { get; set; }
}
