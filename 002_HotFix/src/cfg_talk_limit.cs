/// <summary>
/// Talk limit by user and shop level.
/// </summary>
public class cfg_talk_limit
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// user_lv
	/// </summary>
	public int user_lv{ get; set; }

	/// <summary>
	/// shop_lv
	/// </summary>
	public int shop_lv{ get; set; }
}
