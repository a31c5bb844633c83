/*
 * Serves read-only lookups over the gift package table that Init receives, plus a grouping of type
 * 9 packages by code, sorted by step. Almost every getter goes through GetGiftData, so an unknown
 * id throws KeyNotFoundException instead of returning a default. Item lists are parsed again on
 * each call from comma-separated "id|count" strings into GiftItem objects, and BuyItemListById
 * then drops entries the bag already holds. Point lookups read their table from GiftManager at
 * call time, not from Init. Init must run before any other member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 礼包数据
/// </summary>
public class DataGift
{
    // 缓存所有_tb_gift_package的数据
    private Dictionary<int, cfg_gift_package> Data { get; set; }
    /// <summary>
    /// Holds only packages whose type is 9, keyed by their code; after Init each list is in
    /// ascending step order.
    /// </summary>
    public Dictionary<int, List<cfg_gift_package>> VipDict { get; private set; }

    public void Init(Dictionary<int, cfg_gift_package> data)
    {
        Data = data;

        VipDict = new Dictionary<int, List<cfg_gift_package>>();

        foreach (var item in data)
        {
            if (item.Value.type == 9)
            {
                if (VipDict.ContainsKey(item.Value.code))
                {
                    VipDict[item.Value.code].Add(item.Value);
                }
                else
                {
                    var list = new List<cfg_gift_package>();
                    list.Add(item.Value);
                    VipDict.Add(item.Value.code, list);
                }
            }
        }

        foreach (var item in VipDict)
        {
            // Orders each group by ascending step, e.g. steps 3,1,2 become 1,2,3; List.Sort is not
            // stable, so packages with equal steps have no fixed relative order.
            item.Value.Sort(delegate(cfg_gift_package a, cfg_gift_package b)
            {
                return a.step - b.step;
            });
        }
    }

    public cfg_gift_package GetGiftData(int id)
    {
        cfg_gift_package tmpData  ;
        // A missing id leaves tmpData null, and an entry stored with a null value is handled the
        // same way: both throw.
        Data.TryGetValue(id, out tmpData);
        if (tmpData == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_gift_package info, id = " + id);
        }
        return tmpData;
    }

    /// <summary>
    /// 礼包名字
    /// </summary>
    public string GetName(int id)
    {
        return GetGiftData(id).name;
    }

    /// <summary>
    /// 需求vip等级
    /// </summary>
    public int GetVipLevel(int id)
    {
        return GetGiftData(id).vip_level;
    }

    public string GetReviewName(int id)
    {
        return GetGiftData(id).review_name;
    }

    public string GetDesc(int id)
    {
        return GetGiftData(id).desc;
    }
    
    /// <summary>
    /// 价格
    /// </summary>
    public int GetGoldPrice(int id)
    {
        return GetGiftData(id).price_gold;
    }

    /// <summary>
    /// 点券价格
    /// </summary>
    public int GetTicket(int id)
    {
        // The ticket price is the gold price divided by 5 and rounded down: 12 gold gives 2.4,
        // which floors to 2, and 4 gold gives 0.
        return Mathf.FloorToInt(this.GetGoldPrice(id) / 5f);
    }

    /// <summary>
    /// 显示的排序
    /// </summary>
    public int GetOrder(int id)
    {
        return GetGiftData(id).order;
    }

    /// <summary>
    /// 是否有充值
    /// </summary>
    public P_Pay GetPayData(int id)
    {
        var payId = GetGiftData(id).pay_id;
        // A pay_id of zero or below means no payment is linked; a pay id with no Payment config
        // row also returns null.
        if (payId <= 0)
        {
            return null;
        }

        var cfgData = Cfg.Payment.GetData(payId);
        if (cfgData == null)
            return null;

        // The price comes from PayConfig for this payment id, while the other fields are copied
        // from the config row.
        var ret = new P_Pay()
        {
            _id = cfgData.id,
            _name = cfgData.name,
            _price = PayConfig.GetPrice(cfgData.id),
            _qua = cfgData.qua,
            _desc = cfgData.desc
        };

        return ret;
    }

    // <item id, count>
    private List<GiftItem> InitItemListById(int id)
    {
        List<GiftItem> list = new List<GiftItem>();
        var data = GetGiftData(id);
        // contents looks like "101|3,102|5"; an empty string or the literal "0" yields no items
        // from this field.
        if (!string.IsNullOrEmpty(data.contents) && !data.contents.Equals("0"))
        {
            string[] items = data.contents.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                // GiftItem parses each "id|count" entry; one malformed entry throws and aborts the
                // whole list.
                var one = new GiftItem(items[i]);
                list.Add(one);
            }
        }
        if (!string.IsNullOrEmpty(data.present))
        {
            // present is one extra "id|count" entry that is appended after the contents items.
            list.Add(new GiftItem(data.present));
        }
        return list;
    }

    /// <summary>
    /// 获取道具集
    /// </summary>
    /// <returns>读表得到的原始道具集.</returns>
    public List<GiftItem> GetItemListById(int id)
    {
        // Returns a new list on each call, so a caller can change it without affecting later
        // calls.
        return InitItemListById(id);
    }

    /// <summary>
    /// 获取道具集
    /// </summary>
    /// <returns>已购买的道具不显示.</returns>
    public List<GiftItem> BuyItemListById(int id)
    {
        List<GiftItem> list = InitItemListById(id);
        // Walks backwards so that RemoveAt only shifts entries that were already visited.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (ItemForShow.Create(list[i].id, list[i].count).IsCommonItem())
            {
                // Only common items that are function items or have id 13007 or 13008 can be
                // removed; any other item stays even if owned.
                if ((Cfg.Item.GetItemType(list[i].id) == ItemType.FuncItem)
                    || (list[i].id == 13007 || list[i].id == 13008))
                {
                    // Removed once the bag holds at least one, so these items are listed only
                    // while they are not owned.
                    if (Singleton<BagInfo>.Instance.GetItemCount(list[i].id) > 0)
                        list.RemoveAt(i);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// 特定的道具
    /// </summary>
    public int GetAppointItemId(int itemId)
    {
        // Returns the first package, in dictionary enumeration order, whose contents lists itemId,
        // or -1 when none does; present is not searched.
        foreach (cfg_gift_package data in Data.Values)
        {
            // Like InitItemListById, an empty contents string is skipped; "0" is not skipped here
            // and reaches int.Parse.
            if (string.IsNullOrEmpty(data.contents))
                continue;
            string[] items = data.contents.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                var subIdAndCount = items[i].Split('|');
                if (int.Parse(subIdAndCount[0]) == itemId)
                    return data.id;
            }
        }
        return -1;
    }


    /// <summary>
    /// 类型
    /// </summary>
    public GiftType GetType(int id)
    {
        // Casts the raw type number; a number with no matching GiftType member still casts without
        // error.
        return (GiftType)GetGiftData(id).type;
    }


    /// <summary>
    /// 是否倒计时
    /// </summary>
    public bool IsShowTime(int id)
    {
        return GetGiftData(id).limit_time > 0;
    }

    /// <summary>
    /// 获取大后台的取值范围
    /// </summary>
    /// <returns>The inter type.</returns>
    public int GetInterType(int id)
    {
        return GetGiftData(id).interface_type;
    }

    /// <summary>
    /// 获取购买需求的描述
    /// </summary>
    public string GetTipDesc(int id)
    {
        return GetGiftData(id).buy_desc;
    }

    public int GetCaptainId(int id)
    {
        return GetGiftData(id).captain_id;
    }

    public string GetSuitType(int id)
    {
        return GetGiftData(id).suit_type;
    }

    public List<cfg_gift_package> GetGiftsByType(int type)
    {
        List<cfg_gift_package> list = new List<cfg_gift_package>();
        foreach (var data in Data)
        {
            if (data.Value.type == type)
            {
                list.Add(data.Value);
            }
        }
        return list;
    }

    public bool IsMonthCard(int id)
    {
        return GetGiftData(id).type == (int) GiftType.MonthCard;
    }

    public int GetCode(int id)
    {
        return GetGiftData(id).code;
    }

    public cfg_gift_point GetPointData(int point)
    {
        Dictionary<int, cfg_gift_point> dictionary = Singleton<GiftManager>.Instance.GetGiftPointList();
        // Unlike GetGiftData, a missing point throws a plain Exception, not KeyNotFoundException.
        if (!dictionary.ContainsKey(point))
        {
            throw new Exception("cannot get point data, point = " + point);
        }
        cfg_gift_point tmpPoint = dictionary[point];
        return tmpPoint;
    }

    public string GetPointDesc(int point)
    {
        return GetPointData(point).desc;
    }

    public P_Item[] GetPointRewards(int point)
    {
        var tmp = GetPointData(point).reward;
        return GlobalUtils.ParseItem(tmp);
    }

    public List<int> GetGiftPointList()
    {
        return Singleton<GiftManager>.Instance.GetGiftPointList().Keys.ToList();
    }
}

/// <summary>
/// One item line of a gift; isFree comes only from the constructor argument and defaults to false.
/// </summary>
public class GiftItem
{
    public int id { get; private set; }
    public int count { get; private set; }
    public bool isFree { get; private set; }

    public GiftItem(int Id, int Count, bool free = false)
    {
        this.id = Id;
        this.count = Count;
        this.isFree = free;
    }

    public GiftItem(string item, bool free = false)
    {
        // Expects "id|count", e.g. "101|3" gives id 101 and count 3; a missing '|' makes items[1]
        // throw IndexOutOfRangeException, and non-numeric parts make int.Parse throw
        // FormatException.
        string[] items = item.Split('|');
        this.id = int.Parse(items[0]);
        this.count = int.Parse(items[1]);
        this.isFree = free;
    }
}
