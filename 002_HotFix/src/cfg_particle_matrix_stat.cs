/*
 * Matrix stat row whose name, matrix_name and desc are kept in private auto-properties and
 * translated on read. The stat string feeds two paths: BaseShield parses its first entry directly
 * on each read, and DicBuff uses ResolveParMEquip to lazily build and cache an id-to-count
 * dictionary from all entries.
 */
using System;
using System.Collections.Generic;

public class cfg_particle_matrix_stat
{
  public int id { get; set; }

  string _name { get; set; }

  public string name {
    get {
      return Lang.TranslateFromDb (_name);
    }
    set {
      _name = value;
    }
  }

  string _matrix_name { get; set; }

  public string matrix_name
  {
    get{ return Lang.TranslateFromDb( _matrix_name);}
    set{ _matrix_name=value;}
  }

  public string stat { get; set; }

  public int BaseShield
  {
    get
    {
      // Takes the number after '|' in the first comma-separated entry, so stat "3|500,4|20" gives
      // 500; a null stat or a missing '|' throws.
      return int.Parse(stat.Split(',')[0].Split('|')[1]);
    }
  }

  private Dictionary<int, int> _dicBuff;

  public Dictionary<int, int> DicBuff
  {
    get
    {
      if (_dicBuff == null) ResolveParMEquip();
      return _dicBuff;
    }
  }

  public string action_group { get; set; }

  string _desc { get; set; }

  public string desc {
    get {
      return Lang.TranslateFromDb (_desc);
    }
    set {
      _desc = value;
    }
  }

  public string icon1 { get; set; }

  public string icon2 { get; set; }

  public string icon3 { get; set; }

  public void ResolveParMEquip()
  {
    if (_dicBuff == null)
    {
      _dicBuff = new Dictionary<int, int>();
      // An empty stat leaves an empty dictionary cached, so DicBuff never returns null.
      if (string.IsNullOrEmpty(stat)) return;
      P_Item[] items = GlobalUtils.ParseItem(stat);
      for (int i = 0, max = items.Length; i < max; ++i)
      {
        P_Item item = items[i];
        // Duplicate ids in stat make Dictionary.Add throw.
        _dicBuff.Add(item.id, item.count);
      }
    }
  }
}
