/// <summary>
/// Ship trait bonuses for fire, armor, shield, anti-air and max hp.
/// </summary>
public class cfg_ship_trait
{
	/// <summary>
	/// Id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// fire
	/// </summary>
	public int fire{ get; set; }

	/// <summary>
	/// armor
	/// </summary>
	 public int armor{ get; set; }

	/// <summary>
	/// shield
	/// </summary>
	 public int shield{ get; set; }

	/// <summary>
	/// anti_aircraft
	/// </summary>
	 public int anti_aircraft{ get; set; }

	/// <summary>
	/// hp_max
	/// </summary>
	public int hp_max{ get; set; }
}
