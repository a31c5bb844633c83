/*
 * Sect row that turns five tactics strings into nested lookups when tacticsData is first read. The
 * outer key is a slot count from 2 to 6, then a page index, then a position. Each position holds a
 * captain id, a radar id and an optional special tag. GetSectDataBySlot picks the layout from
 * ShipYardInfo's current maximum slot count, then reads the page and slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cfg_captain_sect {
  public int id { get; set; }
  private string _description;
  public string description { get { return Lang.TranslateFromDb(_description); } set { _description = value; } }
  public string captains_library { get; set; }
  public string captain_tactics2 { get; set; }
  public string captain_tactics3 { get; set; }
  public string captain_tactics4 { get; set; }
  public string captain_tactics5 { get; set; }
  public string captain_tactics6 { get; set; }
  string _sect_desc;
  public string sect_desc { get { return Lang.TranslateFromDb(_sect_desc); } set { _sect_desc = value; } }
  public string icon { get; set; }

  /// <summary>
  /// Null until tacticsData is first read; once built, it is kept for the life of the object.
  /// </summary>
  private Dictionary<int, Dictionary<int, Dictionary<int, CidAndRid>>> _tacticsData = null;
  public Dictionary<int, Dictionary<int, Dictionary<int, CidAndRid>>> tacticsData {
    get {
      if (_tacticsData == null) {
        Init();
      }

      return _tacticsData;
    }
  }

  /// <summary>
  /// Keys 2 through 6 match the suffix of each captain_tactics field, and every field must be
  /// non-null because GetPagesData splits it without a check.
  /// </summary>
  void Init() {
    _tacticsData = new Dictionary<int, Dictionary<int, Dictionary<int, CidAndRid>>>(5);
    _tacticsData.Add(2, GetPagesData(captain_tactics2));
    _tacticsData.Add(3, GetPagesData(captain_tactics3));
    _tacticsData.Add(4, GetPagesData(captain_tactics4));
    _tacticsData.Add(5, GetPagesData(captain_tactics5));
    _tacticsData.Add(6, GetPagesData(captain_tactics6));
  }

  /// <summary>
  /// Pages are split on '|' and positions on ';', and pages are keyed by their 0-based order. For
  /// "1,10,5;2,11,6|1,12,7", page 0 holds positions 1 and 2, and page 1 holds position 1.
  /// </summary>
  Dictionary<int, Dictionary<int, CidAndRid>> GetPagesData(string tactic) {
    string[] pages = tactic.Split('|');

    Dictionary<int, Dictionary<int, CidAndRid>> ret =
      new Dictionary<int, Dictionary<int, CidAndRid>>(pages.Length);
    for (int i = 0; i < pages.Length; i++) {
      Dictionary<int, CidAndRid> pageDataDic = new Dictionary<int, CidAndRid>(6);
      string[] posDataArr = pages[i].Split(';');
      for (int j = 0; j < posDataArr.Length; j++) {
        AddToPosData(posDataArr[j], pageDataDic);
      }
      ret.Add(i, pageDataDic);
    }

    return ret;
  }

  /// <summary>
  /// Each entry is "pos,cid,radar" with an optional fourth field. Fewer than three parts throws,
  /// and a repeated pos on the same page throws from Dictionary.Add.
  /// </summary>
  void AddToPosData(string posDataStr, Dictionary<int, CidAndRid> posDataDic) {
    CidAndRid pid = new CidAndRid();
    string[] arr = posDataStr.Split(',');

    if (arr.Length < 3) {
      throw new Exception("split format wrong data=" + posDataStr);
    }

    int pos = Int32.Parse(arr[0]);

    pid.Cid = Int32.Parse(arr[1]);
    pid.RadarId = Int32.Parse(arr[2]);

    // 可能带了 特殊标签的体制数据，请兼容处理。
    if (arr.Length >= 4) {
      // The fourth field sets the tag only when it equals 1, so "1,10,5,0" leaves SpecialTag
      // false.
      pid.SpecialTag = Int32.Parse(arr[3]) == 1;
    }

    posDataDic.Add(pos, pid);
  }

  /// <summary>
  /// 获取出库队伍数据
  /// </summary>
  /// <param name="slotId">队伍位</param>
  /// <returns>cid</returns>
  public CidAndRid GetSectDataBySlot(int page, int slotId) {
    // The result depends on the current maximum ship slot count, and a count outside 2 to 6
    // returns null.
    int maxSlot = Singleton<ShipYardInfo>.Instance.MaxShipSlots;
    if (!tacticsData.ContainsKey(maxSlot)) {
      return null;
    }

    // The page index must exist in the layout, or the indexer throws; only a missing slot returns
    // null.
    Dictionary<int, CidAndRid> pageDic = tacticsData[maxSlot][page];
    if (pageDic.ContainsKey(slotId)) {
      return pageDic[slotId];
    }

    return null;
  }

  public class CidAndRid {
    public int Cid;
    public int RadarId;
    public bool SpecialTag;
  }
}
