/*
 * Data row for a weapon type and lv whose attribute_lv string is parsed into an id-to-count
 * dictionary the first time AddBuff is read, and then cached.
 */
using System.Collections.Generic;

public class cfg_lv_strategy_weapon
{
  public int type { get; set; }

  public int lv { get; set; }

  public string item_need { get; set; }

  public string attribute_lv { get; set; }

  public int add_exp { get; set; }

  public int star_need { get; set; }

  private Dictionary<int, int> _dicBuff;
  public Dictionary<int, int> AddBuff {
    get{
      if (_dicBuff == null) {
        GetWeaponBuff ();
      }
      return _dicBuff;
    }
  }

  private void GetWeaponBuff()
  {
    if (_dicBuff == null) {
      // The dictionary is assigned before parsing, so later reads reuse this object and do not
      // parse again.
      _dicBuff = new Dictionary<int, int> ();
      P_Item[]items = GlobalUtils.ParseItem (attribute_lv);
      for (int i = 0, max = items.Length; i < max; ++i)
      {
        P_Item item = items [i];
        // Dictionary.Add throws if two parsed items share an id, so each id may appear only once
        // in attribute_lv.
        _dicBuff.Add (item.id, item.count);
      }
    }
  }
}
