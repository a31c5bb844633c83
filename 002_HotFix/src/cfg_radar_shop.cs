/// <summary>
/// Shop row with sell and cost item strings, rate, place, shop_exp and a shop_level_limit value.
/// </summary>
public class cfg_radar_shop
{
		public int id { get; set; }
	public int type { get; set; }
	public string sell_item { get; set; }
	public int rate { get; set; }
	public string cost_item { get; set; }
	public int place { get; set; }
	public int shop_exp { get; set; }
	public int shop_level_limit { get; set; }
}
