/// <summary>
/// Data row of buff and need_book for one skill lv and type.
/// </summary>
public class cfg_lv_skill
{
		public int lv { get; set; }
	public int type { get; set; }
	public int buff { get; set; }
	public int need_book { get; set; }
}
