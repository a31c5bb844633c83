/// <summary>
/// Mission row for a tid and step, with a translated description, group, finish condition, reward,
/// need_count, week condition and weight.
/// </summary>
public class cfg_matrix_plan_mission
{
		public int tid { get; set; }
	public int step { get; set; }
	public int type { get; set; }

	private string _mission_desc;
	public string mission_desc
	{
		get{ return Lang.TranslateFromDb( _mission_desc);}
		set{ _mission_desc=value;}
	}
	public int mission_group { get; set; }
	public string mission_finish { get; set; }
	public string reward { get; set; }
	public int need_count { get; set; }
	public string condition_week { get; set; }
	public int weight { get; set; }
}
