/*
 * Plain row of two level fields and an unparsed item string.
 */
using UnityEngine;

public class cfg_castle_crystal_npc_lv {
  public int castle_lv { get; set; }
  public int npc_lv { get; set; }
  public string need_items { get; set; }
}
