/// <summary>
/// Gift row whose name and description are translated on each read, plus a content string,
/// particle_num and a need_gold value.
/// </summary>
public class cfg_matrix_plan_gift
{
		public int id { get; set; }

	private string _name;
	public string name
	{
		get{ return Lang.TranslateFromDb( _name);}
		set{ _name=value;}
	}

	private string _description;
	public string description
	{
		get{ return Lang.TranslateFromDb( _description);}
		set{ _description=value;}
	}
	public string content { get; set; }
	public int particle_num { get; set; }
	public int need_gold { get; set; }
}
