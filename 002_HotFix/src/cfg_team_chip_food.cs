/// <summary>
/// Split exp given by a chip of this quality.
/// </summary>
public class cfg_team_chip_food
{
	/// <summary>
	/// split_exp
	/// </summary>
	public int split_exp{ get; set; }

	/// <summary>
	/// quality
	/// </summary>
	public int quality{ get; set; }
}
