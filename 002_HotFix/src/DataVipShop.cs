/*
 * Holds VIP shop entries keyed by shop id, with price and discount texts and purchase-condition
 * checks. Init stores the data and then builds _groupExchange. GetData returns null for an unknown
 * id, but most methods here dereference its result without a check and throw
 * NullReferenceException instead. Condition strings are comma-separated "type|min|max" entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataVipShop
{
    Dictionary<int, cfg_vip_shop> _data;
    /// <summary>
    /// Maps a type-3 shop id to the ids of type-4 entries with the same itemid. Both entries must
    /// have group_exchange above 0.
    /// </summary>
    private Dictionary<int, List<int>> _groupExchange;//组合兑换

    public void Init(Dictionary<int, cfg_vip_shop> data)
    {
        this._data = data;
        this._groupExchange = new Dictionary<int, List<int>>();
        InitGroup();
    }

    private void InitGroup()
    {
        foreach (var kv in _data)
        {//构建的数据格式，组合列表的商店ID，非组合兑换商店ID = 该物品所有组合兑换的ID列表,
            // Compares every type-4 entry against every entry, so the work grows with the square
            // of the table size. A type-3 id gets one list entry per matching type-4 id.
            if (kv.Value.type == 4 && kv.Value.group_exchange > 0)
            {
                foreach (var subKv in _data)
                {
                    if (subKv.Value.type == 3 && subKv.Value.itemid == kv.Value.itemid && subKv.Value.group_exchange > 0)
                    {
                        if (_groupExchange.ContainsKey(subKv.Value.id))
                        {
                            _groupExchange[subKv.Value.id].Add(kv.Value.id);
                        }
                        else
                        {
                            var group = new List<int> { kv.Value.id };
                            _groupExchange.Add(subKv.Value.id, group);
                        }
                    }
                }
            }
        }
    }
    //普通商店获取组合商品列表giftId为商店Id
    public List<int> GetGroupItemId(int id)
    {
        // Returns the internal list for id, or null when the id has no group.
        foreach (var kv in _groupExchange)
        {
            if (kv.Key == id)
            {
                return kv.Value;
            }
        }
        return null;
    }

    public cfg_vip_shop GetData(int id)
    {
        if (!_data.ContainsKey(id))
        {
            return null;
        }
        return _data[id];
    }

    public int GetPlace(int id)
    {
        return GetData(id).place;
    }

    public int NeedCrystal(int id)
    {
        var data = GetData(id);
        // Only entries whose buy_itemid is 2 report max_gold; all others give -1.
        if (data.buy_itemid != 2)
        {
            return -1;
        }
        else
        {
            return data.max_gold;
        }
    }

    public int GetDiscount(int id)
    {
        var data = GetData(id);
        // Gives tenths of the full price, so reduce_buy_gold 70 and max_gold 100 give 7.
        return Mathf.FloorToInt((float)data.reduce_buy_gold / data.max_gold * 10);
    }

    public string GetDiscountString(int id)
    {
        var data = GetData(id);
        // Gives the saving as a percentage, so 70 of 100 gives "-30%".
        return "-" + Mathf.FloorToInt((float)(data.max_gold - data.reduce_buy_gold) / data.max_gold * 100).ToString() + "%";
    }

    /// <summary>
    /// 获取随时长增长递减后的折扣
    /// </summary>
    /// <param name="id">shopid</param>
    /// <param name="count">已购买次数</param>
    /// <returns></returns>
    public string GetDiscountStringWithInc(int id, int count)
    {
        var data = GetData(id);
        // The number of rising-price purchases, as in _D_BuyMallItem: (100 - 70) / 10 is 3, so a
        // count of 3 or more has no discount left.
        if ((data.max_gold - data.reduce_buy_gold) / data.gold_inc - count <= 0)
            return null;

        // This division is also computed in floating point.
        float curPrice = 1 - (float)(data.reduce_buy_gold + data.gold_inc * (count + 1)) / data.max_gold;
        // Example: max_gold 100, reduce_buy_gold 70, gold_inc 10 and count 1 pass the check (30/10
        // - 1 = 2). The price is then 1 - 90/100 = 0.1, giving "-10%". A gold_inc of 0 throws
        // DivideByZeroException in the integer check above.
        return "-" + Mathf.FloorToInt(curPrice * 100).ToString() + "%";
    }

    public int GetBuyItemId(int id)
    {
        var data = GetData(id);
        // Only types 1 and 4 report buy_itemid; every other type gives -1.
        if (data.type == 1 || data.type == 4)//物品走VIPSHOP,//黄金宝箱 、钻石补给箱
        {
            return data.buy_itemid;
        }
        else
        {
            return -1;
        }
    }

    public bool IsDiscount(int id, int lv)
    {
        var data = GetData(id);
        int curLv = lv;
        if (curLv < 0)
        {
            return false;
        }
        // Limits are '|'-separated per shop level, and the result is true when the next level
        // allows more purchases. For "1|1|3", lv 1 compares 1 with 3 and returns true. An lv at
        // the last index throws IndexOutOfRangeException.
        string[] limit = data.shop_lv_max_buy.Split('|');
        if (int.Parse(limit[curLv]) < int.Parse(limit[curLv + 1]))
        {
            return true;
        }
        return false;
    }

    public bool GetLimit(int id)
    {
        var data = GetData(id);
        // The result is true as soon as any one entry is met. For example "1|10|20,4|2|5" with
        // ulevel 15 passes on the first entry. Entries with other types are skipped.
        string[] strs = data.condition.Split(',');
        for (int i = 0; i < strs.Length; i++)
        {
            int type = int.Parse(strs[i].Split('|')[0]);
            int min = int.Parse(strs[i].Split('|')[1]);
            int max = int.Parse(strs[i].Split('|')[2]);
            switch (type)
            {
                case 1:
                    int ulv = Uinfo.Instance.Player.Info.ulevel;
                    if (min <= ulv && ulv <= max)
                    {
                        return true;
                    }
                    break;
                case 2:
                    // Type 2 ignores min and max and only asks whether IsFuncStart(21) is true.
                    if (Uinfo.Instance.VipShop.IsFuncStart(21))
                    {
                        return true;
                    }
                    break;
                case 3:
                    // For type 3, min is passed to GetBuildingLv and max is the level that result
                    // must reach.
                    if (Uinfo.Instance.Building.GetBuildingLv(min) >= max)
                    {
                        return true;
                    }
                    break;
                case 4:
                    int shopLv = Uinfo.Instance.VipShop.GetShopInfo().shop_level;
                    if (min <= shopLv && shopLv <= max)
                    {
                        return true;
                    }
                    break;
            }
        }
        return false;
    }

    public int GetIntimacy(int id, int type = 4)
    {
        var data = GetData(id);
        if (data != null)
        {
            if (!string.IsNullOrEmpty(data.condition))
            {
                // Reads the second '|' field of each entry and returns type when that field equals
                // it. Otherwise the method returns -1, as it does for a null entry or an empty
                // condition.
                string[] strs = data.condition.Split(',');
                foreach (var str in strs)
                {
                    int t = int.Parse(str.Split('|')[1]);
                    if (t == type)
                    {
                        return t;
                    }
                }
            }
            return -1;
        }
        return -1;
    }

    public bool IsFreeItem(int type)
    { //商品图标特殊处理
        // True only for types 2, 6 and 7.
        return type == 2 ||
            type == 6 ||
            type == 7;
    }
}

public class P_VipShopInfo
{
    public int id;
    public int type;
    public int reduce_buy;
    public int normal_buy;
    public int enable_reduce;
    public int sell_itemid;
    public int sell_count;
    public int max_buy;
}

public class P_BuyVipShopItem : IProtocolPostprocess
{

    public P_ShipInfo[] get_ships;
    public P_ShipEquip[] get_equips;
    public string get_items;
    public string cost_items;

    /// <summary>
    /// Pushes each non-empty ship and equip from the response into Uinfo.Instance.Temp. Both loops
    /// are skipped when their array is null or Uinfo.Instance is null.
    /// </summary>
    public void OnToObject()
    {
        if (get_ships != null && Uinfo.Instance != null)
        {
            for (int i = 0; i < get_ships.Length; i++)
            {
                P_ShipInfo info = get_ships[i];
                if (!info.IsEmpty())
                {
                    Uinfo.Instance.Temp.PushShipInfo(info);
                }
            }
        }

        if (get_equips != null && Uinfo.Instance != null)
        {
            for (int i = 0; i < get_equips.Length; i++)
            {
                P_ShipEquip info = get_equips[i];
                if (!info.IsEmpty())
                {
                    Uinfo.Instance.Temp.PushEquipInfo(info);
                }
            }
        }
    }
}
