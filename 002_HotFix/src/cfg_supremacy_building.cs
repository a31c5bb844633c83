/// <summary>
/// Supremacy building row; _name is a public field, while name returns its translation.
/// </summary>
public class cfg_supremacy_building
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// name
	/// </summary>
    public string _name;
    public string name
    {
        get { return Lang.TranslateFromDb(_name); }
        set { _name = value; }
    }

	/// <summary>
	/// icon
	/// </summary>
	public string icon{ get; set; }

	/// <summary>
	/// type
	/// </summary>
	public int type{ get; set; }

	/// <summary>
	/// duration
	/// </summary>
	public int duration{ get; set; }

	/// <summary>
	/// use_count
	/// </summary>
	public int use_count{ get; set; }

	/// <summary>
	/// description
	/// </summary>
    private string _description;
	/// <summary>
	/// Translated on read, like the other description texts in this row.
	/// </summary>
	public string description{
        get{ return Lang.TranslateFromDb(_description); }
        set{ _description = value; }
    }

	/// <summary>
	/// unique
	/// </summary>
	public int unique{ get; set; }

	/// <summary>
	/// need_point
	/// </summary>
	public int need_point{ get; set; }

	/// <summary>
	/// condition
	/// </summary>
	public string condition{ get; set; }

    private string _condition_desc;
	/// <summary>
	/// condition_desc
	/// </summary>
	public string condition_desc{
        get{ return Lang.TranslateFromDb(_condition_desc); }
        set{ _condition_desc = value; }
    }

    private string _condition_place_desc;
	/// <summary>
	/// condition_place_desc
	/// </summary>
	public string condition_place_desc{
        get{ return Lang.TranslateFromDb(_condition_place_desc); }
        set{ _condition_place_desc = value; }
    }
}
