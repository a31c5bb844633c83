/// <summary>
/// Data row pairing lv and ulv with a total_ts duration, a need_item string and a tip_ulv level.
/// </summary>
public class cfg_lv_barr_upgrade
{
		public int lv { get; set; }
	public int ulv { get; set; }
	public int total_ts { get; set; }
	public string need_item { get; set; }
	public int tip_ulv { get; set; }
}
