/*
 * Holds the client state of activity 2118 and wraps its server calls: making firecrackers,
 * lighting ordinary and super firecrackers, and buying gifts with in-game currency or real money.
 * InitUnique parses ActInfo while the activity runs and broadcasts both the firecracker and shop
 * update events. Each reply handler applies item changes, writes any returned fields into ActInfo
 * and broadcasts the matching event before running the callback. The super firecracker reward id
 * is chosen from config using the fire score, step and claimed ids held in ActInfo. Gift purchase
 * limits come from the gift config compared with gift_buy_detail, and a push listener shows pushed
 * items and re-requests this activity.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 要过元宵节：鞭炮大作战
/// </summary>
public class ActInfo_2118 : ActivityInfo
{
    private static ActInfo_2118 _inst;
    public static ActInfo_2118 Instance
    {
        get
        {
            // The cache is dropped once the activity leaves its duration, and that call returns
            // null; a later call with no cache fetches the info again.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(2118))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2118)Singleton<ActivityManager>.Instance.GetActivityInfo(2118);
            }
            return _inst;
        }
    }

    /// <summary> 活动状态信息 </summary>
    public P_Act2118Data ActInfo { get; private set; }

    #region 初始化
    public override bool OnInited()
    {
        //购买成功处理
        EventCenter.Instance.AddPushListener((int)OPCode.PUSH_ACT_2118_GIFT_ARRANGE, (opcode, data) =>
        {
            // Pushed data is shown as items first, then this activity is re-requested by its own
            // id.
            Uinfo.Instance.AddItemAndShow(data);
            Singleton<ActivityManager>.Instance.RequestUpdateActivityById(_aid);
        });

        return base.OnInited();
    }

    public override void InitUnique()
    {
        // Outside the duration nothing is parsed and no event is broadcast.
        if (!this._data.IsDuration())
        {
            return;
        }

        _inst = (ActInfo_2118)Singleton<ActivityManager>.Instance.GetActivityInfo(_aid);
        ActInfo = LitJson.JsonMapper.ToObject<P_Act2118Data>(this._data.avalue["data"].ToString());
        // Both broadcasts follow the parse, so listeners read the new ActInfo.
        EventCenter.Instance.Update2118Firecrackers.Broadcast();
        EventCenter.Instance.Update2118ShopInfo.Broadcast();
    }
    #endregion

    #region 鞭炮
    /// <summary> 合成鞭炮 </summary>
    public void ComposeFirecrackers(System.Action callback)
    {
        // Sends no arguments; ActInfo is not changed, only items and the firecracker event.
        Rpc.SendWithTouchBlocking<P_2118ComposeFirecrackers>("act2118MakeFirecracker", null, (data) =>
        {
            Uinfo.Instance.AddAndReduceItem(data.reward, data.cost, false);
            MessageManager.ShowRewards(data.reward);
            EventCenter.Instance.Update2118Firecrackers.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary> 点燃 </summary>
    public void LightFirecrackers(System.Action<int, string> callback)
    {
        Rpc.SendWithTouchBlocking<P_2118SetOffFirecrackers>("act2118FireFirecracker", null, (data) =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_items, data.cost_items, false);
            // The returned fire_score replaces the local one; callback gets 0, marking the
            // ordinary path, together with the gained items.
            ActInfo.fire_score = data.fire_score;
            EventCenter.Instance.Update2118Firecrackers.Broadcast();
            callback?.Invoke(0, data.get_items);
        });
    }

    /// <summary> 点燃超级鞭炮 </summary>
    public void LightSuperFirecrackers(System.Action<int, string> callback)
    {
        // The reward id is looked up from config before sending, using the current fire score,
        // step and already claimed ids.
        int superRewardId = Cfg.Activity2118.GetCurSuperRewardId(ActInfo.fire_score, ActInfo.step,
            ActInfo.super_fire_reward_get_ids);
        Rpc.SendWithTouchBlocking<P_2118SetOffSuperFirecrackers>("act2118FireSuperFirecracker", Json.ToJsonString(
            new object[] { superRewardId }), (data) =>
        {
            // Only items are added here, with no cost; the claimed id list is replaced from the
            // reply, and callback gets 1 with the gained items.
            Uinfo.Instance.AddItem(data.get_items);
            ActInfo.super_fire_reward_get_ids = data.super_fire_reward_get_ids;
            EventCenter.Instance.Update2118Firecrackers.Broadcast();
            callback?.Invoke(1, data.get_items);
        });
    }
    #endregion

    #region 商店
    /// <summary>  购买礼包 </summary>
    public void BuyGiftByGold(int shopId, System.Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_2118GiftByGold>("buyAct2118GiftByGold", Json.ToJsonString(
            new object[] { shopId }), (data) =>
        {
            // Gains and costs are applied together, rewards are displayed, gift_buy_detail is
            // replaced, and then the shop event fires.
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item, false);
            MessageManager.ShowRewards(data.get_item);
            ActInfo.gift_buy_detail = data.gift_buy_detail;
            EventCenter.Instance.Update2118ShopInfo.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary> 购买礼包：钻石 </summary>
    public void BuyGiftByRMB(int giftId, int payId, System.Action callback = null)
    {
        var pay = Cfg.Payment.GetPayInfo(payId);
        var platform = PlatformSdk.GetInstance();
        int appLevel = Cfg.Payment.GetPriceLevel(pay._id);
        // The price is sent multiplied by 100, with the platform name, battle-server index, a
        // fixed recharge type and the gift id; the order id reply goes to the platform SDK, and
        // callback runs right after DoPay is called, with no change to ActInfo.
        Rpc.SendWithTouchBlocking<int>("buyAct2118GiftByRMB", Json.ToJsonString(new object[]
        {
                platform.getPlatformName(),
                pay.GetPriceNum() * 100,
                User.BattleServer.index,
                12,//充值类型
                giftId,
            }), (orderId) =>
        {
            var sendData = SdkHelper.CreatePayData(orderId.ToString(), appLevel.ToString(),
                pay.GetName(), pay.GetPriceNum());
            platform.DoPay(sendData);
            callback?.Invoke();
        });
    }

    /// <summary> 获得剩余购买数，返回-1：不限购 </summary>
    public int GetGiftLeftBuyCount(int giftId)
    {
        cfg_act_2118_gift cfg = Cfg.Activity2118.GetGiftList().Find(g => g.id == giftId);
        // A limit of 0 or below means unlimited and returns -1.
        if (cfg.purchase_limit <= 0)
        {
            return -1;
        }

        int buyCount = 0;
        // Takes the count of the first entry matching giftId, so a limit of 3 with 1 bought
        // returns 2, and a gift never bought returns the full 3.
        for (int i = 0; i < ActInfo.gift_buy_detail.Count; i++)
        {
            var shopItem = ActInfo.gift_buy_detail[i];
            if (shopItem.id == giftId)
            {
                buyCount = shopItem.count;
                break;
            }
        }
        return cfg.purchase_limit - buyCount;
    }
    #endregion


    #region 任务
    public bool CanGetSuperReward()
    {
        // Passes the number of claimed super reward ids, not the list itself.
        return Cfg.Activity2118.CanGetSuperReward(ActInfo.fire_score, ActInfo.super_fire_reward_get_ids.Count,
            ActInfo.step);
    }

    public P_2118Mission GetMissionInfo(int tid)
    {
        // Returns null when no mission has that tid.
        return ActInfo.mission_list.Find(m => m.tid == tid);
    }

    #endregion
}

public class P_Act2118Data
{
    /// <summary> 活动结束时间，格式为年月日 时分秒 </summary>
    public long stop_ts;
    /// <summary> 火力值 精确到四位小数 这里传过来的也是乘1000后精确到整数；实际估计与锻造点数，最大分数 </summary>
    public int fire_score;
    /// <summary> 当前进度，根据配置表推算出来的</summary>
    public int step;
    /// <summary> 已领的 超级鞭炮的 档位</summary>
    public List<int> super_fire_reward_get_ids;
    /// <summary> 任务ID    "finish": 0, //任务是否完成（未完成完成，已完成需要领取）0不可领取，1可以领取，2已领取 </summary>
    public List<P_2118Mission> mission_list;
    /// <summary> 礼包购买信息 </summary>
    public List<P_Item> gift_buy_detail;
}

public class P_2118Mission
{
    public int tid;
    /// <summary> 任务是否完成（未完成完成，已完成需要领取）0不可领取，1可以领取，2已领取 </summary>
    public int finished;
    /// <summary> 0则未领取， 1已领取</summary>
    public int get_reward;
    /// <summary> 完成进度 </summary>
    public int do_number;
}

/// <summary> 鞭炮合成 </summary>
public class P_2118ComposeFirecrackers
{
    public string reward;
    public string cost;
}

/// <summary> 点燃鞭炮 </summary>
public class P_2118SetOffFirecrackers
{
    public string get_items;
    public int fire_score;
    public string cost_items;
    /// <summary> 落下的金币 Id </summary>
    public int drop_id;
}

/// <summary> 点燃超级鞭炮 </summary>
public class P_2118SetOffSuperFirecrackers
{
    public string get_items;
    public List<int> super_fire_reward_get_ids;
}

/// <summary> 购买礼包：星币 </summary>
public class P_2118GiftByGold
{
    public string get_item;
    public string cost_item;
    public List<P_Item> gift_buy_detail;
}
