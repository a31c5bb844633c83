/// <summary>
/// One row of the rebel exchange table, keyed by order id.
/// </summary>
public class cfg_rebel_exchange
{
	/// <summary>
	/// order id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// exchangeItem
	/// </summary>
	public string exchange_item{ get; set; }

	/// <summary>
	/// need_item
	/// </summary>
	public int need_item{ get; set; }
}
