/// <summary>
/// Data row keyed by tid that holds three text columns, each translated through Lang on read.
/// </summary>
public class cfg_world_mission_detail
{
	public int tid {get;set;}
	private string _mission_advise;
	/// <summary>
	/// Null or empty text is returned as stored instead of going through Lang, and the two desc
	/// properties follow the same rule.
	/// </summary>
	public string mission_advise { get{return (!string.IsNullOrEmpty(_mission_advise))? Lang.TranslateFromDb(_mission_advise) : _mission_advise;} set{_mission_advise = value;}}
	private string _mission_desc;
	public string mission_desc { get{return (!string.IsNullOrEmpty(_mission_desc))? Lang.TranslateFromDb(_mission_desc) : _mission_desc;} set{_mission_desc = value;}}
	private string _mission_desc2;
	public string mission_desc2 { get{return (!string.IsNullOrEmpty(_mission_desc2))? Lang.TranslateFromDb(_mission_desc2) : _mission_desc2;} set{_mission_desc2 = value;}}
}
