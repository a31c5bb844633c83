/// <summary>
/// Display row for a milestone index and type, with a translated name, icon, reward strings and pos
/// text.
/// </summary>
public class cfg_milestone_desc
{
		public int index { get; set; }
	public int type { get; set; }

	private string _milestone_name;
	public string milestone_name
	{
		get{ return Lang.TranslateFromDb( _milestone_name);}
		set{ _milestone_name=value;}
	}
	public string icon { get; set; }
	public string reward { get; set; }
	public string reward_presenter { get; set; }
	public string pos { get; set; }
}
