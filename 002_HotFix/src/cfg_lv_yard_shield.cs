/// <summary>
/// Shield cap and upgrade speed for one yard shield level.
/// </summary>
public class cfg_lv_yard_shield
{
		public int lv { get; set; }

	/// <summary>
	/// 抗打击值
	/// </summary>
	public int shield_max { get; set; }

	public string upgrade_speed { get; set; }

	/// <summary>
	/// 修船挝士兵
	/// </summary>
	public int cost_soldier { get; set; }
}
