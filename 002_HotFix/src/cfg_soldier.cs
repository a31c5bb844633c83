/// <summary>
/// Soldier row per tech level with place and energy cost.
/// </summary>
public class cfg_soldier
{
	/// <summary>
	/// tech_lv
	/// </summary>
	public int tech_lv{ get; set; }

	/// <summary>
	/// place
	/// </summary>
	public int place{ get; set; }

    /// <summary>
    /// cost_energy
    /// </summary>
	public float cost_energy{ get; set; }
}
