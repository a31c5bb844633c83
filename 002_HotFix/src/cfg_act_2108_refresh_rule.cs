public partial class cfg_act_2108_refresh_rule
{
    /// <summary>
    /// 编号 
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 怪物编号 
    /// </summary>
    public string base_info { get; set; }

    /// <summary>
    /// 负责刷怪的区域组 
    /// </summary>
    public string area_group { get; set; }

    /// <summary>
    /// 活动时间戳刷新间隔 
    /// </summary>
    public int ts_interval { get; set; }
}
