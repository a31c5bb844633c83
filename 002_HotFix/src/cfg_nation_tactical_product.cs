/// <summary>
/// Product row for an id with translated name and desc, need_ts time, need_item and get_item
/// strings, icon and product_by.
/// </summary>
public class cfg_nation_tactical_product
{
		public int id { get; set; }

	private string _name;
	public string name
	{
		get{ return Lang.TranslateFromDb( _name);}
		set{ _name=value;}
	}
	public int need_ts { get; set; }
	public string need_item { get; set; }

	private string _desc;
	public string desc
	{
		get{ return Lang.TranslateFromDb( _desc);}
		set{ _desc=value;}
	}
	public string get_item { get; set; }
	public string icon { get; set; }
	public int product_by { get; set; }
}
