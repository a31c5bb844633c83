/*
 * Holds the client copy of owned captains and their training counters. GetAllCaptain rebuilds
 * _captainDic and the two captain-ship maps from each ship_id, and GetCaptainTrainingInfo replaces
 * TrainInfo; Refresh runs them in that order. Action methods send an RPC, patch the cached entry,
 * apply item and gold changes, and broadcast events. Pushes update capture status and experience
 * or trigger a full reload. Many queries read _captainDic or TrainInfo without a null check and
 * need a completed Refresh first.
 */
using LitJson;
using System.Collections.Generic;
using System.Linq;

public class CaptainInfo : Singleton<CaptainInfo>
{
    #region 字段

    /// <summary>
    /// Same list object as the captains of the last getCaptainInfo response; AddCaptain appends to
    /// it alongside _captainDic.
    /// </summary>
    private List<P_Captain> _captainList;//检查记录
    /// <summary>
    /// Keyed by captain_id.
    /// </summary>
    private Dictionary<int, P_Captain> _captainDic;//检查记录
    /// <summary>
    /// Rebuilt together with _shipToCaptain from each captain's ship_id, where 0 means no ship; the
    /// two maps mirror each other.
    /// </summary>
    private Dictionary<int, int> _captainToShip;//人对应船决定船的配置
    private Dictionary<int, int> _shipToCaptain;//船对应船长
    public readonly int MaxCommanderWearStyleCount = 4;//最大佩戴数量
    /// <summary>
    /// Emptied by Begin's listeners whenever quality, assignment, level or unlock state changes.
    /// </summary>
    private readonly Dictionary<int, float> _captainSkillTotalValue = new Dictionary<int, float>();

    #endregion 字段

    #region 常变属性

    /// <summary>
    /// 同事最大训练次数
    /// </summary>
    public int MaxFreeSyncTraningCount
    {
        get
        {
            return Cfg.FuncAttr.GetIntAttrByName("captain_training_sync_max");
        }
    }

    /// <summary>
    /// 重构最大训练次数
    /// </summary>
    public int MaxFreeBreakTraningCount
    {
        get
        {
            return Cfg.FuncAttr.GetIntAttrByName("captain_training_break_max");
        }
    }

    /// <summary>
    /// 免费训练是否达到最大值
    /// </summary>
    public bool IsFreeTrainCountMax
    {
        // TrainInfo must be loaded before this is read.
        get
        {
            return TrainInfo.sync_training.count >= MaxFreeSyncTraningCount;
        }
    }

    /// <summary>
    /// 舰长训练消耗
    /// </summary>
    public int CaptainTrainCost
    {
        get
        {
            return Cfg.FuncAttr.GetIntAttrByName("captain_training_cost");
        }
    }

    /// <summary>
    /// 全部舰长信息
    /// </summary>
    public Dictionary<int, P_Captain> CaptainDic
    {
        get
        {
            return _captainDic;
        }
    }

    /// <summary>
    /// 舰长到船的映射
    /// </summary>
    public Dictionary<int, int> CaptainToShip
    {
        get
        {
            // Created on first use, so Clear and Add work before any load.
            if (_captainToShip == null)
            {
                _captainToShip = new Dictionary<int, int>();
            }

            return _captainToShip;
        }
    }

    /// <summary>
    /// 船到舰长的映射
    /// </summary>
    public Dictionary<int, int> ShipToCaptain
    {
        get
        {
            if (_shipToCaptain == null)
            {
                _shipToCaptain = new Dictionary<int, int>();
            }

            return _shipToCaptain;
        }
    }

    /// <summary>
    /// 舰长训练信息
    /// </summary>
    public P_CaptainTrainInfo TrainInfo { get; private set; }

    /// <summary>
    /// 临时舰长到期时间
    /// </summary>
    public long TempCaptainEndTs { get; private set; }

    /// <summary>
    /// 当前独特船获取序列
    /// </summary>
    public int CurUniqueDrawSeq { get; private set; }

    #endregion 常变属性

    #region 基础方法

    public override void Begin()
    {
        // Every change that can alter captain skills empties the skill value cache.
        EventCenter.Instance.UpgradeCaptainQua.AddListener(cid => { ClearSkillTotalValue(); });
        EventCenter.Instance.CaptatinMatchChange.AddListener(ClearSkillTotalValue);
        EventCenter.Instance.CaptatinLvUp.AddListener((oldlv, newlv) => { ClearSkillTotalValue(); });
        EventCenter.Instance.UnlockCaptain.AddListener(cid => { ClearSkillTotalValue(); });
        EventCenter.Instance.AddPushListener((int)PushOpcode.CaptArrested, OnCaptStatusChange);
        EventCenter.Instance.ShipTakeDownAllParts.AddListener(() => Refresh(null));
        //免费次数刷新
        EventCenter.Instance.AddPushListener((int)PushOpcode.CaptainTrainCount, OnFreeCaptainTrainCountUpdate);
        //经验更新
        EventCenter.Instance.AddPushListener((int)PushOpcode.CaptainExpUpdate, OnUpdateCaptainExp);
        //刷新舰长
        EventCenter.Instance.AddPushListener((int)PushOpcode.RefreshCaptainInfo, OnRefreshCaptainInfo);
    }

    //刷新所有舰长并获取舰长训练信息
    public void Refresh(System.Action callback = null)
    {
        // Training info is fetched only after the captain list, and the callback runs after both.
        GetAllCaptain(() => { GetCaptainTrainingInfo(callback); });
    }

