/// <summary>
/// Supremacy reward per level, with rare reward settings and drop counts.
/// </summary>
public class cfg_supremacy_reward
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// lv
	/// </summary>
	public int lv{ get; set; }

	/// <summary>
	/// reward
	/// </summary>
	public string reward{ get; set; }

	/// <summary>
	/// rare_reward
	/// </summary>
	public string rare_reward{ get; set; }

	/// <summary>
	/// rare_reward_lv
	/// </summary>
	public int rare_reward_lv{ get; set; }

	/// <summary>
	/// condition
	/// </summary>
	public int condition{ get; set; }

	/// <summary>
	/// type
	/// </summary>
	public int type{ get; set; }

	/// <summary>
	/// step
	/// </summary>
	public int step{ get; set; }

	/// <summary>
	/// drop_rare_num
	/// </summary>
	public int drop_rare_num{ get; set; }

	/// <summary>
	/// extra_drop_num
	/// </summary>
	public int extra_drop_num{ get; set; }
}
