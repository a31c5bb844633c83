/// <summary>
/// Talent row per id and level linking buffs, quality, building needs and power.
/// </summary>
public class cfg_talent
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// level
	/// </summary>
	public int level{ get; set; }

	/// <summary>
	/// buff
	/// </summary>
	public int buff{ get; set; }

	/// <summary>
	/// upgrade_buff
	/// </summary>
	public int upgrade_buff{ get; set; }

	/// <summary>
	/// qua
	/// </summary>
	public int qua{ get; set; }

	/// <summary>
	/// building_type
	/// </summary>
	public int building_type{ get; set; }

	/// <summary>
	/// building_level
	/// </summary>
	public int building_level{ get; set; }

	/// <summary>
	/// power_num
	/// </summary>
	public int power_num{ get; set; }
}
