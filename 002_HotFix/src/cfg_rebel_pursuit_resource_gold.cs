/// <summary>
/// Gold-bought resource increments; cost is an int while the added amounts are long.
/// </summary>
public class cfg_rebel_pursuit_resource_gold
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// addCost
	/// </summary>
	public int cost{ get; set; }

	/// <summary>
	/// addMetalNum
	/// </summary>
	public long add_metal_num{ get; set; }

	/// <summary>
	/// addCrystalNum
	/// </summary>
	public long add_crystal_num{ get; set; }

	/// <summary>
	/// addEnergyNum
	/// </summary>
	public long add_energy_num{ get; set; }
	

}
