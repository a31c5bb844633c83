/// <summary>
/// 圣诞 商店表
/// </summary>
public class cfg_act_2071_shop
{
    /// <summary>
    /// 	段落ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 	奖励
    /// </summary>
    public string items { get; set; }

    /// <summary>
    /// 需求消耗
    /// </summary>
    public string need_items { get; set; }

    /// <summary>
    /// 活动展示ID
    /// </summary>
    public int step { get; set; }
}
