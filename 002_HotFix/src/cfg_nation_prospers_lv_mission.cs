/// <summary>
/// Mission row for a prospers lv with a description translated on read, a finish condition, group,
/// need_count and tid.
/// </summary>
public class cfg_nation_prospers_lv_mission
{
		public int lv { get; set; }

	private string _mission_desc;
	public string mission_desc
	{
		get{ return Lang.TranslateFromDb( _mission_desc);}
		set{ _mission_desc=value;}
	}
	public string mission_finish { get; set; }
	public int mission_group { get; set; }
	public int need_count { get; set; }
	public int tid { get; set; }
}
