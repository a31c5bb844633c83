/*
 * Plain row of six integer fields, with no logic or parsing.
 */
using UnityEngine;

public class cfg_autonomous_fleet_intellect_up {
  public int add_exp { get; set; }
  public int add_exp_fixed { get; set; }
  public int critical_rate { get; set; }
  public int lv { get; set; }
  public int need_time_crystal { get; set; }
  public int need_time_crystal2_fixed { get; set; }
}
