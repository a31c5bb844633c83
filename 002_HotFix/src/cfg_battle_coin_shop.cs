/*
 * Shop row that keeps its strings unparsed, except for Price, which lazily reads the second '|'
 * field of need_item.
 */
using System;
using UnityEngine;

public class cfg_battle_coin_shop {
  public int id { get; set; }
  public string items { get; set; }
  public int limit_num { get; set; }
  public string limit_num_upgrade { get; set; }
  public string need_item { get; set; }
  public int need_mission_id { get; set; }
  public int need_shop_lv { get; set; }
  public string plating_equip_type_roll { get; set; }
  public string plating_num_roll { get; set; }
  public string plating_qua_roll { get; set; }
  public int step { get; set; }

  /// <summary>
  /// Cache for Price, where zero means the value has not been parsed yet.
  /// </summary>
  int price;
  public int Price {
    get {
      if (price > 0) {
        return price;
      }

      // For need_item "5|120" this stores 120. A parsed value of zero or less is parsed again on
      // each read, and a string with no '|' throws.
      price = Int32.Parse(need_item.Split('|')[1]);
      return price;
    }
  }
}
