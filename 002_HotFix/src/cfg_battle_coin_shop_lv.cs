/*
 * Plain row of two integer level fields, with no logic.
 */
using UnityEngine;

public class cfg_battle_coin_shop_lv {
  public int lv { get; set; }
  public int need_prospers_lv { get; set; }
}
