/// <summary>
/// Data row giving need_gold for one dock lv and place.
/// </summary>
public class cfg_lv_ship_dock_expansion
{
		public int lv { get; set; }
	public int need_gold { get; set; }
	public int place { get; set; }
}
