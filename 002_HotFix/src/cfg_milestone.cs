/// <summary>
/// Milestone row that links an index and type to a mission group and finish value, with a
/// description translated on read.
/// </summary>
public class cfg_milestone
{
		public int id { get; set; }
	public int index { get; set; }
	public int type { get; set; }
	public int mission_group { get; set; }
	public int mission_finish { get; set; }

	private string _desc;
	public string desc
	{
		get{ return Lang.TranslateFromDb( _desc);}
		set{ _desc=value;}
	}
	
	public int need_count { get; set; }
}
