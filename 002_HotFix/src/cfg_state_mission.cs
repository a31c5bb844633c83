/// <summary>
/// State mission row per task id and step; mission_desc translated on read.
/// </summary>
public class cfg_state_mission
{
	/// <summary>
	/// 任务ID
	/// </summary>
	public int tid{ get; set; }

	/// <summary>
	/// 步骤级数
	/// </summary>
	public int step{ get; set; }

	/// <summary>
	/// 任务类型
	/// </summary>
	public int type{ get; set; }

	/// <summary>
	/// 任务描述
	/// </summary>
    private string _mission_desc;
	/// <summary>
	/// mission_desc
	/// </summary>
	public string mission_desc{
        // Translated on each read; the setter stores the raw key.
        get { return Lang.TranslateFromDb(_mission_desc); }
        set { _mission_desc = value; }
    }

    /// <summary>
    /// 任务组
    /// </summary>
    public int mission_group { get; set; }

    /// <summary>
    /// 任务完成条件
    /// </summary>
    public string mission_finish { get; set; }

	/// <summary>
	/// 奖励经验
	/// </summary>
	public int reward_exp{ get; set; }

	/// <summary>
	/// 奖励资源
	/// </summary>
	public string reward_res{ get; set; }

	/// <summary>
	/// 奖励其他
	/// </summary>
	public string reward_other{ get; set; }

	/// <summary>
	/// 任务选项
	/// </summary>
	public int need_count{ get; set; }

	/// <summary>
	/// 显示条件
	/// </summary>
	public string condition{ get; set; }

	/// <summary>
	/// 权重
	/// </summary>
	public int weight{ get; set; }

	/// <summary>
	/// 点击操作
	/// </summary>
    public string click { get; set; }

    /// <summary>
    /// Point remind value for this mission, read as a plain int.
    /// </summary>
    public int point_remind { get; set; }
}
