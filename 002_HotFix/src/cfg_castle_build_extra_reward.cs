/*
 * Plain row of a level, a step and an unparsed reward string.
 */
using UnityEngine;

public class cfg_castle_build_extra_reward {
  public int lv { get; set; }
  public int step { get; set; }
  public string extra_collect_reward { get; set; }
}
