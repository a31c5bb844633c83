public partial class cfg_act_2109_key_pool
{
    /// <summary>
    /// ID 主键
    /// </summary>
    public int id { get; set; }
    /// <summary>
    /// 限制条件
    /// </summary>
    public string limit_condi { get; set; }
    /// <summary>
    /// 需要道具
    /// </summary>
    public string need_items { get; set; }
    /// <summary>
    /// 池子值
    /// </summary>
    public int pool_num { get; set; }
    /// <summary>
    /// No summary is given; this is a plain int with no range check.
    /// </summary>
    public int type { get; set; }
}
