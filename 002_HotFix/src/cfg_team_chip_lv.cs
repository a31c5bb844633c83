/// <summary>
/// Chip exp and split exp per level and quality.
/// </summary>
public class cfg_team_chip_lv
{
	/// <summary>
	/// exp
	/// </summary>
	public int exp{ get; set; }

	/// <summary>
	/// split_exp
	/// </summary>
	public int split_exp{ get; set; }

	/// <summary>
	/// lv
	/// </summary>
	public int lv{ get; set; }

	/// <summary>
	/// quality
	/// </summary>
	public int quality{ get; set; }

}
