/// <summary>
/// Radar row per id with a translated name and desc, main and extra attribute group strings, extra
/// count numbers, an upgrade cap, split settings, icons and slot.
/// </summary>
public class cfg_radar
{
		public int id { get; set; }

	private string _name;
	public string name
	{
		get{ return Lang.TranslateFromDb( _name);}
		set{ _name=value;}
	}
	public string main_attr_group { get; set; }
	public string extra_attr_group { get; set; }
	public int quailty { get; set; }
	public int extra_min_num { get; set; }
	public int extra_max_num { get; set; }
	public int extra_limit_num { get; set; }
	public int upgrade_max_level { get; set; }
	public string split_material { get; set; }
    public int split_wave { get; set; }

    public int icon { get; set; }
    public int icon2 { get; set; }
    public int slot { get; set; }
    private string _desc;
    public string desc
    {
        get { return Lang.TranslateFromDb(_desc); }
        set { _desc = value; }
    }
}
