/// <summary>
/// Data row pairing a radar shop lv with its exp value.
/// </summary>
public class cfg_lv_radar_shop
{
		public int lv { get; set; }
	public int exp { get; set; }
}
