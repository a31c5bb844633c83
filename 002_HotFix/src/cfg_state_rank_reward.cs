using UnityEngine;

/// <summary>
/// Reward for a rank range with inclusive bounds.
/// </summary>
public class cfg_state_rank_reward
{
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

    public bool InThisRank(int rank)
    {
        // Both ends count, e.g. min 4 and max 10 include ranks 4 and 10; if min_rank exceeds
        // max_rank no rank matches.
        return rank >= min_rank && rank <= max_rank;
    }
}
