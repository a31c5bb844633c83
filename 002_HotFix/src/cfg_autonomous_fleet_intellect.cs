/*
 * Data row whose text fields pass through Lang.TranslateFromDb when read. It adds two helpers: one
 * maps type to a label, and the other parses unlock_need_id into items.
 */
using System;
using UnityEngine;

public class cfg_autonomous_fleet_intellect {
  private string _desc;
  public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
  public string icon { get; set; }
  public int id { get; set; }
  private string _name1;
  public string name1 { get { return Lang.TranslateFromDb(_name1); } set { _name1 = value; } }
  private string _name2;
  public string name2 { get { return Lang.TranslateFromDb(_name2); } set { _name2 = value; } }
  public int type { get; set; }
  public int unlock_cost_crystal { get; set; }
  public string unlock_need_id { get; set; }
  public int unlock_step { get; set; }

  /// <summary>
  /// Only type values 1 through 4 have a label, and any other value throws, so a new type needs a
  /// new case here.
  /// </summary>
  public string GetTypeName() {
    switch (type) {
      case 1:
        return Lang.Get("哨戒类");
      case 2:
        return Lang.Get("演化类");
      case 3:
        return Lang.Get("追踪类");
      case 4:
        return Lang.Get("演算类");

      default:
        throw new Exception("can't find combat type = " + type);
    }
  }

  /// <summary>
  /// A null or empty unlock_need_id yields an empty array rather than null, so callers can loop
  /// over the result without a check.
  /// </summary>
  public P_Item[] GetActiveCondition() {
    if (string.IsNullOrEmpty(unlock_need_id)) {
      return new P_Item[0];
    }

    return GlobalUtils.ParseItem(unlock_need_id);
  }
}
