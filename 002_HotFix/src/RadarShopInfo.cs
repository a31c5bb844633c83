/*
 * Caches the radar shop state sent by the server and applies shop purchases to the player's data.
 * Refresh fills the shop record, the item list and the next refresh timestamp from a single
 * response. ForcedRefresh replaces only the item list and adjusts the cached refresh count and
 * gold locally. BuyShopItem applies a purchase result to the player's inventory or radar
 * collection, then notifies listeners. The getters return the cached references directly, so they
 * return null until the first Refresh response has arrived, and GetTimes throws until then.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class RadarShopInfo : Singleton<RadarShopInfo>
{
    #region  字段

    /// <summary>
    /// 商店信息
    /// </summary>
    private VRadarShop _shopInfo;
    /// <summary>
    /// 货物信息
    /// </summary>
    private List<P_RadarShopItem> _sellInfo;
    /// <summary>
    /// 刷新时间
    /// </summary>
    private int _ts;


    /// <summary>
    /// Per-user value read from PlayerPrefs in OnLoadingFinish; the key is prefixed with the user
    /// id, so each account on a device keeps its own value. Nothing in this class writes it back.
    /// </summary>
    public int ReadTime;
    #endregion
    #region 服务器请求

    public void Refresh(Action callback)
    {
        // All three cached fields are replaced from the same response, so the shop record, item
        // list and timestamp stay consistent with each other; the callback runs only after that.
        Rpc.Send("getRadarShopInfo",null, (RadarShopStatus data) =>
        {
            _shopInfo = data.shop_info;
            _shopInfo.shop_exp = data.shop_info.shop_exp;
            _shopInfo.shop_level = data.shop_info.shop_level;
            _sellInfo = data.sell_info;
            // _ts is copied once per Refresh; ForcedRefresh does not change it.
            _ts = data.shop_info.next_refresh_ts;
            if (callback != null)
            {
                callback();
            }
        });
    }

    public override void OnLoadingFinish()
    {
        // GetInt returns 0 when the key has never been saved, so a new user starts with ReadTime
        // 0.
        ReadTime = UnityEngine.PlayerPrefs.GetInt(User.Uid + "radarShopReadTs");
    }
    public void ForcedRefresh(Action callback)
    {
        // Only the new item list comes back. The refresh count and gold are adjusted locally, so
        // _shopInfo must already be set by Refresh, or the decrement throws.
        Rpc.Send("refreshForce",null, (List<P_RadarShopItem> data) =>
        {
            _sellInfo = data;
            _shopInfo.refresh_times--;
            Uinfo.Instance.Player.AddGold(-10);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void BuyShopItem(int id, Action callback = null)
    {
        Rpc.SendWithTouchBlocking("buyRadarShopItem",Json.ToJsonString(id), (P_RadarReward data) =>
        {
            // A non-empty get_item means an item reward, which is credited and shown as rewards.
            // An empty one means the purchase produced a radar, which is registered by id and
            // shown in its dialog. In both branches cost_item is passed with the second flag
            // false.
            if (!string.IsNullOrEmpty(data.get_item))
            {
                Uinfo.Instance.AddItem(data.get_item, true, false);
                Uinfo.Instance.AddItem(data.cost_item, false, false);
                MessageManager.ShowRewards(data.get_item);
            }
            else
            {
                Uinfo.Instance.Radar.AddRadar(data.radar.radar_id);
                Uinfo.Instance.AddItem(data.cost_item, false, false);
                DialogManager.Show<_D_GetRadarItem>().OnShow(data.radar);
            }
            if (callback != null)
            {
                callback();
            }
            // BuyRadar is broadcast in both branches, after the caller's callback.
            EventCenter.Instance.BuyRadar.Broadcast();
        });
    }


    #endregion


    /// <summary>
    /// 获取商店内容
    /// </summary>
    /// <returns></returns>
    public List<P_RadarShopItem> GetShopItems()
    {
        return _sellInfo;
    }

    /// <summary>
    /// 商店信息
    /// </summary>
    /// <returns></returns>
    public VRadarShop GetVRadarShop()
    {
        return _shopInfo;
    }
    /// <summary>
    /// 获得刷新时间
    /// </summary>
    /// <returns></returns>
    public int GetRefreshTime()
    {
        return _ts;
    }
    /// <summary>
    /// 可刷新次数
    /// </summary>
    /// <returns></returns>
    public int GetTimes()
    {
        return _shopInfo.refresh_times;
    }
}

/// <summary>
/// Response shape of the shop info request; field names match the JSON keys.
/// </summary>
public class RadarShopStatus
{
    public VRadarShop shop_info;
    public List<P_RadarShopItem> sell_info;
}

public class VRadarShop
{
    public int uid;
    public int next_refresh_ts;
    public int last_refresh_ts;
    //剩余可刷新次数
    public int refresh_times;
    //是否刷新 0不刷新 1到了下刷新时间
    public int need_refresh;
    //商店经验
    public int shop_exp;
    //商店等级
    public int shop_level;
}
//货物信息
public class P_RadarShopItem
{
    /// <summary>
    /// 货物id
    /// </summary>
    public int id;
    /// <summary>
    /// 类型 1、竞标装置   2、魔兽研究资料
    /// </summary>
    public int type;
}

public class P_RadarReward : IProtocolPostprocess
{
    /// <summary>
    /// 是否售罄
    /// </summary>
    public bool sold_out;
    /// <summary>
    /// 得到资源
    /// </summary>
    public string get_item;
    /// <summary>
    /// 消耗资源
    /// </summary>
    public string cost_item;
    /// <summary>
    /// 得到雷达信息
    /// </summary>
    public P_RadarInfo radar;
    /// <summary>
    /// Hook from IProtocolPostprocess. The radar is pushed into the temporary store only if it is
    /// present and not empty and Uinfo exists; otherwise the object is left as parsed.
    /// </summary>
    public void OnToObject()
    {
        if (radar != null &&Uinfo.Instance!=null&& !radar.IsEmpty())
        {
            Uinfo.Instance.Temp.PushRadarInfo(radar);
        }
    }
}
