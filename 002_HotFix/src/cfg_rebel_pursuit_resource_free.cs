/// <summary>
/// Free resource amounts per level, held as long so large values do not overflow an int.
/// </summary>
public class cfg_rebel_pursuit_resource_free
{
	/// <summary>
	/// Lv
	/// </summary>
	public int lv{ get; set; }

	/// <summary>
	/// metalNum
	/// </summary>
	public long metal_num{ get; set; }

	/// <summary>
	/// crystalNum
	/// </summary>
	public long crystal_num{ get; set; }

	/// <summary>
	/// energyNum
	/// </summary>
	public long energy_num{ get; set; }
	

}
