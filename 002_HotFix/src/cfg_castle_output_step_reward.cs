/*
 * Plain row of castle, level and step, with produce counts and unparsed item and plating roll
 * strings.
 */
using UnityEngine;

public class cfg_castle_output_step_reward {
  public int castle_id { get; set; }
  public int castle_lv { get; set; }
  public int step { get; set; }
  public int produce_num { get; set; }
  public int produce_rare_num { get; set; }
  public string produce_item { get; set; }
  public string produce_rare_item { get; set; }



  public string plating_qua_roll { get; set; }
  public string plating_equip_type_roll { get; set; }
  public string plating_num_roll { get; set; }

}
