/// <summary>
/// Row of the rebel power-up table; name and type_name are translated on every read.
/// </summary>
public class cfg_rebel_power_up
{
    private string _name;
    private string _typename;
    /// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// name
	/// </summary>
	public string name{ 
        // Translated on each read, so the stored key stays untouched by the setter.
        get{ return Lang.TranslateFromDb(_name); }
        set { _name = value; }
    }

	/// <summary>
	/// 类型
	/// </summary>
	public int type{ get; set; }

	/// <summary>
	/// typeName
	/// </summary>
	public string type_name{ 
        get { return Lang.TranslateFromDb(_typename); } 
        set { _typename = value; }
    }

	/// <summary>
	/// icon
	/// </summary>
	public string icon{ get; set; }
	

}
