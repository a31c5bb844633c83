/*
 * Holds the client state of activity 2114 and wraps its server calls: a lottery draw, a shop
 * exchange, a gift bought with in-game currency, a gift bought with real money, and a static
 * chest-item choice. InitUnique parses the activity's data into ActInfo. The draw, exchange and
 * gold-gift replies write their new counts and detail lists back into ActInfo before broadcasting
 * an event and running the caller's callback, so listeners read the updated state. The real-money
 * path only gets an order id and hands it to the platform SDK. A push listener added in OnInited
 * shows pushed items and asks the activity manager to refresh this activity.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 19周年定制活动
/// </summary>
public class ActInfo_2114 : ActivityInfo
{
    private static ActInfo_2114 _inst;
    public static ActInfo_2114 Instance
    {
        get
        {
            // The cache is dropped once the activity leaves its duration, and that call returns
            // null; a later call with no cache fetches the info again.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(2114))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2114)Singleton<ActivityManager>.Instance.GetActivityInfo(2114);
            }
            return _inst;
        }
    }

    public P_Act2114Data ActInfo;

    public override bool OnInited()
    {
        // This listener is keyed to the 2113 gift-arrange opcode; the pushed data is shown as
        // items, and then the activity is re-requested by its own id.
        EventCenter.Instance.AddPushListener((int)OPCode.PUSH_ACT_2113_GIFT_ARRANGE, (opcode, data) =>
        {
            Uinfo.Instance.AddItemAndShow(data);
            Singleton<ActivityManager>.Instance.RequestUpdateActivityById(_aid);
        });

        return base.OnInited();
    }

    public override void InitUnique()
    {
        // Outside the activity's duration nothing is parsed, so ActInfo keeps its earlier value,
        // which is null if it was never set.
        if (!this._data.IsDuration())
        {
            return;
        }

        _inst = (ActInfo_2114)Singleton<ActivityManager>.Instance.GetActivityInfo(_aid);
        this.ActInfo = JsonMapper.ToObject<P_Act2114Data>(this._data.avalue["data"].ToString());
    }

    /// <summary>
    /// 抽奖
    /// </summary>
    /// <param name="drawCount">抽多少次</param>
    /// <param name="callback">成功回调</param>
    public void Draw(int drawCount, System.Action callback)
    {
        // Zero or negative counts return at once without an RPC, and callback is not run.
        if (drawCount <= 0)
        {
            return;
        }
        Rpc.SendWithTouchBlocking<P_2114Draw>("drawAct2114Pool", Json.ToJsonString(new object[]
        {
            drawCount
        }), (data) =>
        {
            //免费次数用完时处理下押注消耗
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item, false);

            //奖励处理
            Uinfo.Instance.AddItemAndShow(data.get_item);

            //数据存储
            ActInfo.drawCount = data.draw_num;
            ActInfo.round = data.round;
            ActInfo.pool_get_detail = data.pool_get_detail;
            // The big-prize flag is only overwritten when the reply reports a positive value, so
            // once it is set locally, a later 0 in a reply leaves it set.
            if (data.is_get_big_prize > 0)
            {
                ActInfo.is_get_big_prize = data.is_get_big_prize;
            }

            // Broadcast after all fields are stored, so listeners see the new round and pool
            // state; the caller's callback runs last.
            EventCenter.Instance.Act2114Draw.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 兑换商店物品
    /// </summary>
    /// <param name="tableId">由客户端传</param>
    /// <param name="callback"></param>
    public void ExchangeShopItem(int tableId, System.Action callback)
    {
        // Costs are reduced with an empty gain string, while gains are added and shown separately
        // by AddItemAndShow; only shop_buy_detail is replaced in ActInfo.
        Rpc.SendWithTouchBlocking<P_2114BuyShopItem>("exchangeAct2114Shop", Json.ToJsonString(
            new object[] { tableId }), (data) =>
        {
            //消耗
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item, false);

            //奖励处理
            Uinfo.Instance.AddItemAndShow(data.get_item);

            //数据存储
            ActInfo.shop_buy_detail = data.shop_buy_detail;

            EventCenter.Instance.Act2114BuyShop.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 购买礼包（星币购买）
    /// </summary>
    /// <param name="giftId">由客户端传</param>
    /// <param name="callback"></param>
    public void BuyGiftByGold(int giftId, System.Action callback = null)
    {
        // Unlike the shop exchange, gains and costs go into AddAndReduceItem together, and
        // ShowRewards only displays the gained string.
        Rpc.SendWithTouchBlocking<P_2114BuyGiftByGold>("buyAct2114GiftByGold", Json.ToJsonString(
            new object[] { giftId }), (data) =>
        {
            //消耗
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item, false);

            //奖励处理
            MessageManager.ShowRewards(data.get_item);

            //数据存储
            ActInfo.gift_buy_detail = data.gift_buy_detail;

            EventCenter.Instance.Act2114BuyGift.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 购买（现实货币购买，一般是充值档位）
    /// </summary>
    public void BuyGiftByRMB(int giftId, int payId, System.Action callback = null)
    {
        // Payment info and price level are resolved before the RPC, so the reply handler only
        // builds the pay data.
        var pay = Cfg.Payment.GetPayInfo(payId);
        var platform = PlatformSdk.GetInstance();
        int appLevel = Cfg.Payment.GetPriceLevel(pay._id);
        // The price goes out multiplied by 100, so a price of 30 is sent as 3000, alongside the
        // platform name, the battle-server index, a fixed recharge type and the gift id.
        Rpc.SendWithTouchBlocking<int>("buyAct2114GiftByRMB", Json.ToJsonString(new object[]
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
            // The callback runs right after DoPay is called, not when the platform reports a
            // result.
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 选择宝箱里的道具
    /// </summary>
    public static void OpenSelectChipBox(int itemId, int selectIndex, string itemStr, System.Action callback)
    {
        // Static because it uses no activity state. After items are applied and shown, the fleet
        // chip info is fetched again, and callback runs only once that fetch completes, ignoring
        // the list it returns.
        Rpc.SendWithTouchBlocking<P_OpenSelectChipBox>("chooseChestItem", Json.ToJsonString(new object[]
        {
                itemId, selectIndex, itemStr
        }), (data) =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_items, data.cost_items, false);
            MessageManager.ShowRewards(data.get_items);
            //更新英雄信息
            Singleton<FleetChipInfo>.Instance.GetFleetChipInfo((list) => { callback(); });
        });
    }
}

public class P_Act2114Data
{
    public int drawCount;
    public int round;
    public int is_get_big_prize;
    public int show_ts;
    public List<P_Item> shop_buy_detail;
    public List<P_Item> gift_buy_detail;
    public List<int> pool_get_detail;
}

public class P_2114Draw
{
    public string get_item;
    public string cost_item;
    public int draw_num;
    public int round;
    public int is_get_big_prize;
    public List<int> pool_get_detail;
}

public class P_2114BuyShopItem
{
    public string get_item;
    public string cost_item;
    public List<P_Item> shop_buy_detail;
}

public class P_2114BuyGiftByGold
{
    public string get_item;
    public string cost_item;
    public List<P_Item> gift_buy_detail;
}

public class P_OpenSelectChipBox//选装箱子的返回
{
    public string cost_items;
    public string get_items;
    public List<P_FleetChipInfo> chip_info;
}
