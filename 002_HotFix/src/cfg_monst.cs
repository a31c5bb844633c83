/// <summary>
/// Extends cfg_ship_base with level, attack, timing, weight and skill id strings for one entry.
/// </summary>
public class cfg_monst : cfg_ship_base
{
	public int ship_lv { get; set; }

	public int atk_weapon { get; set; }

	public double first_atk_ts { get; set; }

	public int battle_weight { get; set; }

    public string skill_ids { get; set; }

    public string show_skills { get; set; }
}
