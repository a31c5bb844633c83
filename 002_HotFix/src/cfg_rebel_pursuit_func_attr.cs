/// <summary>
/// Row of rebel pursuit cost settings per p_type, with free and gold counts and their cost strings.
/// </summary>
public class cfg_rebel_pursuit_func_attr
{
	/// <summary>
	/// 类型P
	/// </summary>
	public int p_type{ get; set; }

	/// <summary>
	/// freeNum
	/// </summary>
	public int free_num{ get; set; }

	/// <summary>
	/// goldNum
	/// </summary>
	public int gold_num{ get; set; }

	/// <summary>
	/// costItem
	/// </summary>
	public string cost_item{ get; set; }

	/// <summary>
	/// costGold
	/// </summary>
	public string cost_gold{ get; set; }
	

}
