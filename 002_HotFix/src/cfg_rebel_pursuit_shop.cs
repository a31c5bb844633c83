/// <summary>
/// Rebel pursuit shop row per mid and shop level; goods stays an unparsed string.
/// </summary>
public class cfg_rebel_pursuit_shop
{
	/// <summary>
	/// mid
	/// </summary>
	public int mid{ get; set; }

	/// <summary>
	/// shopLv
	/// </summary>
	public int shop_lv{ get; set; }

	/// <summary>
	/// goods
	/// </summary>
	public string goods{ get; set; }

	/// <summary>
	/// step
	/// </summary>
	public int step{ get; set; }
	

}
