/// <summary>
/// Ship dock level row with new ship slot, training room count and expansion flag.
/// </summary>
public class cfg_ship_dock
{
	/// <summary>
	/// 等级
	/// </summary>
	public int lv{ get; set; }

	/// <summary>
	/// 带走新船的舰位
	/// </summary>
	public int place{ get; set; }

	/// <summary>
	/// 训练室数量
	/// </summary>
	public int training_room_num{ get; set; }

	/// <summary>
	/// 是否为扩建
	/// </summary>
	public int show_expansion{ get; set; }
}