    #endregion 基础方法

    #region 强制更新舰长

    /// <summary>
    /// 抽卡后的请求
    /// </summary>
    public void SummonCaptain(int cid, System.Action callback = null)
    {
        // The cost is applied and any gained items are added with the second argument true. The
        // returned captain is then added and the get dialog shown.
        Rpc.SendWithTouchBlocking<P_CaptainCost>("summonCaptain", Json.ToJsonString(cid), (cost) =>
        {
            Uinfo.Instance.AddItem(cost.cost_item);
            if (!string.IsNullOrEmpty(cost.get_item))
            {
                Uinfo.Instance.AddItem(cost.get_item, true);
            }

            AddCaptain(cid, cost.captain_info, null, false);
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 获得舰长后的处理
    /// </summary>
    public void AddCaptain(int cid, P_Captain info, System.Action ac = null, bool blockShow = false)
    {
        // With no info, a captain held by TempInfo is used, or else a level 1 entry for the
        // current user. A known captain is merged only when it is temporary, turning it into a
        // regular one; a known regular captain keeps its cached entry. UnlockCaptain is broadcast
        // either way, which also empties the skill value cache.
        if (info == null)
        {
            P_Captain newInfo = Singleton<TempInfo>.Instance.PopCaptainInfo(cid);

            if (newInfo == null)
            {
                newInfo = new P_Captain();
                newInfo.captain_id = cid;
                newInfo.captain_lv = 1;
                newInfo.uid = User.Uid;
            }
            info = newInfo;
        }

        if (!_captainDic.ContainsKey(cid))
        {
            _captainDic.Add(cid, info);
            _captainList.Add(info);
        }
        else
        {
            P_Captain tempInfo = _captainDic[cid];
            if (tempInfo.temporary > 0)
            {
                //临时转正式
                tempInfo.Refresh(info);
            }
        }

        // With blockShow the action runs at once; otherwise it is handed to the dialog.
        if (blockShow)
        {
            if (ac != null)
            {
                ac();
            }
        }
        else
        {
            DialogManager.Show<_D_CaptainGet>().OnShow(info, ac);
        }

        EventCenter.Instance.UnlockCaptain.Broadcast(cid);
    }

    /// <summary>
    /// 面板信息初始化
    /// </summary>
    public void GetAllCaptain(System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_CaptainInfo>("getCaptainInfo", null, (info) =>
        {
            CurUniqueDrawSeq = info.entrust_seq_ship;
            //检查委托合约是否有要提示的船获得
            Singleton<ShipYardInfo>.Instance.RefreshCanGetUniqueShips();
            // A still pending timer for the old end time is removed before the new end time is
            // scheduled, so a reload does not leave the old expiry callback queued.
            if (TempCaptainEndTs > TimeManager.ServerTimestamp)//有正在计时的临时舰长
            {
                UpdateManager.Instance.RemoveEvent(TempCaptainEndTs, UpdateTempCaptainInfo);
            }
            TempCaptainEndTs = info.temporary_end_ts;
            if (TempCaptainEndTs > TimeManager.ServerTimestamp)//有临时舰长
            {
                UpdateManager.Instance.AddEvent(TempCaptainEndTs, UpdateTempCaptainInfo);
            }

            _captainList = info.captains;//检查记录

            if (_captainDic == null)
            {
                _captainDic = new Dictionary<int, P_Captain>();
            }
            _captainDic.Clear();

            CaptainToShip.Clear();
            ShipToCaptain.Clear();
            // Add throws if the response repeats a captain id or puts two captains on one ship.
            for (int i = 0, length = info.captains.Count; i < length; i++)
            {
                P_Captain captain = info.captains[i];
                int _cid = captain.captain_id;
                _captainDic.Add(_cid, captain);
                if (captain.ship_id != 0)
                {
                    int sid = captain.ship_id;
                    CaptainToShip.Add(_cid, sid);
                    ShipToCaptain.Add(sid, _cid);
                }                
            }
            EventCenter.Instance.CaptatinMatchChange.Broadcast();
            if (callback != null)
            {
                callback();
            }
        }, null);
    }

    /// <summary>
    /// Called at the temporary end time; reloads only if some cached captain is still temporary.
    /// </summary>
    private void UpdateTempCaptainInfo()
    {
        for (int i = 0, length = _captainList.Count; i < length; i++)
        {
            if (_captainList[i].temporary > 0)
            { 
                Refresh(null);
                return;
            }
        }
    }

    /// <summary>
    /// 舰长练习
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="trainType"></param>
    public void CaptainTrain(int cid, int trainType, System.Action<int, int, P_Captain> callback)
    {
        // The old entry is captured before the request so the callback can compare levels. Only
        // story type 1 counts as a level change: old level 10 and new 12 give lvs 2, which checks
        // ship attributes and broadcasts the level up. The callback is invoked only for that story
        // type.
        P_Captain oldInfo = _captainDic[cid];
        Rpc.SendWithTouchBlocking<P_CaptainTraining>("captainTraining", Json.ToJsonString(cid, trainType), (cost) =>
        {
            TrainInfo.sync_training = cost.sync_training;
            _captainDic[cid] = cost.captain_info;
            Uinfo.Instance.AddItem(cost.cost_item);
            if (Cfg.Captain.GetCaptainStoryType(cost.story_id) == 1)
            {
                int lvs = cost.captain_info.captain_lv - oldInfo.captain_lv;
                if (lvs > 0)
                {
                    if (cost.ships_info != null)
                    {
                        Singleton<ShipYardInfo>.Instance.CheckShipAttrChange(cost.ships_info, cost.captain_info.ship_id);
                        EventCenter.Instance.ShipAttributeChanged.Broadcast();
                    }
                    EventCenter.Instance.CaptatinLvUp.Broadcast(cid, cost.captain_info.captain_lv);
                }
                if (callback != null)
                {
                    callback(cost.story_id, lvs, oldInfo);
                }
            }
            EventCenter.Instance.CaptainSyncTrain.Broadcast(cid);
            EventCenter.Instance.CaptainTrainCountRefresh.Broadcast();
        });
    }

    /// <summary>
    /// 重构舰长训练
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="type"></param>
    public void CaptainBreakTrain(int cid, int type, System.Action<int, P_Captain> callback)
    {
        // The medal count comes from the story's configured reward and is added locally, with a
        // message naming the item and count.
        P_Captain oldInfo = _captainDic[cid];
        Rpc.SendWithTouchBlocking<P_CaptainTraining>("captainBreakTraining", Json.ToJsonString(cid, type), (cost) =>
        {
            TrainInfo.break_training = cost.break_training;//舰长训练信息刷新
            int medalId = cost.medal_id;
            int addMedalCount = Cfg.Captain.GetCaptainStoryReward(cost.story_id);

            if (!string.IsNullOrEmpty(cost.cost_item))
            {
                Uinfo.Instance.AddItem(cost.cost_item);
            }
            Uinfo.Instance.AddItem(medalId, addMedalCount);
            MessageManager.Show(Lang.Get("获得奖励 {0}*{1}", Cfg.Item.GetItemName(medalId), addMedalCount));

            if (callback != null)
            {
                callback(cost.story_id, oldInfo);
            }
            EventCenter.Instance.CaptainBreakTrain.Broadcast();
            EventCenter.Instance.CaptainTrainCountRefresh.Broadcast();
        });
    }

    /// <summary>
    /// 舰长升阶
    /// </summary>
    /// <param name="cid"></param>
    public void UpgradeCaptain(int cid, System.Action callback)
    {
        // The returned entry replaces the cached one before UpgradeCaptainQua is broadcast, so
        // listeners see the new quality.
        Rpc.SendWithTouchBlocking<P_CaptainCost>("upgradeCaptainQuality", Json.ToJsonString(cid), (cost) =>
        {
            _captainDic[cid] = cost.captain_info;
            Uinfo.Instance.AddItem(cost.cost_item);
            if (cost.ships_info != null)
            {
                Singleton<ShipYardInfo>.Instance.CheckShipAttrChange(cost.ships_info, cost.captain_info.ship_id);
                EventCenter.Instance.ShipAttributeChanged.Broadcast();
            }
            EventCenter.Instance.UpgradeCaptainQua.Broadcast(cid);
            if (callback != null)
            {
                callback();                
            }
        });
    }

    /// <summary>
    /// 指派
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="shipid"></param>
    public void AppointCaptain(int cid, int shipid, bool needRefresh, System.Action callback)
    {
        // Ship attributes are checked for the changed ships first, then the returned captain is
        // merged through UpdateCaptainInfo.
        Rpc.SendWithTouchBlocking<P_AssignedShip>("appointCaptainToShip",
            Json.ToJsonString(cid, shipid), (info) =>
            {
                if (info.ships_info != null)
                {
                    MainContext.GetModule<ShipYardInfo>().CheckShipAttrChange(info.ships_info, shipid);
                }
                
                UpdateCaptainInfo(info.captain_info);
                if (callback != null)
                {
                    callback();
                }
            });
    }

    /// <summary>
    /// Rebuilds both maps from _captainDic and tells listeners that assignments and ship attributes
    /// may have changed.
    /// </summary>
    private void UpdateCaptainInfo()
    {
        CaptainToShip.Clear();
        ShipToCaptain.Clear();
        foreach (var item in _captainDic)
        {
            int sid = item.Value.ship_id;
            int _cid = item.Key;
            if (sid != 0)
            {
                CaptainToShip.Add(_cid, sid);
                ShipToCaptain.Add(sid, _cid);
            }
        }
        EventCenter.Instance.CaptatinMatchChange.Broadcast();
        EventCenter.Instance.ShipAttributeChanged.Broadcast();       
    }

    /// <summary>
    /// Before the returned entry is stored, the first cached captain already on the same ship is
    /// set to ship_id 0. Otherwise the rebuild would meet two captains on one ship and the Add into
    /// ShipToCaptain would throw. If captain 5 sits on ship 30 and captain 7 is appointed there,
    /// captain 5 ends with no ship and the maps pair 7 with 30.
    /// </summary>
    private void UpdateCaptainInfo(P_Captain info)
    {
        int cid = info.captain_id;
        int sid = info.ship_id;
        if (sid != 0)
        {
            foreach (var item in _captainDic)
            {
                if (item.Value.ship_id == sid)
                {
                    _captainDic[item.Key].ship_id = 0;
                    break;
                }
            }            
        }
        _captainDic[cid] = info;        
        UpdateCaptainInfo();
    }

    /// <summary>
    /// 重构召回舰长
    /// </summary>
    /// <param name="captId"></param>
    /// <param name="callback"></param>
    public void ReliveCapt(int captId, System.Action callback = null)
    {
        // Status is set to Normal locally only for a cached captain, and returned ship data is
        // checked with ship id 0.
        Rpc.SendWithTouchBlocking<P_CaptainCost>("reliveCaptain", Json.ToJsonString(captId), (data) =>
        {
            Uinfo.Instance.AddItem(data.cost_item);
            if (_captainDic.ContainsKey(captId))
            {
                _captainDic[captId].capture_info.status = CaptStatus.Normal;
                //舰长被俘状态变化广播
                EventCenter.Instance.CaptCatchedStatusChange.Broadcast();
            }
            if (data.ships_info != null)
            {
                MainContext.GetModule<ShipYardInfo>().CheckShipAttrChange(data.ships_info, 0);
            }

            if (callback != null)
            { callback(); }
        });
    }
    #endregion

    #region 数据存取

    /// <summary>
    /// 申请保释
    /// </summary>
    /// <param name="callback"></param>
    public void ApplyCaptainBail(int captId, System.Action callback)
    {
        // GetCaptInfo throws if the captain is not cached. On success the bail status becomes 1
        // and the daily bail count goes up by one.
        Rpc.SendWithTouchBlocking<string>("applyCaptainBail", Json.ToJsonString(captId),
            (cost) =>
            {
                Uinfo.Instance.AddItem(cost);
                GetCaptInfo(captId).capture_info.bail_status = 1;
                Singleton<DailyActionInfo>.Instance.AddBailTimes(1);//日常行动保释自加
                //舰长被俘状态变化广播
                EventCenter.Instance.CaptBailStatusChange.Broadcast();
                if (callback != null)
                { callback(); }
            });
    }
    #endregion

    #region 界面红点

    /// <summary>
    /// 有免费的舰长可以获得，
    /// 舰长等级大于上限的时候可以获得
    /// </summary>
    /// <returns></returns>
    public int HaveFreeCaptainToGet()
    {
        // Counts free captains from config that are not cached and whose required level the player
        // has reached; temporary captains count as cached. With config levels 5 and 20, player
        // level 10 and neither owned, the result is 1.
        List<int> cidlist = Cfg.Captain.GetFreeCaptainData().Keys.ToList();
        var dic = Cfg.Captain.GetFreeCaptainData();
        int uLv = MainContext.GetModule<PlayerInfo>().Info.ulevel;
        int canGet = 0;
        for (int i = 0, imax = cidlist.Count; i < imax; ++i)
        {
            var cid = cidlist[i];
            if (!CaptainDic.ContainsKey(cid))
            {
                int needLv = dic[cid];
                if (uLv >= needLv)
                {
                    canGet++;
                }
            }
        }
        return canGet;
    }

    public bool IsAllFreeCaptainGot()
    {
        // True when every free captain id is cached, and also when the config lists none.
        List<int> cidlist = Cfg.Captain.GetFreeCaptainData().Keys.ToList();
        for (int i = 0, imax = cidlist.Count; i < imax; ++i)
        {
            var cid = cidlist[i];
            if (!CaptainDic.ContainsKey(cid))
            {
                return false;
            }
        }
        return true;
    }


    public bool IsGetAllGiftCaptain()
    {
        // Counts cached captains with put_in_type 1, temporary ones included, against the size of
        // the gift list; the female check below does the same with put_in_type 2.
        int count = 0;
        foreach (var captainId in _captainDic.Keys)
        {
            if (Cfg.Captain.GetCaptainData(captainId).put_in_type == 1)
            {
                count++;
            }
        }
        return count >= Cfg.Captain.CaptainGiftGet.Count;
    }

    public bool IsGetAllFemaleCaptain()
    {
        int count = 0;
        foreach (var captainId in _captainDic.Keys)
        {
            if (Cfg.Captain.GetCaptainData(captainId).put_in_type == 2)
            {
                count++;
            }
        }
        return count >= Cfg.Captain.CaptainFemaleGet.Count;
    }
    #endregion

    #region 技能数值

    /// <summary>
    /// 清空技能数值
    /// </summary>
    void ClearSkillTotalValue()
    {
        _captainSkillTotalValue.Clear();
    }
    /// <summary>
    /// 获取技能值
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="sid"></param>
    /// <returns></returns>
    public int GetSkillQua(int cid, int sid)
    {
        // Uses the cached level; throws if the captain is not cached.
        int lv = _captainDic[cid].captain_lv;
        return Cfg.Captain.GetSkillQua(cid, sid, lv, true);
    }

    #endregion 技能数值

    /// <summary>
    /// 获取舰长训练信息
    /// </summary>
    public void GetCaptainTrainingInfo(System.Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_CaptainTrainInfo>("getCaptainTrainingInfo", null, (data) =>
        {
            // The whole training record is replaced, and the count refresh is broadcast before the
            // callback.
            TrainInfo = data;
            EventCenter.Instance.CaptainTrainCountRefresh.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 指派舰长确认窗口是否可以弹出,主要是没有同类船没有空闲船长
    /// </summary>
    /// <param name="shipId"></param>
    /// <returns></returns>
    public bool CanShipAssignCaptain(int shipId)
    {
        // A ship that already has a captain gets false. Otherwise true when some cached captain of
        // the same ship type commands no ship and is in Normal status.
        if (ShipToCaptain.ContainsKey(shipId))
        {
            return false;
        }

        int shipType = Cfg.Ship.GetShipType(shipId);
        foreach (var item in CaptainDic.Values)
        {
            //船长是相同类
            if (Cfg.Captain.GetCaptainShipType(item.captain_id) == shipType)
            {
                //船长没有在指挥其他船
                if (!CaptainToShip.ContainsKey(item.captain_id))
                {
                    //船长没有被俘虏
                    if (item.capture_info.status == CaptStatus.Normal)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 船上是否有舰长
    /// </summary>
    /// <param name="shipId"></param>
    /// <returns></returns>
    public bool IsShipHasCaptain(int shipId)
    {
        return ShipToCaptain.ContainsKey(shipId);
    }

    public P_Captain GetCaptInfo(int cid, bool canBeNull = false)
    {
        P_Captain info;
        CaptainDic.TryGetValue(cid, out info);
        // With canBeNull false, a missing captain throws instead of returning null.
        if (null == info && !canBeNull)
        {
            throw new System.Exception("no capt id=" + cid);
        }
        return info;
    }

    /// <summary>
    /// 舰长列表是否包含
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool ContainsCapt(int cid)
    {
        return CaptainDic.ContainsKey(cid);
    }

    /// <summary>
    /// 是否拥有正式舰长
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool HaveCaptain(int cid)
    {
        // Temporary captains are cached but not counted as owned here.
        return CaptainDic.ContainsKey(cid) && CaptainDic[cid].temporary == 0;
    }

    /// <summary>
    /// 检查是否有舰长可以升阶，或者解盲，如果有的话返回ID，没有返回0
    /// </summary>
    /// <returns>舰长ID</returns>
    public int CanCaptainRankUpOrUnlock()
    {
        // Walks config captains in key order and returns the first that can rank up or unlock, or
        // 0.
        List<int> keyList = Cfg.Captain.GetAllCaptain().Keys.ToList();
        for (int i = 0, length = keyList.Count; i < length; i++)
        {
            int cId = keyList[i];
            if (CanCaptainRankUpOrUnlock(cId))
            {
                return cId;
            }
        }
        return 0;
    }

    /// <summary>
    /// 检查是可以免费训练
    /// </summary>
    /// <returns>返回可用的舰长ID</returns>
    public int CheckCaptainFreeTrain()
    {
        // Needs at least 3 cached captains, and at least one of the two counters must have reached
        // its configured maximum. The result is the first captain, in dictionary order, that has a
        // ship, is in Normal status and passes the per-captain check.
        if (CaptainDic.Count < 3)//有三个以下舰长表示没有获得足够舰长
        {
            return 0;
        }

        bool syncMax = TrainInfo.sync_training.count >= MaxFreeSyncTraningCount;
        bool breakMax = TrainInfo.break_training.count >= MaxFreeBreakTraningCount;
        if (!syncMax && !breakMax)
        {
            return 0;
        }
        
        foreach (var item in CaptainDic)
        {
            int cid = item.Key;
            if (CaptainToShip.ContainsKey(cid) && item.Value.capture_info.status ==  CaptStatus.Normal && CheckCaptainFreeTrain(cid))
            {
                return cid;//找到了可以免费训练的船长
            }
        }
        return 0;//没找到
    }

    /// <summary>
    /// Temporary, shipless or non-Normal captains are rejected. The sync path needs a level limit
    /// above the current level and the sync counter at its maximum: limit 30, level 25 and a full
    /// counter give true. The break path needs the level at its limit without lvUpUnLimit, quality
    /// below its maximum, open_lv above 0, the break skill learned and the break counter at its
    /// maximum.
    /// </summary>
    public bool CheckCaptainFreeTrain(int cid)
    {
        if (!CaptainDic.ContainsKey(cid))
        {
            return false;
        }

        P_Captain info = CaptainDic[cid];
        if (info.temporary > 0)//临时舰长不能操作
        {
            return false;
        }

        if (!CaptainToShip.ContainsKey(cid) || info.capture_info.status != CaptStatus.Normal)
        {
            return false;
        }
        bool syncMax = TrainInfo.sync_training.count >= MaxFreeSyncTraningCount;
        bool breakMax = TrainInfo.break_training.count >= MaxFreeBreakTraningCount;
        //检查是否达到最大值，
        CaptainLvLimit lvLimit = Cfg.Captain.GetCaptainLvLimit(info.captain_id, info.qua, info.captain_lv);
        if (lvLimit.lv > info.captain_lv && syncMax)//还有下一等级，并且没有满免费训练次数
        {
            return true;//同步训练有空闲
        }

        //无等级上限，无晋阶上限，已达4阶，文件中configId >0（有等级开启），通过已学技能判断是否学习了重构训练
        bool isQuaLimit = Cfg.Captain.GetCaptainQuaMax(cid) <= info.qua;
        if (lvLimit.lv <= info.captain_lv && !lvLimit.lvUpUnLimit && !isQuaLimit && Cfg.Captain.GetCaptainData(cid).open_lv > 0
            && Cfg.Captain.IsCaptainLearnBreakTrainSkill(cid) && breakMax)
        {
            return true;//重构训练有空闲
        }

        return false;
    }

    /// <summary>
    /// 是临时舰长
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool IsCaptainTemp(int cid)
    {
        if (!CaptainDic.ContainsKey(cid))
        {
            return false;
        }
        return CaptainDic[cid].temporary > 0;
    }

    /// <summary>
    /// 检查是否可以升阶或解盲
    /// </summary>
    /// <param name="cid">舰长ID</param>
    /// <returns>可以升阶或解盲为真</returns>
    public bool CanCaptainRankUpOrUnlock(int cid)
    {
        return CanCaptRankUp(cid) || CanCaptUnlockMedal(cid);
    }

    /// <summary>
    /// 检查舰长是否可以升阶
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool CanCaptRankUp(int cid)
    {
        // The patch count needed depends on the current quality, and 0 means there is no further
        // rank. With 20 needed and 25 in the bag, a captain in Normal status can rank up.
        DataCaptain Data = Cfg.Captain;
        long count = Singleton<BagInfo>.Instance.GetItemCount(Data.GetCaptainPatchId(cid));
        if (ContainsCapt(cid))
        {
            P_Captain info = CaptainDic[cid];
            //检查能否升阶
            int needCount = Cfg.Captain.GetQuaUpPathCost(cid, info.qua);
            if (needCount != 0 && count >= needCount && info.capture_info.status == CaptStatus.Normal)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 检查是否可以解盲
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool CanCaptUnlockMedal(int cid)
    {
        // Applies only to captains not cached, where a temporary one counts as cached, and
        // compares the bag's patch count with summons_count.
        DataCaptain Data = Cfg.Captain;
        long count = Singleton<BagInfo>.Instance.GetItemCount(Data.GetCaptainPatchId(cid));
        if (!ContainsCapt(cid))
        {
            //检查解锁是否足够
            int summonsCount = Data.GetCaptainData(cid).summons_count;
            if (count >= summonsCount)
            {
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 刷新舰长信息
    /// </summary>
    /// <param name="opcode"></param>
    /// <param name="data"></param>
    public void OnRefreshCaptainInfo(int opcode, string data)
    {
        // The payload is the captain id as text and must parse as an integer; the dialog opens
        // after the full reload if the captain is then cached.
        int cid = int.Parse(data);
        Refresh(() =>
        {
            if (CaptainDic.ContainsKey(cid))
            {
                DialogManager.Show<_D_CaptainGet>().OnShow(CaptainDic[cid], null);
            }
        });
    }

    /// <summary>
    /// 免费舰长训练次数更新
    /// </summary>
    /// <param name="opcode"></param>
    /// <param name="data"></param>
    private void OnFreeCaptainTrainCountUpdate(int opcode, string data)
    {
        // The push content is ignored; the counters are reloaded from the server.
        GetCaptainTrainingInfo();
    }
    /// <summary>
    /// 经验更新
    /// </summary>
    /// <param name="opcode"></param>
    /// <param name="data"></param>
    private void OnUpdateCaptainExp(int opcode, string data)
    {
        // A push whose experience is not above the cached value is ignored, so repeated or stale
        // pushes do not lower experience or level. A nonzero team_id also refreshes that team's
        // ship list.
        P_CaptainExpUpdate p_CaptainExpUpdate = JsonMapper.ToObject<P_CaptainExpUpdate>(data);

        if (CaptainDic == null || !CaptainDic.ContainsKey(p_CaptainExpUpdate.captain_id))
        {
            return;
        }

        P_Captain captain = CaptainDic[p_CaptainExpUpdate.captain_id];
        if (captain.captain_exp < p_CaptainExpUpdate.captain_exp)
        {
            captain.captain_exp = p_CaptainExpUpdate.captain_exp;
            captain.captain_lv = p_CaptainExpUpdate.captain_lv;
            if (p_CaptainExpUpdate.team_id != 0)
            {
                Singleton<ShipYardInfo>.Instance.RefreshShipInfoList(p_CaptainExpUpdate.team_id.ToString());
            }
            EventCenter.Instance.CaptainExpUpdate.Broadcast(p_CaptainExpUpdate.captain_id);
        }
    }

    /// <summary>
    /// 被俘
    /// </summary>
    /// <param name="opcode"></param>
    /// <param name="data"></param>
    private void OnCaptStatusChange(int opcode, string data)
    {
        // Pushes that arrive before the first captain load are dropped.
        if (_captainDic == null)
        { return; }

        bool cangetBail = false;
        P_CaptainCatched p_CaptainCatched = JsonMapper.ToObject<P_CaptainCatched>(data);
        List<P_CaptainCatchedItem> list = p_CaptainCatched.list;
        for (int i = 0; i < list.Count; ++i)
        {
            int cid = list[i].captain_id;
            if (_captainDic.ContainsKey(cid))
            {
                P_CaptArrested arrested = _captainDic[cid].capture_info;
                P_CaptainCatchedItem info = list[i];
                // The one status in the push applies to every listed captain; ids not in the cache
                // are skipped.
                arrested.status = p_CaptainCatched.status;
                arrested.refresh_ts = info.refresh_ts;
                arrested.start_ts = info.start_ts;
                arrested.capture_name = info.capture_name;
                arrested.capture_base_index = info.capture_index;
                arrested.capture_uid = info.capture_uid;
                // Only a change in bail status leads to CaptBailStatusChange after the loop.
                if (arrested.bail_status != info.bail_status)
                {
                    arrested.bail_status = info.bail_status;
                    cangetBail = true;
                }
            }
        }
        // The maps are rebuilt from the cache after the statuses change.
        UpdateCaptainInfo();
        //舰长被俘状态变化广播
        EventCenter.Instance.CaptCatchedStatusChange.Broadcast();
        if (p_CaptainCatched.ships_info != null)
        {
            MainContext.GetModule<ShipYardInfo>().CheckShipAttrChange(p_CaptainCatched.ships_info, 0);
        }
        //是否能被保释状态广播
        if (cangetBail)
        {
            EventCenter.Instance.CaptBailStatusChange.Broadcast();
        }
    }

    /// <summary>
    /// 返回舰长阶位
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public int GetCaptainQua(int cid)
    {
        // Captains not in the cache report quality rank 1.
        int defaultQua = 1;
        if (_captainDic != null)
        {
            if (_captainDic.ContainsKey(cid))
            {
                return _captainDic[cid].qua;
            }
        }
        return defaultQua;
    }

    /// <summary>
    /// 返回舰长等级
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public int GetCaptainLv(int cid)
    {
        // Captains not in the cache report level 0.
        int defaultLv = 0;
        if (_captainDic != null)
        {
            if (_captainDic.ContainsKey(cid))
            {
                return _captainDic[cid].captain_lv;
            }
        }
        return defaultLv;
    }

    /// <summary>
    /// 获得某类型的舰长
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<P_Captain> GetCaptainByType(int type)
    {
        List<P_Captain> _list = new List<P_Captain>();
        // Reads _captainDic directly, so it needs a completed load.
        foreach (var item in _captainDic)
        {
            if (Cfg.Captain.GetCaptainShipType(item.Key) == type)
            {
                _list.Add(item.Value);
            }
        }
        return _list;
    }

    /// <summary>
    /// 通过类型获取舰长列表
    /// </summary>
    /// <param name="type">0为获取全部</param>
    /// <returns></returns>
    public List<int> GetCaptainIdByType(int type = 0)
    {
        List<int> _list = new List<int>();
        foreach (var cId in CaptainDic.Keys)
        {
            // Type 0 returns every cached id.
            if (Cfg.Captain.GetCaptainShipType(cId) == type || type == 0)
            {
                _list.Add(cId);
            }
        }
        return _list;
    }

    /// <summary>
    /// 是否是舰长试用
    /// </summary>
    /// <returns></returns>
    public bool IsCaptainSample(int cid)
    {
        // True for any nonzero temporary value, while IsCaptainTemp needs it above 0.
        if (_captainDic.ContainsKey(cid))
        {
            return (_captainDic[cid].temporary != 0);
        }
        return false;
    }

    /// <summary>
    /// 舰长是否被俘
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool IsCaptArrested(int cid)
    {
        // Catched and Reliving count as arrested; an uncached captain gets Undefine and so false.
        int type = GetCaptArrestedStatue(cid);
        if (type == CaptStatus.Catched || type == CaptStatus.Reliving)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 被俘状态
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    private int GetCaptArrestedStatue(int cid)
    {
        if (CaptainDic.ContainsKey(cid))
        {
            return CaptainDic[cid].capture_info.status;
        }
        return CaptStatus.Undefine;
    }

    /// <summary>
    /// 舰长被俘并弹出提示
    /// </summary>
    /// <param name="cid"></param>
    public void ShowCaptArrested(int cid)
    {
        // Statuses other than Catched and Reliving show no message.
        int type = GetCaptArrestedStatue(cid);
        if (type == CaptStatus.Catched)
        {
            MessageManager.Show(Lang.Get("舰长被俘，暂不可操作"));
        }

        if (type == CaptStatus.Reliving)
        {
            MessageManager.Show(Lang.Get("请先重构舰长"));
        }
    }

    /// <summary>
    /// 检查舰长是否被俘，
    /// </summary>
    /// <param name="cid"></param>
    public bool CheckArrestedShowTip(int cid)
    {
        var isArrested = IsCaptArrested(cid);

        if (isArrested)
        {
            ShowCaptArrested(cid);
        }
        return isArrested;
    }

    /// <summary>
    /// 检查舰长是否绑定舰
    /// </summary>
    /// <param name="cid"></param>
    /// <param name="shipId"></param>
    /// <returns></returns>
    public bool IsCaptainInShip(int cid, int shipId)
    {
        // A captain with no ship matches only shipId 0.
        if (!CaptainToShip.ContainsKey(cid))
        {
            return shipId == 0;
        }
        return CaptainToShip[cid] == shipId;
    }

    /// <summary>
    /// 独特船被动是否已经触发
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool IsUniqueSkillActive(int cid)
    {
        // True only for a unique captain sitting on the ship its config pairs it with.
        if (!Cfg.Captain.IsUniqueCaptain(cid))
        {
            return false;
        }
        cfg_captain_ship cfg_CaptainShip = Cfg.Ship.GetUniqueDataByCaptainId(cid);
        return IsCaptainInShip(cid, cfg_CaptainShip.ship_id);
    }

    /// <summary>
    /// 独特船解限属性增量是否已经触发
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool IsUniqueAttriAddActive(int cid)
    {
        if (!Cfg.Captain.IsUniqueCaptain(cid))
        {
            return false;
        }
        cfg_captain_ship cfg_CaptainShip = Cfg.Ship.GetUniqueDataByCaptainId(cid);
        // Beyond sitting on its paired ship, the ship's skill quality at its real star level must
        // be above 0.
        return IsCaptainInShip(cid, cfg_CaptainShip.ship_id) && cfg_CaptainShip.GetSkillQua(Singleton<ShipYardInfo>.Instance.GetRealShipStarLv(cfg_CaptainShip.ship_id, 0)) > 0;
    }

    /// <summary>
    /// 独特船是否可用
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public bool IsUniqueShipAvaliable(int cid)
    {
        if (!Cfg.Captain.IsUniqueCaptain(cid))
        {
            return false;
        }
        // Non-unique captains give false; otherwise the ship yard decides for the paired ship.
        int shipId = Cfg.Captain.GetUniqueDataByCaptainId(cid).ship_id;
        return Singleton<ShipYardInfo>.Instance.IsUniqueShipAvaliable(shipId);
    }

    /// <summary>
    /// 通过感叹号提示的编队来
    /// 找到编队对应的舰长
    /// </summary>
    /// <param name="teamId"></param>
    /// <returns></returns>
    public List<int> GetCaptainByTeamId(int teamId)
    {
        // Collects captains whose assigned ship belongs to the given team.
        List<int> captainList = new List<int>();
        foreach (var cId in CaptainDic.Keys)
        {
            if (CaptainToShip.ContainsKey(cId) && Singleton<ShipYardInfo>.Instance.GetShipTeamId(CaptainToShip[cId]) == teamId)
            {
                captainList.Add(cId);
            }
        }
        return captainList;
    }
}

/// <summary>
/// Response for summon, quality upgrade and relive; each caller applies cost_item itself.
/// </summary>
public class P_CaptainCost
{
    public string cost_item;
    public string get_item;
    public P_Captain captain_info;
    public List<P_ShipInfo> ships_info;
}

public class P_CaptainInfo
{
    public long temporary_end_ts;
    public List<P_Captain> captains;
    public int entrust_seq_ship;
}

public class P_CaptainTraining
{
    public int medal_id;
    public string cost_item;
    public P_Captain captain_info;
    public int story_id;
    public P_CaptainTrainType sync_training;
    public P_CaptainTrainType break_training;
    public List<P_ShipInfo> ships_info;
}

public class P_AssignedShip
{
    public List<P_ShipInfo> ships_info;//船信息列表，只要发生改变的船
    public P_Captain captain_info;
}

public class P_Captain
{
    public int captain_exp;
    public int uid;
    public int captain_lv;
    public int captain_id;
    public int ship_id;
    public int quality;
    public int temporary;
    private P_CaptArrested _capture_info;
    /// <summary>
    /// Quality rank is one above the server's quality, so quality 0 gives qua 1.
    /// </summary>
    public int qua => this.quality + 1;

    public P_CaptArrested capture_info
    {
        // Never returns null: a missing record is created on first read.
        get
        {
            if (this._capture_info == null)
            {
                this._capture_info = new P_CaptArrested();
            }

            return this._capture_info;
        }
        set
        {
            this._capture_info = value;
        }
    }
    /// <summary>
    /// 合并新老信息
    /// </summary>
    /// <param name="newInfo"></param>
    public void Refresh(P_Captain newInfo)
    {
        // Info for another captain is ignored. uid is not copied, and a null capture record taken
        // from the new info is replaced by an empty one on the next read.
        if (newInfo.captain_id != this.captain_id)
        {
            return;
        }
        this.captain_exp = newInfo.captain_exp;
        this.captain_lv = newInfo.captain_lv;
        this.quality = newInfo.quality;
        this.ship_id = newInfo.ship_id;
        this.temporary = newInfo.temporary;
        this._capture_info = newInfo._capture_info;
    }
}

public class P_CaptArrested
{
    public int status;
    public int refresh_ts;
    public int start_ts;
    public string capture_name;
    public int capture_base_index;
    public int capture_uid;
    public int bail_status;
    /// <summary>
    /// 保释时间上限
    /// </summary>
    public int BailLimitTs
    {
        // start_ts plus 43200: with start_ts 1000 the limit is 44200, so ExceedBailTime is false
        // at 44200 and true from 44201.
        get { return start_ts + 43200; }
    }
    /// <summary>
    /// 是否超过保释时间
    /// </summary>
    /// <param name="nowTs"></param>
    /// <returns></returns>
    public bool ExceedBailTime(long nowTs)
    {
        return nowTs > BailLimitTs;
    }
}

/// <summary>
/// Undefine is what status lookups return for captains not in the cache.
/// </summary>
public class CaptStatus
{
    public const int Normal = 0;
    public const int Catched = 1;
    public const int Reliving = 2;
    public const int Undefine = -1;
}



public class P_CaptainCatched
{
    /// <summary>
    /// One status shared by every item in list.
    /// </summary>
    public int status;
    public List<P_CaptainCatchedItem> list;
    public List<P_ShipInfo> ships_info;
}

public class P_CaptainCatchedItem
{
    public int captain_id;

    public int refresh_ts;

    public int start_ts;

    public string capture_name;

    public int capture_index;

    public int capture_uid;
    public int bail_status;

}

public class P_CaptainTrainInfo
{
    public P_CaptainTrainType sync_training;
    public P_CaptainTrainType break_training;
}

public class P_CaptainTrainType
{
    public int refresh_ts;
    /// <summary>
    /// Compared against the configured maxima in CaptainInfo's training checks.
    /// </summary>
    public int count;
}

public class P_CaptainExpUpdate
{
    public int captain_exp;
    public int captain_lv;
    public int captain_id;
    public int team_id;
}
