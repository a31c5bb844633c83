/// <summary>
/// Data row with three description texts for a building_type and place. Each getter passes the
/// stored value through Lang.TranslateFromDb at read time, and each setter stores it unchanged.
/// </summary>
public class cfg_lv_building_desc
{
		public int building_type { get; set; }
	public int place { get; set; }

	string _desc;
	public string desc {
		get { return Lang.TranslateFromDb(_desc); }
		set { _desc = value; }
	}
	string _desc2;
	public string desc2 {
		get { return Lang.TranslateFromDb(_desc2); }
		set { _desc2 = value; }
	}
	string _desc3;
	public string desc3 {
		get { return Lang.TranslateFromDb(_desc3); }
		set { _desc3 = value; }
	}
}
