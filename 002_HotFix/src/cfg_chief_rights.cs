/*
 * Row of integer job columns plus a note that is translated only when it has text.
 */
using UnityEngine;

public class cfg_chief_rights {
  public int id { get; set; }
  public int job0 { get; set; }
  public int job1 { get; set; }
  public int job2 { get; set; }
  public int job3 { get; set; }
  public int job5 { get; set; }
  string _note;
  public string note {
    get {
      // A null or empty note is returned as stored, skipping the translation call.
      if (!string.IsNullOrEmpty(_note)) {
        return Lang.TranslateFromDb(_note);
      }
      return _note;
    }
    set { _note = value; }
  }
}
