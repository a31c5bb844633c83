/// <summary>
/// Data row holding the capture rate and capture count limit for one lv and place.
/// </summary>
public class cfg_lv_building_func_place
{
		public int lv { get; set; }
	public int place { get; set; }
	public int capture_rate { get; set; }
	public int capture_num_limit { get; set; }//占领数量
}
