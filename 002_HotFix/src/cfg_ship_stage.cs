/// <summary>
/// Ship stats per stage, including stage_ts and quality.
/// </summary>
public class cfg_ship_stage
{
	/// <summary>
	/// ship_id
	/// </summary>
	public int ship_id{ get; set; }

	/// <summary>
	/// stage
	/// </summary>
	public int stage{ get; set; }

	/// <summary>
	/// shield
	/// </summary>
	public int shield{ get; set; }

	/// <summary>
	/// anti_aircraft
	/// </summary>
	public int anti_aircraft{ get; set; }

	/// <summary>
	/// hp
	/// </summary>
	public int hp{ get; set; }

	/// <summary>
	/// cannon
	/// </summary>
	public int cannon{ get; set; }

	/// <summary>
	/// laser
	/// </summary>
	public int laser{ get; set; }

	/// <summary>
	/// missile
	/// </summary>
	public int missile{ get; set; }

	/// <summary>
	/// plane
	/// </summary>
	public int plane{ get; set; }

	/// <summary>
	/// stage_ts
	/// </summary>
	public int stage_ts{ get; set; }

    /// <summary>
    /// qua
    /// </summary>
    public int qua { get; set; }
}
