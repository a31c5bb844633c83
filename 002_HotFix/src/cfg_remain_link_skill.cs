/// <summary>
/// Relic link skill row; desc is translated on read and skill_params kept raw.
/// </summary>
public class cfg_remain_link_skill
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

    private string _desc;
    /// <summary>
    /// desc
    /// </summary>
	public string desc{ get{ return Lang.TranslateFromDb(_desc); } set{ _desc = value; } }

	/// <summary>
	/// skillParams
	/// </summary>
	public string skill_params{ get; set; }

	/// <summary>
	/// remainLv
	/// </summary>
	public int remain_lv{ get; set; }
	

}
