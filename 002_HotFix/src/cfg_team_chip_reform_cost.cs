/// <summary>
/// Reform cost item per quality.
/// </summary>
public class cfg_team_chip_reform_cost
{
	/// <summary>
	/// need_item
	/// </summary>
	public int need_item{ get; set; }

	/// <summary>
	/// qua
	/// </summary>
	public int qua{ get; set; }
}
