/// <summary>
/// Reward granted for reaching star_count within group gid.
/// </summary>
public class cfg_rebel_star_reward
{
	/// <summary>
	/// gid
	/// </summary>
	public int gid{ get; set; }

	/// <summary>
	/// 星数
	/// </summary>
	public int star_count{ get; set; }

	/// <summary>
	/// reward
	/// </summary>
	public string reward{ get; set; }
	

}
