/// <summary>
/// Star pick room with sect pool, daily free count and pick count.
/// </summary>
public class cfg_star_pick_room
{
	/// <summary>
	/// rid
	/// </summary>
	public int rid{ get; set; }

	/// <summary>
	/// sect_pool
	/// </summary>
	public string sect_pool{ get; set; }

	/// <summary>
	/// today_free_num
	/// </summary>
	public int today_free_num{ get; set; }

	/// <summary>
	/// pick_num
	/// </summary>
	public int pick_num{ get; set; }
}
