/// <summary>
/// Data row whose name translates through Lang when read; its other columns are plain.
/// </summary>
public class cfg_world_compass
{
	public int type {get;set;}
	private string _name;
	public string name {get{return Lang.TranslateFromDb(_name);} set{_name = value;}}
	public string land_type {get;set;}
	public string icon {get;set;}
}
