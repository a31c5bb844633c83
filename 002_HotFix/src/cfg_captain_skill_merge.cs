/*
 * Three holder types: a merged skill with per-quality entries and value curves, a skill reference
 * by id, level and index, and a wrapper around a dictionary of int lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class cfg_captain_skill_merge {
  public int id { get; set; }
  public int type { get; set; }
  public string name { get; set; }
  public string icon { get; set; }

  public Dictionary<int, cfg_captain_skill> quaData;
  public List<float[]> valueGrow;
  /// <summary>
  /// Equals the number of quaData entries, so quaData must be assigned before this is read.
  /// </summary>
  public int maxQua { get { return quaData.Count; } }
}

public class cfg_buff_to_skill {
  public int id = 0;
  public int lv = 0;
  public int index = 0;
}

public class DicSkillGradeUpLv {
  public Dictionary<int, List<int>> dic;
}
