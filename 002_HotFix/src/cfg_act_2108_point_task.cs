public partial class cfg_act_2108_point_task
{
    /// <summary>
    /// 任务ID
    /// </summary>
    public int tid { get; set; }

    /// <summary>
    /// 任务描述
    /// </summary>
    private string _name;
    /// <summary>
    /// Raw text; name translates it on each read.
    /// </summary>
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }

    /// <summary>
    /// 任务组
    /// </summary>
    public int mission_group { get; set; }


    /// <summary>
    /// 任务完成需要检测的内容
    /// </summary>
    public string mission_finish { get; set; }


    /// <summary>
    /// 领取任务奖励需要消耗的道具数量
    /// </summary>
    public int need_count { get; set; }


    /// <summary>
    /// 每天进行次数限制
    /// </summary>
    public int day_limit_count { get; set; }

    /// <summary>
    /// 获得势力值 (该值配置的格式是：势力值|数量)
    /// </summary>
    public string point { get; set; }
}
