/*
 * Holds the client state of activity 2115 and wraps its server calls for a positional draw, a shop
 * exchange and two kinds of gift purchase. InitUnique parses ActInfo from the activity data while
 * the activity is running. The reply handlers apply item changes, write the returned fields into
 * ActInfo, broadcast an event and run the caller's callback. Draw keeps the previous pool detail
 * so the config can work out which pool entry the draw produced, and passes that id to listeners
 * and to the callback. IsAvaliable reports true when one of the first two shop items from config
 * can still be bought and passes the item check.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 大乱斗金蛋
/// </summary>
public class ActInfo_2115 : ActivityInfo
{
    private static ActInfo_2115 _inst;
    public static ActInfo_2115 Instance
    {
        get
        {
            // The cache is dropped once the activity leaves its duration, and that call returns
            // null; a later call with no cache fetches the info again.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(2115))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2115)Singleton<ActivityManager>.Instance.GetActivityInfo(2115);
            }
            return _inst;
        }
    }

    public P_Act2115Data ActInfo;

    /// <summary>
    /// Adds nothing to the base initialisation; unlike activity 2114, no push listener is
    /// registered here.
    /// </summary>
    public override bool OnInited()
    {
        return base.OnInited();
    }

    public override void InitUnique()
    {
        // Outside the duration ActInfo is not parsed and keeps whatever value it had.
        if (!this._data.IsDuration())
        {
            return;
        }

        _inst = (ActInfo_2115)Singleton<ActivityManager>.Instance.GetActivityInfo(_aid);
        this.ActInfo = JsonMapper.ToObject<P_Act2115Data>(this._data.avalue["data"].ToString());

    }

    /// <summary>
    /// 抽奖
    /// </summary>
    /// <param name="pos">位置</param>
    /// <param name="callback">成功回调</param>
    public void Draw(int pos, System.Action<int> callback)
    {
        // pos is the only argument sent; the reply drives all local state.
        Rpc.SendWithTouchBlocking<P_2115Draw>("drawAct2115Pool", Json.ToJsonString(new object[]
        {
            pos
        }), (data) =>
        {
            //免费次数用完时处理下押注消耗
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item, false);

            //奖励处理
            Uinfo.Instance.AddItemAndShow(data.get_item);

            //数据存储
            ActInfo.drawCount = data.draw_num;
            ActInfo.round = data.round;
            // The old list must be saved before it is overwritten, because GetNewPoolId compares
            // the previous and new pool details; saving it afterwards would compare the new list
            // with itself.
            _last_pool_get_detail = ActInfo.pool_get_detail;
            ActInfo.pool_get_detail = data.pool_get_detail;

            // The id found here is the one broadcast to listeners and passed to callback.
            var posID = Cfg.Activity2115.GetNewPoolId(_last_pool_get_detail, ActInfo.pool_get_detail);

            EventCenter.Instance.Act2115Draw.Broadcast(posID);
            callback?.Invoke(posID);
        });
    }

    /// <summary>
    /// 兑换商店物品
    /// </summary>
    /// <param name="tableId">由客户端传</param>
    /// <param name="callback"></param>
    public void ExchangeShopItem(int tableId, System.Action callback)
    {
        // Same handling as the 2114 exchange: the cost is reduced with an empty gain string, gains
        // are added and shown separately, and shop_buy_detail is replaced.
        Rpc.SendWithTouchBlocking<P_2115BuyShopItem>("exchangeAct2115Shop", Json.ToJsonString(
            new object[] { tableId }), (data) =>
            {
                //消耗
                Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item, false);

                //奖励处理
                Uinfo.Instance.AddItemAndShow(data.get_item);

                //数据存储
                ActInfo.shop_buy_detail = data.shop_buy_detail;

                EventCenter.Instance.Act2115BuyShop.Broadcast();
                callback?.Invoke();
            });
    }

    /// <summary>
    /// 购买礼包（星币购买）
    /// </summary>
    /// <param name="giftId">由客户端传</param>
    /// <param name="callback"></param>
    public void BuyGiftByGold(int giftId, System.Action callback)
    {
        // Gains and costs are applied together, ShowRewards then only displays them, and
        // gift_buy_detail is replaced before the broadcast.
        Rpc.SendWithTouchBlocking<P_2115BuyGiftByGold>("buyAct2115GiftByGold", Json.ToJsonString(
            new object[] { giftId }), (data) =>
            {
                //消耗
                Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item, false);

                //奖励处理
                MessageManager.ShowRewards(data.get_item);

                //数据存储
                ActInfo.gift_buy_detail = data.gift_buy_detail;

                EventCenter.Instance.Act2115BuyGift.Broadcast();
                callback?.Invoke();
            });
    }

    /// <summary>
    /// 购买（现实货币购买，一般是充值档位）
    /// </summary>
    public void BuyGiftByRMB(int giftId, int payId, System.Action callback)
    {
        var pay = Cfg.Payment.GetPayInfo(payId);
        var platform = PlatformSdk.GetInstance();
        int appLevel = Cfg.Payment.GetPriceLevel(pay._id);
        // The price is sent multiplied by 100, with the platform name, battle-server index, a
        // fixed recharge type and the gift id; the reply is the order id handed to the platform
        // SDK, and callback runs straight after DoPay is called.
        Rpc.SendWithTouchBlocking<int>("buyAct2115GiftByRMB", Json.ToJsonString(new object[]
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


    /// <summary>
    /// Pool detail from before the latest draw; it starts empty and is replaced at the start of
    /// each draw reply.
    /// </summary>
    private List<P_2115PoolItem> _last_pool_get_detail = new List<P_2115PoolItem>();

    public bool CanBuyMaxShopItem()
    {
        // Config builds the shop list from what has been bought so far; an empty list means
        // nothing can be bought.
        List<P_Item> shopItems = Cfg.Activity2115.GetShopItems(ActInfo.shop_buy_detail);
        if (shopItems.Count == 0)
        {
            return false;
        }

        // Only the ids of the first two entries are candidates. The loop returns true at the first
        // of them whose count is above 0 and whose need_items pass IsCountEnough; e.g. count 1
        // with enough items gives true, while count 0 is skipped.
        int maxId = shopItems[0].id;
        int miniId = shopItems[1].id;
        for (int i = 0; i < shopItems.Count; i++)
        {
            P_Item item = shopItems[i];
            if (item.Id == maxId || item.Id == miniId)
            {
                if (item.count > 0 && ItemHelper.IsCountEnough(Cfg.Activity2115.GetShopData(item.Id).need_items))
                {
                    return true;
                }
            }
        }
        return false;
    }


    public override bool IsAvaliable()
    {
        // Availability depends only on the shop check above.
        if (CanBuyMaxShopItem())
        {
            return true;
        }

        return false;
    }

}

public class P_Act2115Data
{
    public int drawCount;
    public int round;
    public int show_ts;
    public List<P_Item> shop_buy_detail;
    public List<P_Item> gift_buy_detail;
    public List<P_2115PoolItem> pool_get_detail;
}

public class P_2115Draw
{
    public string get_item;
    public string cost_item;
    public int draw_num;
    public int round;
    public List<P_2115PoolItem> pool_get_detail;
}

public class P_2115BuyShopItem
{
    public string get_item;
    public string cost_item;
    public List<P_Item> shop_buy_detail;
}

public class P_2115BuyGiftByGold
{
    public string get_item;
    public string cost_item;
    public List<P_Item> gift_buy_detail;
}

public class P_2115PoolItem
{
    public int id;
    public int pos;
}
