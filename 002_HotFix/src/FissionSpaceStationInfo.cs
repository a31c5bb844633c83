/*
 * Keeps the client-side state of the fission space station in one singleton: base shop data,
 * stored devices, missions, device coins and the particle-rank activity. Server pushes and
 * per-second timer callbacks, registered in Begin and OnLoadingFinish, trigger RPCs such as
 * GetShopInfo and GetStoreInfo. Their replies overwrite the cached data, rebuild the derived
 * ShopItems and StoreItems lists and broadcast update events. HandleShopItems also re-checks every
 * configured quick-install entry, which fills CanQuickInstallIds and raises a flag that the timer
 * turns into a red-dot broadcast. While DoAni plays an action sequence, Block is set, and a
 * station-change push is parked in DelayAct until the animation ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FissionSpaceStationInfo : Singleton<FissionSpaceStationInfo>
{
    /// <summary>
    /// GetStoreInfo, Install, Start, FissionShopLvUp and the shop-level push write into this
    /// without a null check, so they rely on a GetShopInfo reply having filled it first.
    /// </summary>
    public P_FissionStation FissionStationInfo;// 裂变商店基础数据

    /// <summary>
    /// Null when no rank activity is known or after it has been dropped in InitActInfo. It gates
    /// TotalUnstableParticle, CheckActivityState and the settlement branch of InitActInfo.
    /// </summary>
    public ActInfo_ActivityRank RankInfo { get; private set; }
    /// <summary>
    /// Rebuilt from card_list by HandleShopItems with one entry per card, so duplicate device ids
    /// stay in the list while _dicShopItems keeps only the first.
    /// </summary>
    public List<P_FissionStationBaseInfo> ShopItems { get; private set; }
    /// <summary>
    /// View built from StoreItemsCache by HandleStoreItems; the store-change push patches entries
    /// of this list in place without a rebuild.
    /// </summary>
    public List<P_FissionStationBaseInfo> StoreItems { get; private set; }
    public List<P_UnstableParticle> ListUnstableParticle { get; private set; }

    /// <summary>
    /// Replaced wholesale by each store, install and start reply. HandleActionList attaches actions
    /// to these entries before HandleStoreItems copies them into StoreItems.
    /// </summary>
    public List<P_FissionStationStoreItem> StoreItemsCache;// 裂变仓库和暂停开发的原始数据缓存
    public List<P_FissionStationMission> Missions; // 裂变商店任务

    /// <summary>
    /// Set only by RequestFissionDeviceCoinInfo. CheckCommonDeviceCost, and GetItemCount for
    /// low-level devices, iterate it without a null check, so coin info must have arrived before
    /// quick-install checks run.
    /// </summary>
    private List<FissionDeviceCoin> _listFissionDeviceCoin;

    private Dictionary<int, P_FissionStationBaseInfo> _dicShopItems = new Dictionary<int, P_FissionStationBaseInfo>();

    /// <summary>
    /// Sum of unsettled particle counts, written by CalculateUnstableParticle.
    /// </summary>
    private int _totalUnstableParticle;

    /// <summary>
    /// 是否需要显示快速装货红点
    /// </summary>
    private bool _needShowQuickInstall;

    /// <summary>
    /// Ids of quick-install config entries that are currently affordable, maintained by
    /// CanQuickInstall. The quick-install timer compares its size with the previous second's size
    /// to decide when to hide the tip.
    /// </summary>
    public HashSet<int> CanQuickInstallIds = new HashSet<int>();

    /// <summary>
    /// GetMissionReward shows a warning when the space coin balance exceeds this after a reward is
    /// claimed.
    /// </summary>
    public readonly int SpaceCoinLimit = 200; // 空间币数量限制

    /// <summary>
    /// Reports the stored sum only while the rank activity is running; at any other time it returns
    /// 0, even if the field still holds a value.
    /// </summary>
    public int TotalUnstableParticle
    {
        get
        {
            if (IsRankActUnderWay())
            {
                return _totalUnstableParticle;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Latched true by the first InitActInfo call that finds the rank activity running. Before
    /// that, every InitActInfo call raises the remind mark again.
    /// </summary>
    public bool Inited { get; private set; }

    /// <summary>
    /// True while a DoAni flow runs. The station-change push checks it to decide whether to defer
    /// its refresh.
    /// </summary>
    public bool Block;

    /// <summary>
    /// A single pending action, run and cleared by HandleDelayAct once the animation finishes; a
    /// later push arriving while Block is set replaces an earlier one.
    /// </summary>
    public Action DelayAct;

    /// <summary>
    /// Creates the list containers and registers the listeners that do not wait for loading:
    /// building unlock, activity remind, the shop-level push and a per-second check for the rank
    /// activity's start.
    /// </summary>
    public override void Begin()
    {
        StoreItemsCache = new List<P_FissionStationStoreItem>();
        ShopItems = new List<P_FissionStationBaseInfo>();
        StoreItems = new List<P_FissionStationBaseInfo>();

        // When the station building unlocks, asks ActivityManager to refresh the particle-rank
        // activity.
        EventCenter.Instance.OnBuildingUnlock.AddListener((pos) =>
        {
            //宇宙工厂解锁的时候
            if (pos == BuildingTypes.FissionSpaceStation)
            {
                var actmanager = ActivityManager.Instance;
                actmanager.RequestUpdateActivityById(ActivityID.FissionParticleRank);
            }
        });

        EventCenter.Instance.RemindActivity.AddListener((aid, remind) =>
        {
            if (aid == ActivityID.FissionParticleRank)
            {
                RankActRemindMark();
            }
        });

        // 裂变商店 商店等级刷新推送
        EventCenter.Instance.AddPushListener(OpcodePush.FISSION_SHOP_LV_UPDATE, (int opcode, string data) =>
        {
            // The payload is the new shop level as a plain integer string, and int.Parse throws on
            // anything else. The level is written into the already loaded shop_info before the
            // level-up event is broadcast.
            FissionStationInfo.shop_info.shop_level = int.Parse(data);
            EventCenter.Instance.FissionShopLvUp.Broadcast();
        });

        // 倒计时检查粒子排行刷新
        TimeManager.Instance.TimePassSecond += (long ts) =>
        {
            // The callback does nothing while the rank activity is in progress or absent. Once
            // startts is reached (for example startts 1000 at server time 1000 gives 0), it
            // reloads all station data through InitInfo.
            if (RankInfo != null && RankInfo.IsDuration())
            {
                return;
            }

            if (RankInfo == null)
            {
                return;
            }

            if (RankInfo._data.startts - TimeManager.ServerTimestamp <= 0)
            {
                InitInfo();
            }

        };
    }

    /// <summary>
    /// Registers the push listeners and timers that run after loading and takes a snapshot of the
    /// device box counts. It then resets the quick-install flag and has the main menu quick button
    /// reload its tip.
    /// </summary>
    public override void OnLoadingFinish()
    {
        // 裂变商店推送
        EventCenter.Instance.AddPushListener(OpcodePush.FISSION_SPACE_CHANGE, (opcode, data) =>
        {
            // During an animation the refresh is parked in DelayAct, so the store view is not
            // rebuilt mid-sequence; otherwise the station data is fetched and the update is
            // broadcast at once.
            if (Block)
            {
                DelayAct = () =>
                {
                    GetStoreInfo(() =>
                    {
                        EventCenter.Instance.FissionSpaceStationUpdate.Broadcast();
                    });
                };

            }
            else
            {
                GetStoreInfo(() =>
                {
                    EventCenter.Instance.FissionSpaceStationUpdate.Broadcast();
                });
            }

        });

        // 裂变器产能更新
        EventCenter.Instance.AddPushListener(OpcodePush.FISSION_SPACE_STORE_CHANGE, (opcode, data) =>
        {
            // The push carries one store item. Only particle, can_start and start_condition_count
            // are copied onto the StoreItems entry with the same instance id, and an unknown id is
            // ignored.
            var pInfo = LitJson.JsonMapper.ToObject<P_FissionStationStoreItem>(data);
            var findData = GetLatestData(pInfo.id);
            if (findData == null)
            {
                return;
            }

            findData.particle = pInfo.particle;
            findData.canStart = pInfo.can_start == 1;

            findData.start_condition_count = pInfo.start_condition_count;

            for (int i = 0; i < StoreItems.Count; i++)
            {
                if (StoreItems[i].id == findData.id)
                {
                    StoreItems[i] = findData;
                    return;
                }
            }
        });

        // 裂变器任务更新
        EventCenter.Instance.AddPushListener(OpcodePush.FISSION_STATION_MISSION_UPDATE, (opcode, data) =>
        {
            GetMissionInfo();
        });

        // 监听裂变道具更新
        EventCenter.Instance.AddPushListener(OpcodePush.FISSION_DEVICE_COIN_UPDATE, (opcode, data) =>
        {
            // A null callback is passed because RequestFissionDeviceCoinInfo broadcasts
            // FissionDeviceCoinUpdate by itself.
            RequestFissionDeviceCoinInfo(null);
        });

        // 倒计时检查裂变商店刷新
        TimeManager.Instance.TimePassSecond += (long ts) =>
        {
            // next_hour holds the server time of the next shop refresh, and a value of 0 or less
            // means none is pending. For example, with next_hour 5000, GetShopInfo is sent at time
            // 5000 and again each second until a reply brings a new next_hour.
            if (FissionStationInfo == null || FissionStationInfo.next_hour <= 0)
            {
                return;
            }

            // 活动已开始且未刷新，客户端自动刷新商店
            if (FissionStationInfo.next_hour - TimeManager.ServerTimestamp <= 0)
            {
                GetShopInfo();
            }

        };
        // 快速装货红点
        int currentQuickInstallCount = 0;
        // currentQuickInstallCount is captured by the closure and holds the set size from the
        // previous second. Hide is broadcast only on the change from non-empty to empty (for
        // example 2 then 0), not on every empty second. A pending _needShowQuickInstall is sent as
        // Home once and then cleared.
        TimeManager.Instance.TimePassSecond += (long ts) =>
        {
            if (FissionStationInfo == null)
            {
                return;
            }

            if (_needShowQuickInstall)
            {
                EventCenter.Instance.FissionQuickInstallCanUse.Broadcast((int)FissionQuickInstallType.Home);
                _needShowQuickInstall = false;
            }

            if (currentQuickInstallCount > 0 && CanQuickInstallIds.Count == 0)
            {
                EventCenter.Instance.FissionQuickInstallCanUse.Broadcast((int)FissionQuickInstallType.Hide);
            }

            currentQuickInstallCount = CanQuickInstallIds.Count;
        };

        // Box counts are captured once here. On each player-item update, HandleShopItems reruns
        // only if either count changed, since device boxes feed the quick-install affordability
        // check.
        long lowBoxCount = Singleton<BagInfo>.Instance.GetItemCount(ItemId.LowDeviceBox);
        long highBoxCount = Singleton<BagInfo>.Instance.GetItemCount(ItemId.HighDeviceBox);
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            var newLowBoxCount = Singleton<BagInfo>.Instance.GetItemCount(ItemId.LowDeviceBox);
            var newHighBoxCount = Singleton<BagInfo>.Instance.GetItemCount(ItemId.HighDeviceBox);
            if (lowBoxCount != newLowBoxCount || highBoxCount != newHighBoxCount)
            {
                lowBoxCount = newLowBoxCount;
                highBoxCount = newHighBoxCount;
                HandleShopItems();
            }
        });
        // Drops any pending Home red-dot broadcast before the main menu quick button reloads its
        // tip.
        _needShowQuickInstall = false;
        _MainMenu.Instance._quickButton.ReloadQuickInstallTip();
    }

    /// <summary>
    /// Fires four independent requests, and nothing orders their replies, although GetStoreInfo's
    /// reply writes into FissionStationInfo.
    /// </summary>
    void InitInfo()
    {
        RequestFissionDeviceCoinInfo(null);
        GetShopInfo();
        GetStoreInfo();
        GetMissionInfo();
    }

    #region 粒子排行

    /// <summary>
    /// Runs on each rank activity update. It reloads station data, then refreshes an existing
    /// RankInfo while it is running with avalue or within a day of opening, and drops it otherwise.
    /// A new RankInfo is created only if the activity has not ended and IsStartNotice holds.
    /// Finally it either settles the activity or broadcasts an update.
    /// </summary>
    public void InitActInfo(P_ActivityInfo actInfo)
    {
        InitInfo();

        if (RankInfo != null)
        {
            if (actInfo.IsDuration() && actInfo.avalue != null)
            {
                RankInfo.InitInfo(actInfo);
            }
            else if (IsRankActBeforeOpen())
            {
                RankInfo.InitInfo(actInfo);
            }
            else
            {
                RankInfo = null;
            }
        }
        else
        {
            ActInfo_ActivityRank rInfo = (ActInfo_ActivityRank)ActivityManager.CreateActivityInfoIns(actInfo.aid);
            // A new RankInfo is kept only when the instance could be created, the activity has not
            // ended and its start notice applies.
            if (rInfo == null || actInfo.IsEnd() || !actInfo.IsStartNotice())
            {
                RankInfo = null;
            }
            else
            {
                rInfo.InitInfo(actInfo);
                RankInfo = rInfo;
                
                //添加在活动开启前一天开启红点事件
                if(!Inited && actInfo.IsNotStart() && !actInfo.IsStartNotice())
                {
                    var t = actInfo.startts - 1 * 60 * 60 * 24;
                    if (UpdateManager.Instance.ContainEvent(t, RankActRemindMark))
                        return;

                    UpdateManager.Instance.AddEvent(t, RankActRemindMark);
                }
            }
        }

        // RankInfo being null also counts as finished, so every drop above leads here. The whole
        // FissionParticle balance is removed by adding its negative, cast to int.
        if (IsRankActFinished())
        {
            // 从空间站返回 活动已结算 防止数量越界
            RankInfo = null;
            long count = Singleton<BagInfo>.Instance.GetItemCount(ItemId.FissionParticle);
            Uinfo.Instance.AddItem(ItemId.FissionParticle, -(int)count);
            EventCenter.Instance.FissionParticleRankFinished.Broadcast();
        }
        else
        {
            // 如果是第一次，的确认是否加“红点”
            if (!Inited)
            {
                // Only calls made before Inited latches raise the remind mark here.
                RankActRemindMark();
            }
            EventCenter.Instance.FissionParticleRankUpdate.Broadcast();
        }

        // Calls that arrive before the activity starts leave Inited false, so the reminder is
        // raised again on each of them.
        if(!Inited && IsRankActUnderWay())
        {
            Inited = true;
        }
    }

    public void OnActRankNeedUpdate()
    {
    }

    // 粒子排行领奖基础接口
    public void GetRewardById(int id, Action ac)
    {
        var aid = ActivityID.FissionParticleRank;
        // The request sends the activity id and the reward id. On reply, items are credited and
        // shown, and the caller's callback runs before the remind broadcast.
        Rpc.SendWithTouchBlocking<ActivityInfo.P_ActCommonReward>(Protocol.GetFissionActRankReward,
            Json.ToJsonString(new object[] { aid, id }),
            (data) =>
            {
                // 先发奖
                string rewardStr = GlobalUtils.ToItemStr3(data.get_items);
                Uinfo.Instance.AddItem(rewardStr);
                MessageManager.ShowRewards(data.get_items);

                // 再置活动状态，避免红点更新后奖励列表先消失
                ac?.Invoke();
                RankActRemindMark();
            });
    }

    void RankActRemindMark()
    {
        EventCenter.Instance.FissionParticleRankRemind.Broadcast();
    }

    /// <summary>
    /// Missing info counts as finished; the result is true only strictly after endts.
    /// </summary>
    public bool IsRankActFinished()
    {
        if (RankInfo == null || RankInfo._data == null)
            return true;

        return RankInfo._data.endts < TimeManager.ServerTimestamp;
    }

    /// <summary>
    /// True when the start falls within the next 24 hours. For example, at time 1000, startts 50000
    /// gives true, while startts 90000 gives false because the limit is 87400.
    /// </summary>
    public bool IsRankActBeforeOpen()
    {
        if (RankInfo == null || RankInfo._data == null)
            return false;

        return RankInfo._data.startts > TimeManager.ServerTimestamp &&
            RankInfo._data.startts < TimeManager.ServerTimestamp + 60 * 60 * 24;
    }

    /// <summary>
    /// The activity counts as running from startts inclusive to endts exclusive and requires
    /// avalue. Unlike IsRankActFinished, it does not null-check _data.
    /// </summary>
    public bool IsRankActUnderWay()
    {
        if (RankInfo == null)
            return false;

        var ts = TimeManager.ServerTimestamp;
        return RankInfo._data.startts <= ts &&
            RankInfo._data.endts > ts &&
            RankInfo._data.avalue != null;

    }
    #endregion

    //获取裂变商店基础信息
    public void GetShopInfo(Action callback = null)
    {
        // Replaces the whole base record and passes coin_num to the bag as SpaceCoin. It then
        // rebuilds shop items and quick-install state and broadcasts before invoking the callback.
        Rpc.Send<P_FissionStation>(Protocol.GetFissionShopInfo,
            null,
            data =>
            {
                FissionStationInfo = data;

                Singleton<BagInfo>.Instance.AddItem(ItemId.SpaceCoin, data.coin_num, true);
                HandleShopItems();
                EventCenter.Instance.FissionSpaceStationUpdate.Broadcast();
                EventCenter.Instance.SpaceCoinRefresh.Broadcast();
                callback?.Invoke();

            }, null, true, false);
    }

    //获取裂变仓库信息
    public void GetStoreInfo(Action callback = null)
    {
        // The order matters: the cache is replaced, actions are attached, and only then is the
        // view rebuilt, because HandleStoreItems copies each entry's Actions.
        Rpc.Send<P_FissionStationStoreData>(Protocol.GetUserFissionDevice,
            null,
            data =>
            {
                FissionStationInfo.shop_info = data.shop_info;
                StoreItemsCache = data.device_list;
                HandleActionList(data.action_list);
                HandleStoreItems();
                callback?.Invoke();

            }, null, true, false);
    }

    // 开启活动引导后调用
    public void OpenFissionStationAct(Action callback = null)
    {
        // first_introduced is set to 1 locally only after the server acknowledges.
        Rpc.Send<P_None>("openIntroducedInfo", null,
            data =>
            {
                FissionStationInfo.first_introduced = 1;
                callback?.Invoke();

            }, null, true, false);
    }

    //装货
    public void Install(int id, Action callback = null)
    {
        // Blocks install, start and remove once the reward time has passed; with no RankInfo
        // set, the action proceeds.
        if (CheckActivityState())
            return;

        // The card count is decremented locally before HandleShopItems, so leftCount reflects the
        // purchase. The store is then rebuilt, the cost deducted and the returned sequence
        // animated.
        Rpc.SendWithTouchBlocking<P_RefreshFissionShopInfo>("buyFissionShopItem", Json.ToJsonString(new object[] { id }), (data) =>
        {
            ReduceShopItemCount(id);
            FissionStationInfo.shop_info = data.shop_info;
            StoreItemsCache = data.device_list;
            HandleShopItems();
            HandleActionList(data.action_list);
            HandleStoreItems();
            Uinfo.Instance.AddItem(data.cost_item, false);
            DoAni(data.exec_seq);
            callback?.Invoke();
        });
    }

    //启动
    public void Start(int id, Action callback = null)
    {
        if (CheckActivityState())
            return;

        // Credits the space coin and particles from the reply, replaces the cache and shop info,
        // then rebuilds both views before animating.
        Rpc.SendWithTouchBlocking<P_FissionStationStartResult>(Protocol.StartUpDevice, Json.ToJsonString(new object[] { id }), (data) =>
        {
            Singleton<BagInfo>.Instance.AddItem(ItemId.SpaceCoin, data.fission_coin, true);
            Uinfo.Instance.AddItem(ItemId.FissionParticle, data.particle);
            StoreItemsCache = data.device_list;
            FissionStationInfo.shop_info = data.shop_info;
            HandleShopItems();
            HandleActionList(data.action_list);
            HandleStoreItems();
            DoAni(data.exec_seq);
            callback?.Invoke();
        });
    }

    //删除
    public void Uninstall(P_FissionStationBaseInfo item, Action callback = null)
    {
        if (CheckActivityState())
            return;

        // The refunded coin is always credited. The animation and the store refetch happen only
        // when the reply carries an exec_seq; otherwise the local store lists stay as they were.
        Rpc.SendWithTouchBlocking<P_FissionStationDelResult>(Protocol.DeleteFission, Json.ToJsonString(new object[] { item.id }), (data) =>
        {
            Singleton<BagInfo>.Instance.AddItem(ItemId.SpaceCoin, data.fission_coin, true);

            if (!string.IsNullOrEmpty(data.exec_seq))
            {
                DoAni(data.exec_seq);
                GetStoreInfo();
            }

            callback?.Invoke();
        });
    }

    public void GetMissionInfo(Action callback = null)
    {
        // A null mission list is replaced by an empty one, so GetMissionData can loop over it.
        Rpc.Send<P_FissionStationMissionInfo>("getFissionMissionInfo", null,
            data =>
            {
                Missions = data.mission_info;
                if (Missions == null)
                    Missions = new List<P_FissionStationMission>();

                EventCenter.Instance.FissionStationMissionUpdate.Broadcast();
                callback?.Invoke();
            }, null, true, false);
    }
    /// <summary>
    /// Linear search that returns the first mission with a matching tid, or null. It needs Missions
    /// to have been loaded.
    /// </summary>
    public P_FissionStationMission GetMissionData(int tid)
    {
        for (var i = 0; i < Missions.Count; i++)
        {
            if (Missions[i].tid == tid)
            {
                return Missions[i];
            }
        }

        return null;
    }

    public void GetMissionReward(int tid, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_FissionMissionReward>(Protocol.GetFissionMissionReward,
            Json.ToJsonString(new object[] { tid }),
            (data) =>
            {
                // 先发奖
                Uinfo.Instance.AddItemAndShow(data.get_items);

                // Marks the reward as claimed locally instead of refetching the missions.
                var mData = GetMissionData(tid);
                if (mData != null)
                {
                    mData.get_reward = 1;
                    EventCenter.Instance.FissionStationMissionUpdate.Broadcast();
                }

                // The warning appears only above the limit: a balance of 201 warns, 200 does not.
                if (data.get_items != null && Singleton<BagInfo>.Instance.GetItemCount(ItemId.SpaceCoin) > SpaceCoinLimit)
                {
                    MessageManager.Show(Lang.Get("空间币数量超过200，请尽快使用"));
                }
                
                callback?.Invoke();
            });
    }

    public void FissionShopLvUp(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_FissionShopLvUp>("levelUpFissionShop", null,
            data =>
            {
                FissionStationInfo.shop_info.shop_level = data.shop_level;
                Missions = data.mission_info;
                EventCenter.Instance.FissionSpaceStationUpdate.Broadcast();
                EventCenter.Instance.FissionStationMissionUpdate.Broadcast();
                callback?.Invoke();
            });
    }

    /// <summary>
    /// Returns true once server time passes rewardTs. For example, with rewardTs 1000, time 1001
    /// shows the message and blocks the action, while time 1000 still allows it.
    /// </summary>
    bool CheckActivityState()
    {
        var unused = RankInfo != null && (TimeManager.ServerTimestamp - RankInfo.rewardTs) > 0;
        if (unused)
        {
            MessageManager.Show(Lang.Get("粒子排行进入结算阶段，无法操作"));
        }
        return unused;
    }

    /// <summary>
    /// Gives every cache entry a fresh Actions list holding the actions whose id equals the entry's
    /// id, so entries without a match end up with an empty list. data must be non-null.
    /// </summary>
    void HandleActionList(List<P_FissionStationActions> data)
    {
        for (int i = 0; i < StoreItemsCache.Count; i++)
        {
            var sInfo = StoreItemsCache[i];
            sInfo.Actions = new List<P_FissionStationActions>();
            for (int j = 0; j < data.Count; j++)
            {
                if (data[j].id == sInfo.id)
                {
                    sInfo.Actions.Add(data[j]);
                }
            }
        }
    }

    /// <summary>
    /// Clears both collections and rebuilds them. If card_list is null, they stay empty and neither
    /// the quick-install re-check nor the shop broadcast runs.
    /// </summary>
    void HandleShopItems()
    {
        ShopItems.Clear();
        _dicShopItems.Clear();
        if (FissionStationInfo.card_list == null)
        {
            return;
        }

        var shopList = FissionStationInfo.card_list;
        for (int i = 0; i < shopList.Count; i++)
        {
            var sInfo = shopList[i];
            int deviceId = sInfo.device_id;
            int count = sInfo.count;
            var item = HandleShopItem(deviceId, count);
            ShopItems.Add(item);
            if (!_dicShopItems.ContainsKey(item.deviceId))
            {
                _dicShopItems.Add(item.deviceId, item);
            }
        }

        // Every quick-install config entry is re-evaluated, so CanQuickInstallIds follows the new
        // card counts.
        var quickInstalls = Cfg.FissionShop.GetQuickInstallItems();
        for (int i = 0; i < quickInstalls.Count; i++)
        {
            CanQuickInstall(quickInstalls[i]);
        }

        EventCenter.Instance.FissionShopUpdate.Broadcast();
    }

    /// <summary>
    /// Builds a shop-side entry from config alone. id stays 0 and isShop is true, all particle
    /// fields start at the base value, and the actions come from the config's action_ids.
    /// </summary>
    public P_FissionStationBaseInfo HandleShopItem(int deviceId, int count = 1)
    {
        var dData = Cfg.FissionShop.GetData(deviceId);
        var item = new P_FissionStationBaseInfo()
        {
            deviceId = deviceId,
            name = dData.name,
            particle = dData.base_particle,
            tempParticle = dData.base_particle,
            baseParticle = dData.base_particle,
            maxParticle = dData.max_particle,
            leftCount = count,
            starLv = dData.shop_level,
            type = dData.show_type,
            deviceType = Cfg.FissionShop.GetDeviceActionType(deviceId),
            Actions = GetDeviceFissionActions(deviceId),
            isShop = true,
        };

        return item;
    }

    /// <summary>
    /// Store entries take their particle value from the server and their base and max values from
    /// config. deviceType is derived from the attached actions by priority.
    /// </summary>
    void HandleStoreItems()
    {
        StoreItems.Clear();
        for (int i = 0; i < StoreItemsCache.Count; i++)
        {
            var sInfo = StoreItemsCache[i];
            var dData = Cfg.FissionShop.GetData(sInfo.device_id);
            var item = new P_FissionStationBaseInfo()
            {

                id = sInfo.id,
                deviceId = sInfo.device_id,
                name = dData.name,
                particle = sInfo.particle,
                tempParticle = sInfo.particle,
                baseParticle = dData.base_particle,
                maxParticle = dData.max_particle,
                starLv = dData.shop_level,
                type = dData.show_type,
                Actions = sInfo.Actions,
                deviceType = GetDeviceActionType(sInfo.Actions),
                canStart = sInfo.can_start == 1,
                isShop = false,
                start_condition_count = sInfo.start_condition_count
            };

            StoreItems.Add(item);
        }
    }

    /// <summary>
    /// Parses the comma-separated action_ids; for example, "3,7" yields actions 3 and 7. An empty
    /// string gives an empty list, and a non-numeric part makes int.Parse throw.
    /// </summary>
    public List<P_FissionStationActions> GetDeviceFissionActions(int deviceId)
    {
        var dData = Cfg.FissionShop.GetData(deviceId);
        var listActions = new List<P_FissionStationActions>();
        if (!string.IsNullOrEmpty(dData.action_ids))
        {
            var idsStr = dData.action_ids.Split(',');
            for (int i = 0; i < idsStr.Length; i++)
            {
                var aData = new P_FissionStationActions()
                {
                    action = int.Parse(idsStr[i]),
                    device_id = deviceId
                };

                listActions.Add(aData);
            }
        }

        return listActions;
    }

    //动画
    public void DoAni(string exec)
    {
        // An empty sequence plays nothing and leaves Block unchanged.
        if (string.IsNullOrEmpty(exec))
        {
            return;
        }

        // Block is set and pushed to the tab before the flow is created. The completion callback
        // clears Block, reshows the tab, drops the manager and runs any parked DelayAct.
        Block = true;
        var dig = _D_FissionStation.Instance;
        dig.Tab1.SetBlock(Block);
        dig.Manager = FissionUtils.CreateFlowsByString(exec, () =>
        {
            Block = false;
            dig.Tab1.SetBlock(Block);
            dig.Tab1.ReShow();
            dig.Manager = null;

            HandleDelayAct();
        });
    }

    public void HandleDelayAct()
    {
        // Runs the parked refresh at most once and then clears it.
        if (DelayAct != null)
        {
            DelayAct();
            DelayAct = null;
        }
    }

    /// <summary>
    /// Linear search of StoreItems by instance id; returns null if no entry matches.
    /// </summary>
    public P_FissionStationBaseInfo GetLatestData(int id)
    {
        for (int i = 0; i < StoreItems.Count; i++)
        {
            if (StoreItems[i].id == id)
            {
                return StoreItems[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Collects the distinct action types and returns the first present in the fixed order Booster,
    /// Excitation, Particle, Quality. For example, {Quality, Booster} gives Booster. No actions, or
    /// none of these types, gives General.
    /// </summary>
    public int GetDeviceActionType(List<P_FissionStationActions> action)
    {
        var typeList = new List<int>();
        if (action != null && action.Count > 0)
        {
            for (int i = 0; i < action.Count; i++)
            {
                int aType = Cfg.FissionShop.GetActionType(action[i].action);
                if (!typeList.Contains(aType))
                {
                    typeList.Add(aType);
                }
            }
        }

        if (typeList.Count > 0)
        {
            if (typeList.Contains(FissionActionType.Booster))
            {
                return FissionActionType.Booster;
            }
            else if (typeList.Contains(FissionActionType.Excitation))
            {
                return FissionActionType.Excitation;
            }
            else if (typeList.Contains(FissionActionType.Particle))
            {
                return FissionActionType.Particle;
            }
            else if (typeList.Contains(FissionActionType.Quality))
            {
                return FissionActionType.Quality;
            }
        }

        return FissionActionType.General;
    }

    /// <summary>
    /// Returns the first shop entry for the device, or null when the device is not on the shelf.
    /// </summary>
    public P_FissionStationBaseInfo GetShopDeviceInfoById(int deviceId)
    {
        if (_dicShopItems.ContainsKey(deviceId))
        {
            return _dicShopItems[deviceId];
        }

        return null;
    }

    /// <summary>
    /// Enhance lookups are delegated to StationMatrixInfo.
    /// </summary>
    public int GetEnhanceId(int id)
    {
        return Singleton<StationMatrixInfo>.Instance.GetEnhanceId(id);
    }

    public int GetUnEnhanceId(int id)
    {
        return Singleton<StationMatrixInfo>.Instance.GetUnEnhanceId(id);
    }

    public bool CanEnhanceDeviceExist(int enhanceId)
    {
        return Singleton<StationMatrixInfo>.Instance.CanEnhanceDeviceExist(enhanceId);
    }

    /// <summary>
    /// An enhanced device counts 0 unless it exists on the enhance shelf. Devices up to
    /// MaxDeviceCoinLv are counted from the coin entry with the matching coin type and level (for
    /// example, show_type TN at level 2 matches FissionCoinTN with lv 2). Higher levels use the
    /// shop entry's leftCount.
    /// </summary>
    public int GetItemCount(int deviceId)
    {
        var dData = Cfg.FissionShop.GetData(deviceId);
        if (dData.enhance > 0)
        {
            // 强化装置货架上是否存在此装置
            var exist = CanEnhanceDeviceExist(dData.id);
            if (!exist)
            {
                return 0;
            }
        }

        if (dData.shop_level <= Cfg.FissionShop.MaxDeviceCoinLv)
        {
            var listCount = _listFissionDeviceCoin;
            for (int i = 0; i < listCount.Count; i++)
            {
                var cInfo = listCount[i];
                if (DeviceShowTypToCoinType(dData.show_type) == cInfo.item_id && dData.shop_level == cInfo.lv)
                {
                    return cInfo.count;
                }
            }
        }
        else
        {
            var pInfo = GetShopDeviceInfoById(deviceId);
            if (pInfo == null)
            {
                return 0;
            }

            return pInfo.leftCount;
        }


        return 0;
    }

    /// <summary>
    /// 检测非商店装置道具的消耗
    /// 显示标题一致且装置等级相同的装置（装置等级<=4）才可以一起安装
    /// </summary>
    private bool CheckCommonDeviceCost(List<P_Item> deviceList)
    {
        // Sums the required counts per coin type and level for low-level cards, then requires a
        // coin entry covering each bucket. A bucket with no coin entry stays in dic and makes the
        // result false. For example, GN level-1 cards needing 2 and 3 form a bucket of 5, which a
        // GN level-1 coin count of 4 fails.
        Dictionary<int, Dictionary<int, int>> dic = new Dictionary<int, Dictionary<int, int>>(); // 还剩下消耗的装置数量
        for (int i = 0; i < deviceList.Count; i++)
        {
            var data = deviceList[i];
            var fissionShopData = Cfg.FissionShop.GetData(data.id);
            if (fissionShopData.shop_level <= Cfg.FissionShop.MaxDeviceCoinLv)
            {
                var coinType = DeviceShowTypToCoinType(fissionShopData.show_type);
                if (!dic.ContainsKey(coinType))
                {
                    dic.Add(coinType, new Dictionary<int, int>());
                }

                if (!dic[coinType].ContainsKey(fissionShopData.shop_level))
                {
                    dic[coinType].Add(fissionShopData.shop_level, 0);
                }

                dic[coinType][fissionShopData.shop_level] += data.count;
            }
        }

        var listCount = _listFissionDeviceCoin;
        for (int i = 0; i < listCount.Count; i++)
        {
            var data = listCount[i];
            var isContainType = dic.ContainsKey(data.item_id);
            var isContainLv = isContainType && dic[data.item_id].ContainsKey(data.lv);
            if (isContainType && isContainLv)
            {
                var cost = dic[data.item_id][data.lv];
                if (data.count < cost)
                {
                    return false;
                }

                dic[data.item_id].Remove(data.lv);
                // A type is removed once all its levels are covered, so an empty dic means every
                // bucket was satisfied.
                if (dic[data.item_id].Values.Count == 0)
                {
                    dic.Remove(data.item_id);
                }
            }
        }

        return dic.Count == 0;
    }


    /// <summary>
    /// GN, TN and SN map to their own coin items, while General, General_Pump and any other value
    /// fall to FissionCoinGeneral.
    /// </summary>
    private int DeviceShowTypToCoinType(int show_type)
    {
        switch (show_type)
        {
            case FissionDeviceShowType.GN:
                {
                    return ItemId.FissionCoinGN;
                }
            case FissionDeviceShowType.TN:
                {
                    return ItemId.FissionCoinTN;
                }
            case FissionDeviceShowType.SN:
                {
                    return ItemId.FissionCoinSN;
                }
            default:
                {
                    return ItemId.FissionCoinGeneral;
                }
        }
    }

    /// <summary>
    /// Adds to the card of the enhanced id, not the passed id, and appends a new card if none
    /// exists. Nothing happens when shop data or cards are not loaded.
    /// </summary>
    public void AddShopItemCount(int deviceId, int count)
    {
        if (FissionStationInfo == null || FissionStationInfo.card_list == null)
        {
            return;
        }

        var enhanceId = GetEnhanceId(deviceId);
        var cardList = FissionStationInfo.card_list;
        for (int i = 0; i < cardList.Count; i++)
        {
            var cData = cardList[i];
            if (cData.device_id == enhanceId)
            {
                cData.count += count;
                HandleShopItems();
                return;
            }
        }

        cardList.Add(new P_FissionStationShopItem() { device_id = enhanceId, count = count });
        HandleShopItems();
    }

    /// <summary>
    /// Decrements the first matching card by one with no lower bound and ignores devices that are
    /// absent. It does not rebuild ShopItems; Install does that afterwards.
    /// </summary>
    public void ReduceShopItemCount(int deviceId)
    {
        var cardList = FissionStationInfo.card_list;
        for (int i = 0; i < cardList.Count; i++)
        {
            var cData = cardList[i];
            if (cData.device_id == deviceId)
            {

                cData.count -= 1;
                return;
            }
        }
    }

    /// <summary>
    /// 裂变器道具资源
    /// </summary>
    public void RequestFissionDeviceCoinInfo(Action callback)
    {
        // Replaces the coin list wholesale, then broadcasts before invoking the callback.
        Rpc.SendWithTouchBlocking<List<FissionDeviceCoin>>(Protocol.GetFissionDeviceCoinInfo, null,
               listData =>
               {
                   _listFissionDeviceCoin = listData;
                   EventCenter.Instance.FissionDeviceCoinUpdate.Broadcast();
                   callback?.Invoke();
               });
    }

    /// <summary>
    /// 计算不稳定粒子数量
    /// 结算成功后则不计算
    /// </summary>
    void CalculateUnstableParticle()
    {
        // The total is reset first, so a null list leaves it at 0. Only entries with is_settle of
        // 0 or less are summed.
        _totalUnstableParticle = 0;
        if (ListUnstableParticle == null)
        {
            return;
        }

        for (int i = 0; i < ListUnstableParticle.Count; i++)
        {
            if (ListUnstableParticle[i].is_settle <= 0)
            {
                _totalUnstableParticle += ListUnstableParticle[i].count;
            }
        }
    }

    #region 快速安装
    /// <summary>
    /// Creates an empty GameObject on first access and returns the same one afterwards.
    /// </summary>
    public GameObject gameObject
    {
        get
        {
            if (_gameObject == null)
            {
                _gameObject = new GameObject();
            }
            return _gameObject;
        }
    }

    /// <summary>
    /// Replaces the card list, applies the costs and credits the returned coin. coin_num is then
    /// synced to the bag balance so the base record matches it. The callback receives the gained
    /// particles and the returned coin.
    /// </summary>
    public void FissionQuickInstall(int id, Action<int, int> callback)
    {
        Rpc.SendWithTouchBlocking<P_FissionQuickInstall>(Protocol.FissionQuickInstall, Json.ToJsonString(new object[] { id }), (data) =>
        {
            FissionStationInfo.card_list = data.card_list;
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item, false);
            Singleton<BagInfo>.Instance.AddItem(ItemId.SpaceCoin, data.return_coin, false);
            FissionStationInfo.coin_num = (int)Singleton<BagInfo>.Instance.GetItemCount(ItemId.SpaceCoin);
            Uinfo.Instance.AddItem(ItemId.FissionParticle, data.particle);

            HandleShopItems();
            EventCenter.Instance.FissionSpaceStationUpdate.Broadcast();
            EventCenter.Instance.SpaceCoinRefresh.Broadcast();
            callback?.Invoke(data.particle, data.return_coin);
        });
    }

    GameObject _gameObject;

    /// <summary>
    /// Checks space coin, each card's count, the combined low-level coin buckets and the device
    /// box; any failure removes the id. Success adds the id and sets _needShowQuickInstall only
    /// when the entry has just become affordable, so Home is broadcast once per change.
    /// </summary>
    public bool CanQuickInstall(cfg_fission_quick_install data)
    {
        var cache = CanQuickInstallIds.Contains(data.id);
        // 判断空间币
        if (Singleton<BagInfo>.Instance.GetItemCount(ItemId.SpaceCoin) < data.cost_coin2)
        {
            if (cache) CanQuickInstallIds.Remove(data.id);
            return false;
        }
        // 判断非商店装置道具(有可能需要+=该装置等级)
        var costCards = data.GetCostCards();
        for (int i = 0; i < costCards.Count; i++)
        {
            var costCard = costCards[i];
            // The per-card check alone can pass when several cards draw on one coin bucket, so
            // CheckCommonDeviceCost then checks their combined demand.
            if (GetItemCount(costCard.id) < costCard.count)
            {
                if (cache) CanQuickInstallIds.Remove(data.id);
                return false;
            }
        }

        if (!CheckCommonDeviceCost(costCards))
        {
            if (cache) CanQuickInstallIds.Remove(data.id);
            return false;
        }

        // 判断装置盒
        var costDeviceBox = data.GetCostDeviceBox();
        if (Singleton<BagInfo>.Instance.GetItemCount(costDeviceBox.id) < costDeviceBox.count)
        {

            if (cache) CanQuickInstallIds.Remove(data.id);
            return false;
        }

        if (!cache)
        {
            CanQuickInstallIds.Add(data.id);
            _needShowQuickInstall = true;
        }

        return true;
    }

    #endregion
}
