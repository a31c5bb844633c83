public partial class cfg_act_2118_task
{
    /// <summary>
    /// 跳转至界面Index 策划专用字段
    /// </summary>
    public string click { get; set; }

    /// <summary>
    /// 活动开始后第几天 
    /// </summary>
    public int day { get; set; }

    /// <summary>
    /// mission_finish 任务参数2，目前没有
    /// </summary>
    public string mission_finish { get; set; }

    /// <summary>
    /// 对应@Task_Type 任务类型 ，目前只有活动任务
    /// </summary>
    public int mission_group { get; set; }

    /// <summary>
    /// 任务名称
    /// </summary>
    private string _name;
    /// <summary>
    /// Raw text; name translates it on each read.
    /// </summary>
    public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }

    /// <summary>
    /// 完成次数 
    /// </summary>
    public int need_count { get; set; }

    /// <summary>
    /// 奖励「道具 坐标 Pool【P_Item】 不想写了」解析为对应类型
    /// </summary>
    public string reward { get; set; }

    /// <summary>
    /// 所属第几期活动 
    /// </summary>
    public int tid { get; set; }
}
