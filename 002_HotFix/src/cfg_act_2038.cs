public partial class cfg_act_2038
{
    /// <summary>
    /// 任务ID
    /// </summary>
    public int tid { get; set; }

    /// <summary>
    /// 任务描述
    /// </summary>
    public string mission_desc { get; set; }

    /// <summary>
    /// 任务判断条件
    /// </summary>
    public string mission_finish { get; set; }

    /// <summary>
    /// 任务奖励 (该值配置的格式是：道具|数量)
    /// </summary>
    public string reward { get; set; }

    /// <summary>
    /// 领取任务奖励需要消耗的道具数量
    /// </summary>
    public int need_count { get; set; }
}
