/// <summary>
/// Adds a dungeon monster's level, attack timing, weight, and raw skill and equipment strings to
/// the inherited cfg_ship_base fields.
/// </summary>
public class cfg_dungeon_monst  : cfg_ship_base
{    
    public int ship_lv{ get; set; } 
    public double atk_interval{ get; set; } 
    public int atk_weapon{ get; set; } 
    public double first_atk_ts{ get; set; } 
    public int battle_weight{ get; set; } 
    public string skill_ids{ get; set; } 
    public string boss_skills{ get; set; } 
    public string monst_equip{ get; set; } 
}
