/// <summary>
/// Material gained per quality, as a raw string.
/// </summary>
public class cfg_team_chip_material_exchange
{
	/// <summary>
	/// qua
	/// </summary>
	public int qua{ get; set; }

	/// <summary>
	/// get_material
	/// </summary>
	public string get_material{ get; set; }
}
