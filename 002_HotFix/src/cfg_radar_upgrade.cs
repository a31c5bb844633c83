/// <summary>
/// Per upgrade_lv row of wire cost, value_add_rate, extra_upgrade flag and wire return.
/// </summary>
public class cfg_radar_upgrade
{
		public int upgrade_lv { get; set; }
	public int need_wire { get; set; }
	public float value_add_rate { get; set; }
	public bool extra_upgrade { get; set; }
	public int return_wire { get; set; }
}
