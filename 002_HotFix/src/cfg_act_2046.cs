public partial class cfg_act_2046
{
    /// <summary>
    /// 任务ID
    /// </summary>
    public int tid { get; set; }

    /// <summary>
    /// Raw text; the mission_desc getter translates it on each read.
    /// </summary>
    private string _mission_desc;
    /// <summary>
    /// 任务描述
    /// </summary>
    public string mission_desc { get { return Lang.TranslateFromDb(_mission_desc); } set { _mission_desc = value; } }

    /// <summary>
    /// 游历任务完成任务奖励
    /// </summary>
    public string rewards { get; set; }

    /// <summary>
    /// 任务完成获得经验
    /// </summary>
    public int box_exp { get; set; }

    /// <summary>
    /// 跳转至 活动界面 界面下标
    /// </summary>
    public string click { get; set; }
}
