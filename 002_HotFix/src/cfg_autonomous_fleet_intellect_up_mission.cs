/*
 * Mission row whose mission_desc is translated through Lang.TranslateFromDb on read; the other
 * fields, including the reward string, stay unparsed.
 */
using UnityEngine;

public class cfg_autonomous_fleet_intellect_up_mission {
  private string _mission_desc;
  public string mission_desc { get { return Lang.TranslateFromDb(_mission_desc); } set { _mission_desc = value; } }
  public string mission_finish { get; set; }
  public int mission_group { get; set; }
  public int need_count { get; set; }
  public string reward { get; set; }
  public int tid { get; set; }
}
