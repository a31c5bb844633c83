/// <summary>
/// Data row giving need_prospers for one prospers lv.
/// </summary>
public class cfg_nation_prospers_lv
{
		public int lv { get; set; }
	public int need_prospers { get; set; }
}
