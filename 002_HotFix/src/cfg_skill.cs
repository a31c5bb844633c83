/// <summary>
/// Skill row with needed user level; name and description translated on read.
/// </summary>
public class cfg_skill
{
	/// <summary>
	/// type
	/// </summary>
	public int type{ get; set; }

	/// <summary>
	/// 需求等级
	/// </summary>
	public int need_ulv{ get; set; }

    private string _name;
	/// <summary>
	/// name
	/// </summary>
	public  string name{
        get{ return Lang.TranslateFromDb(_name); }
        set{ _name = value; }
    }

    private string _skill_desc;
	/// <summary>
	/// desc
	/// </summary>
	public string skill_desc{
        get{ return Lang.TranslateFromDb(_skill_desc); }
        set{ _skill_desc = value; }
    }
}
