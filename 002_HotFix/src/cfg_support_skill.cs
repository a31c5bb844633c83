/// <summary>
/// Support skill row per id and level; name and desc translated on read.
/// </summary>
public class cfg_support_skill
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// 等级
	/// </summary>
	public int lv{ get; set; }

    private string _name;
	/// <summary>
	/// name
	/// </summary>
	public string name{
        get{ return Lang.TranslateFromDb(_name); }
        set{ _name = value; }
    }

	/// <summary>
	/// skill
	/// </summary>
	public string skill{ get; set; }

	/// <summary>
	/// icon
	/// </summary>
	public string icon{ get; set; }

    private string _desc;
	/// <summary>
	/// desc
	/// </summary>
	public string desc{
        get{ return Lang.TranslateFromDb(_desc); }
        set{ _desc = value; }
    }
}
