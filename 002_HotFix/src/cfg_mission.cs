/// <summary>
/// Mission row whose name and mission_desc are passed through Lang.TranslateFromDb on each read.
/// The other members are raw ids, strings and flags, such as reward, tid_need, tid_need2, show_seq
/// and chapter, that are returned unchanged.
/// </summary>
public class cfg_mission
{
         public int tid { get; set; }

	private string _name;
	public string name
	{
		get{ return Lang.TranslateFromDb( _name);}
		set{ _name=value;}
	}

	private string _mission_desc;
	public string mission_desc
	{
		get{ return Lang.TranslateFromDb( _mission_desc);}
		set{ _mission_desc=value;}
	}
	public string reward { get; set; }
	public int if_main_mission { get; set; }
	public string click { get; set; }
	public int tid_need { get; set; }
	public int tid_need2 { get; set; }
	public int show_seq { get; set; }
	public string show_create { get; set; }
	public string flow_finish { get; set; }
	public int auto_get { get; set; }
	public int show_in_world { get; set; }
	public int need_count { get; set; }
	public int finger_sec { get; set; }
	public int type { get; set; }
	public int chapter { get; set; }
}
