/// <summary>
/// Collect settings per star level and letter, with resource and gold amounts.
/// </summary>
public class cfg_ship_collect
{
	/// <summary>
	/// star_lv
	/// </summary>
	public int star_lv{ get; set; }

	/// <summary>
	/// letter
	/// </summary>
	public int letter{ get; set; }

	/// <summary>
	/// max_time
	/// </summary>
	public int max_time{ get; set; }

    /// <summary>
    /// metal
    /// </summary>
    public int metal { get; set; }

    /// <summary>
    /// crystal
    /// </summary>
    public int crystal { get; set; }

    /// <summary>
    /// energy
    /// </summary>
    public int energy { get; set; }

    /// <summary>
    /// gold
    /// </summary>
    public int gold { get; set; }

    /// <summary>
    /// Combined key, e.g. star_lv 3 and letter 2 give "3_2".
    /// </summary>
    public string GetID()
    {
        return star_lv + "_" + letter;
    }
}
