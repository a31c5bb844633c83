/// <summary>
/// Mission row per task id and step; mission_desc is translated on read.
/// </summary>
public class cfg_slxf
{
	/// <summary>
	/// 任务ID
	/// </summary>
	public int tid{ get; set; }

	/// <summary>
	/// step
	/// </summary>
	public int step{ get; set; }

    private string _mission_desc;
	/// <summary>
	/// mission_desc
	/// </summary>
	public string mission_desc{
        get{ return Lang.TranslateFromDb(_mission_desc); }
        set{ _mission_desc = value; }
    }

	/// <summary>
	/// 任务组
	/// </summary>
	public int mission_group{ get; set; }

	/// <summary>
	/// mission_finish
	/// </summary>
	 public string mission_finish{ get; set; }

	/// <summary>
	/// reward
	/// </summary>
	 public string reward{ get; set; }

	/// <summary>
	/// need_count
	/// </summary>
	public int need_count{ get; set; }

	/// <summary>
	/// condition
	/// </summary>
	 public string condition{ get; set; }

	/// <summary>
	/// weight
	/// </summary>
	public int weight{ get; set; }

	/// <summary>
	/// click
	/// </summary>
	 public string click{ get; set; }
}
