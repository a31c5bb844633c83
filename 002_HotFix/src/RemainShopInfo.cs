/*
 * Keeps the client copy of the relic shop and relic draw state, which is replaced wholesale by
 * each server reply. Fetching, manual shop refresh and buying each send an RPC, store the returned
 * P_RemainShopInfo in Info and broadcast RemainsShopChange. Fetching and buying also schedule a
 * re-fetch for when the draw pool ends. They also compare the shop type and draw display id with
 * baselines saved per user in PlayerPrefs, and broadcast RemainsShopPeriodChange when either one
 * has moved. The UI getters and red-point checks read Info directly, so they depend on at least
 * one fetch having completed.
 */
using System;
using LitJson;

// 遗物商店
public class RemainShopInfo : Singleton<RemainShopInfo>
{
    /// <summary>
    /// Latest server reply; null until the first RPC returns, and every getter below reads through
    /// it.
    /// </summary>
    P_RemainShopInfo Info = null;
    /// <summary>
    /// When 1, buying the last listed item shows a one-time alert, after which it drops to 0 and
    /// that 0 is written under this user's SellOutRefresh key.
    /// </summary>
    private int NeedNotice = 0;

    /// <summary>
    /// Baseline shop type, stored per user id; the PlayerPrefs default of 0 means no baseline has
    /// been recorded yet.
    /// </summary>
    private int oldShopId
    {
        set { UnityEngine.PlayerPrefs.SetInt(User.Uid.ToString() + "RemainShopId", value); }
        get { return UnityEngine.PlayerPrefs.GetInt(User.Uid.ToString() + "RemainShopId", 0); }
    }

    /// <summary>
    /// Baseline draw display id, kept the same way as oldShopId, with 0 meaning unset.
    /// </summary>
    private int oldDrawId
    {
        set { UnityEngine.PlayerPrefs.SetInt(User.Uid.ToString() + "RemainDrawId", value); }
        get { return UnityEngine.PlayerPrefs.GetInt(User.Uid.ToString() + "RemainDrawId", 0); }
    }
    
    /// <summary>
    /// Each call registers another set of listeners, so calling it twice makes every trigger fetch
    /// twice.
    /// </summary>
    public void AddListenAfterRefresh()
    {
        EventCenter.Instance.WorldStepChanged.AddListener((int mapstep) =>
        {
            RefreshRemainShopInfo(null);
        });
        
        EventCenter.Instance.OnBuildingActive.AddListener(buildingPos =>
        {
            if (Cfg.Building.GetBuildingTypeByPos(buildingPos) ==
                (int) BuildingType.Draw)
            {
                RefreshRemainShopInfo(null);
            }
        });
        
        // Only the hour-0 tick re-fetches; every other hour returns early.
        EventCenter.Instance.ServerRefreshHour.AddListener(hour =>
        {
            if (hour != 0)
            {
                return;
            }

            RefreshRemainShopInfo(null);
        });
    }

    /// <summary>
    /// A parameterless wrapper, so the same method group can be passed to UpdateManager and matched
    /// again by ContainEvent in CheckDrawOpen.
    /// </summary>
    public void RrefreshRemainShopInfo()
    {
        RefreshRemainShopInfo(null);
    }

    public void RefreshRemainShopInfo(Action callback)
    {
        // Order matters: SetOldId seeds the baselines before CheckUpgrade compares against them.
        // On a first-ever fetch with stored 0 and reply type 3, the baseline becomes 3,
        // CheckUpgrade sees 3 == 3 and no period change is raised.
        Rpc.SendWithTouchBlocking<P_RemainShopInfo>("getRemainShopInfo", null, data =>
        {
            SetOldId(data);            
            Info = data;
            EventCenter.Instance.RemainsShopChange.Broadcast();
            
            CheckDrawOpen();
            if (CheckUpgrade(Info))
            {
                EventCenter.Instance.RemainsShopPeriodChange.Broadcast();
            }

            if (callback != null)
                callback();
        }, null);
    }

    /// <summary>
    /// Writes a baseline only while the stored value is 0, so later fetches never overwrite it; it
    /// moves only through UpdateOldShopId and UpdateOldDrawId.
    /// </summary>
    private void SetOldId(P_RemainShopInfo data)
    {
        if (oldShopId == 0)
            oldShopId = data.shop_info.type;

        if (oldDrawId == 0) 
            oldDrawId = data.pool_info.display_id;
    }

    /// <summary>
    /// Reports a change when either id differs from its baseline and is not the configured minimum.
    /// With baseline 2, a new type of 3 and a minimum of 1, it returns true; a new type of 1
    /// returns false.
    /// </summary>
    private bool CheckUpgrade(P_RemainShopInfo Info)
    {
        if (Info == null)
            return false;

        if (Info.shop_info.type != oldShopId && Info.shop_info.type != Cfg.Remains.ShopIdMin)
            return true;

        if (Info.pool_info.display_id != oldDrawId && Info.pool_info.display_id != Cfg.Remains.DrawIdMin)
            return true;

        return false;
    }

