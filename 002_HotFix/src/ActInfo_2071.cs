using System;
using LitJson;

/// <summary>
/// 叛军活动: act pirates on the world map, a riot shop opened step by step and an advanced shop.
/// </summary>
public class ActInfo_2071 : ActivityInfo
{
    private static ActInfo_2071 _inst;
    public static ActInfo_2071 Instance
    {
        get
        {
            // Same expiry rule as the other activities: once out of duration the cache is dropped
            // and Instance returns null.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(2071))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2071)Singleton<ActivityManager>.Instance.GetActivityInfo(2071);
            }
            return _inst;
        }
    }

    public P_2071RebelData RebelData;

    public override void InitUnique()
    {
        if (!this._data.IsDuration())
        {
            return;
        }

        _inst = this;
        RebelData = JsonMapper.ToObject<P_2071RebelData>(this._data.avalue["data"].ToString());
    }

    /// <summary>
    /// Sends the fleets (";"-separated) at an act pirate.
    /// </summary>
    public void AttackActPirate(int planetId, string fleetList, int landType, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("atkAct2071Pirate", Json.ToJsonString(planetId, fleetList, landType), data => callback());
    }

    /// <summary>
    /// Buys count of a riot shop item; the server answers what it cost.
    /// </summary>
    public void BuyItemsInRiotShop(int id, int type, int count, int itemId, Action callback)
    {
        Rpc.SendWithTouchBlocking<string>("buyAct2071RiotShopItem", Json.ToJsonString(id, type, count), costItems =>
        {
            Uinfo.Instance.AddAndReduceItem(itemId + "|" + count, costItems);
            callback();
        });
    }

    public void BuyItemsInAdvancedShop(int id, int count, Action<string> callback)
    {
        Rpc.SendWithTouchBlocking<P_2071Buy>("buyAct2071AdvancedShopItem", Json.ToJsonString(id, count), data =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item);
            callback(data.get_item);
        });
    }
}

public class P_2071RebelData
{
    /// <summary>The riot shop's items up to this step are open.</summary>
    public int step;
}

public class P_2071Buy
{
    public string get_item;
    public string cost_item;
}
