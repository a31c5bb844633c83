using UnityEngine;

/// <summary>
/// Daily state mission exp step with reward and odyssey reward as raw strings.
/// </summary>
public class cfg_state_mission_daily_exp
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// exp
	/// </summary>
	public int exp{ get; set; }

	/// <summary>
	/// step
	/// </summary>
	public int step{ get; set; }

	/// <summary>
	/// lv
	/// </summary>
	public int lv{ get; set; }

	/// <summary>
	/// reward
	/// </summary>
	 public string reward{ get; set; }

    public string odyssey_reward { get; set; }

}
