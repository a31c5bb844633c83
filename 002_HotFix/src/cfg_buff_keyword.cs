using UnityEngine;

/// <summary>
/// Buff keyword row whose up and down names and descriptions are translated on read. Two derived
/// members report whether an up icon exists and whether a down name exists.
/// </summary>
public class cfg_buff_keyword {
  public int id { get; set; }
  private string _name_up;
  public string name_up { get { return Lang.TranslateFromDb(_name_up); } set { _name_up = value; } }
  private string _name_down;
  public string name_down { get { return Lang.TranslateFromDb(_name_down); } set { _name_down = value; } }
  private string _desc_up;
  public string desc_up { get { return Lang.TranslateFromDb(_desc_up); } set { _desc_up = value; } }
  /// <summary>
  /// Computed on each read with no setter: 1 when icon_up has text, and 0 when icon_up is null or
  /// empty.
  /// </summary>
  public int show_buffTip {
    get {
      if (string.IsNullOrEmpty(icon_up)) {
        return 0;
      }
      return 1;
    }
  }
  private string _desc_down;
  public string desc_down { get { return Lang.TranslateFromDb(_desc_down); } set { _desc_down = value; } }
  public string icon_up { get; set; }
  public string icon_down { get; set; }
  public int is_percentage { get; set; }
  public int prop_type { get; set; }
  public int merge_id { get; set; }

  /// <summary>
  /// True when the translated name_down is null or empty, which means only the up side carries a
  /// name.
  /// </summary>
  public bool OnlyHaveUp() {
    return string.IsNullOrEmpty(name_down);
  }
}
