/// <summary>
/// Material cost per quality, as a raw string.
/// </summary>
public class cfg_team_chip_material_cost
{
	/// <summary>
	/// qua
	/// </summary>
	public int qua{ get; set; }

	/// <summary>
	/// cost_material
	/// </summary>
	public string cost_material{ get; set; }

}
