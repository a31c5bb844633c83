using System.Collections.Generic;

/// <summary>
/// Relic display row; mtidsPool and unLockLv are public fields filled outside this class.
/// </summary>
public class cfg_remain_display
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// type
	/// </summary>
	public int type{ get; set; }

	/// <summary>
	/// shopLv
	/// </summary>
	public int shop_lv{ get; set; }

	/// <summary>
	/// mapStep
	/// </summary>
	public int map_step{ get; set; }

	/// <summary>
	/// qua
	/// </summary>
	public int qua{ get; set; }

	/// <summary>
	/// showRemain
	/// </summary>
	public string show_remain{ get; set; }

	/// <summary>
	/// showOpenRemain
	/// </summary>
	public string show_open_remain{ get; set; }

    private string _name;
	/// <summary>
	/// name
	/// </summary>
	 public string name{ 
        get { return Lang.TranslateFromDb(_name); } 
        set { _name = value; } 
    }

    /// <summary>
    /// Not read from the table; stays null until other code assigns it.
    /// </summary>
    public List<int> mtidsPool;
    public Dictionary<int, int> unLockLv;
}
