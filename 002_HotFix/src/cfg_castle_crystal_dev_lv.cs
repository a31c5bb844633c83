/*
 * Level and step row with desc translated through Lang.TranslateFromDb on read and a raw reward
 * string.
 */
using UnityEngine;

public class cfg_castle_crystal_dev_lv {
  public int lv { get; set; }
	public int step { get; set; }
  private string _desc;
  public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
  public string extra_collect_reward { get; set; }
}
