/*
 * Captain-ship pairing row that lazily parses attribute and skill, each written as "id,q1|q2|...",
 * into an id and a list of star thresholds. The tier helpers count how many thresholds a star
 * level has reached. GetAttriAddValue passes that count, together with the attribute id, to
 * Cfg.Captain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class cfg_captain_ship {
  public int ship_id { get; set; }
	public int captain_id { get; set; }
	public string attribute { get; set; }
	public string skill { get; set; }

  /// <summary>
  /// Zero means not yet parsed, so a parsed id of 0 causes the strings to be parsed again on each
  /// access.
  /// </summary>
  int _addValueId = 0;

  public int addValueId {
    get {
      if (_addValueId == 0) {
        InitValues();
      }
      return _addValueId;
    }
    set { _addValueId = value; }
  }
  /// <summary>
  /// Null until InitValues runs, so read addValueId or call a helper before reading this list
  /// directly.
  /// </summary>
  public List<int> addValueQua { get; private set; }

  int _skillId = 0;
  public int skillId {
    get {
      if (_skillId == 0) {
        InitValues();
      }
      return _skillId;
    }
    set { _skillId = value; }
  }
  public List<int> skillQua { get; private set; }

  /// <summary>
  /// 获取某一星级下的加成数值
  /// </summary>
  public string GetAttriAddValue(int starLv) {
    if (_addValueId == 0) {
      InitValues();
    }
    // Returns the first string that Cfg.Captain gives for this attribute id and reached tier.
    return Cfg.Captain.GetSkillValueStr(_addValueId, GetAddAttriQua(starLv))[0];
  }

  /// <summary>
  /// 获取 属性品质跟随等级 进度值
  /// </summary>
  public int GetAddAttriQua(int starLv) {
    if (_addValueId == 0) {
      InitValues();
    }
    int ret = 0;
    // Thresholds are checked in order. For [1,3,5] and starLv 4, ret becomes 2 and the loop stops
    // at 5, so the result is 2.
    for (int i = 0; i < addValueQua.Count; i++) {
      int qua = addValueQua[i];
      if (starLv < qua) {
        return ret;
      }
      ret = i + 1;
    }
    return ret;
  }

  /// <summary>
  /// 获取 技能品质暨战跟随等级 进度值
  /// </summary>
  /// <returns>The skill qua.</returns>
  /// <param name="starLv">Star lv.</param>
  public int GetSkillQua(int starLv) {
    if (_skillId == 0) {
      InitValues();
    }
    int ret = 0;
    // Same counting over skillQua; a star level at or past every threshold returns the list
    // length.
    for (int i = 0; i < skillQua.Count; i++) {
      int qua = skillQua[i];
      if (starLv < qua) {
        return ret;
      }
      ret = i + 1;
    }
    return ret;
  }

  /// <summary>
  /// Parses both strings together, so either lazy getter fills both ids and both lists. A missing
  /// comma or a non-numeric part throws.
  /// </summary>
  void InitValues() {
    string[] shipTpl = attribute.Split(',');
    _addValueId = int.Parse(shipTpl[0]);
    addValueQua = shipTpl[1].Split('|').Select(int.Parse).ToList();

    string[] skillTpl = skill.Split(',');
    _skillId = int.Parse(skillTpl[0]);
    skillQua = skillTpl[1].Split('|').Select(int.Parse).ToList();
  }
}
