/// <summary>
/// Fortress level value per type; is_percentage tells how value is shown.
/// </summary>
public class cfg_supremacy_fortress_lv
{
	/// <summary>
	/// type
	/// </summary>
	public int type{ get; set; }

	/// <summary>
	/// lv
	/// </summary>
	public int lv{ get; set; }

	/// <summary>
	/// value
	/// </summary>
	public int value{ get; set; }

	/// <summary>
	/// need_point
	/// </summary>
	public int need_point{ get; set; }

    /// <summary>
    /// description
    /// </summary>
    public string _description;
	/// <summary>
	/// description
	/// </summary>
	public string description {
        get{ return Lang.TranslateFromDb(_description); }
        set{ _description = value; }
    }

	/// <summary>
	/// is_percentage
	/// </summary>
	public int is_percentage{ get; set; }
}
