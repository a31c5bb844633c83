public partial class cfg_act_2115_pool
{
    /// <summary>
    /// ID
    /// </summary>
    public int id { get; set; }

    // <summary>
    /// 道具
    /// </summary>
    public string items { get; set; }

    // <summary>
    /// 类别
    /// </summary>
    public int special_tag { get; set; }
}
