/// <summary>
/// Data row for one building level, holding resource, time and user-level requirements plus a
/// description that is translated on read.
/// </summary>
public class cfg_lv_building
{
		public int building_level { get; set; }
	public int building_type { get; set; }
	public int place { get; set; }
	public int need_metal { get; set; }
	public int need_crystal { get; set; }
	public int need_energy { get; set; }
	public int need_golditem { get; set; }
	public int need_time { get; set; }
	public int auto_seq { get; set; }
	public string need_building_limit { get; set; }
	/// <summary>
	/// These are plain array fields rather than properties, and nothing in this class derives them
	/// from need_building_limit.
	/// </summary>
	public int [] need_building_pos;
	public int [] need_building_lv;
	public int need_user_lv { get; set; }

	private string _desc3;
	public string desc3
	{
		get{ return Lang.TranslateFromDb( _desc3);}
		set{ _desc3=value;}
	}
}
