/// <summary>
/// Data row for a build at pos_x, pos_y and build_lv, with exp, production settings, a reward
/// string and a description translated on read.
/// </summary>
public class cfg_lv_planet_build
{
		public int pos_x { get; set; }
	public int pos_y { get; set; }
	public int build_lv { get; set; }
	public int exp { get; set; }
	public string w_produce { get; set; }
	public int w_produce_type { get; set; }

	string _desc;
	public string desc {
		get { return Lang.TranslateFromDb(_desc); }
		set { _desc = value; }
	}
	public string gain_shop_reward { get; set; }
}
