/*
 * Plain row of three integers and one string, with no logic.
 */
using UnityEngine;

public class cfg_armed_shop {
  public int id { get; set; }
  public int type { get; set; }
  public int sell_item { get; set; }
  public string cost_item { get; set; }

}
