/// <summary>
/// Supremacy rank reward per step and rank range.
/// </summary>
public class cfg_supremacy_rank_reward
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// step
	/// </summary>
	public int step{ get; set; }

	/// <summary>
	/// min_rank
	/// </summary>
	public int min_rank{ get; set; }

	/// <summary>
	/// max_rank
	/// </summary>
	public int max_rank{ get; set; }

	/// <summary>
	/// reward
	/// </summary>
	public string reward{ get; set; }
}
