/*
 * Keeps a client-side copy of the ship part shop and exchanges it with the server. Each server
 * call goes through Rpc.SendWithTouchBlocking. Its response replaces _shipPartInfo or its sell
 * list, rebuilds _partDict through InitParts, applies item changes to Uinfo and broadcasts
 * ShipPartShopUpdate so listeners can redraw. RefreshShipPartShopInfo also schedules RefreshInfo
 * with UpdateManager at next_refresh_ts, so the cache follows the server's refresh cycle. Methods
 * that read _shipPartInfo have no null check, so a refresh must have completed before they are
 * called.
 */
using LitJson;
using System;
using System.Collections.Generic;

public class ShipPartShopInfo : Singleton<ShipPartShopInfo>
{

    /// <summary>
    /// Index i holds the level-i thresholds that GetShipPartsLv checks through num. Levels run from
    /// 0 to 3, and the array is returned as is by GetShipPartsLvArray.
    /// </summary>
    private PartsShopLv[] _shopLv = new PartsShopLv[]
    {
        new PartsShopLv(){num=3,qua=4},
        new PartsShopLv(){num=9,qua=4},
        new PartsShopLv(){num=12,qua=5},
        new PartsShopLv(){num=15,qua=6},
    };

    private P_ShipPartInfo _shipPartInfo; //部件商店整体信息

    /// <summary>
    /// Key 0 holds every part id on sale. Each other key is a ship type from Cfg.Ship.GetShipType,
    /// holding that type's part ids. Lists hold no duplicates and are rebuilt from scratch by
    /// InitParts.
    /// </summary>
    private Dictionary<int, List<int>> _partDict = new Dictionary<int, List<int>>(); //出售列表，按类型分类
    /// <summary>
    /// True while a second request made by RefreshShipPartShopInfo is outstanding, or was answered
    /// again with a past refresh time. It is reset to false by the next response that takes the
    /// normal path. IsFresh exposes it.
    /// </summary>
    private bool _reGetInfo;

    /// <summary>
    /// 刷新商店信息
    /// </summary>
    /// <param name="ac"></param>
    public void RefreshShipPartShopInfo(Action ac = null)
    {
        Rpc.SendWithTouchBlocking<P_ShipPartInfo>("getShipPartShopInfo", null, (P_ShipPartInfo data) =>
        {
            _shipPartInfo = data;
            InitParts();
            //刷新时间到了没开商店，再请求一次服务器刷新信息
            if (_shipPartInfo.next_refresh_ts <= TimeManager.ServerTimestamp && !_reGetInfo) //开商店了没
            {
                // The server reported a refresh time that has already passed, so ask once more
                // with the same callback. The flag set next makes a later response that still
                // shows a past time take the else branch instead of looping.
                RefreshShipPartShopInfo(ac);
                _reGetInfo = true;
            }
            else
            {
                _reGetInfo = false;
                EventCenter.Instance.ShipPartShopUpdate.Broadcast();
                        //注册定时事件到下一次刷新时间
                        if (_shipPartInfo.next_refresh_ts > TimeManager.ServerTimestamp)
                        {
                            // The check keeps repeated refreshes from stacking several timers on
                            // the same timestamp. Only a future next_refresh_ts is scheduled,
                            // because a past one would fire immediately.
                            if (!UpdateManager.Instance.ContainEvent(_shipPartInfo.next_refresh_ts, RefreshInfo))
                            {
                                UpdateManager.Instance.AddEvent(_shipPartInfo.next_refresh_ts, RefreshInfo);
                            }
                        }
                        if (ac != null)
                {
                    ac();
                }
            }
        });
    }
    /// <summary>
    /// 利润刷新商店部件
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="ac"></param>
    public void ForcerefreshShipPartShop(int itemId, Action ac = null)
    {
        // The server returns the new sell list and a cost string. The cost goes to Uinfo.AddItem
        // as the player's resource change, so its sign is decided by the server.
        Rpc.SendWithTouchBlocking<P_ShipPartInfoRefresh>("forceRefreshShipPartShop", Json.ToJsonString(new object[] { itemId }), (P_ShipPartInfoRefresh data) =>
        {
            //刷新该条目
            _shipPartInfo.sell_info = data.sell_info;
            //刷新部件列表
            InitParts();
                    Uinfo.Instance.AddItem(data.cost, false, false);
            EventCenter.Instance.ShipPartShopUpdate.Broadcast();
            if (ac != null)
            {
                ac();
            }
        }
                );
    }