    /// <summary>
    /// Schedules a re-fetch at end_ts + 1 while the pool end is still ahead of server time. The
    /// ContainEvent check stops repeated fetches and purchases from queuing the same event more
    /// than once.
    /// </summary>
    private void CheckDrawOpen()
    {
        var endTime = Info.pool_info.end_ts;
        if (endTime > TimeManager.ServerTimestamp)
        {
            if (!UpdateManager.Instance.ContainEvent(endTime+1, RrefreshRemainShopInfo))
            {
                UpdateManager.Instance.AddEvent(endTime+1, RrefreshRemainShopInfo);
            }
        }
    }

    /// <summary>
    /// Applies the reply and the item gain and cost, but unlike fetching and buying it runs neither
    /// CheckDrawOpen nor CheckUpgrade.
    /// </summary>
    public void RefreshRemainShop(int type, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_RemainShopInfo>("refreshRemainShop", Json.ToJsonString(type), data =>
        {
            Info = data;
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item);
            EventCenter.Instance.RemainsShopChange.Broadcast();
            if (callback != null)
                callback();
        }, null);
    }

    /// <summary>
    /// 购买遗物商店中的道具
    /// </summary>
    /// <param name="id">遗物库存id"，随机，每天刷新会变</param>
    /// <param name="type">遗物库存类型，固定</param>
    /// <param name="callback"></param>
    public void BuyRemainShopItem(int id, int type, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_RemainShopInfo>("buyRemainShopItem", Json.ToJsonString(id, type), data =>
        {
            // IsLastItem reads Info before it is replaced, so it tests whether the bought item was
            // the only one listed before this purchase.
            if (NeedNotice == 1 && IsLastItem())
            {
                Info = data;//使用临时数据赋值，并且不要提示获得的遗物，等点击确定后再显示，减低误导玩家的概率

                var items = Info.shop_info.items_ids;//暂时把商品数据保存起来
                Info.shop_info.items_ids = string.Empty;//临时清除商品数据
                Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item);
                MessageManager.ShowRewards(data.get_item);
                EventCenter.Instance.RemainsShopChange.Broadcast();

                Alert.Ok(Lang.Get("商店货物售空时将会免费自动刷新新的商品"), null)
                    .SetCallback(() =>
                    {
                        Info.shop_info.items_ids = items;//还原商品数据
                        EventCenter.Instance.RemainsShopChange.Broadcast();
                    });

                // The alert is shown only once; clearing the flag here keeps later sell-outs on
                // the normal path.
                NeedNotice = 0;
                UnityEngine.PlayerPrefs.SetInt(User.Uid.ToString() + "SellOutRefresh", NeedNotice);
            }
            else
            {
                Info = data;
                Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item);
                MessageManager.ShowRewards(data.get_item);
                EventCenter.Instance.RemainsShopChange.Broadcast();
            }
            
            // Runs on both branches, so a purchase can also schedule the pool-end re-fetch and
            // raise the period-change event.
            CheckDrawOpen();
            if (CheckUpgrade(Info))
            {
                EventCenter.Instance.RemainsShopPeriodChange.Broadcast();
            }
            
            if (callback != null)
                callback();
        }, null);
    }

    /// <summary>
    /// 遗物抽奖
    /// </summary>
    /// <param name="drawType">遗物抽奖类型 1为免费抽奖</param>
    /// <param name="count">遗物抽奖次数 1为单抽指定次数</param>
    private void RpcExtractRemain(int drawType, int count, Action<P_ExtractRemain> callback)
    {
        // Clears the previous new-relic marks before the request, so only relics gained from this
        // draw are marked afterwards.
        Singleton<RemainsInfo>.Instance.ClearNew();
        Rpc.SendWithTouchBlocking<P_ExtractRemain>("extractRemain", Json.ToJsonString(drawType, count), data =>
        {
            // The free count is decremented locally instead of re-fetched, which keeps IsDrawFree
            // and the red point current straight after a free draw.
            if (drawType == (int) DrawType.Free)
            {
                GetDrawInfo().free_count -= 1;
                EventCenter.Instance.RemainsShopChange.Broadcast();
            }
            
            // get_remain is passed as the gained items, so relics won by the draw go through the
            // same item path as shop purchases.
            Uinfo.Instance.AddAndReduceItem(data.get_remain, data.cost_item);

            if (callback != null)
                callback(data);
        }, null);
    }

    /// <summary>
    /// Paid draws send the RPC only from the confirm callback of the spendKr prompt; a free draw is
    /// sent immediately.
    /// </summary>
    public void ExtractRemain(int drawType, int count, int spendKr, Action<P_ExtractRemain> callback)
    {
        if (drawType != (int) DrawType.Free)
        {
            var content = Lang.Get("是否确认消耗{0}氪晶探索遗迹", spendKr);
            Singleton<PromptInfo>.Instance.Notice((int) NoticeID.RemainDraw, content, spendKr, () =>
            {
                RpcExtractRemain(drawType, count, callback);
            });
        }
        else
        {
            RpcExtractRemain(drawType, count, callback);
        }
    }

    // 以下为UI使用的接口

    public P_RemainShop GetShopInfo()
    {
        return Info.shop_info;
    }

    public P_RemainDraw GetDrawInfo()
    {
        return Info.pool_info;
    }

    public int GetDayCount()
    {
        return Info.day_count;
    }

    /// <summary>
    /// Counts comma-separated entries; a list with no comma, and also an empty string (which splits
    /// into one empty entry), counts as the last item.
    /// </summary>
    private bool IsLastItem()
    {
        string str = GetShopInfo().items_ids;
        char[] delimiterChars = { ',' };
        string[] words = str.Split(delimiterChars);
        if (words.Length == 1)
            return true;
        else
            return false;
    }


    /// <summary>
    /// 遗物growTab页签和遗物按钮红点显示
    /// </summary>
    public bool RedPoint()
    {
        return ShopHasFreeRefresh() || ShopHasFreeItem() || IsDrawFree();
    }

    /// <summary>
    /// 是否免费刷新遗物商店
    /// </summary>
    /// <returns></returns>
    private bool ShopHasFreeRefresh()
    {
        // day_count is used as the refresh count; the refresh is free when the configured cost for
        // that count is 0.
        var refreshCount = GetDayCount();
        return Cfg.FuncAttr.GetRemainShopCost(refreshCount) == 0;
    }

    /// <summary>
    /// 遗物商店格子是否有免费遗物
    /// </summary>
    public bool ShopHasFreeItem()
    {
        var _shopInfo = GetShopInfo();
        if (string.IsNullOrEmpty(_shopInfo.items_ids))
            return false;

        // Each id must parse as an integer or int.Parse throws.
        var list = _shopInfo.items_ids.Split(',');
        foreach (var l in list)
        {
            var id = int.Parse(l);
            var shopData = Cfg.RemainShop.GetData(id);
            int dis;
            // buy_count picks the discount tier: 0 uses discount1, 1 uses discount2, 2 uses
            // discount3, and 3 or more uses discount4.
            if (_shopInfo.buy_count == 0)
            {
                // The cast applies before the integer division, so any discount from 0 to 99 gives
                // 0 and counts as free. For example, 50 gives 0 and 150 gives 1.
                dis = (int)shopData.discount1/100;
            }
            else if (_shopInfo.buy_count == 1)
            {
                dis = (int)shopData.discount2/100;
            }
            else if (_shopInfo.buy_count == 2)
            {
                dis = (int)shopData.discount3/100;
            }
            else
            {
                dis = (int)shopData.discount4/100;
            }

            if (dis == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsDrawFree()
    {
        return GetDrawInfo().free_count > 0 && GetDrawInfo().open == 1;
    }

    /// <summary>
    /// 获取商店对应的遗迹池ID
    /// </summary>
    public int GetRemainShopPoolId()
    {
        // Returns DrawType.Free's value whatever the current shop state is.
        return (int)DrawType.Free;
    }

    /// <summary>
    /// 定向抽奖是否开放
    /// </summary>
    public bool IsDrawOpen()
    {
        return GetDrawInfo().open == 1;
    }

    /// <summary>
    /// Scans the display pools in config order and returns the first castle-shop pool whose map
    /// step is reached and whose shop level is still above the current one. With a map step of 5
    /// and shop level 2, a pool with map_step 4 and shop_lv 3 qualifies; -1 means none qualifies.
    /// </summary>
    public int GetPreviewId()
    {
        var mapStep = WorldUtils.Inst.GetMapStep();
        var arr = Cfg.Remains.GetDisplayPools();
        for (int i = 0; i < arr.Count; i++)
        {
            var data = arr[i];
            if (data.type == (int) InfoType.CastleShop &&
                mapStep >= data.map_step && GetShopInfo().shop_level < data.shop_lv)
            {
                return data.id;
            }
        }

        return -1;
    }

    /// <summary>
    /// mtid所属，商店 1， 定向 2， 都不是-1
    /// </summary>
    public int GetRemainByShopOrDraw(int mtid, bool canBeNull = false)
    {
        //商店遗物
        int id = GetShopInfo().type;
        // The shop pool is checked first, so an mtid found in both pools reports CastleShop.
        if (Cfg.Remains.GetDisplayDataById(id).mtidsPool.Contains(mtid))
        {
            return (int)InfoType.CastleShop;
        }

        //定向抽取开启的遗物
        id = GetDrawInfo().display_id;
        if (Cfg.Remains.GetDisplayDataById(id).mtidsPool.Contains(mtid))
        {
            return (int)InfoType.CastleDraw;
        }
        
        return -1;
    }
    
    /// <summary>
    /// 是否属于本期新开
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public  bool IsNewSell(int id)
    {
        // A null or empty list means nothing is new; any entry that is not an integer throws
        // instead of being skipped.
        if (!string.IsNullOrEmpty(Info.new_items))
        {
            foreach (var str in Info.new_items.Split(','))
            {
                int unlockmtid;
                if (!int.TryParse(str, out unlockmtid))
                    throw new Exception("wrong format P_RemainShopInfo new_items" + Info.new_items);
                if (id == unlockmtid)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 遗物等级提前 - 定向抽取
    /// </summary>
    public int GetDrawNewUnlockMtid()
    {
        var unlockId = Info.pool_info.display_id;
        return GetNewUnlockByDisplayId(unlockId);
    }

    /// <summary>
    /// 遗物等级提前 - 遗物商店
    /// </summary>
    public int GetShopNewUnlockMtid()
    {
        var unlockId = Info.shop_info.type;
        return GetNewUnlockByDisplayId(unlockId);
    }
    
    /// <summary>
    /// Parses show_open_remain and returns the count of the first entry whose id is AncientRemain.
    /// It throws when the config is empty or has no such entry.
    /// </summary>
    public int GetNewUnlockByDisplayId(int displayId)
    {
        var openItems = Cfg.Remains.GetDisplayDataById(displayId).show_open_remain;
        if (string.IsNullOrEmpty(openItems))
            throw new Exception("DrawImproved but cfg_remain_display show_open_remain is empty id=" + displayId);

        var ary = GlobalUtils.ParseItem(openItems);
        for (var i = 0; i < ary.Length; i++)
        {
            if (ary[i].id == (int) DataItem.AncientRemain)
            {
                return ary[i].count;
            }
        }
        throw new Exception("cfg_remain_display show_open_remain find no remain id=" + displayId);
    }

    /// <summary>
    /// True only once a baseline exists, the current type is not the minimum and it differs from
    /// the baseline. It stays true until UpdateOldShopId stores the current type.
    /// </summary>
    public bool ShopImproved
    {
        get
        {
            var id = GetShopInfo().type;
            if (oldShopId != 0
                && id != Cfg.Remains.ShopIdMin
                && id != oldShopId)
            {
                return true;
            }

            return false;
        }

    }

    /// <summary>
    /// Same rule as ShopImproved, applied to the draw display id; it is cleared by UpdateOldDrawId.
    /// </summary>
    public bool DrawImproved
    {
        get
        {
            var id = GetDrawInfo().display_id;
            if (oldDrawId != 0
                && id != Cfg.Remains.DrawIdMin
                && id != oldDrawId)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Makes the current type the baseline, so ShopImproved and CheckUpgrade stop reporting this
    /// change.
    /// </summary>
    public void UpdateOldShopId()
    {
        oldShopId = GetShopInfo().type;
    }

    public void UpdateOldDrawId()
    {
        oldDrawId = GetDrawInfo().display_id;
    }
}

/// <summary>
/// Reply shape for every shop RPC here. get_item and cost_item are passed to AddAndReduceItem, and
/// new_items is a comma-separated integer list read by IsNewSell.
/// </summary>
internal class P_RemainShopInfo
{
    public P_RemainShop shop_info;
    public P_RemainDraw pool_info;
    public int day_count;
    public string get_item;
    public string cost_item;
    public string new_items;
}

public class P_RemainShop
{
    public int shop_level;
    public int shop_exp;
    public string items_ids; //可以刷出的遗物库存id列表，其中刷出的id和这个字符串长度，在商店等级提升时都有可能变化
    public int type; //商店类型 1默认 2加速
    public int buy_count; //当日购买次数
}

public class P_RemainDraw
{
    /// <summary>
    /// 起始时间
    /// </summary>
    public int start_ts;
    /// <summary>
    /// 当日剩余免费次数
    /// </summary>
    public int free_count;
    /// <summary>
    /// 当日抽奖次数 不含免费抽
    /// </summary>
    public int draw_count;
    /// <summary>
    /// 抽件进度
    /// </summary>
    public int process;
    /// <summary>
    /// 遗物池ID
    /// </summary>
    public int display_id;
    /// <summary>
    /// 结束时间
    /// </summary>
    public int end_ts;
    public int open;//遗物抽奖部分是否开启
}
