/// <summary>
/// Ship display row with pricing, unlock levels and five translated descriptions.
/// </summary>
public class cfg_ship_display
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// fix_base
	/// </summary>
	public int fix_base{ get; set; }

	/// <summary>
	/// fix_inc
	/// </summary>
	 public int fix_inc{ get; set; }

	 /// <summary>
	/// show_ship
	/// </summary>
	 public string show_ship{ get; set; }

	/// <summary>
	/// get_itemid
	/// </summary>
	public int get_itemid{ get; set; }

	/// <summary>
	/// gold
	/// </summary>
	public int gold{ get; set; }

	/// <summary>
	/// gold_ten
	/// </summary>
	public int gold_ten{ get; set; }

	/// <summary>
	/// beginUnlockLv
	/// </summary>
	public int begin_unlock_lv{ get; set; }

	/// <summary>
	/// showunlocklv
	/// </summary>
	public int show_unlock_lv{ get; set; }

	/// <summary>
	/// unlockbaselv
	/// </summary>
	public int unlock_base_lv{ get; set; }

    /// <summary>
    /// Raw key; desc1 returns its translation on each read.
    /// </summary>
    private string _desc1;
	/// <summary>
	/// desc1
	/// </summary>
	public string desc1{ 
        get{ return Lang.TranslateFromDb(_desc1); }
        set{ _desc1 = value; }
    }

    private string _desc2;
	/// <summary>
	/// desc2
	/// </summary>
	public string desc2{ get { return Lang.TranslateFromDb(_desc2); } set { _desc2 = value; } }

	/// <summary>
	/// desc2_color
	/// </summary>
	public string desc2_color{ get; set; }

    private string _desc3;
	/// <summary>
	/// desc3
	/// </summary>
	public string desc3{ get { return Lang.TranslateFromDb(_desc3); } set { _desc3 = value; } }

    private string _desc4;
	/// <summary>
	/// desc4
	/// </summary>
	public string desc4{ get { return Lang.TranslateFromDb(_desc4); } set { _desc4 = value; } }

    private string _desc5;
	/// <summary>
	/// desc5
	/// </summary>
	public string desc5{ get { return Lang.TranslateFromDb(_desc5); } set { _desc5 = value; } }

    /// <summary>
    /// 舰船最大打造进度
    /// </summary>
    public int progress_max { get; set; }
	

}