    /// <summary>
    /// 请求购买
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ac"></param>
    public void BuyShipPart(int id, Action ac = null)
    {
        // The response carries both the bought items (get) and the price (cost). They are applied
        // to Uinfo together, and get is shown as a reward popup.
        Rpc.SendWithTouchBlocking<P_ShipPartInfoRefresh>("buyShipPart", Json.ToJsonString(new object[] { id }), (P_ShipPartInfoRefresh data) =>
        {
            //刷新该条目
            _shipPartInfo.sell_info = data.sell_info;
            //刷新部件列表
            InitParts();
                    Uinfo.Instance.AddAndReduceItem(data.get, data.cost, false, false);
            //抛出获得提示
            MessageManager.ShowRewards(data.get);
            EventCenter.Instance.ShipPartShopUpdate.Broadcast();
            if (ac != null)
            {
                ac();
            }
        }
                );
    }

    /// <summary>
    /// 刷新时间到
    /// </summary>
    private void RefreshInfo()
    {
        RefreshShipPartShopInfo(null);
    }

    /// <summary>
    /// 获得商店基础信息
    /// </summary>
    /// <returns></returns>
    public P_ShipPartInfo GetShipPartShopInfo()
    {
        return _shipPartInfo;
    }
    /// <summary>
    /// 获得全部出售的部件
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, List<int>> GetPartDict()
    {
        return _partDict;
    }
    /// <summary>
    /// 检测心愿单是否失效，如果失效描述返回true
    /// </summary>
    /// <returns></returns>
    public bool IsWishInvalid()
    {
        // A wish_id of 0 or below means no wish is set, so nothing is checked.
        if (_shipPartInfo.wish_info.wish_id > 0)
        {
            int shipId = 0;
            // If the wish item has no ship mapping, shipId stays 0 and FindShip decides the
            // outcome.
            Cfg.Ship.ItemRefShip.TryGetValue(_shipPartInfo.wish_info.wish_id, out shipId);
            P_ShipInfo shipInfo = ShipYardInfo.Instance.FindShip(shipId);
            if (shipInfo != null && !shipInfo.CanReform())
            {
                // Clears the wish with autoRemove set, so no success or failure message is shown.
                // That call refreshes the shop info again when the server answers.
                SetShipPartShopWish(0, true);
                return true;
            }
        }
                return false;
    }

    /// <summary>
    /// 获得当前最佳出售等级
    /// </summary>
    public int GetShipPartsLv()
    {
        int n4 = 0;
        int n5 = 0;
        int n6 = 0;
        List<P_ShipInfo> list = ShipYardInfo.Instance.AllShips;
        // The counters are cumulative. A quality-6 ship counts toward n4, n5 and n6, and a
        // quality-5 ship toward n4 and n5. For example, 4 ships of quality 6 and 10 of quality 5
        // give n6=4, n5=14 and n4=14.
        int i = 0, n = list.Count;
        while (i < n)
        {
            int qua = Cfg.Ship.GetShipQua(list[i].ship_id);
            if (qua >= 6)
            {
                n4++;
                n5++;
                n6++;
            }
            else if (qua >= 5)
            {
                n4++;
                n5++;
            }
            else if (qua >= 4)
            {
                n4++;
            }
            i++;
        }
        // Levels are tried from highest to lowest. With the counts above, n6=4 is below 15, but
        // n5=14 reaches 12, so level 2 is returned.
        if (n6 >= _shopLv[3].num)
        {
            return 3;
        }
        else if (n5 >= _shopLv[2].num)
        {
            return 2;
        }
        else if (n4 >= _shopLv[1].num)
        {
            return 1;
        }
        else if (n4 >= _shopLv[0].num && SpecialShipInfo.Instance.IsSpOpened())
        {
            // Level 0 needs the same kind of count as level 1, with the lower threshold, plus
            // SpecialShipInfo reporting open.
            return 0;
            //只有红船及其以上才会有筛选的结果。
        }
        else
        {
            //-1层级代表未开启（类似于没星图）
            return -1;
        }
    }

