/// <summary>
/// Data row holding a long exp value for one ship lv and type.
/// </summary>
public class cfg_lv_ship
{
		public int lv { get; set; }
	public int type { get; set; }
	public long exp { get; set; }
}
