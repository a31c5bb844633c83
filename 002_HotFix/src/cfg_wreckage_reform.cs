/// <summary>
/// Data row of plain columns plus desc and desc2, both passed through Lang.TranslateFromDb on every
/// read.
/// </summary>
public class cfg_wreckage_reform
{
	public int wreckage_obj_id {get;set;}
	public string wreckage_ids {get;set;}
	public int main_lv {get;set;}
	public int user_lv {get;set;}
	public int cost_wreckage {get;set;}
	private string _desc;
	public string desc {get{return Lang.TranslateFromDb(_desc);} set{_desc = value;}}
	private string _desc2;
	public string desc2 {get{return Lang.TranslateFromDb(_desc2);} set{_desc2 = value;}}
}
