/// <summary>
/// Data row for one yard lv, with a ship count, level and quality caps, repair and upgrade cost
/// strings, and four defense unit counts.
/// </summary>
public class cfg_lv_yard
{
		public int lv { get; set; }
	public int ship_num { get; set; }
	public string repair_cost { get; set; }
	public string upgrade_cost { get; set; }
	public int ship_lv_max { get; set; }
	public int ship_qua_max { get; set; }
	public int defense_units_num { get; set; }
	public int defense_units_num_1 { get; set; }
	public int defense_units_num_2 { get; set; }
	public int defense_units_num_3 { get; set; }
}
