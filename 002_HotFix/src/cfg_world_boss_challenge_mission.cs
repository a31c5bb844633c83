/// <summary>
/// Mission data row keyed by tid. desc is translated through Lang on each read, and the other
/// columns are plain values.
/// </summary>
public class cfg_world_boss_challenge_mission
{
	public int tid {get;set;}
	public int boss_type {get;set;}
	private string _desc;
	public string desc {get{return Lang.TranslateFromDb(_desc);} set{_desc = value;}}
	public int task_level {get;set;}
	public int exp {get;set;}
	public int need_count {get;set;}
	public int mission_group {get;set;}
	public string mission_finish {get;set;}
	public int day_type {get;set;}
	public string reward {get;set;}
	public string click {get;set;}
}
