/// <summary>
/// Star pick row chaining to next_id with a rate, cost and quality pools as raw strings.
/// </summary>
public class cfg_star_pick
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// next_id
	/// </summary>
	public int next_id{ get; set; }

	/// <summary>
	/// u_lv
	/// </summary>
	public int u_lv{ get; set; }

	/// <summary>
	/// next_rate
	/// </summary>
	public int next_rate{ get; set; }

	/// <summary>
	/// cost
	/// </summary>
	public int cost{ get; set; }

	/// <summary>
	/// chip_qua_pool
	/// </summary>
	public string chip_qua_pool{ get; set; }

	/// <summary>
	/// food_qua_pool
	/// </summary>
	 public string food_qua_pool{ get; set; }
}
