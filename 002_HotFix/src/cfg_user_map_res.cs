/// <summary>
/// Data row keyed by resid whose name and desc translate through Lang when read; its other
/// properties are plain.
/// </summary>
public class cfg_user_map_res
{
	public int resid {get;set;}
	public int land_type {get;set;}
	public int land_lv {get;set;}
	public int need_ts {get;set;}
	public string output {get;set;}
	public string cost {get;set;}
	public int limit_count {get;set;}
	public int prior_type {get;set;}
	private string _name;
	/// <summary>
	/// Null or empty names are returned as stored rather than passed to Lang.
	/// </summary>
	public string name { get{return (!string.IsNullOrEmpty(_name))? Lang.TranslateFromDb(_name) : _name;} set{_name = value;}}
	public int name_type {get;set;}
	private string _desc;
	public string desc { get{return (!string.IsNullOrEmpty(_desc))? Lang.TranslateFromDb(_desc) : _desc;} set{_desc = value;}}
	public int delay {get;set;}
}
