/*
 * Plain row of four integer fields, with no logic.
 */
using UnityEngine;

public class cfg_captain_story {
  public int id { get; set; }
  public int type { get; set; }
  public int weight { get; set; }
  public int reward_num { get; set; }
}
