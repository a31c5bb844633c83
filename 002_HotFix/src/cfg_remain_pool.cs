/// <summary>
/// Exp needed per relic pool level.
/// </summary>
public class cfg_remain_pool
{
	/// <summary>
	/// lv
	/// </summary>
	public int lv{ get; set; }

	/// <summary>
	/// exp
	/// </summary>
	public int exp{ get; set; }
	

}
