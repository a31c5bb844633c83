/// <summary>
/// Tactic shop item with rates, shop level limits and four discounts.
/// </summary>
public class cfg_remain_tactic_shop
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// type
	/// </summary>
	public int type{ get; set; }

	/// <summary>
	/// sell_item
	/// </summary>
	public string sell_item{ get; set; }

	/// <summary>
	/// cost_item
	/// </summary>
	public string cost_item{ get; set; }

	/// <summary>
	/// base_rate
	/// </summary>
	public int base_rate{ get; set; }

	/// <summary>
	/// shop_level_rate
	/// </summary>
	public int shop_level_rate{ get; set; }

	/// <summary>
	/// max_rate
	/// </summary>
	public int max_rate{ get; set; }

	/// <summary>
	/// shop_level_limit
	/// </summary>
	public int shop_level_limit{ get; set; }

	/// <summary>
	/// shop_exp
	/// </summary>
	public int shop_exp{ get; set; }

	/// <summary>
	/// discount1
	/// </summary>
	public float discount1{ get; set; }

	/// <summary>
	/// discount2
	/// </summary>
	public float discount2{ get; set; }

	/// <summary>
	/// discount3
	/// </summary>
	public float discount3{ get; set; }

	/// <summary>
	/// discount4
	/// </summary>
	public float discount4{ get; set; }

    /// <summary>
    /// 主动标签、被动标签、战术配方用这个字段
    /// </summary>
    public int qua = -1;
	

}
