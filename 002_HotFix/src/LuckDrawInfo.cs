/*
 * Keeps the client's copy of the lucky-draw entrust pools and sends each draw, box, ship and
 * pool-choice request through Rpc, patching the cached entries from the server reply. Begin
 * registers a push listener on opcode 2148 that calls Refresh, which rebuilds EntrustList and
 * ExtraEntrustShipList through InitData and then broadcasts LuckDrawUpdate. P_Entrust wraps one
 * server P_EntrustData: it reads prices and the box list from Cfg, and works out discounted
 * prices, remaining times and whether a reminder is due. The request methods find entries by ship
 * id, so a Refresh must have filled EntrustList before their local updates can take effect.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class LuckDrawInfo : Singleton<LuckDrawInfo>
{
    /// <summary>
    /// One P_Entrust per entry of the last getEntrustInfo reply, in server order. An entry whose
    /// reward strings were empty is still added, with Data null and ShipId 0.
    /// </summary>
    public List<P_Entrust> EntrustList = new List<P_Entrust>();
    /// <summary>
    /// Ship ids parsed from the comma-separated extra_entrust_pool string, so "101,102" becomes
    /// [101, 102].
    /// </summary>
    public List<int> ExtraEntrustShipList = new List<int>();

    public override void Begin()
    {
        base.Begin();
        // The push payload is ignored; any opcode 2148 push reloads the whole state.
        EventCenter.Instance.AddPushListener(2148, (opCode, data) => { Refresh(); });
    }

    public void Refresh(Action callback = null)
    {
        // The callback runs only after InitData has rebuilt both lists and broadcast
        // LuckDrawUpdate, so event listeners see the new data before the caller does.
        Rpc.SendWithTouchBlocking<P_LuckDrawData>("getEntrustInfo", null, (data) =>
        {
            InitData(data);
            if (null != callback)
            {
                callback();
            }
        });
    }

    public void RequestDrawLuck(int sid, int count, bool isDiscount, Action<string> callback = null)
    {
        // Parameters go in the order count, ship id, discount flag (1 or 0). On reply, every entry
        // with that ship id takes the server's box count, luck value and remaining discount count,
        // gold drops by cost_gold, and the reward string is added to the inventory before it is
        // passed to the callback.
        Rpc.SendWithTouchBlocking<P_GetLuckData>("snatchTreasure", Json.ToJsonString(count, sid, isDiscount ? 1 : 0), (P_GetLuckData data) =>
        {
            for (int i = 0; i < EntrustList.Count; i++)
            {
                if (EntrustList[i].ShipId == sid)
                {
                    EntrustList[i].BoxCount = data.num;
                    EntrustList[i].LuckValue = data.value;
                    EntrustList[i].Data.discount_num = data.discount_num;
                }
            }
            Singleton<PlayerInfo>.Instance.AddGold(-data.cost_gold);
            Uinfo.Instance.AddItem(data.reward, true, true);
            if (null != callback)
            {
                callback(data.reward);
            }
        });
    }

    public void RequestOpenBox(int sid, int boxId, Action callback = null)
    {
        // Sent as box id, then ship id. The reply's extra_reward_record replaces the opened-box
        // record of the matching entry, so IsRemind stops counting that box.
        Rpc.SendWithTouchBlocking<P_LuckDrawExtraReward>("getExtraReward", Json.ToJsonString(boxId, sid), (data) =>
        {
            Uinfo.Instance.AddItemAndShow(data.reward);
            for (int i = 0; i < EntrustList.Count; i++)
            {
                if (EntrustList[i].ShipId == sid)
                {
                    EntrustList[i].InitBoxData(data.extra_reward_record);
                }
            }
            if (null != callback)
            {
                callback();
            }
        });
    }

    public void RequestGetShip(int sid, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_LuckDrawGetShip>("getEntrustShip", Json.ToJsonString(sid), (data) =>
        {
            // The new ship is shown after a 4.2 second delay, while the cost items are applied at
            // once. Setting activation to 0 locally makes NeedActiveAuto false for this entry.
            _Scheduler.Instance.PerformWithDelay(4.2f, () =>
            {
                Uinfo.Instance.AddItemAndShow(data.get_ship);
            });
            Uinfo.Instance.AddItem(data.cost_item, false, false);
            var entrust = GetData(sid);
            entrust.Data.activation = 0;
            if(null != callback)
            {
                callback();
            }
        });
    }

    public void RequestChooseExtraEntrust(int sid)
    {
        // The reply is an untyped array: element 0 is a state code, and any value but 1 shows
        // element 1, translated, in an alert. Nothing local changes on success.
        Rpc.SendWithTouchBlocking("chooseExtraEntrust", Json.ToJsonString(sid), (data) =>
        {
            var state = (int)data[0];
            if(state != 1)
            {
                Alert.Ok(Lang.TranslateJsonString((string)data[1]));
                return;
            }
        });
    }

    /// <summary>
    /// Linear search that returns the first entry with the ship id, or null when none matches.
    /// </summary>
    public P_Entrust GetData(int sid)
    {
        foreach (var item in EntrustList)
        {
            if(item.ShipId == sid)
            {
                return item;
            }
        }
        return null;
    }

    public bool IsRemind
    {
        get
        {
            // Stops at the first entry that wants a reminder; an empty list gives false.
            foreach (P_Entrust item in EntrustList)
            {
                if(item.IsRemind)
                {
                    return true;
                }
            }
            return false;
        }
           
    }

    private void InitData(P_LuckDrawData data)
    {
        // Both lists are cleared before any check, so a null reply, or one with neither field,
        // leaves the feature closed for IsLuckDrawOpen and still broadcasts LuckDrawUpdate.
        EntrustList.Clear();
        ExtraEntrustShipList.Clear();
        if (null == data)
        {
            EventCenter.Instance.LuckDrawUpdate.Broadcast();
            return;
        }
        if(null == data.entrust_info && null == data.extra_entrust_pool)
        {
            EventCenter.Instance.LuckDrawUpdate.Broadcast();
            return;
        }
        if (null != data.entrust_info)
        {
            for (int i = 0; i < data.entrust_info.Count; i++)
            {
                var entrust = new P_Entrust(data.entrust_info[i]);
                EntrustList.Add(entrust);
            }
        }
        if(!string.IsNullOrEmpty(data.extra_entrust_pool))
        {
            var seg = data.extra_entrust_pool.Split(',');
            foreach(var info in seg)
            {
                // int.Parse throws on a segment that is not a number, which ends InitData before
                // the broadcast, with the list only partly filled.
                ExtraEntrustShipList.Add(int.Parse(info));
            }
        }
        EventCenter.Instance.LuckDrawUpdate.Broadcast();
    }

    public void RecodeRemind(int sid)
    {
        // An unknown ship id returns without storing anything or broadcasting.
        var entrust = GetData(sid);
        if(null == entrust)
        {
            return;
        }
        // Stores the entry's current seq_ship under a key made of user id, "LuckDraw_Remind" and
        // ship id. IsRemind compares against this value, so the reminder stays off until the
        // server's seq_ship changes.
        PlayerPrefs.SetInt(User.Uid + "LuckDraw_Remind" + entrust.ShipId, entrust.Data.seq_ship);
        EventCenter.Instance.LuckDrawRemind.Broadcast();
    }

    public bool HasEntrust(string reward)
    {
        // The reward string holds comma-separated entries whose first '|' field is the item id;
        // for "5|100,70032|1" the second entry matches and the method returns true.
        var seg = reward.Split(',');
        foreach (var item in seg)
        {
            var detailSeg = item.Split('|');
            var itemId = int.Parse(detailSeg[0]);
            if(itemId == 70032)
            {
                return true;
            }
        }
        return false;
    }

    public void CheckActiveAuto()
    {
        for (int i = 0; i < EntrustList.Count; i++)
        {
            if(EntrustList[i].NeedActiveAuto())
            {
                // A separate getEntrustShip request is sent for each entry that needs it, and
                // every reply calls Refresh, so two matching entries cause two full reloads.
                Rpc.SendWithTouchBlocking<P_LuckDrawGetShip>("getEntrustShip", Json.ToJsonString(EntrustList[i].ShipId), (data) =>
                {
                    Uinfo.Instance.AddItem(data.get_ship, true, true);
                    Uinfo.Instance.AddItem(data.cost_item, false, false);
                    Refresh();
                });
            }
        }
    }

    public bool IsLuckDrawOpen()
    {
        // Counts every entry, including one whose Data is null.
        return EntrustList.Count > 0;
    }

    public P_Entrust GetEntrustByType(EntrustType type)
    {
        foreach (var item in EntrustList)
        {
            // Entries with null Data are skipped, because EType reads Data.
            if(null != item.Data && type == item.EType)
            {
                return item;
            }
        }
        return null;
    }

    public bool IsExtraEntrustOpen()
    {
        // The extra entrust is open when an entry has the Extra type, or when the extra pool holds
        // any ship id.
        return null != GetEntrustByType(EntrustType.Extra) || ExtraEntrustShipList.Count > 0;
    }
}

public class P_LuckDrawData
{
    public List<P_EntrustData> entrust_info;
    public string extra_entrust_pool;
}

public class P_EntrustData
{
    public string rare_reward;
    public string other_reward;
    public int num;
    public int value;
    public string extra_reward_record;
    public long end_ts_treausre;
    public int ship_id;
    public long end_ts_entrust;
    public int pool_type;
    public int seq_ship;
    /// <summary>
    /// Read by IsActive, which NeedActiveAuto uses to decide on auto activation.
    /// </summary>
    public int activation;//1 自动
    public int entrust_type;
    public int discount_num;
    public long discount_end_ts;//0不打折
}

/// <summary>
/// Client wrapper around one P_EntrustData. Members other than the constructor, IsRemind and
/// NeedActiveAuto read Data without a null check.
/// </summary>
public class P_Entrust 
{
    public P_EntrustData Data { get; private set; }
    public int ShipId { get; private set; }
    public P_Item RareReward { get; private set; }
    public P_Item[] NormalRewardList { get; private set; }
    public int BoxCount { get; set; }
    public int LuckValue { get; set; }
    /// <summary>
    /// Box ids already opened, parsed from extra_reward_record; replaced, not merged, by
    /// InitBoxData.
    /// </summary>
    public List<int> BoxRecordList = new List<int>();
    /// <summary>
    /// Every box id from Cfg.EntrustPool. It is set only when Data is non-null.
    /// </summary>
    private List<int> _boxList;
    public int price1;
    public int price5;
    /// <summary>
    /// Discount in tenths: with price1 100 and discount 8, Price1 is 100 * 8 / 10 = 80. Integer
    /// division truncates, so 99 gives 79.
    /// </summary>
    private int discount;
    public int Price1
    {
        get
        {
            // The single-draw discount needs at least one discounted draw left and a discount end
            // that has not passed; a remaining time of exactly 0 still counts.
            if(Data.discount_num > 0 && DiscountLeftTime >= 0)
            {
                return price1 * discount / 10;
            }
            return price1;
        }
    }

    public int Price5
    {
        get
        {
            // The five-draw price needs at least 5 discounted draws left. With 3 left, Price1 is
            // discounted but Price5 is full price.
            if (Data.discount_num >= 5 && DiscountLeftTime >= 0)
            {
                return price5 * discount / 10;
            }
            return price5;
        }
    }

    public bool IsDiscount
    {
        get { return Data.discount_num > 0 && DiscountLeftTime >= 0; }
    }

    public EntrustType EType
    {
        get { return (EntrustType)Data.entrust_type; }
    }

    public long DrawLeftTime
    {
        // Negative once the server timestamp is past end_ts_treausre; the two properties below
        // work the same way.
        get { return Data.end_ts_treausre - TimeManager.ServerTimestamp; }
    }

    public long DiscountLeftTime
    {
        get { return Data.discount_end_ts - TimeManager.ServerTimestamp; }
    }

    public long EntrustLeftTime
    {
        get { return Data.end_ts_entrust - TimeManager.ServerTimestamp; }
    }

    public bool IsActive
    {
        get { return Data.activation == 1; }
    }

    public bool IsRemind
    {
        get 
        {
            if(null == Data)
            {
                return false;
            }
            // Due when BoxCount reaches the count from Cfg.EntrustPool.GetNum for any box not yet
            // opened.
            for (int i = 0; i < _boxList.Count; i++)
            {
                if(!BoxRecordList.Contains(_boxList[i]))
                {
                    var needCount = Cfg.EntrustPool.GetNum(_boxList[i]);
                    if(BoxCount >= needCount)
                    {
                        return true;
                    }
                }
            }
            // A key never stored reads 0, so any nonzero seq_ship shows the reminder until
            // RecodeRemind saves it.
            var seqShip = PlayerPrefs.GetInt(User.Uid + "LuckDraw_Remind" + ShipId, 0);
            if(seqShip != Data.seq_ship)
            {
                return true;
            }
            return false;
        }
    }

    public LuckDrawType Type
    {
        get { return (LuckDrawType)Data.pool_type; }
    }

    public P_Entrust(P_EntrustData data)
    {
        // If either reward string is empty, only Data is set, to null, and the constructor
        // returns; every other field keeps its default.
        if(string.IsNullOrEmpty(data.rare_reward) || string.IsNullOrEmpty(data.other_reward))
        {
            Data = null;
            return;
        }
        Data = data;
        ShipId = data.ship_id;
        LuckValue = data.value;
        BoxCount = data.num;
        RareReward = new P_Item(data.rare_reward);
        NormalRewardList = GlobalUtils.ParseItem(data.other_reward);
        _boxList = Cfg.EntrustPool.GetBoxList();
        InitBoxData(data.extra_reward_record);
        // Prices and discount come from config for each entry, not from the server reply.
        price1 = Cfg.FuncAttr.GetIntAttrByName("entrust_treasure_gold_one");
        price5 = Cfg.FuncAttr.GetIntAttrByName("entrust_treasure_gold_five");
        discount = Cfg.FuncAttr.GetIntAttrByName("entrust_discount");
    }

    public void InitBoxData(string record)
    {
        BoxRecordList.Clear();
        // An empty record leaves the list empty, which marks every box as unopened.
        if (string.IsNullOrEmpty(record))
        {
            return;
        }
        var seg = record.Split(',');
        foreach (var item in seg)
        {
            BoxRecordList.Add(int.Parse(item));
        }
    }

    public bool NeedActiveAuto()
    {
        if(null==Data)
        {
            return false;
        }
        // True only while the player lacks the ship and activation is 1.
        return !Singleton<ShipYardInfo>.Instance.HasShip(ShipId) && IsActive;
    }

    /// <summary>
    /// Maps each reward to a display slot: 0 for the rare reward and i + 1 for a normal reward with
    /// the same id and count. With normals [A×5, B×1], "B×1" gives [2]. A reward that matches
    /// nothing adds no index, so the result can be shorter than the reward list; an empty parse
    /// returns null.
    /// </summary>
    public List<int> GetIndexOfReward(string reward)
    {
        var rewards = GlobalUtils.ParseItem(reward);
        if (rewards.Length == 0)
            return null;
        var slotIndexes = new List<int>();
        for (int j = 0; j < rewards.Length; j++)
        {
            if (rewards[j].id == RareReward.id && rewards[j].count == RareReward.count)
            {
                slotIndexes.Add(0);
                continue;
            }
            for (int i = 0; i < NormalRewardList.Length; i++)
            {
                if (rewards[j].id == NormalRewardList[i].id && rewards[j].count == NormalRewardList[i].count)
                {
                    slotIndexes.Add(i + 1);
                }
            }
        }
        return slotIndexes;
    }
}

public class P_GetLuckData
{
    public string reward;
    public int value;
    public int num;
    public int cost_gold;
    public int discount_num;
    public bool pool_change;//是否发生变化
}

public class P_LuckDrawExtraReward
{
    public string reward;
    public string extra_reward_record;
}

public class P_LuckDrawGetShip
{
    public string cost_item;
    public string get_ship;
}
