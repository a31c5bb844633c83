/*
 * Level row that stores desc and next_lv_desc raw and passes them through Lang.TranslateFromDb on
 * every read; skill_action and tips are returned as stored.
 */
using UnityEngine;

public class cfg_autonomous_fleet_intellect_lv {
  private string _desc;
  public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
  public int exp { get; set; }
  public int id { get; set; }
  public int lv { get; set; }
  private string _nextLvDesc;
  public string next_lv_desc { get { return Lang.TranslateFromDb(_nextLvDesc); } set { _nextLvDesc = value; } }
  public string skill_action { get; set; }
  public string tips { get; set; }
}
