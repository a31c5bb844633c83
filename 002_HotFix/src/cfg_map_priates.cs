/// <summary>
/// Data row of pirate number, flag and step for a circle, land_type and land_lv.
/// </summary>
public class cfg_map_priates
{
	public int circle { get; set; }
	public int land_type { get; set; }
	public int land_lv { get; set; }
	public int number { get; set; }
	public int special_pirate_flag { get; set; }
	public int step { get; set; }
}
