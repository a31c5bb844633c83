/// <summary>
/// Data row of g_lv, g_add_max and need_gold for a place and type.
/// </summary>
public class cfg_lv_gold_barr
{
		public int place { get; set; }
	public int type { get; set; }
	public int g_lv { get; set; }
	public int g_add_max { get; set; }
	public int need_gold { get; set; }
}
