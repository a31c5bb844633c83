public partial class cfg_act_2054
{
    /// <summary>
    /// 任务id
    /// </summary>
    public int id { get; set; }

	/// <summary>
	/// Raw text; mission_name translates it on each read, and the setter stores it as given.
	/// </summary>
	private string _mission_name;
	/// <summary>
	/// 任务名称
	/// </summary>
	public string mission_name {get{ return Lang.TranslateFromDb(_mission_name);}set{_mission_name = value;} }
	
    /// <summary>
    /// 奖励
    /// </summary>
    public string reward { get; set; }

    /// <summary>
    /// 领取任务奖励需要消耗的道具数量
    /// </summary>
    public int need_count { get; set; }

}
