/*
 * Plain row of grid position, level, type and production fields. The reward and item strings are
 * kept unparsed, and the class has no logic.
 */
using UnityEngine;

public class cfg_castle_output {
  public int pos_x { get; set; }
  public int pos_y { get; set; }
  public int w_lv { get; set; }
  public int w_type { get; set; }
  public string w_produce { get; set; }
  public int w_produce_type { get; set; }
  public int next_lv { get; set; }
  public int need_castle_lv { get; set; }
  public string next_lv_reward { get; set; }
  public string need_item { get; set; }
  public string base_reward { get; set; }
  public string gain_shop_reward { get; set; }
  public int contribute { get; set; }
  public int build_exp { get; set; }
}
