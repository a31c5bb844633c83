/*
 * Commander equipment row with two lazy caches. DicBuff parses attribute into a map from buff id
 * to amount and sets IsShipAttr. needItems parses need_item and, when qua is above the minimum,
 * appends the matching item one quality lower. Describe pairs the translated desc_list labels with
 * the desc_value values, one pair per line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cfg_commander_equip {
  public int id {
    get;
    set;
  }
  /// <summary>
  /// Casts slot straight to CaptEquipType, and any integer passes the cast.
  /// </summary>
  public CaptEquipType slotType { get { return (CaptEquipType)slot; } }
  public int slot {
    get;
    set;
  }
  public int type {
    get;
    set;
  }
  public int need_lv {
    get;
    set;
  }
  public int qua {
    get;
    set;
  }
  public string attribute {
    get;
    set;
  }
  public string desc_value {
    get;
    set;
  }
  public string _desc_list;
  public string desc_list {
    get { return Lang.TranslateFromDb(_desc_list); }
    set { _desc_list = value; }
  }
  string _name;
  public string e_name {
    get { return Lang.TranslateFromDb(_name); }
    set { _name = value; }
  }
  public string need_item {
    get;
    set;
  }
  public string icon {
    get;
    set;
  }
  public int make_time {
    get;
    set;
  }

  /// <summary>
  /// The getter gives the last decimal digit of id, so 12345 gives 5.
  /// </summary>
  public int small_id {
    get { return id % 10; }
    set {
      if (value < 0) {
        throw new ArgumentOutOfRangeException("value");
      }
    }
  }

  public int map_step {
    get;
    set;
  }

  /// <summary>
  /// Set to true by ResolveCaptEquip when any parsed buff id counts as a ship attribute; it stays
  /// false until parsing runs.
  /// </summary>
  public bool IsShipAttr = false;
  Dictionary<int, int> _dicBuff = null;
  /// <summary>
  /// Parses only once, and later calls do nothing. A repeated buff id in attribute throws from
  /// Dictionary.Add.
  /// </summary>
  public void ResolveCaptEquip() {
    if (_dicBuff == null) {
      _dicBuff = new Dictionary<int, int>();

      P_Item[] strArr = GlobalUtils.ParseItem(attribute);
      for (int i = 0, max = strArr.Length; i < max; i++) {
        P_Item buff = strArr[i];
        _dicBuff.Add(buff.id, buff.count);

        if (CommanderConst.IsShipAttrBuff(buff.id)) {
          IsShipAttr = true;
        }
      }
    }
  }

  public Dictionary<int, int> DicBuff {
    get {
      if (_dicBuff == null) {
        ResolveCaptEquip();
      }

      return _dicBuff;
    }
  }
  /// <summary>
  /// Built on first read and then cached, so later changes to need_item or qua are not reflected.
  /// </summary>
  P_Item[] need_items;
  public P_Item[] needItems {
    get {
      if (need_items == null) {
        string needData = need_item;
        // Looks up the equipment id of the same type, slot and small_id one quality lower, appends
        // ",400|" plus that id to need_item, then parses the combined string.
        if (qua > Cfg.CaptEquip.CaptMinQua) {
          int rId = Cfg.CaptEquip.GetEquipEid(type, qua - 1, slotType, small_id);
          needData += "," + 400.ToString() + "|" + rId.ToString();
        }

        need_items = GlobalUtils.ParseItem(needData);
      }

      return need_items;
    }
  }

  /// <summary>
  /// Joins label i with value i and separates pairs with a newline; mismatched counts throw on the
  /// first pass.
  /// </summary>
  public string Describe {
    get {
      string result = string.Empty;

      string[] names = desc_list.Split(',');
      string[] values = desc_value.Split(',');

      for (int i = 0; i < names.Length; ++i) {

        if (names.Length != values.Length) {
          throw new Exception("cfg_commander_equip descList.Length should == descValue.Length");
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
