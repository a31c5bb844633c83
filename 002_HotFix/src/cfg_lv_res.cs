/// <summary>
/// Data row giving output_hour for one building_type and building_level.
/// </summary>
public class cfg_lv_res
{
		public int building_type { get; set; }
	public int building_level { get; set; }
	public int output_hour { get; set; }
}
