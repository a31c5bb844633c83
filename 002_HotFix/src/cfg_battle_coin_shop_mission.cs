/*
 * Mission row whose mission_desc is translated through Lang.TranslateFromDb on each read; click
 * and mission_finish stay raw strings.
 */
using UnityEngine;

public class cfg_battle_coin_shop_mission {
  public string click { get; set; }
  private string _mission_desc;
  public string mission_desc { get { return Lang.TranslateFromDb(_mission_desc); } set { _mission_desc = value; } }
  public string mission_finish { get; set; }
  public int mission_group { get; set; }
  public int need_count { get; set; }
  public int tid { get; set; }
}
