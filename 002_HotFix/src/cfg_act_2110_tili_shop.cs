/// <summary>
/// 活动2110体力商店 (修改宠物的品质) 配置文件
/// </summary>
public partial class cfg_act_2110_tili_shop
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
    /// No summary is given; need_gold is a plain int.
    /// </summary>
    public int need_gold { get; set; }
}
