public partial class cfg_act_2048
{
    /// <summary>
    /// 段落ID 
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 活动开始第几天 
    /// </summary>
    public int day { get; set; }

    /// <summary>
    /// 活动替换Min 
    /// </summary>
    public int min_step { get; set; }

    /// <summary>
    /// 活动替换Max 
    /// </summary>
    public int max_step { get; set; }

    /// <summary>
    /// 前置显示台词 
    /// </summary>
    public string contents { get; set; }

    /// <summary>
    /// 头像 
    /// </summary>
    public int captain_id { get; set; }
}
