/*
 * Mission row whose name and mission_desc are translated through Lang.TranslateFromDb on each
 * read; mission_finish stays a raw string.
 */
using UnityEngine;

public class cfg_daily_mission {
  public int tid { get; set; }
  public int mission_group { get; set; }
  string _name;
  public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
  string _mission_desc;
  public string mission_desc { get { return Lang.TranslateFromDb(_mission_desc); } set { _mission_desc = value; } }
  public string mission_finish { get; set; }
}
