/// <summary>
/// Data row for one training lv, with exp plus free and paid limit strings, each paired with a tip
/// text that is translated through Lang.TranslateFromDb on read.
/// </summary>
public class cfg_lv_captain_train
{
		public int lv { get; set; }
	public int exp { get; set; }
	public string free_limit { get; set; }

	private string _free_tips;
	public string free_tips
	{
		get{ return Lang.TranslateFromDb( _free_tips);}
		set{ _free_tips=value;}
	}
	public string paid_limit { get; set; }

	private string _paid_tips;
	public string paid_tips
	{
		get{ return Lang.TranslateFromDb( _paid_tips);}
		set{ _paid_tips=value;}
	}
}
