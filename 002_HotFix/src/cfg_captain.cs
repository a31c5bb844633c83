/*
 * Captain row with translated name, description and qua_tip, a boolean view of is_hide, and a
 * factory that builds a fresh P_Captain record.
 */
using UnityEngine;

public class cfg_captain {
  public int id { get; set; }
  public int ship_type { get; set; }
  private string _name;
  public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
  private string _description;
  public string description { get { return Lang.TranslateFromDb(_description); } set { _description = value; } }
  public int summons_count { get; set; }
  public string upgrade_qua_medal { get; set; }
  public string skill_group { get; set; }
  public int open_lv { get; set; }
  public int summons_itemid { get; set; }
  public string img_head { get; set; }
  public string img_head_clear { get; set; }
  public string img_stand { get; set; }
  public int sect { get; set; }
  public string skill_qua { get; set; }
  public int radar_recommend { get; set; }
  public int put_in_type { get; set; }
  private string _qua_tip;
  public string qua_tip { get { return Lang.TranslateFromDb(_qua_tip); } set { _qua_tip = value; } }
  public int is_hide { get; set; }
  /// <summary>
  /// True only when is_hide equals 1; any other value, such as 2, counts as not hidden.
  /// </summary>
  public bool IsHide {
    get { return is_hide == 1; }
  }

  /// <summary>
  /// Builds a new P_Captain on every call, carrying this id with level and quality both set to
  /// zero.
  /// </summary>
  public P_Captain ToCaptainInfo() {
    return new P_Captain() { captain_id = id, captain_lv = 0, quality = 0 };
  }
}
