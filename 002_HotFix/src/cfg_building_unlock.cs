/*
 * Plain row of a building position and four unparsed condition strings.
 */
using UnityEngine;

public class cfg_building_unlock {
  public int building_pos { get; set; }
  public string unlock_item { get; set; }
  public string open_condition { get; set; }
  public string unlock_condition { get; set; }
  public string base_condition { get; set; }
}
