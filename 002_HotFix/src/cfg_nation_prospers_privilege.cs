/// <summary>
/// Privilege row for an id and lv, with a translated desc plus func_type and its func_param string.
/// </summary>
public class cfg_nation_prospers_privilege
{

    private string _desc;
    public string desc
    {
        get { return Lang.TranslateFromDb(_desc); }
        set { _desc = value; }
    }
	
	public string func_param { get; set; }
	public int func_type { get; set; }
	public int id { get; set; }
	public int lv { get; set; }

}
