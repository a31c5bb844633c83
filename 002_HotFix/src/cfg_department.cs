/*
 * Department row with translated name and desc. UnlockNodeCount lazily turns skill_unlock_node
 * into an int array that starts with zero.
 */
using System;
using System.Linq;
using UnityEngine;

public class cfg_department {
  public int id {
    get;
    set;
  }
  string _name;
  public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }
  public string icon {
    get;
    set;
  }
  public string skill_unlock_node {
    get;
    set;
  }
  public int need_match_count {
    get;
    set;
  }
  public int skill_id {
    get;
    set;
  }
  string _desc;
  public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }

  int[] _unlockNodeCount = null;
  public int[] UnlockNodeCount {
    get {
      if (_unlockNodeCount == null) {
        // A leading 0 is prepended, so "3|5|8" becomes [0,3,5,8]. The array is cached after the
        // first read, and a non-numeric part throws.
        string str = "0" + "|" + skill_unlock_node;
        _unlockNodeCount = str.Split('|').Select(int.Parse).ToArray();
      }

      return _unlockNodeCount;
    }
  }
  public int type {
    get;
    set;
  }
}
