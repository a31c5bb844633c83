/// <summary>
/// 前线支援　任务配置
/// </summary>
public partial class cfg_act_2034 
{
    /// <summary>
    /// 任务ID
    /// </summary>
    public int tid { get; set; }

    /// <summary>
	/// 任务描述
	/// </summary>
	private string _mission_desc { get; set; }
	/// <summary>
	/// 任务描述
	/// </summary>
	public string mission_desc { get{ return Lang.TranslateFromDb(_mission_desc);} set { _mission_desc = value; } }

    /// <summary>
    /// 任务组
    /// </summary>
    public int mission_group { get; set; }

    /// <summary>
    /// 任务完成需要检测的内容
    /// </summary>
    public string mission_finish { get; set; }

    /// <summary>
    /// 阶段任务完成任务奖励
    /// </summary>
    public string reward_total { get; set; }

}
