/// <summary>
/// Chapter row for a tid whose name and func texts are translated on read, plus icon, type and
/// guide values.
/// </summary>
public class cfg_mission_chapter
{
		public int tid { get; set; }

	private string _name;
	public string name
	{
		get{ return Lang.TranslateFromDb( _name);}
		set{ _name=value;}
	}

	private string _func;
	public string func
	{
		get{ return Lang.TranslateFromDb( _func);}
		set{ _func=value;}
	}
	public string icon { get; set; }
	public int type { get; set; }
	public string guide { get; set; }
}
