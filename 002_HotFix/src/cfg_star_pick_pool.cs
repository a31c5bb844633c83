/// <summary>
/// Star pick pool entry by did.
/// </summary>
public class cfg_star_pick_pool
{
	/// <summary>
	/// did
	/// </summary>
	public int did{ get; set; }
}
