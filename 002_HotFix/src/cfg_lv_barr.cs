/// <summary>
/// Plain data row of eight integer settings for one barr_lv entry, with no logic of its own.
/// </summary>
public class cfg_lv_barr
{
		public int barr_lv { get; set; }
	public int place { get; set; }
	public int type { get; set; }
	public int barr_speed { get; set; }
	public int barr_max { get; set; }
	public int barr_time { get; set; }
	public int free_queue { get; set; }
	public int button { get; set; }
}