    /// <summary>
    /// 获得指定等级里的可出售船
    /// </summary>
    /// <returns></returns>
    public List<int> GetShipListByLv()
    {
        List<int> all = new List<int>();

        List<P_ShipInfo> list = ShipYardInfo.Instance.AllShips;
        int i = 0, n = list.Count;
        int typ;
        while (i < n)
        {
            if (!Cfg.Ship.IsUniqueShip(list[i].ship_id))
            {
                typ = Cfg.Ship.GetShipQua(list[i].ship_id);
                // Only non-unique, reformable ships qualify. The quality pair depends on the
                // server's shop_lv: 1 takes 3 or 4, 2 takes 4 or 5, 3 takes 5 or 6, and any other
                // level adds nothing. The same ship_id can be added more than once if the yard
                // holds several such ships. InitParts removes the duplicates.
                if (list[i].CanReform())
                {
                    if (_shipPartInfo.shop_lv == 1)
                    {
                        if (typ == 3 || typ == 4)
                        {
                            all.Add(list[i].ship_id);
                        }
                    }
                    else if (_shipPartInfo.shop_lv == 2)
                    {
                        if (typ == 4 || typ == 5)
                        {
                            all.Add(list[i].ship_id);
                        }
                    }
                    else if (_shipPartInfo.shop_lv == 3)
                    {
                        if (typ == 6 || typ == 5)
                        {
                            all.Add(list[i].ship_id);
                        }
                    }
                }
            }
                    i++;
        }
        //如果还有希望的船，添加进去
        if (_shipPartInfo.wish_info.wish_id > 0)
        {
            int shipId = 0;
            Cfg.Ship.ItemRefShip.TryGetValue(_shipPartInfo.wish_info.wish_id, out shipId);
            // The wish ship is added even if it fails the reform or quality filters, unless it is
            // unmapped (0) or already listed.
            if (shipId != 0 && !all.Contains(shipId))
            {
                all.Add(shipId);
            }
        }
                return all;
    }
    /// <summary>
    /// 获得玩家商店等级条件信息
    /// </summary>
    /// <returns></returns>
    public PartsShopLv[] GetShipPartsLvArray()
    {
        return _shopLv;
    }
    /// <summary>
    /// 设置心愿单
    /// </summary>
    /// <param name="itemid"></param>
    /// <param name="callback"></param>
    public void SetShipPartShopWish(int itemid, bool autoRemove, Action callback = null)
    {
        // An itemid of 0 is how IsWishInvalid clears the wish. autoRemove only silences the result
        // message.
        Rpc.SendWithTouchBlocking("setShipPartShopWish", Json.ToJsonString(new object[] { itemid }), (JsonData data) =>
        {
            if (!autoRemove)
            {
                // The server answers with an array whose first element is 1 on success.
                if ((int)data[0] != 1)
                {
                    MessageManager.Show("设置心愿单失败！");
                }
                else
                {
                    MessageManager.Show("成功设置心愿单！");
                }
            }
                    // The shop is refreshed whether the server accepted the wish or not, so
                    // wish_info always comes from the server.
                    RefreshInfo();
            if (callback != null)
            {
                callback();
            }
        }
                );
    }
    /// <summary>
    /// 判断外部条目是否为心愿单
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public bool IsWish(int itemId)
    {
        // With no wish set, wish_id is 0, so IsWish(0) returns true.
        return _shipPartInfo.wish_info.wish_id == itemId;
    }
    /// <summary>
    /// 是否属于本地储存的出售船只列表（用于timer处更新页面）
    /// </summary>
    /// <returns></returns>
    public bool IsFresh()
    {
        return _reGetInfo;
    }
    /// <summary>
    /// 获得指定类型下部件的id
    /// </summary>
    /// <param name="type">2,3,4,9（0为全部出售的）</param>
    /// <returns></returns>
    public List<int> GetPartListByType(int type)
    {
        if (_partDict.ContainsKey(type))
        {
            // This returns the cached list itself, which InitParts clears and refills, so callers
            // see later rebuilds. An unknown type gets a fresh empty list instead.
            return _partDict[type];
        }
                return new List<int>();
    }
    /// <summary>
    /// 初始化商店内生产出来的部件列表
    /// </summary>
    private void InitParts()
    {
        // The dictionary is fully rebuilt, so types that no longer have ships disappear. Key 0 is
        // created first because every part is also added to it.
        _partDict.Clear();
        _partDict.Add(0, new List<int>());
        List<int> shipIds = GetShipListByLv();
        // The walk goes from the end of the ship list, so each list comes out in reverse ship
        // order. For example, ships [A: type 2, part 501; B: type 3, part 502] give {0:[502,501],
        // 3:[502], 2:[501]}.
        for (int i = shipIds.Count - 1; i >= 0; i--)
        {
            int shipPartId = Cfg.Ship.GetPlayerShipData(shipIds[i]).itemid;
            int type = Cfg.Ship.GetShipType(shipIds[i]);
            if (_partDict.ContainsKey(type))
            {

                if (!_partDict[type].Contains(shipPartId))
                {
                    _partDict[type].Add(shipPartId);
                }
            }
            else
            {
                List<int> list = new List<int>();
                list.Add(shipPartId);
                _partDict.Add(type, list);
            }
            // The Contains checks here and above drop the duplicate ship ids that GetShipListByLv
            // can return.
            if (!_partDict[0].Contains(shipPartId))
            {
                _partDict[0].Add(shipPartId);
            }
        }
    }
    /// <summary>
    /// 获得现有溢出机制库存
    /// </summary>
    /// <param name="callback"></param>
    public void GetShipPartOverShipItem(Action<List<P_OverflowExtraItem>> callback)
    {
        // No state is kept. The server's list is handed straight to the callback, which is skipped
        // when it is null.
        Rpc.SendWithTouchBlocking<List<P_OverflowExtraItem>>("getShipPartOverShipItem", null, (List<P_OverflowExtraItem> data) =>
        {
            if (callback != null)
            {
                callback(data);
            }
        }
                );

    }
    /// <summary>
    /// 对溢出建造部件进行转换
    /// </summary>
    /// <param name="callback"></param>
    public void OverflowPartConvert(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_OverflowConvert>("shipPartShopItemConvertToCoin", null, (P_OverflowConvert data) =>
        {
            // Applies and shows the reward first, then applies the cost string. The callback runs
            // only after both changes reach Uinfo.
            Uinfo.Instance.AddItemAndShow(data.get_reward);
                    Uinfo.Instance.AddItem(data.cost, false, false);
                    if (callback != null)
            {
                callback();
            }
        }
                );
    }

}
/// <summary>
/// 部件商店基础信息
/// </summary>
public class P_ShipPartInfo
{
    /// <summary>
    /// 1开启中，2需要舰种开启，3需要转换开启
    /// </summary>
    public int open;
    /// <summary>
    /// 下次刷新商店时间
    /// </summary>
    public long next_refresh_ts;
    /// <summary>
    /// 商店等级
    /// </summary>
    public int shop_lv;
    /// <summary>
    /// 银币数量信息
    /// </summary>
    public int coin_num;
    /// <summary>
    /// 出售列表
    /// </summary>
    public List<P_ShipPartItem> sell_info;
    /// <summary>
    /// 心愿单
    /// </summary>
    public P_ShipPartWish wish_info;
}
/// <summary>
/// 心愿列表
/// </summary>
public class P_ShipPartWish
{
    /// <summary>
    /// 船id
    /// </summary>
    public int wish_id;
    /// <summary>
    /// 1收购中（可以刷新），2收购成功，3刷新未中
    /// </summary>
    public bool status;
}
/// <summary>
/// 刷新后的数据结构
/// </summary>
class P_ShipPartInfoRefresh
{
    public long next_refresh_ts;
    public List<P_ShipPartItem> sell_info;
    /// <summary>
    /// cost and get are item strings in the format that Uinfo.AddItem and AddAndReduceItem read.
    /// </summary>
    public string cost;
    public string get;
}
/// <summary>
/// 出售列表
/// </summary>
public class P_ShipPartItem
{
    /// <summary>
    /// 道具id
    /// </summary>
    public int id;
    /// <summary>
    /// 出售价格
    /// </summary>
    public string sell;
    /// <summary>
    /// 收购价格
    /// </summary>
    public string cost;
    /// <summary>
    /// -1包裹满，0未收购，1收购中,2收购成功，3收购失败
    /// </summary>
    public int status;
}
/// <summary>
/// 商店等级条件
/// </summary>
public class PartsShopLv
{
    /// <summary>
    /// 需要船的数量
    /// </summary>
    public int num;
    /// <summary>
    /// 品质阶级
    /// </summary>
    public int qua;
}
/// <summary>
/// 溢出建造部件转换
/// </summary>
public class P_OverflowConvert
{
    /// <summary>
    /// 转换的资源数量
    /// </summary>
    public string cost;
    /// <summary>
    /// 获得的资源收益
    /// </summary>
    public string get_reward;
}
