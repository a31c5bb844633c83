/// <summary>
/// Data row of integer effects for one lv: help count, fleet count, several speed and rate values,
/// and capture limits.
/// </summary>
public class cfg_lv_building_func
{
		public int lv { get; set; }
	public int help_num { get; set; }
	public int team_fleet_count { get; set; }
	public int ship_move_rate { get; set; }
	public int commander_equip_speed_rate { get; set; }
	public int moon_building_speed_rate { get; set; }
	public int moon_tech_speed_rate { get; set; }
	public int capture_rate { get; set; }
	public int capture_num_limit { get; set; }//占领数量
}
