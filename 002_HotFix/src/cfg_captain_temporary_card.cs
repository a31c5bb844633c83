/*
 * Card row whose tips text goes through Lang.TranslateFromDb on each read; reward stays an
 * unparsed string.
 */
using UnityEngine;

public class cfg_captain_temporary_card {
  public int id { get; set; }
  public int captain_id { get; set; }
  public int quality { get; set; }
  public int lv { get; set; }
  public string reward { get; set; }
  private string _tips;
  public string tips { get { return Lang.TranslateFromDb(_tips); } set { _tips = value; } }
}
