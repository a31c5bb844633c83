/// <summary>
/// Base ship row; name is virtual so subclasses can replace the translated getter.
/// </summary>
public class cfg_ship_base
{
    private string _name;
	/// <summary>
	/// ship_id
	/// </summary>
	public int ship_id{ get; set; }

	/// <summary>
	/// name
	/// </summary>
	public virtual string name{ 
        // Returns the translation, not the stored key.
        get{ return Lang.TranslateFromDb(_name); }
        set{ _name = value; }
    }

    /// <summary>
    /// type
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// display
    /// </summary>
    public string display { get; set; }

    /// <summary>
    /// qua
    /// </summary>
    public int qua { get; set; }
}
