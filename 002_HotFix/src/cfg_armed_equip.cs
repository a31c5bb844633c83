/*
 * Plain row of integer fields, read and written through auto-properties, with no logic of its own.
 */
using UnityEngine;

public class cfg_armed_equip {
  public int id { get; set; }
  public int captain_id { get; set; }
  public int captain_lv { get; set; }
  public int captain_qua { get; set; }
  public int radar_id { get; set; }
  public int link_radar_id { get; set; }
}
