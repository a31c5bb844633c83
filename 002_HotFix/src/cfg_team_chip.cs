/// <summary>
/// Team chip row with slot, suit, attribute groups kept as raw strings and a translated name.
/// </summary>
public class cfg_team_chip
{
	/// <summary>
	/// id
	/// </summary>
	public int id{ get; set; }

	/// <summary>
	/// slot
	/// </summary>
	public int slot{ get; set; }

	/// <summary>
	/// suit_id
	/// </summary>
	public int suit_id{ get; set; }

	/// <summary>
	/// main_attr_group
	/// </summary>
	public string main_attr_group{ get; set; }

	/// <summary>
	/// hide_skill_group
	/// </summary>
	public string hide_skill_group{ get; set; }

	/// <summary>
	/// skill_group
	/// </summary>
	public string skill_group{ get; set; }

	/// <summary>
	/// base_attr1_group
	/// </summary>
	public string base_attr1_group{ get; set; }

	/// <summary>
	/// base_attr2_group
	/// </summary>
	public string base_attr2_group{ get; set; }

	/// <summary>
	/// base_attr3_group
	/// </summary>
	public string base_attr3_group{ get; set; }

	/// <summary>
	/// base_attr4_group
	/// </summary>
	public string base_attr4_group{ get; set; }

	/// <summary>
	/// quality
	/// </summary>
	public int quality{ get; set; }

	/// <summary>
	/// max_level
	/// </summary>
	public int max_level{ get; set; }

	/// <summary>
	/// captain_group
	/// </summary>
	public string captain_group{ get; set; }

	/// <summary>
	/// sect
	/// </summary>
	public int sect{ get; set; }

	/// <summary>
	/// sect2
	/// </summary>
	public int sect2{ get; set; }

	/// <summary>
	/// icon
	/// </summary>
	public int icon{ get; set; }

	/// <summary>
	/// is_dog_food
	/// </summary>
	public int is_dog_food{ get; set; }

    private string _name;
	/// <summary>
	/// name
	/// </summary>
	public string name{
        get{ return Lang.TranslateFromDb(_name); }
        set{ _name = value; }
    }

    /// <summary>
    /// chip ID which reform from
    /// </summary>
    public int reform_code { get; set; }
}
