/*
 * Ship row that extends cfg_ship_base with combat timing, equipment slot, score and reward fields.
 * Only desc is translated on read, and everything else is stored as given.
 */
using UnityEngine;

public class cfg_battle_ship : cfg_ship_base {
  public int battle_weight { get; set; }
  public int ship_trait { get; set; }
  public int itemid { get; set; }
  public float first_atk_ts { get; set; }
  public float atk_interval { get; set; }
  private string _desc;
  public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
  public int turn_to_item_num { get; set; }
  public int itemno { get; set; }
  public string equip_slot_type { get; set; }
  public string stat_mod { get; set; }
  public string step_item_num_set { get; set; }
  public int begin_stat_lv { get; set; }
  public int hit { get; set; }
  public int miss { get; set; }
  public string equip_slot_lv { get; set; }


  /// <summary>
  /// Formats ship_id and name, which come from cfg_ship_base, into text such as "[ship_id=3,
  /// name=X]".
  /// </summary>
  public override string ToString() {
    return string.Format("[ship_id={0}, name={1}]", ship_id, name);
  }

  public int score { get; set; }

  public string get_ways { get; set; }

  public int special_tag { get; set; }
  public int collect_point { get; set; }
  public string full_level_reward { get; set; }
}
