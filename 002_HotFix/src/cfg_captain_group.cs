/*
 * Three data rows, each with its name, desc or dec text translated through Lang.TranslateFromDb on
 * read and all other fields plain.
 */
using UnityEngine;

public class cfg_skill_tips {
  public int id { get; set; }
  string _name;
  public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
  string _desc;
  public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
}

public class cfg_captain_group {
  public int id { get; set; }
  string _name;
  public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
  public string condition { get; set; }
  public string group { get; set; }
  public string attr { get; set; }
}

/// <summary>
/// Unlike the two classes above, this row holds a numeric value, a bool is_percent and a target
/// field.
/// </summary>
public class cfg_captain_group_skill {
  public int sid { get; set; }
  public int lv { get; set; }
  public int type { get; set; }
  public string attribute { get; set; }
  public int value { get; set; }
  public bool is_percent { get; set; }
  public int target { get; set; }
  string _dec;
  public string dec { get { return Lang.TranslateFromDb(_dec); } set { _dec = value; } }
}
