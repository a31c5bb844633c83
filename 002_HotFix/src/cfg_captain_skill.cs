/*
 * Skill row with translated name and description. value, attribute and is_percentage stay raw
 * strings, and percentage is a public array with no initializer here.
 */
using UnityEngine;

public class cfg_captain_skill {
  public int lv { get; set; }
  public int id { get; set; }
  public int type { get; set; }
  string _name;
  public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
  public string _description;
  public string description { get { return Lang.TranslateFromDb(_description); } set { _description = value; } }
  public string value { get; set; }
  public string attribute { get; set; }
  public int target { get; set; }
  public string is_percentage { get; set; }

  public int[] percentage;
  public string tips { get; set; }
  public string icon { get; set; }
  public string skill_tag { get; set; }
}
