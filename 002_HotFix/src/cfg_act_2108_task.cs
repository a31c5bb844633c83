public partial class cfg_act_2108_task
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


    public int type { get; set; }
    public int lv { get; set; }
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

    public string reward { get; set; }
}
