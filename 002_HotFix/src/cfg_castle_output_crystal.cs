/*
 * Plain row of integer crystal, recovery, limit and cost fields, plus two unparsed produce pool
 * strings; no logic.
 */
using UnityEngine;

public class cfg_castle_output_crystal {
  public int castle_lv { get; set; }
  public int crystal_sum { get; set; }
  public int crystal_recovery { get; set; }
  public int crystal_recovery_base { get; set; }
  public int defense_recovery { get; set; }
  public int crystal_down { get; set; }
  public int team_limit { get; set; }
  public int repair_need_gold { get; set; }
  public int need_tili { get; set; }
  public int reward_face { get; set; }
  public int collect_need_crystal { get; set; }
  public int collect_need_face { get; set; }
  public int repair_ts { get; set; }

  public int user_lv_limit { get; set; }

  public string extra_produce_pool { get; set; }


  /// <summary>
  /// Stored separately from extra_produce_pool, and this class never chooses between the two.
  /// </summary>
  public string extra_produce_pool_no_season { get; set; }
}
