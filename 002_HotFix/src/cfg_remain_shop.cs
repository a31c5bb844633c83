/// <summary>
/// Relic shop slot with a weight and fix_base and fix_inc kept as raw ints.
/// </summary>
public class cfg_remain_shop
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// index
	/// </summary>
	public int index{ get; set; }

	/// <summary>
	/// remain_set
	/// </summary>
	 public string remain_set{ get; set; }

	/// <summary>
	/// weight
	/// </summary>
	public int weight{ get; set; }

	/// <summary>
	/// fixbase
	/// </summary>
	public int fix_base{ get; set; }

	/// <summary>
	/// fixinc
	/// </summary>
	public int fix_inc{ get; set; }
	

}
