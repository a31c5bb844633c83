/// <summary>
/// Data row for one office_lv whose name and description are translated on each read, plus an item
/// cost, a long need_face amount, an icon and att_mod.
/// </summary>
public class cfg_lv_office
{
		public int office_lv { get; set; }

	private string _office_name;
	public string office_name
	{
		get{ return Lang.TranslateFromDb( _office_name);}
		set{ _office_name=value;}
	}

	private string _office_desc;
	public string office_desc
	{
		get{ return Lang.TranslateFromDb( _office_desc);}
		set{ _office_desc=value;}
	}
	public string need_item { get; set; }
	public long need_face { get; set; }
	public string icon { get; set; }
	public int att_mod { get; set; }
}
