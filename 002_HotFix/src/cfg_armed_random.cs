/*
 * Data row whose name getter passes the stored text through Lang.TranslateFromDb on every read;
 * the other fields are plain.
 */
using UnityEngine;

public class cfg_armed_random {
  public int id { get; set; }
  public int stage { get; set; }
  public int is_buff { get; set; }
  public string reward { get; set; }
  private string _name;
  public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
  public int type { get; set; }
}
