/*
 * Coating row with translated name, desc and desc_list. Describe pairs the comma-separated labels
 * from the translated desc_list with the values in desc_value, one pair per line.
 */
using System;
using UnityEngine;

public class cfg_coating {
  public int id { get; set; }
  private string _name;
  public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
  public string icon { get; set; }
  public string display { get; set; }
  public int ts { get; set; }
  public int forever { get; set; }
  public int need_part_id { get; set; }
  public int need_part_num { get; set; }
  public string attribute { get; set; }
  string _desc;
  public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
  public string desc_value { get; set; }
  string _desc_list;
  public string desc_list { get { return Lang.TranslateFromDb(_desc_list); } set { _desc_list = value; } }
  /// <summary>
  /// For desc_list "A,B" and desc_value "1,2", the result is "A1\nB2". The text is rebuilt on every
  /// read and has no trailing newline.
  /// </summary>
  public string Describe {
    get {
      string result = string.Empty;

      string[] names = desc_list.Split(',');

      string[] values = desc_value.Split(',');
      for (int i = 0; i < names.Length; ++i) {

        // The check sits inside the loop, and Split always returns at least one element, so
        // differing counts throw on the first pass.
        if (names.Length != values.Length) {
          throw new Exception("cfg_coating descList.Length should == descValue.Length");
        }

        result += names[i] + values[i];

        if (i != names.Length - 1) {
          result += "\n";
        }
      }

      return result;
    }
  }

}
