/// <summary>
/// One wave monster of a rebel pursuit; name is translated on read and reward kept as a raw string.
/// </summary>
public class cfg_rebel_pursuit_monst
{
    private string _name;
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// category
	/// </summary>
	public int p_type{ get; set; }

	/// <summary>
	/// waveMonstType
	/// </summary>
	public int w_type{ get; set; }

	/// <summary>
	/// waveMonstLv
	/// </summary>
	public int w_lv{ get; set; }

	/// <summary>
	/// waveMonst
	/// </summary>
	public int w_monst{ get; set; }

	/// <summary>
	/// name
	/// </summary>
	public string name{ 
        // Returns the translation of the stored key, never the raw key itself.
        get { return Lang.TranslateFromDb(_name); }
        set { _name = value; }
    }

	/// <summary>
	/// condition
	/// </summary>
	public int condition{ get; set; }

	/// <summary>
	/// reward
	/// </summary>
	public string reward{ get; set; }
	

}
