//cfg_act_2092_cost表
public partial class cfg_act_2092_cost
{
    /// <summary>
    /// 熔炉等级
    /// </summary>
    public int pool_type { get; set; }

    /// <summary>
    /// 锻造消耗道具
    /// </summary>
    public string cost_item { get; set; }

    /// <summary>
    /// 锻造消耗士兵
    /// </summary>
    public string cost_gold { get; set; }

    /// <summary>
    /// 锁定消耗道具
    /// </summary>
    public string lock_cost_item { get; set; }

    /// <summary>
    /// 锁定消耗钻石
    /// </summary>
    public string lock_cost_gold { get; set; }
}
