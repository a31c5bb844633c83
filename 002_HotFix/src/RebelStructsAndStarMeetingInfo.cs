/*
 * Holds the reply shapes for rebel stages, plus a singleton that caches star trade missions and
 * the ships placed in the defence centre. P_GetRebelReward's OnToObject hook pushes each non-empty
 * received ship into the user's temp store. getUserRebelInfo_r turns a comma-separated battle
 * order into fleet ids. In StarMeetingInfo, Refresh loads the defence ships, then runs the
 * caller's action and registers listeners once. Each defence-ship request updates the shipyard
 * caches, runs its action, then calls GetAllShipForSd to reload the sorted list and broadcast
 * SdShipChange. The mission dictionary is keyed by tid and filled by OpenThroneHallMission.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 反抗关卡获得舰船奖励
/// </summary>
public class P_GetRebelReward : IProtocolPostprocess {
    public List<P_Item3> get_items;
    public P_ShipInfo[] get_ships;
    /// <summary>
    /// 限时兑换信息
    /// </summary>
    public List<P_SpecialExchange> exchangeInfo;
    public int get_first;
    public int cost_item;

    /// <summary>
    /// Does nothing when get_ships or Uinfo.Instance is null. Empty ship entries are skipped, and
    /// the loop continues with the rest.
    /// </summary>
    public void OnToObject() {
        if (get_ships != null && Uinfo.Instance != null) {
            for (int i = 0; i < get_ships.Length; i++) {
                P_ShipInfo shipInfo = get_ships[i];
                if (shipInfo.IsEmpty())
                    continue;
                Uinfo.Instance.Temp.PushShipInfo(shipInfo);
            }
        }
    }
}

/// <summary>
/// 当前反抗信息
/// </summary>
public class getUserRebelInfo_r {
    public int cur_rebel;
    public int next_rebel;
    /// <summary>
    /// Every read clears and refills the same cached list, so a list returned earlier changes on
    /// the next read. Example: "3,1,2" gives [3,1,2]. An empty string falls back to the main base's
    /// fleet ids. int.Parse throws on any piece that is not a number, including the empty piece in
    /// "1,,2" or after a trailing comma.
    /// </summary>
    public List<int> BattleOrder {
        get {
            if (_battleOrder == null)
                _battleOrder = new List<int>();
            else
                _battleOrder.Clear();
            if (string.IsNullOrEmpty(battle_order)) {
                foreach (var fleetId in GameRules.AllBaseFleetIDs[BaseType.MainBase])
                    _battleOrder.Add(fleetId);
            } else {
                _battleOrderStr = battle_order.Split(',');
                for (int i = 0; i < _battleOrderStr.Length; i++) {
                    _battleOrder.Add(int.Parse(_battleOrderStr[i]));
                }
            }

            return _battleOrder;
        }
    }
    /// <summary>
    /// Starts empty, which BattleOrder reads as the main base's default order.
    /// </summary>
    public string battle_order = "";

    private List<int> _battleOrder;
    private string[] _battleOrderStr;
}

public class P_SpecialExchange {
    public int is_exchange; // 是否兑换，已兑换的刷新时间剩下86400s
    public int id; // 特殊兑换id
    public long next_refresh_ts; // 下次刷新时间，0则是已经刷新过来的值，凌晨12点更新就会返回0
}

/// <summary>
/// 反抗关卡信息
/// </summary>
public class P_UserStageInfo {
    public getUserRebelInfo_r rebel_info;
    public List<P_SpecialExchange> exchange_info;
}

//获得反抗物品
public class P_AtkDungeonResult {
    //是否胜利，1 胜利，2失败
    public int win;
    //消耗体力
    public int tili_cost;
    //胜利，返回战报
    public P_Battle battle_report;
    //胜利奖励
    public string prize;
    //获得战报中点击血条间隔，1（原1.5s）
    public int bat_hp_per;
    //疲劳度
    public int hp_percentage;
    //新加成值，当前关卡的是战斗结算后获取的，下一关的是战斗开始前返回的
    public int power_up;
    //新的情报数量（战斗前的情报值-战斗消耗的情报值）
    public int emergency_num;
}

public class P_RebelExchangeItem {
    public string get_item;
    public string cost_item;
    public long next_refresh_ts; // 下次刷新时间，0则是已经刷新过来的值，凌晨12点更新就会返回0
}

//反抗关卡星星奖励
public class P_RebelStarReward {
    public int gid; //关卡id
    public int star_count; //星数
    public string reward; //奖励
}

public class P_MeetingInfo {
    public int tid;
    public int step; // 完成进度，0-没派遣，1-派遣还未领取（倒计时状态），2-派遣已领取（可见完成度信息）,完成度信息前端计算
    public int get_reward;
    public int output_num;
    public int event_num;
    public int is_event;
    public int event_ing;
    /// <summary>
    /// True whenever the two counts match, including when both are 0.
    /// </summary>
    public bool finished => output_num == event_num;
}

/// <summary>
/// 中控室信息
/// </summary>
public class StarMeetingInfo : Singleton<StarMeetingInfo> {
    /// <summary>
    /// Keyed by mission tid; 7 is only an initial capacity hint, not a limit.
    /// </summary>
    private Dictionary<int, P_MeetingInfo> Info = new Dictionary<int, P_MeetingInfo>(7);
    private List<P_ShipSdInfo> _defShips;
    public int _repairingShipId;

    /// <summary>
    /// Guards InitListener so each listener is registered a single time.
    /// </summary>
    private bool _initListener;

    private const int StarMeetingBuildingId = 26;

    //建筑等级开启功能
    private const int MineOpenLv = 1; // 旋涡信息
    private const int ShieldOpenLv = 1; // 星域防御中心

    /// <summary>
    /// Push 2506 and a space tunnel refresh both reload defence ships; the tunnel refresh also
    /// reloads the mine ships. A finished construction reloads only when it is at position 26 and
    /// that building's level has reached the defence open level.
    /// </summary>
    public void InitListener() {
        if (_initListener) return;
        _initListener = true;
        EventCenter.Instance.AddPushListener(2506, delegate {
            GetAllShipForSd();
        });
        EventCenter.Instance.SpaceTunnelRefresh.AddListener(() => {
            ExploreShipsInfo.Instance.GetAllShipsForMine();
            GetAllShipForSd();
        });
        EventCenter.Instance.ConstructingFinish.AddListener(teamInfo => {
            int lv = BuildingInfo.Instance.GetBuildingLv(StarMeetingBuildingId);
            if (teamInfo.building_pos == StarMeetingBuildingId && lv >= StarMeetingInfo.Instance.GetOpenLv(2)) {
                GetAllShipForSd();
            }
        });
    }

    private Action _ac;

    /// <summary>
    /// Overwrites any pending action. If Refresh is called twice before the first reply arrives,
    /// both replies invoke the latest action.
    /// </summary>
    public void Refresh(Action ac) {
        _ac = ac;
        GetAllShipForSd(InitFinishCallBack);
    }

    /// <summary>
    /// Listeners are registered after the first load. Calling Refresh again does not register them
    /// again, so each push is handled once.
    /// </summary>
    private void InitFinishCallBack() {
        _ac?.Invoke();
        InitListener();
    }

    #region 星域贸易

    ///<summary>
    //根据ID拿星域贸易数据
    //</summary>
    public P_MeetingInfo GetMissionByTid(int tid) {
        Info.TryGetValue(tid, out var result);
        return result;
    }

    /// <summary>
    /// Returns the first unfinished mission in the Dictionary's enumeration order, not sorted by
    /// tid. If every mission is finished, it returns the last one enumerated. With no missions, it
    /// returns null.
    /// </summary>
    public P_MeetingInfo GetDoingMission() {
        P_MeetingInfo last = null;
        var infos = Info;
        foreach (var info in infos.Values) {
            if (!IsMissionFinish(info))
                return info;
            last = info;
        }

        return last;
    }

    public bool IsMissionFinish(P_MeetingInfo info) {
        // A mission counts as done only when it is at step 2, its output has reached the event
        // count, and get_reward is 1.
        return info.step == 2 && info.finished && info.get_reward == 1;
    }

    public bool IsAllMissionFinish() {
        // Fewer stored missions than configured ones means some were never opened, so the result
        // is false before any mission is checked.
        if (Info.Count < Cfg.ThroneHall.GetCount()) return false;
        var infos = Info;
        foreach (var info in infos.Values) {
            if (!IsMissionFinish(info))
                return false;
        }

        return true;
    }

    //开始星域贸易任务
    public void OpenThroneHallMission(int tid) {
        // The reply is stored only if its tid is configured, but MeetingMissionFresh is broadcast
        // either way.
        Rpc.SendWithTouchBlocking<P_MeetingInfo>("openThroneHallMission", Json.ToJsonString(tid), delegate(P_MeetingInfo data) {
            if (Cfg.ThroneHall.ContainsTid(data.tid))
                Info[data.tid] = data;
            EventCenter.Instance.MeetingMissionFresh.Broadcast();
        });
    }

    //判断是否还有星域贸易可点击
    private bool IsMissionCanClick(P_MeetingInfo info) {
        // A mission is clickable when it is not yet dispatched, when it is dispatched and its
        // output is complete, or when it is complete at step 2 with get_reward still 0.
        if (info.step == 0 || (info.step == 1 && info.finished) || (info.step == 2 && info.finished && info.get_reward == 0)) {
            return true;
        }

        return false;
    }

    private bool IsTidFinish(int tid) {
        return Info.ContainsKey(tid) && IsMissionFinish(Info[tid]);
    }

    #endregion

    #region 星域防御(行星要塞)

    public void GetAllShipForSd(Action ac = null) {
        // Replaces the cached list with the server's list and sorts it by ascending index_pos. The
        // optional action runs before SdShipChange is broadcast.
        Rpc.SendWithTouchBlocking<Shieldships>("getAllShipsForShied", null, delegate(Shieldships data) {
            _defShips = data.shieldships;
            _defShips.Sort((a, b) => a.index_pos - b.index_pos);
            if (ac != null) ac();
            EventCenter.Instance.SdShipChange.Broadcast();
        });
    }

    public void PickUpSdShip(int pos, int shipid, Action ac) {
        // Equipment is recalculated with shipid coming in and 0 going out. The action runs before
        // the defence list reload, so at that point _defShips still holds the old list.
        Rpc.SendWithTouchBlocking<P_ReplaceShieldShip>("pickShipUpForShied", Json.ToJsonString(pos, shipid), delegate(P_ReplaceShieldShip data) {
            if (data.new_ship_detail != null) {
                ShipYardInfo.Instance.UpdateShipInfo(data.new_ship_detail.ship_id, data.new_ship_detail);
            }

            ShipYardInfo.Instance.RebuildCacheShips();
            Uinfo.Instance.ShipYard.CalculateEquipWhenSwitchShips(shipid, 0);
            if (ac != null) ac();
            GetAllShipForSd(); //刷新星域防御信息
        });
    }

    public void TakeDownSdShip(int pos, int removeEquip, P_ShipInfo info, Action ac) {
        // Mirror of pick-up: 0 comes in and info.ship_id goes out, so info must not be null.
        Rpc.SendWithTouchBlocking<P_ReplaceShieldShip>("takeShipDownForShied", Json.ToJsonString(pos, removeEquip), delegate(P_ReplaceShieldShip data) {
            if (data.old_ship_detail != null) {
                ShipYardInfo.Instance.UpdateShipInfo(data.old_ship_detail.ship_id, data.old_ship_detail);
            }

            ShipYardInfo.Instance.RebuildCacheShips();
            Uinfo.Instance.ShipYard.CalculateEquipWhenSwitchShips(0, info.ship_id, removeEquip);
            // When every part is removed, ShipTakeDownAllParts is broadcast so open views can
            // react.
            if (removeEquip == (int) TrOneConst.TrueFalse.True) // 一键卸下强制把界面退出
            {
                EventCenter.Instance.ShipTakeDownAllParts.Broadcast();
            }

            if (ac != null) ac();
            GetAllShipForSd(); //刷新星域防御信息
        });
    }

    public void ReplaceSdShip(int pos, int shipid, int replacedShipId, int removeEquip, Action ac) {
        // Both the outgoing and the incoming ship details are refreshed before the cache rebuild.
        // ShipTakeDownAllParts is broadcast before the equipment is recalculated.
        Rpc.SendWithTouchBlocking<P_ReplaceShieldShip>("replaceShipForShied", Json.ToJsonString(pos, shipid, removeEquip), delegate(P_ReplaceShieldShip data) {
            if (data.old_ship_detail != null) {
                ShipYardInfo.Instance.UpdateShipInfo(data.old_ship_detail.ship_id, data.old_ship_detail);
            }

            if (data.new_ship_detail != null) {
                ShipYardInfo.Instance.UpdateShipInfo(data.new_ship_detail.ship_id, data.new_ship_detail);
            }

            ShipYardInfo.Instance.RebuildCacheShips();
            if (removeEquip == (int) TrOneConst.TrueFalse.True) // 一键卸下强制把界面退出
            {
                EventCenter.Instance.ShipTakeDownAllParts.Broadcast();
            }

            ShipYardInfo.Instance.CalculateEquipWhenSwitchShips(shipid, replacedShipId, removeEquip);
            if (ac != null) ac();
            GetAllShipForSd(); //刷新星域防御信息
        });
    }

    public void AddSoldierByGold(int pos, Action ac = null) {
        Rpc.SendWithTouchBlocking<RepairByGold>("goldRepairShipInShied", Json.ToJsonString(pos), delegate(RepairByGold data) {
            // Gold is deducted locally by the cost the server reports, before the list reloads.
            Uinfo.Instance.Player.AddGold(-data.cost_gold);
            if (ac != null) ac();
            GetAllShipForSd(); //刷新星域防御信息
        });
    }

    public List<P_ShipSdInfo> GetAllSdInfo() {
        return _defShips;
    }

    /// <summary>
    /// 星域防御中心最大舰船数量
    /// </summary>
    public int MaxDefenceCenterShipCount {
        // Example: an active building at level 3 gives 5 slots. An inactive building gives 0.
        get => BuildingInfo.Instance.IsBuildingActive(StarMeetingBuildingId)
            ? BuildingInfo.Instance.GetBuildingLv(StarMeetingBuildingId) + 2
            : 0;
    }

    /// <summary>
    /// 该船是否在防守中
    /// </summary>
    public bool IsDefShip(int shipid) {
        // _defShips starts null, so GetAllShipForSd must have completed once before this is
        // called.
        for (int i = 0; i < _defShips.Count; i++) {
            if (_defShips[i].ship_id == shipid) return true;
        }

        return false;
    }

    /// <summary>
    /// 判断是否有空位（给自动防守）
    /// </summary>
    public bool HasFreeSdPos() {
        var buildLv = BuildingInfo.Instance.GetBuildingLv(StarMeetingBuildingId);
        if (buildLv < ShieldOpenLv)
            return false;
        var maxPosCount = MaxDefenceCenterShipCount;
        // Keyed by the uid followed by "ShieldShipCount". When the stored count reaches the slot
        // count, the result is false whatever the list holds.
        if (UnityEngine.PlayerPrefs.GetInt(User.Uid + "ShieldShipCount", 0) >= maxPosCount) return false;

        // Example: with 4 slots and 4 entries, one of them with ship_id 0, the loop finds that
        // entry and returns true.
        if (_defShips.Count < maxPosCount) return true;
        for (int i = 0; i < _defShips.Count; i++) {
            if (_defShips[i].ship_id <= 0) {
                return true;
            }
        }

        return false;
    }

    #endregion

    /// <summary>
    /// 获取配置开放时间
    /// </summary>
    public int GetOpenLv(int id) {
        // Only ids 1 (vortex info) and 2 (defence centre) exist; any other id throws.
        switch (id) {
            case 1: // 旋涡信息
                return MineOpenLv;
            case 2: // 星域防御中心
                return ShieldOpenLv;
        }

        throw new System.Exception("GetOpenLv no such id=" + id);
    }

    #region 获取功能开放状态

    public bool IsMineOpen() {
        var buildLv = BuildingInfo.Instance.GetBuildingLv(StarMeetingBuildingId);
        var openLv = GetOpenLv(1);
        return buildLv >= openLv;
    }

    #endregion
}
