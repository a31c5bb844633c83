/// <summary>
/// Chip attribute row; only name is translated, desc is kept raw.
/// </summary>
public class cfg_team_chip_attribute
{

	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// Lv
	/// </summary>
	public int lv{ get; set; }

    /// <summary>
    /// //类型
    /// </summary>
    public int type { get; set; }

	/// <summary>
	/// quality
	/// </summary>
	public int quality{ get; set; }

    private string _name;

	/// <summary>
	/// name
	/// </summary>
	public string name{
        get{ return Lang.TranslateFromDb(_name); }
        set{ _name = value; }
    }

	/// <summary>
	/// desc
	/// </summary>
	public string desc{ get; set; }

	/// <summary>
	/// desc_params
	/// </summary>
	public string desc_params{ get; set; }

    /// <summary>
    /// fake base id
    /// </summary>
    public int client_buff_type { get; set; }
}
