/*
 * Client-side singletons that cache server state for several game features: two VIP shops, a war
 * shop, compass pirate searches and battle records, paged world rankings, rebel attacks and
 * wormhole items. Most methods send a named RPC, store the reply in fields, then broadcast an
 * EventCenter event and/or invoke an optional callback. Server push listeners and the per-second
 * TimeManager tick start further refreshes or local updates. Many getters read lists or objects
 * that only a refresh reply fills (such as _sellInfo, _shopInfo, ShopInfo), so they need that
 * reply to have arrived before they are called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VipShopInfo : Singleton<VipShopInfo>
{
    private VShopInfo _shopInfo;        //整数商店数据
    private List<P_VipShopInfo> _sellInfo;   //当前出售商品
    private VShopInfo _shopRMBInfo;     //零钱商店数据
    private List<int> _sellRMBNextInfo; //将要出售数据
    private List<int> _sellRMBInfo;     //当前出售数据
    /// <summary>
    /// Next refresh timestamp of the integer shop, taken from refresh_ts; while it is 0 the
    /// per-second check in OnLoadingFinish never triggers a refresh.
    /// </summary>
    private int ts;

    private int _monthCardTLimit;

    /// <summary>
    /// Shop level before the latest reply, compared by JudgeVipUp with the new level to detect a
    /// level-up.
    /// </summary>
    private int _lastVip;

    /// <summary>
    /// Cached list for the normal shop, built lazily by GetSellItemsInNormalShop and replaced by
    /// RefreshSellItemsInNormalShop.
    /// </summary>
    private List<P_VipShopInfo> _sellItemsDisplayInNormaShop;
    public readonly int MaxBuyCount = 999;

    public int MonthCardLimit { get { return _monthCardTLimit; } }
    public int LastVipLevel { get { return _lastVip; } }

    public override void OnLoadingFinish()
    {
        TimeManager.Instance.TimePassSecond += ts =>
        {
            // The lambda parameter ts hides the field ts. This compares the tick timestamp with
            // the stored refresh_ts and fires once the refresh time has been reached.
            if (this.ts > 0 && ts >= this.ts)
                Refresh();
        };
    }
    //刷新整数商店
    public void Refresh(Action callback = null)
    {
        Rpc.Send<VipShopStatus>("getVipShopInfo", null, (data) =>
         {
             // Captures the old level before _shopInfo is overwritten; on the first load
             // (_shopInfo null) it takes the new level, so JudgeVipUp shows nothing. Example:
             // stored level 3, reply level 4 gives _lastVip 3 and the level-up dialog appears.
             _lastVip = _shopInfo == null ? data.shop_info.shop_level : _shopInfo.shop_level;
             _shopInfo = data.shop_info;
             _sellInfo = data.sell_info;
             ts = _shopInfo.refresh_ts;
             EventCenter.Instance.UpdateVipShop.Broadcast();
             if (callback != null)
                 callback();
             // Runs after the event and the callback, so listeners already see the new level when
             // the dialog opens.
             JudgeVipUp();
         });
    }
    //刷新零钱商店
    public void RefreshRmb(Action callback = null)
    {
        Rpc.Send<VipKrShopStatus>("getVipShopRMBInfo", null, (data) =>
         {
             // Reads the level of the integer shop, which this reply does not change, so after
             // this line _lastVip equals the current integer-shop level.
             _lastVip = _shopInfo == null ? data.shop_info.shop_level : _shopInfo.shop_level;
             _shopRMBInfo = data.shop_info;
             _sellRMBInfo = data.sell_info;
             _sellRMBNextInfo = data.next_info;
             EventCenter.Instance.UpdateVipShop.Broadcast();
             if (callback != null)
                 callback();
         });
    }
    //购买物品
    public void BuyItem(int id, int count, Action callback = null)
    {
        // Accepts only 1 to 999; for example 0 or 1000 shows an alert and sends no request.
        if (count <= 0 || count > MaxBuyCount)
        {
            Alert.Ok(Lang.Get("购买数量不正确"));
            return;
        }
        Rpc.Send<BuyVipShopItem>("buyVipShopItem", Json.ToJsonString(id, count), (data) =>
        {
            // The level is recorded but JudgeVipUp is not called here, so a level change from a
            // purchase only shows a dialog on a later Refresh.
            _lastVip = _shopInfo == null ? data.refresh_info.shop_info.shop_level : _shopInfo.shop_level;
            Uinfo.Instance.AddItem(data.get_info.get_items);
            // Gained items go through AddItem with its defaults, cost items with the second
            // argument false, then the rewards are shown.
            Uinfo.Instance.AddItem(data.get_info.cost_items, false);
            MessageManager.ShowRewards(data.get_info.get_items);
            _shopInfo = data.refresh_info.shop_info;
            _sellInfo = data.refresh_info.sell_info;
            ts = _shopInfo.refresh_ts;
            EventCenter.Instance.BuyShopItem.Broadcast();
            EventCenter.Instance.CloseGoodItemEffect.Broadcast();
            if (callback != null)
                callback();
        });
    }
    //刷新月卡剩余时间
    public void RefreshMonthCard(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<int>("getUserMonthCardInfo", null, (data) =>
        {
            // Stores the server's integer as-is; the callback runs before the UpdateMonthCard
            // broadcast.
            _monthCardTLimit = data;
            if (callback != null)
                callback();
            EventCenter.Instance.UpdateMonthCard.Broadcast();
        });
    }

    /// <summary>
    /// 增加vip商店经验
    /// </summary>
    /// <param name="count">为正数代表增加，负数代表消耗</param>
    public void AddExp(int count)
    {
        // Needs a loaded _shopInfo; the change is local only and the next Refresh reply overwrites
        // it.
        _shopInfo.shop_exp += count;
    }
    //商店信息
    public VShopInfo GetShopInfo()
    {
        return _shopInfo;
    }
    public int GetVipLevel()
    {
        // Returns 0 until the first Refresh reply arrives.
        if (_shopInfo == null)
            return 0;
        else
            return _shopInfo.shop_level;
    }
    public VShopInfo GetRMBShopInfo()
    {
        return _shopRMBInfo;
    }
    public List<int> GetRMBNextInfo()
    {
        // Sorts the stored list ascending in place on every call and returns that same list, not a
        // copy.
        _sellRMBNextInfo.Sort(delegate (int a, int b) { return a - b; });
        return _sellRMBNextInfo;
    }
    public List<int> GetRMBSellInfo()
    {
        _sellRMBInfo.Sort(delegate (int a, int b) { return a - b; });
        return _sellRMBInfo;
    }
    /// <summary>
    /// 在售商品
    /// </summary>
    /// <returns></returns>
    public List<P_VipShopInfo> GetSellInfo()
    {
        return _sellInfo;
    }
    /// <summary>
    /// 获取出售信息实体
    /// </summary>
    /// <param name="itemid"></param>
    /// <returns></returns>
    public P_VipShopInfo GetSellInfo(int itemid, int type = 0)
    {
        // Returns the first entry whose config itemid matches. With type above 0 the entry's type
        // must also match; with type 0 any type passes. Example: two entries for itemid 5 with
        // types 1 and 2 and type 2 asked returns the second. Returns null when nothing matches.
        for (int i = 0; i < _sellInfo.Count; i++)
        {
            var item = _sellInfo[i];
            if (type > 0)
            {
                if (item.type == type && Cfg.VipShop.GetData(item.id).itemid == itemid)
                {
                    return item;
                }
                continue;
            }

            if (Cfg.VipShop.GetData(item.id).itemid == itemid)
            {
                return item;
            }
        }
        return null;
    }

    #region 免费次数

    /// <summary>
    /// 是否有免费商品
    /// </summary>
    /// <returns></returns>
    public bool HasFreeItem()
    {
        // With building 9 inactive the answer is false whatever is on sale.
        if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(9))
            return false;

        for (int i = 0; i < _sellInfo.Count; i++)
        {
            var item = _sellInfo[i];
            // Only the DayFreeOne and DayFree types count as free items.
            if (item.type == (int)VipTypeEnum.DayFreeOne || item.type == (int)VipTypeEnum.DayFree)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// 获取下一次的刷新时间
    /// </summary>
    /// <returns></returns>
    public int GetRefreshTs()
    {
        return ts;
    }
    /// <summary>
    /// 功能开启
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsFuncStart(int id)
    {
        return Singleton<BagInfo>.Instance.GetItemCount(id) > 0;
    }
    /// <summary>
    /// 获取当前vip等级免费时长
    /// </summary>
    /// <returns></returns>
    public long GetCurrentVipBuildFreeTime()
    {
        // Looks up the VIP config's building duration for the current shop level; needs _shopInfo
        // to be loaded.
        return Cfg.Vip.GetBuildingTs(_shopInfo.shop_level);
    }
    /// <summary>
    /// 判断VIP升级
    /// </summary>
    public void JudgeVipUp()
    {
        // Any difference counts, not only an increase.
        if (_lastVip != _shopInfo.shop_level)    //VIP等级提升
        {
            //提示
            DialogManager.Show<_D_VipLevelUp>().OnShow();
        }
    }

    public bool IsSell(int itemId)
    {
        for (int i = 0; i < _sellInfo.Count; i++)
        {
            var item = _sellInfo[i];
            // Matches on sell_itemid, the sold item, whereas IsSellById matches on the config row
            // id.
            if (item.sell_itemid == itemId)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 通过配置表中的ID判断是否在售
    /// </summary>
    /// <param name="tagId"></param>
    /// <returns></returns>
    public bool IsSellById(int tagId)
    {
        for (int i = 0; i < _sellInfo.Count; i++)
        {
            var item = _sellInfo[i];
            if (item.id == tagId)
            {
                return true;
            }
        }
        return false;
    }

    #region 低保VIP商店相关
    public void RefreshSellItemsInNormalShop(List<P_VipShopInfo> curShopInfos)
    {
        _sellItemsDisplayInNormaShop = curShopInfos;
    }
    public List<P_VipShopInfo> GetSellItemsInNormalShop()
    {
        // Built once on first request and reused until RefreshSellItemsInNormalShop replaces it;
        // later Refresh replies do not rebuild it.
        if (_sellItemsDisplayInNormaShop == null)
        {
            // FilterItem runs on _sellInfo itself before the selection is made.
            MallUtils.FilterItem(_sellInfo);
            // The preference key is the user id followed by "useFirst"; when it is absent the
            // default 1 makes isFirst true.
            var isFirst = PlayerPrefs.GetInt(User.Uid.ToString() + "useFirst", 1) == 1;
            _sellItemsDisplayInNormaShop = MallUtils.GetSellItemsInNormalShop(_sellInfo, isFirst);
        }

        return _sellItemsDisplayInNormaShop;
    }

    #endregion

    #region 星星商店

    List<P_StopItem> _sellItemsDisplayInStarShop = new List<P_StopItem>();
    //Refresh 刷新商店内容（时间）并显示
    public void SetSellItemsInStarShop(Action callBack = null)
    {
        // An empty list starts a fetch through MallUtils, which is given SetStarShopSellList to
        // store the result and callBack to report completion. A filled list answers the callback
        // at once with no request.
        if (_sellItemsDisplayInStarShop.Count == 0)
        {
            //开始刷新并保存内容
            MallUtils.InitStarShopSellInfo(new List<P_StopItem>(), callBack, SetStarShopSellList);
        }
        else
        {
            if (callBack != null)
            {
                callBack();
            }
        }
    }
    //进入星星商店时默认直接加载已存储的数据（若没有需要重新获取）
    public List<P_StopItem> GetSellItemsInStarShop()
    {
        return _sellItemsDisplayInStarShop;
    }
    void SetStarShopSellList(List<P_StopItem> list)
    {
        _sellItemsDisplayInStarShop = list;
    }
    /// <summary>
    /// 刷新商店时候从新设置出现的商品列表
    /// </summary>
    /// <param name="list"></param>
    public void RefreshStarShopSellList(List<P_StopItem> list)
    {
        _sellItemsDisplayInStarShop = list;
    }
    /// <summary>
    /// 时间结束的时候清空商品列表
    /// </summary>
    public void ClearStarShopSellList()
    {
        // Clears the list in place, so the next SetSellItemsInStarShop sees Count 0 and fetches
        // again.
        if (_sellItemsDisplayInStarShop != null)
        {
            _sellItemsDisplayInStarShop.Clear();
        }
    }
    #endregion




}

public class VipShopStatus
{
    //vip商店信息
    public VShopInfo shop_info;
    //出售信息
    public List<P_VipShopInfo> sell_info;
}
/// <summary>
/// Reply of getVipShopRMBInfo; unlike the integer shop, both sell lists carry only integer ids.
/// </summary>
public class VipKrShopStatus
{
    //vip商店信息
    public VShopInfo shop_info;
    //当前所有出售信息
    public List<int> sell_info;
    //所有购买过的信息
    public List<int> next_info;
}
/// <summary>
/// Purchase reply: refresh_info carries the refreshed integer-shop state and get_info the items
/// gained and spent.
/// </summary>
public class BuyVipShopItem
{
    public VipShopStatus refresh_info;
    public P_BuyVipShopItem get_info;
}
public class WarShopInfo : Singleton<WarShopInfo>
{
    public readonly int MaxBuyCount = 999;
    public P_WarShopInfo ShopInfo { get; private set; }
    public int WarScore
    {
        // Reads a bag item count at call time and truncates it to int; nothing is cached.
        get { return (int)Singleton<BagInfo>.Instance.GetItemCount(60003); }
    }
    public override void OnLoadingFinish()
    {
        // Each push with opcode 2665 refetches the whole shop with no callback.
        EventCenter.Instance.AddPushListener(2665, (opcode, data) =>
        {
            Refresh(null);
        });
    }
    //刷新商店
    public void Refresh(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_WarShopInfo>("getBattleCoinShopInfo", null, (data) =>
        {
            ShopInfo = data;
            EventCenter.Instance.UpdateWarShop.Broadcast();
            if (callback != null)
                callback();
        });
    }
    /// <summary>
    /// 购买商品
    /// </summary>
    /// <param name="id">商品ID</param>
    /// <param name="num">商品数量</param>
    public void BuyShopItem(int id, int num, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_BuyInWarShop>("buyBattleCoinShopItem", Json.ToJsonString(id, num), data =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_items, data.cost_items);
            // Only item_list is replaced from the purchase reply and other fields keep their old
            // values; ShopInfo must already be loaded by Refresh.
            ShopInfo.shop_info.item_list = data.item_list;
            MessageManager.ShowRewards(data.get_items);
            EventCenter.Instance.UpdateBuyInWarShop.Broadcast();
            if (callback != null)
                callback();
        });
    }
    /// <summary>
    /// 得到需要的沙盘任务信息
    /// </summary>
    /// <param name="id">商品ID</param>
    /// <returns>P_WarShopMission数据</returns>
    public P_WarShopMission GetNeedMission(int id)
    {
        var good = Cfg.WarShop.GetShopItemData(id);
        // A need_mission_id of 0 means no mission is required, so null is returned without a
        // lookup.
        if (good.need_mission_id == 0)
            return null;
        var mis = Cfg.WarShop.GetMissionData(good.need_mission_id);
        // Matches server mission progress to the configured mission by tid; returns null if the
        // server list has no such entry.
        for (int i = 0; i < ShopInfo.shop_mission.Count; i++)
        {
            var item = ShopInfo.shop_mission[i];
            if (item.tid == mis.tid)
            {
                return item;
            }
        }
        return null;
    }
}
public class P_WarShopInfo
{
    public int open;
    public P_NormalWarShopInfo shop_info;
    public List<P_WarShopMission> shop_mission;
}
public class P_NormalWarShopInfo
{
    public long end_ts;
    public int week_get_coin_num;
    public int week_get_coin_max;
    public int lv;
    public List<P_WarShopItem> item_list;
}
public class P_WarShopItem
{
    public int id;
    public int num;
}
public class P_WarShopMission
{
    public int tid;
    public int do_num;
    /// <summary>
    /// Computed from the mission config on each access instead of being sent by the server.
    /// </summary>
    public int need_count { get { return Cfg.WarShop.GetMissionData(tid).need_count; } }
    public bool finished;
}
public class P_BuyInWarShop
{
    public string cost_items;
    public string get_items;
    public List<P_WarShopItem> item_list;
}
public class WorldCompassInfo : Singleton<WorldCompassInfo>
{
    public int MaxWinPirateLv { get { return WorldInfo.Inst.GetWinPritateMaxLv(); } }
    public List<P_PirateRecord> PirateRecords { get; private set; }
    public bool HavePirateReportUnread { get; private set; }
    public int LastSearchPiratePos { get; private set; }

    public override void Begin()
    {
        // Push 2157 only marks records unread and broadcasts; the records themselves load in
        // GetPriateBattleRecord.
        EventCenter.Instance.AddPushListener(2157, (opcode, data) =>
        {
            HavePirateReportUnread = true;
            EventCenter.Instance.PirateRecordReadStatusUpdate.Broadcast();
        });
    }

    public void RefreshUnreadRecord(Action callback)
    {
        Rpc.SendWithTouchBlocking<int>("whetherReadPirateRecord", null, data =>
        {
            // Any positive count from the server counts as unread.
            HavePirateReportUnread = data > 0;
            EventCenter.Instance.PirateRecordReadStatusUpdate.Broadcast();

            if (callback != null)
                callback();
        });
    }

    public void SearchPirate(BaseType baseType, int landType, int pirateLv, Action<int> callback)
    {
        // The first argument is 10001 for MainBase and 10004 for any other base type, followed by
        // level and land type.
        Rpc.SendWithTouchBlocking<P_SearchPirate>("mapCompassSearch", Json.ToJsonString(baseType == BaseType.MainBase ? 10001 : 10004, pirateLv, landType), data =>
        {
            // A castle_id of 0 means nothing was found: an alert is shown, the callback is skipped
            // and LastSearchPiratePos keeps its previous value.
            if (data.castle_id == 0)
            {
                Alert.Ok(Lang.Get("区域内搜寻不到{0}级的{1}", pirateLv, Cfg.Compass.GetName(landType)));
                return;
            }
            LastSearchPiratePos = data.castle_id;
            if (callback != null)
                callback(data.castle_id);
        });
    }
    public void GetPriateBattleRecord(Action<List<P_PirateRecord>> callback)
    {
        Rpc.SendWithTouchBlocking<List<P_PirateRecord>>("getPirateBattleRecord", null, data =>
        {
            PirateRecords = data;
            // Fetching the list counts as reading it, so the unread flag clears and listeners are
            // told.
            HavePirateReportUnread = false;
            EventCenter.Instance.PirateRecordReadStatusUpdate.Broadcast();
            if (callback != null)
                callback(data);
        });
    }
    /// <summary>
    /// 获取详细战报
    /// </summary>
    /// <param name="id">id</param>
    /// <param name="callback"></param>
    public void GetRecordDetail(int id, Action<P_MailDetail> callback)
    {
        // Lookup works on the cached list from GetPriateBattleRecord; an id not in that list, or a
        // list never loaded, answers null with no request.
        if (PirateRecords == null)
            PirateRecords = new List<P_PirateRecord>();
        P_PirateRecord record = null;
        for (int i = 0; i < PirateRecords.Count; i++)
        {
            if (PirateRecords[i].report_id == id)
            {
                record = PirateRecords[i];
                break;
            }
        }
        if (record == null)
        {
            if (callback != null)
                callback(null);
            return;
        }
        // A detail fetched earlier is reused, so each report is requested at most once while it
        // stays in the list.
        if (record.detail != null)
        {
            if (callback != null)
                callback(record.detail);
            return;
        }
        Rpc.SendWithTouchBlocking<P_MailDetail>("getPirateRecordDetail", Json.ToJsonString(id), data =>
        {
            // The mail type is picked from the result: 350 when win is above 0, otherwise 360.
            if (data.win > 0)
                data.mtype = 350;
            else
                data.mtype = 360;
            record.detail = data;
            if (callback != null)
                callback(data);
        });
    }
}
public class P_SearchPirate
{
    public int castle_id;
}
public class P_PirateRecord
{
    public int lv;
    public int cost_energy;
    public int report_id;
    public int atk_loss_hp;
    public string get_item;
    public int win;
    public P_MailDetail detail;
}
public class WorldRankInfo : Singleton<WorldRankInfo>
{
    public readonly int CountPerPage = 13;
    public readonly int ShowPageCount = 3;

    /// <summary>
    /// Each list gathers pages in order as they load; Clear empties them.
    /// </summary>
    public P_BaseRankList UniverseRankList { get; set; }
    public P_BaseRankList GalaxyRankList { get; set; }
    public P_BaseRankList LeagueRankList { get; set; }

    /// <summary>
    /// Highest page loaded per list; any page at or below it reports true with no request. Example:
    /// after pages 1 and 2 loaded, asking for page 2 answers true at once.
    /// </summary>
    int LoadedUniversePage;
    int LoadedGalaxyPage;
    int LoadedLeaguePage;

    /// <summary>
    /// Set when a page request fails, which is treated as having reached the last page; later
    /// requests for new pages answer false until Clear.
    /// </summary>
    bool _getAllUniversePage;
    bool _getAllGalaxyPage;
    bool _getAllLeaguePage;

    public void Refresh(Action callback)
    {
        // Loads page 1 of all three lists one after another, and the callback runs after the third
        // whatever the results. Pages already loaded are answered from cache, so Clear is needed
        // first to refetch.
        GetUniverseRank(1, (bool1) =>
        {
            GetGalaxyRank(1, (bool2) =>
            {
                GetLeagueRank(1, (bool3) =>
                {
                    if (callback != null)
                        callback();
                });
            });
        });
    }

    public void GetUniverseRank(int page, Action<bool> callback)
    {
        // A page of 0 or below returns without invoking the callback.
        if (page <= 0)
            return;

        if (page <= LoadedUniversePage)
        {
            if (callback != null)
                callback(true);

            return;
        }

        if (_getAllUniversePage)
        {
            if (callback != null)
                callback(false);

            return;
        }

        // Unlike the other two lists, this request uses Rpc.Send rather than
        // SendWithTouchBlocking.
        Rpc.Send<P_BaseRankList>("getServerRankByPage", Json.ToJsonString(page), data =>
        {
            LoadedUniversePage = page;

            if (UniverseRankList == null)
                UniverseRankList = new P_BaseRankList();

            // The callback gets the result of Add rather than plain true, so a reply that Add
            // rejects reports false.
            var loadSuccess = UniverseRankList.Add(page, data);

            if (callback != null)
                callback(loadSuccess);
        }, errorMsg =>
        {
            // Marks the end of the list without changing pages already loaded.
            _getAllUniversePage = true;

            if (callback != null)
                callback(false);
        });
    }

    public void GetGalaxyRank(int page, Action<bool> callback)
    {
        if (page <= 0)
            return;

        if (page <= LoadedGalaxyPage)
        {
            if (callback != null)
                callback(true);

            return;
        }

        if (_getAllGalaxyPage)
        {
            if (callback != null)
                callback(false);

            return;
        }

        Rpc.SendWithTouchBlocking<P_BaseRankList>("getWorldPosRankByPage", Json.ToJsonString(page), data =>
        {
            LoadedGalaxyPage = page;

            if (GalaxyRankList == null)
                GalaxyRankList = new P_BaseRankList();

            var loadSuccess = GalaxyRankList.Add(page, data);

            if (callback != null)
                callback(loadSuccess);
        }, errorMsg =>
        {
            _getAllGalaxyPage = true;

            if (callback != null)
                callback(false);
        });
    }

    public void GetLeagueRank(int page, Action<bool> callback)
    {
        if (page <= 0)
            return;

        if (page <= LoadedLeaguePage)
        {
            if (callback != null)
                callback(true);

            return;
        }

        if (_getAllLeaguePage)
        {
            if (callback != null)
                callback(false);

            return;
        }

        Rpc.SendWithTouchBlocking<P_BaseRankList>("getLeagueRanks", Json.ToJsonString(page), data =>
        {
            LoadedLeaguePage = page;

            if (LeagueRankList == null)
                LeagueRankList = new P_BaseRankList();

            var loadSuccess = LeagueRankList.Add(page, data);

            if (callback != null)
                callback(loadSuccess);
        }, errorMsg =>
        {
            // On failure the league list is emptied and its page count reset to 0 as well, so
            // after this even page 1 answers false until Clear.
            if (LeagueRankList == null)
                LeagueRankList = new P_BaseRankList();
            else
                LeagueRankList.Clear();
            LoadedLeaguePage = 0;
            _getAllLeaguePage = true;
            if (callback != null)
                callback(false);
        });
    }

    /// <summary>
    /// Resets all three lists, counters and end flags, so the next Refresh or page request goes to
    /// the server again.
    /// </summary>
    public void Clear()
    {
        if (UniverseRankList != null)
            UniverseRankList.Clear();

        if (GalaxyRankList != null)
            GalaxyRankList.Clear();

        if (LeagueRankList != null)
            LeagueRankList.Clear();

        LoadedUniversePage = LoadedGalaxyPage = LoadedLeaguePage = 0;

        _getAllUniversePage = _getAllGalaxyPage = _getAllLeaguePage = false;
    }
}
public class WorldRebelInfo : Singleton<WorldRebelInfo>
{
    public void GetWorldRebelInfo(int planetId, Action<P_RebelInfo> callback)
    {
        Rpc.SendWithTouchBlocking<P_RebelInfo>("getPursuedRebelInfo", Json.ToJsonString(planetId), data =>
        {
            if (callback != null)
                callback(data);
        });
    }
    public void AtkWildRebel(P_WorldUnitInfo planetInfo, string fleetList, Action callback, Action<string> errorAc)
    {
        // The request carries the planet id, the fleet list and the planet's land type.
        Rpc.SendWithTouchBlocking<P_None>("atkPursuedRebel", Json.ToJsonString(planetInfo.planet_id, fleetList, planetInfo.land_type), data =>
        {
            if (callback != null)
                callback();
        }, (string error) =>
        {
            // The error text is forwarded as-is; errorAc is called without a null check, so
            // callers must pass one.
            errorAc(error);
        });
    }
}
public class P_RebelInfo
{
    public string show_skills;
    public int hp;
    public int hp_max;
    public long end_ts;
    public int uid;
}
public class WormHoleInfo : Singleton<WormHoleInfo>
{
    public List<WormHoleUseItemInfo> WormHoleList { get { return _wormholeInfo; } }
    //当前虫洞等级
    public int WormHoleLevel
    {
        get
        {
            var allCount = 0;
            for (int i = 0; i < WormHoleLevelTech.Count; i++)
            {
                if (Singleton<TechInfo>.Instance.HasFinished(WormHoleLevelTech[i]))
                    allCount++;
            }

            return allCount;
        }
    }

    /// <summary>
    /// One entry per wormhole item; a castle_id other than 0 marks an active wormhole on that
    /// planet.
    /// </summary>
    private List<WormHoleUseItemInfo> _wormholeInfo = new List<WormHoleUseItemInfo>();
    public readonly List<int> WormHoleLevelTech = new List<int> { 3040001, 3041001, 3041002 };

    public void RefreshWormInfo(Action call = null)
    {
        Rpc.SendWithTouchBlocking<List<WormHoleUseItemInfo>>("getWormHoleInfo", null, (List<WormHoleUseItemInfo> data) =>
        {
            // A null reply becomes an empty list, so the Count loops elsewhere keep working.
            _wormholeInfo = data != null ? data : new List<WormHoleUseItemInfo>(0);
            foreach (var worminfo in _wormholeInfo)
            {
                // Fixes IsInCold from the server time at the moment the reply lands; it does not
                // change afterwards until SetCold is called again.
                worminfo.SetCold();
            }
            if (call != null)
                call();
        });
    }

    public override void Begin()
    {
        EventCenter.Instance.AddPushListener((int)PushOpcode.refreshWormHole, (code, data) =>      //虫洞状态变化刷新
        {
            // Planets of the current wormholes are redrawn before the refetch, so planets whose
            // wormhole is gone in the new list are refreshed too.
            var wormLen = _wormholeInfo.Count;
            for (int i = 0; i < wormLen; i++)
            {
                WorldConfig.WorldController.RefreshOnePlanet(_wormholeInfo[i].castle_id);
            }

            RefreshWormInfo(() =>
            {
                EventCenter.Instance.RefreshWormHole.Broadcast();
            });
        });
        // This per-second handler is the one End removes.
        TimeManager.Instance.TimePassSecond += RefreshTime;

        EventCenter.Instance.Harvest.AddListener((type, data) =>
        {
            if (type == ProduceType.Tech && data.pid == 3040001 || data.pid == 3041001 || data.pid == 3042001 || data.pid == 3041002)
            {
                RefreshWormInfo();
            }
        });
    }

    public override void End()
    {
        base.End();
        TimeManager.Instance.TimePassSecond -= RefreshTime;
    }

    private void RefreshTime(long ts)
    {
        var wormCnt = _wormholeInfo.Count;
        for (int i = 0; i < wormCnt; i++)
        {
            var wormInfo = _wormholeInfo[i];
            // An expired wormhole has castle_id set to 0 locally, so it fires once; the old planet
            // id is kept so the map can redraw that planet.
            if (wormInfo.castle_id != 0 && wormInfo.end_ts < ts)
            {
                var oldPid = wormInfo.castle_id;
                wormInfo.castle_id = 0;
                EventCenter.Instance.RefreshWormHole.Broadcast();

                WorldConfig.WorldController.RefreshOnePlanet(oldPid);
            }
            // Cooldown end is signalled per item id so the matching card can update.
            if (wormInfo.IsInCold && wormInfo.cd < ts)
            {
                EventCenter.Instance.RefreshWormHoleCard.Broadcast(wormInfo.id);
            }
        }
    }

    /// <summary>
    /// True if any item currently has an active wormhole.
    /// </summary>
    public bool CheckExistWormHoleNow()
    {
        var wormCnt = _wormholeInfo.Count;
        for (int i = 0; i < wormCnt; i++)
        {
            if (_wormholeInfo[i].castle_id != 0)
                return true;
        }

        return false;
    }

    public bool CheckCanCreateWormHole(int planetId)
    {
        // Checks run in order: the center area is refused, then an area that already has a
        // wormhole, then the DeadStar moon's area, then no item off cooldown. True only if every
        // check passes.
        var targetAreaIndex = WorldPositionCul.GetAreaIndex(planetId);

        if (targetAreaIndex == WorldConfig.CENTER_AREA_INDEX)
            return false;

        if (CheckExistWormHoleThisArea(planetId))
            return false;

        if (WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.GetMoonPlanetID(BaseType.DeadStar)) == targetAreaIndex)        //离星不可创建虫洞
            return false;

        if (!CheckCanUseWormHoleItem())
            return false;

        return true;
    }

    public bool CheckCanUseWormHoleItem()
    {
        var wormCnt = _wormholeInfo.Count;
        for (int i = 0; i < wormCnt; i++)
        {
            // At least one item with cd before the current server time is enough.
            if (_wormholeInfo[i].cd < TimeManager.ServerTimestamp)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckHasInCold()
    {
        var wormCnt = _wormholeInfo.Count;
        for (int i = 0; i < wormCnt; i++)
        {
            // An item with cd equal to the current server time counts as cooling here, matching
            // SetCold.
            if (_wormholeInfo[i].cd >= TimeManager.ServerTimestamp)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckExistWormHoleThisArea(int id, int type = 1)
    {
        // With type 1 the id is a planet id and is converted to its area index; any other type
        // takes id as an area index already.
        var targetAreaIndex = type == 1 ? WorldPositionCul.GetAreaIndex(id) : id;
        var wormCnt = _wormholeInfo.Count;
        for (int i = 0; i < wormCnt; i++)
        {
            var wormInfo = _wormholeInfo[i];
            if (wormInfo.castle_id != 0 && WorldPositionCul.GetAreaIndex(wormInfo.castle_id) == targetAreaIndex)
                return true;
        }

        return false;
    }

    public bool CheckIsWormHolePid(int pid)
    {
        foreach (var wormInfo in _wormholeInfo)
        {
            if (wormInfo.castle_id == pid)
                return true;
        }

        return false;
    }

    public int GetWormHolePlanetId(int targetPid)
    {
        var targetAreaIndex = WorldPositionCul.GetAreaIndex(targetPid);
        return GetWormHolePlanetIdByAreaIndex(targetAreaIndex);
    }

    /// <summary>
    /// Returns the planet of the first active wormhole in the area, or 0 if there is none.
    /// </summary>
    public int GetWormHolePlanetIdByAreaIndex(int areaIndex)
    {
        var wormCnt = _wormholeInfo.Count;
        for (int i = 0; i < wormCnt; i++)
        {
            var wormInfo = _wormholeInfo[i];
            if (wormInfo.castle_id != 0 && WorldPositionCul.GetAreaIndex(wormInfo.castle_id) == areaIndex)
                return wormInfo.castle_id;
        }

        return 0;
    }

    public void CreateOneWormHole(int areaIndex)
    {
        var useId = 0;
        // The loop does not break, so the last item off cooldown in list order is used.
        foreach (var wormInfo in _wormholeInfo)
        {
            if (wormInfo.cd < TimeManager.ServerTimestamp)      //找到一个可以使用的道具
                useId = wormInfo.id;
        }

        // Throws when no item is usable, so callers need CheckCanUseWormHoleItem or
        // CheckCanCreateWormHole to pass first.
        if (useId <= 0)
            throw new Exception("not have worm hole item can use");

        Rpc.SendWithTouchBlocking<List<WormHoleUseItemInfo>>("generateWormHole", Json.ToJsonString(areaIndex, useId), (List<WormHoleUseItemInfo> data) =>
        {
            // The reply replaces the list directly with no null substitute, then cooldown flags
            // are recomputed before the new planet is located.
            _wormholeInfo = data;
            foreach (var worminfo in _wormholeInfo)
            {
                worminfo.SetCold();
            }
            var pid = GetNewCreatedWormHolePid();
            EventCenter.Instance.RefreshWormHoleCard.Broadcast(useId);
            WorldConfig.WorldController.DoCreateWormHole(pid);
        });
    }

    /// <summary>
    /// Scans entries with a castle_id other than 0 to pick the planet of the wormhole just made,
    /// comparing each with the cd of the entry before it; it is called only after a
    /// generateWormHole reply and throws when no entry is active.
    /// </summary>
    private int GetNewCreatedWormHolePid()
    {
        var wormCnt = _wormholeInfo.Count;
        var findWorm = 0;
        for (int i = 0; i < wormCnt; i++)
        {
            var wormInfo = _wormholeInfo[i];
            if (wormInfo.castle_id != 0)         //虫洞已经被创建
            {
                if (findWorm == 0)
                    findWorm = wormInfo.castle_id;
                else
                {
                    findWorm = _wormholeInfo[i - 1].cd > wormInfo.cd ? findWorm : wormInfo.castle_id;
                }
            }
        }

        if (findWorm <= 0)
            throw new Exception(string.Format("error pid {0}", findWorm));

        return findWorm;
    }

    /// <summary>
    /// Counts items with cd strictly before the current server time.
    /// </summary>
    public int GetCanUseCount()
    {
        var wormCnt = _wormholeInfo.Count;
        var count = 0;
        for (int i = 0; i < wormCnt; i++)
        {
            if (_wormholeInfo[i].cd < TimeManager.ServerTimestamp)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns the earliest cd still in the future, or 0 when none is cooling. Example: cds of
    /// now+60 and now+30 give now+30. An item with cd exactly equal to now is not included.
    /// </summary>
    public long GetEndTs()
    {
        var wormCnt = _wormholeInfo.Count;
        var endTs = (long)0;
        for (int i = 0; i < wormCnt; i++)
        {
            var wormInfo = _wormholeInfo[i];
            if (wormInfo.cd > TimeManager.ServerTimestamp)
            {
                if (endTs == 0)
                    endTs = wormInfo.cd;
                else if (endTs > wormInfo.cd)
                    endTs = wormInfo.cd;
            }
        }

        return endTs;
    }
}
/// <summary>
/// Per-item wormhole state from the server: cd is the timestamp when the item is usable again,
/// end_ts when its wormhole expires, castle_id the planet of the active wormhole or 0.
/// </summary>
public class WormHoleUseItemInfo
{
    public int id;
    public long cd;
    public long end_ts;
    public int castle_id;

    public bool IsInCold { get; private set; }

    public void SetCold()
    {
        // Snapshot only: true while cd has not passed the current server time.
        IsInCold = cd >= TimeManager.ServerTimestamp;
    }
}
