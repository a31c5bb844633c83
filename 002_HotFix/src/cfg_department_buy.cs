/*
 * Purchase row whose ItemData parses items on first read and caches only the first parsed entry,
 * dropping any later ones.
 */
using UnityEngine;

public class cfg_department_buy {
  public int id { get; set; }
  public int cost_gold { get; set; }
  public string items { get; set; }
  P_Item _itemData = null;
  public P_Item ItemData {
    get {
      if (_itemData == null) {
        P_Item[] pItems = GlobalUtils.ParseItem(items);
        _itemData = pItems[0];
      }

      return _itemData;
    }
  }
}
