//cfg_act_2092_pool
public partial class cfg_act_2092_pool
{
    /// <summary>
    /// 熔炉等级
    /// </summary>
    public int pool_type { get; set; }

    /// <summary>
    /// Plain int with no range check.
    /// </summary>
    public int max_num { get; set; }
}
