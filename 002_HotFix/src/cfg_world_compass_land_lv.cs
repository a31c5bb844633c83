/// <summary>
/// Data row with a min_lv to max_lv bound and a name that is translated on read.
/// </summary>
public class cfg_world_compass_land_lv
{
	public int circle {get;set;}
	public int land_type {get;set;}
	public int min_lv {get;set;}
	public int max_lv {get;set;}
	private string _name;
	public string name {get{return Lang.TranslateFromDb(_name);} set{_name = value;}}
}
