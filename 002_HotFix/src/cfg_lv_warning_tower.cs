/// <summary>
/// Data row of day and num values for one tower lv.
/// </summary>
public class cfg_lv_warning_tower
{
		public int lv { get; set; }
	public int day { get; set; }
	public int num { get; set; }
}
