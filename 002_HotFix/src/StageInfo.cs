/*
 * Caches the player's rebel stage progress and wraps the requests for battles, sweeps, reward
 * claims and exchanges. GetUserRebelInfo loads the current and next stage, the fleet order and the
 * timed exchange list. getUserRebelStarInfo fills RebelStatesInfo, a list indexed by mid - 1;
 * Refresh chains these two calls. Most changes only mark the loot list dirty, and the per-second
 * tick rebuilds it once and broadcasts RebelLootUpdate. Fixed coordinate strings are parsed lazily
 * into Vector2 polylines per constellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class StageInfo : Singleton<StageInfo> {
    private const int ComponentItemId = 34;
    private const int MoneyItemId = 10;

    /// <summary>
    /// Entry index + 1 is the constellation id. A '|' separates polylines, a space separates
    /// points, and a comma separates x and y. For example, "-290,276 -135,87" is one line starting
    /// at (-290,276).
    /// </summary>
    private readonly string[] _posStr = {
        "-244,120 85,25 224,-45 245,-120", //1
        "-342,229 -93,-40 -35,-73 19,-98 123,-202 335,-347 343,-397|-197,396 -60,172 -14,39 -26,-11 11,-24 19,-98",
        "335,63 254,58 181,-145 133,-274|254,58 129,110 -112,238 -190,264 -250,273 -336,140 -319,53 -168,-11 181,-145",
        "-290,276 -135,87 -110,7 -110,-278|-110,7 -290,-148",
        "72,511 -43,483 -62,250 16,164 166,178 314,68|16,164 -288,-182 -313,-512 -158,-331 314,68", //5
        "184,494 192,309 144,170 4,138 -184,202|144,170 164,-34 245,-174 116,-386 48,-358 -32,-494|245,-174 0,-94 -120,-190 -244,-406|4,138 0,-94",
        "-222,34 -132,75 -87,115 3,320 188,-135|3,320 223,165 188,-135 18,-240 13,-320",
        "-243,-96 -304,-156 -345,-201 -270,-276 -153,-291 -14,-156 4,-47 98,88 136,129 200,159 346,208 312,291|346,208 342,133 327,39", //8
        "-78,-287 -186,-265 -101,-210|-186,-265 -257,-167 -348,-14 -338,28 -244,118 -95,69 -33,108 -92,222 -53,261|-92,222 -127,225 -225,287|-95,69 -53,27 16,98 -33,108|16,98 109,135 161,271|109,135 152,50 132,-54 171,-93|152,50 239,17 239,47 349,115",
        "50,295 60,241 -47,-79 -113,-159 -163,-236 -180,-295 -110,-259 4,-235 107,-172 180,-139 180,-82 60,241",
        "272,385 25,206 -191,56 6,-48 168,-16|-191,56 -191,-62 -252,-84 -270,-138 -84,-385 -58,-270 78,-252 117,-288 232,-359",
        "-348,-385 -260,-452 -206,-375 12,-375 184,-372 348,-405 217,-274 110,-150 69,-63 -21,173 -52,274 -113,331 -86,408 -32,452 42,418 66,320 25,260 -52,274",
    };

    /// <summary>
    /// Each rebel info load sets this to the BattleOrder list itself, so the next BattleOrder read
    /// clears and refills this same instance.
    /// </summary>
    public List<int> FleetIds = new List<int>(3);

    // 缓存星座关卡Pos的信息，根据星座Id
    private readonly Dictionary<int, List<List<UnityEngine.Vector2>>> _starsPos = new Dictionary<int, List<List<UnityEngine.Vector2>>>();
    public int NeedOpenNextStage;
    /// <summary>
    /// Grows with emergency_num from battles and sweeps until GetNewEmergency consumes it.
    /// </summary>
    private int _getEmergencyNum;
    /// <summary>
    /// Set to -1 when the next stage is outside 1..MaxMid; otherwise getRebelFight fills it
    /// asynchronously.
    /// </summary>
    private int _latestRebelCombatPower;
    /// <summary>
    /// Set by SetLootListDirty and cleared by the per-second check, which then rebuilds the list
    /// once.
    /// </summary>
    private bool _lootListNeedRefresh;

    /// <summary>
    /// 当前反抗信息
    /// </summary>
    public getUserRebelInfo_r RebelInfo { get; private set; }

    /// <summary>
    /// 反抗关卡信息
    /// </summary>
    public List<P_Rebel_state> RebelStatesInfo { get; private set; }

    public long NextExchangeItemRefreshTime { get; private set; }
    public List<P_SpecialExchange> ExchangeInfoList { get; private set; }
    public List<ExchangeItemInfo> LootList { get; private set; }

    /// <summary>
    /// 获取新紧急报告
    /// </summary>
    public bool GetNewEmergency {
        // Reading resets the count, so only the first read after a gain returns true.
        get {
            int result = _getEmergencyNum;
            _getEmergencyNum = 0;
            return result > 0;
        }
    }

    /// <summary>
    /// Push 2091 reloads rebel info. A stage reward or an exchange time change marks the loot list
    /// dirty. The per-second tick rebuilds the list if it is dirty.
    /// </summary>
    public override void Begin() {
        EventCenter.Instance.AddPushListener(2091, delegate {
            GetUserRebelInfo(null);
        });
        EventCenter.Instance.GetStageReward.AddListener(mid => { SetLootListDirty(); });
        EventCenter.Instance.RefreshStageExchangeUpdateTime.AddListener(SetLootListDirty);
        TimeManager.Instance.TimePassSecond += CheckLootListUpdate;
    }

    /// <summary>
    /// 获取反抗信息
    /// </summary>
    public void GetUserRebelInfo(Action<getUserRebelInfo_r> callback) {
        Rpc.SendWithTouchBlocking<P_UserStageInfo>("getUserRebelInfo", null, delegate(P_UserStageInfo data) {
            RebelInfo = data.rebel_info;
            FleetIds = RebelInfo.BattleOrder;
            // The range check uses the raw next_rebel before clamping. For example, next_rebel 0
            // sets the power to -1 and then becomes cur_rebel, while a value above MaxMid also
            // sets -1 and is clamped to MaxMid.
            if (RebelInfo.next_rebel > 0 && RebelInfo.next_rebel <= Cfg.Rebel.MaxMid) {
                RefreshLatestRebelCombatPower();
            } else {
                _latestRebelCombatPower = -1;
            }

            if (RebelInfo.next_rebel <= 0) RebelInfo.next_rebel = RebelInfo.cur_rebel;
            else if (RebelInfo.next_rebel > Cfg.Rebel.MaxMid) RebelInfo.next_rebel = Cfg.Rebel.MaxMid; // 超过最大关卡id就只显示最大关卡id
            ExchangeInfoList = data.exchange_info;
            // The refresh time becomes the largest next_refresh_ts. It is updated and broadcast
            // only when positive and changed, so an all-zero list keeps the old time. The
            // broadcast also marks the loot list dirty through the listener set in Begin.
            if (ExchangeInfoList != null && ExchangeInfoList.Count > 0) {
                long newTime = 0;
                for (int i = 0, count = ExchangeInfoList.Count; i < count; i++) {
                    if (newTime < ExchangeInfoList[i].next_refresh_ts) newTime = ExchangeInfoList[i].next_refresh_ts;
                }

                if (newTime > 0) {
                    if (NextExchangeItemRefreshTime != newTime) {
                        NextExchangeItemRefreshTime = newTime;
                        EventCenter.Instance.RefreshStageExchangeUpdateTime.Broadcast();
                    }
                }
            }

            SetLootListDirty();
            if (callback != null) callback(RebelInfo);
        });
    }

    /// <summary>
    /// 获取最近的boss状态，若无则null
    /// </summary>
    public P_Rebel_state GetNearBossRebelState() {
        P_Rebel_state info = null;
        var statesInfo = RebelStatesInfo;
        // Scans from the highest index down and returns the latest boss stage won at least once.
        for (int i = statesInfo.Count - 1; i >= 0; i--) {
            info = statesInfo[i];
            if (Cfg.Rebel.CheckBossRebel(info.mid)) {
                if (info.win_count > 0) {
                    return info;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 关卡信息
    /// </summary>
    public P_Rebel_state GetRebelState(int mid) {
        for (int i = 0, count = RebelStatesInfo.Count; i < count; i++) {
            P_Rebel_state state = RebelStatesInfo[i];
            if (state.mid == mid) return state;
        }

        return null;
    }

    /// <summary>
    /// 获取反抗关卡物品信息
    /// </summary>
    public void GetRebelStatesInfo(List<cfg_rebel_dungeon> stage_infos, Action<List<P_Rebel_state>> callback) {
        // Example: stages with mids 4, 5 and 6 give "4,5,6"; an empty list sends "".
        string mids = "";
        for (int i = 0; i < stage_infos.Count; i++) {
            if (i == 0) mids = stage_infos[i].mid.ToString();
            else {
                mids = mids + "," + stage_infos[i].mid.ToString();
            }
        }

        // The server may omit stages. A missing trailing stage gets SetDefault, while a missing
        // middle stage gets a new SetDefaultWin state and the entry is kept for its own mid, so
        // data must come back in ascending mid order.
        Rpc.Send<List<P_Rebel_state>>("getUserRebelStarInfo", Json.ToJsonString(mids), delegate(List<P_Rebel_state> data) {
            List<P_Rebel_state> list = new List<P_Rebel_state>(stage_infos.Count);
            int index = 0;
            // Example: for requested mids 4, 5, 6 and data [4, 6], mid 4 matches and index moves
            // to 1. Mid 5 differs from data[1] and gets SetDefaultWin(5) without advancing. Mid 6
            // then matches.
            for (int i = 0, count = stage_infos.Count; i < count; i++) {
                P_Rebel_state state;
                int mid = stage_infos[i].mid;
                if (index >= data.Count) {
                    state = new P_Rebel_state();
                    state.SetDefault(mid);
                }
                else {
                    state = data[index];
                    if (state.mid != mid) {
                        state = new P_Rebel_state();
                        state.SetDefaultWin(mid);
                    }
                    else {
                        index++;
                    }
                }

                // Only Refresh creates RebelStatesInfo, so it must have run first. Appending keeps
                // index = mid - 1 only when mids arrive consecutively from Count + 1. Existing
                // entries are merged through SetInfo, so references held elsewhere, such as
                // LootList states, see the update.
                if (RebelStatesInfo.Count < state.mid) {
                    RebelStatesInfo.Add(state);
                    list.Add(state);
                }
                else {
                    RebelStatesInfo[mid - 1].SetInfo(state);
                    list.Add(RebelStatesInfo[mid - 1]);
                }
            }

            SetLootListDirty();
            if (callback != null) callback(list);
        }, null, true, false, 0);
    }

    /// <summary>
    /// 完整刷新反抗信息
    /// </summary>
    public void Refresh(Action callback) {
        GetUserRebelInfo(r => {
            int startId = r.next_rebel;
            // The end is next_rebel + 6, capped at MaxMid, and every mid from 1 to the end is
            // requested. Example: next 10 with MaxMid 50 asks for 1..16, while next 48 asks for
            // 1..50.
            int endId = startId + 6 >= Cfg.Rebel.MaxMid ? Cfg.Rebel.MaxMid : startId + 6;
            string mids = "";
            List<int> midList = new List<int>();
            for (int i = 1, c = endId; i <= c; i++) {
                if (i == 1) mids = i.ToString();
                else mids = mids + "," + i.ToString();
                midList.Add(i);
            }

            // Created once and kept across refreshes, so later loads merge into the existing state
            // objects.
            if (RebelStatesInfo == null) RebelStatesInfo = new List<P_Rebel_state>();
            Rpc.Send<List<P_Rebel_state>>("getUserRebelStarInfo", Json.ToJsonString(mids), delegate(List<P_Rebel_state> data) {
                int index = 0;
                for (int i = 0, count = midList.Count; i < count; i++) {
                    P_Rebel_state state;
                    int mid = midList[i];
                    if (index >= data.Count) {
                        state = new P_Rebel_state();
                        state.SetDefault(mid);
                    }
                    else {
                        state = data[index];
                        if (state.mid != mid) {
                            state = new P_Rebel_state();
                            state.SetDefaultWin(mid);
                        }
                        else {
                            index++;
                        }
                    }

                    if (RebelStatesInfo.Count < state.mid) {
                        RebelStatesInfo.Add(state);
                    }
                    else {
                        RebelStatesInfo[mid - 1].SetInfo(state);
                    }
                }

                SetLootListDirty();
                // Invoked without a null check, so callers must pass an action.
                callback();
            }, null, true, false, 0);
        });
    }

    //战斗关卡。callback回调为战斗战报
    public void AtkDugeon(int mid, Action<P_Battle, string> callback) {
        Rpc.SendWithTouchBlocking<P_AtkDungeonResult>("atkDungeon", Json.ToJsonString(mid.ToString()), delegate(P_AtkDungeonResult data) {
            int win = data.win;
            //战报
            P_Battle p_battle = data.battle_report;
            p_battle.bat_hp_per = data.bat_hp_per;
            p_battle.hp_percentage = data.hp_percentage;
            //奖励
            string prize = data.prize;
            //消耗体力
            int tiliCost = data.tili_cost;
            Uinfo.Instance.Player.AddTili(-tiliCost);
            // Indexed by mid - 1, so the stage must already be loaded. Hp and power are updated
            // whether the battle is won or lost.
            RebelStatesInfo[mid - 1].hp_percentage = data.hp_percentage;
            RebelStatesInfo[mid - 1].power_up = data.power_up;
            // On a win, the prize is read as "id|count" pairs separated by commas. For example,
            // "10|5,34|2" adds 5 of item 10 and 2 of item 34.
            if (win == 1) {
                RebelStatesInfo[mid - 1].star = p_battle.star;
                RebelStatesInfo[mid - 1].win_count++;
                if (!string.IsNullOrEmpty(prize)) {
                    string[] items = prize.Split(',');
                    for (int i = 0; i < items.Length; i++) {
                        string[] item = items[i].Split('|');
                        int itemid = int.Parse(item[0]);
                        int count = int.Parse(item[1]);
                        Uinfo.Instance.AddItem(itemid, count, false);
                    }
                }
            }

            // Added on wins and losses alike.
            _getEmergencyNum += data.emergency_num;
            ShipYardInfo.Instance.RefreshMainAndDockShipInfo();
            if (callback != null) callback(p_battle, prize);
        }, delegate(string errorMsg) {
            // On failure, battle entry is cancelled, the server message is shown, and level-up
            // messages are allowed again.
            EventCenter.Instance.CancelEnterBattle.Broadcast();
            Alert.Ok(errorMsg);
            //战斗结束后，允许显示艇长升级提示
            _GameSceneManager.Instance.CanShowPlayerLvUpMessage = true;
        });
    }

    public class P_sweepDungeon {
        public int tili_cost;
        public string prize;
        public List<P_ShipFightingInfo> ship_info;
        public int emergency_num;
    }

    //扫荡
    public void SweepDugeon(int mid, int count, Action<P_sweepDungeon> callback) {
        // The mid is sent as a string alongside the sweep count. The stamina cost and prize are
        // applied locally before the callback.
        Rpc.SendWithTouchBlocking<P_sweepDungeon>("sweepDungeon", Json.ToJsonString(mid.ToString(), count), delegate(P_sweepDungeon data) {
            //消耗体力
            int tiliCost = data.tili_cost;
            //奖励
            string prize = data.prize;
            Uinfo.Instance.Player.AddTili(-tiliCost);
            if (!string.IsNullOrEmpty(prize)) {
                ItemHelper.AddItem(prize);
            }

            _getEmergencyNum += data.emergency_num;
            Uinfo.Instance.ShipYard.RefreshMainAndDockShipInfo();
            if (callback != null) callback(data);
        });
    }

    //抢夺使用的舰船
    public void GetRebelShip(P_Rebel_state state, Action<P_GetRebelReward> callback) {
        Rpc.SendWithTouchBlocking<P_GetRebelReward>("getRebelShip", Json.ToJsonString(state.mid), delegate(P_GetRebelReward data) {
            // cost_item is deducted from item 34, and each gained item is added. Ships arrive
            // through P_GetRebelReward's own hook.
            Uinfo.Instance.AddItem(ComponentItemId, -data.cost_item, false);
            foreach (var itemInfo in data.get_items) Uinfo.Instance.AddItem(itemInfo.itemid, itemInfo.count, true);
            state.get_first = data.get_first;
            // The broadcast marks the loot list dirty, so the stage drops out once get_first is 1.
            EventCenter.Instance.GetStageReward.Broadcast(state.mid);
            if (callback != null) callback(data);
        });
    }

    //获取反抗外观纸
    public void GetRebelPaper(P_Rebel_state stateInfo, Action<P_GetRebelReward> callback) {
        Rpc.SendWithTouchBlocking<P_GetRebelReward>("getRebelEquip", Json.ToJsonString(stateInfo.mid), delegate(P_GetRebelReward data) {
            Uinfo.Instance.AddItem(ComponentItemId, -data.cost_item, false);
            foreach (var itemInfo in data.get_items) Uinfo.Instance.AddItem(itemInfo.itemid, itemInfo.count, false);
            stateInfo.get_first = data.get_first;
            EventCenter.Instance.GetStageReward.Broadcast(stateInfo.mid);
            if (callback != null) callback(data);
        });
    }

    //抢夺航空母舰配件
    public void BuyShipSection(int count, Action<int> callback) {
        // The reply is the amount of item 10 spent. The requested count of item 34 is then added.
        Rpc.SendWithTouchBlocking<int>("buyComponent", Json.ToJsonString(count), delegate(int data) {
            Uinfo.Instance.AddItem(MoneyItemId, -data, false);
            // 航空母舰配件
            Uinfo.Instance.AddItem(ComponentItemId, count, false);
            MessageManager.Show(Lang.Get("购买成功"));
            EventCenter.Instance.RefreshShipSection.Broadcast();
            if (callback != null) callback(data);
        });
    }

    //抢夺特殊舰船
    public void GetRebelSpecialEquip(P_Rebel_state stateInfo, Action callback) {
        Rpc.SendWithTouchBlocking<P_GetRebelReward>("getRebelSpecialEquip", Json.ToJsonString(stateInfo.mid), delegate(P_GetRebelReward data) {
            Uinfo.Instance.AddItem(ComponentItemId, -data.cost_item, false);
            foreach (var itemInfo in data.get_items) Uinfo.Instance.AddItem(itemInfo.itemid, itemInfo.count, false);
            stateInfo.get_first = data.get_first;

            // The whole exchange list is replaced, and its first entry alone supplies the refresh
            // time, so the reply must hold at least one entry.
            ExchangeInfoList = data.exchangeInfo;
            long newTime = ExchangeInfoList[0].next_refresh_ts;
            if (NextExchangeItemRefreshTime != newTime) {
                NextExchangeItemRefreshTime = newTime;
                EventCenter.Instance.RefreshStageExchangeUpdateTime.Broadcast();
            }

            EventCenter.Instance.GetStageReward.Broadcast(stateInfo.mid);
            if (callback != null) callback();
        });
    }

    //兑换反抗物品
    public void ExchangeRebelItem(int id, Action<string> callback) {
        // Unconfigured ids return at once, and the callback is not called.
        if (!Cfg.Rebel.DicRebelExchange.ContainsKey(id)) return;
        Rpc.SendWithTouchBlocking<P_RebelExchangeItem>("rebelExchangeItem", Json.ToJsonString(id), delegate(P_RebelExchangeItem data) {
            Uinfo.Instance.AddItem(data.get_item, true, false);
            Uinfo.Instance.AddItem(data.cost_item, false, false);
            // Only the matching entry is marked exchanged. The shared refresh time is taken from
            // that item.
            for (int i = 0, c = ExchangeInfoList.Count; i < c; i++) {
                P_SpecialExchange info = ExchangeInfoList[i];
                if (info.id == id) {
                    info.is_exchange = 1;
                    info.next_refresh_ts = data.next_refresh_ts;
                    NextExchangeItemRefreshTime = data.next_refresh_ts;
                    EventCenter.Instance.RefreshStageExchangeUpdateTime.Broadcast();
                    break;
                }
            }

            EventCenter.Instance.GetStageReward.Broadcast(0);
            if (callback != null) callback(data.get_item);
        });
    }

    /// <summary>
    /// A stage is unlocked when it is loaded and has been won at least once.
    /// </summary>
    public bool IsRebelUnlock(int mid) {
        if (RebelStatesInfo.Count < mid) return false;
        return RebelStatesInfo[mid - 1].win_count != 0;
    }

    public P_SpecialExchange GetSpecialExchangeInfo(int id) {
        if (ExchangeInfoList == null) return null;
        for (int i = 0, c = ExchangeInfoList.Count; i < c; i++) {
            if (ExchangeInfoList[i].id == id) return ExchangeInfoList[i];
        }

        return null;
    }

    public int GetLatestRebelCombatPower() {
        return _latestRebelCombatPower;
    }

    private void RefreshLatestRebelCombatPower() {
        // Until the reply arrives, GetLatestRebelCombatPower returns the previous value.
        Rpc.SendWithTouchBlocking<int>("getRebelFight", Json.ToJsonString(RebelInfo.next_rebel), delegate(int data) { _latestRebelCombatPower = data; });
    }


    #region 星座信息

    //获取星座关卡中星星的位置
    private void InitStarPos() {
        // Rebuilds the whole cache; int.Parse throws if any coordinate is not an integer.
        _starsPos.Clear();
        for (int pos = 0, n = _posStr.Length; pos < n; pos++) {
            _starsPos.Add(pos + 1, new List<List<UnityEngine.Vector2>>());
            string[] str = _posStr[pos].Split('|');
            for (int i = 0, c = str.Length; i < c; i++) {
                _starsPos[pos + 1].Add(new List<UnityEngine.Vector2>());
                string[] posstr = str[i].Split(' ');
                for (int j = 0, d = posstr.Length; j < d; j++) {
                    string[] s = posstr[j].Split(',');
                    _starsPos[pos + 1].Last().Add(new UnityEngine.Vector2(int.Parse(s[0]), int.Parse(s[1])));
                }
            }
        }
    }

    //通过星座id获得星座mid的pos
    public List<List<UnityEngine.Vector2>> GetConstellationStarPos(int cid) {
        // Parses on first use. A cid outside 1..12 throws KeyNotFoundException.
        if (_starsPos.Count == 0) {
            InitStarPos();
        }

        return _starsPos[cid];
    }

    #endregion

    #region 兑换列表信息

    private void SetLootListDirty() {
        _lootListNeedRefresh = true;
    }

    /// <summary>
    /// Runs on every TimePassSecond tick. Several dirty marks within one second cause a single
    /// rebuild.
    /// </summary>
    private void CheckLootListUpdate(long t) {
        if (!_lootListNeedRefresh) return;
        _lootListNeedRefresh = false;
        UpdateLootList();
    }

    public void UpdateLootList() {
        // The same list instance is reused, so holders of LootList see it rebuilt in place.
        if (LootList == null) LootList = new List<ExchangeItemInfo>();
        else LootList.Clear();

        // Timed exchanges come first, in the config dictionary's order, and only those with server
        // exchange info are kept.
        List<cfg_rebel_exchange> exchangeConfigs = Cfg.Rebel.DicRebelExchange.Values.ToList();
        for (int i = 0, count = exchangeConfigs.Count; i < count; i++) {
            var eConfig = exchangeConfigs[i];
            // 限时兑换信息存在才留下
            if (GetSpecialExchangeInfo(eConfig.id) != null)
                LootList.Add(new ExchangeItemInfo {isSpecial = true, id = eConfig.id});
        }

        var stateInfo = RebelStatesInfo;
        // Stage rewards follow, newest stage first. A stage is kept only when it has been won, has
        // a configured reward, and get_first is not 1.
        for (int i = stateInfo.Count - 1; i >= 0; i--) {
            P_Rebel_state state = stateInfo[i];
            if (state.win_count <= 0) continue;
            P_RebelShipReward reward = Cfg.Rebel.GetRebelReward(state.mid);
            if (reward == null || state.get_first == 1)
                continue;

            int id = reward.id;
            int count = reward.count;
            int price = reward.price;
            LootList.Add(new ExchangeItemInfo {
                isSpecial = false,
                state = state,
                id = id,
                count = count,
                price = price
            });
        }

        EventCenter.Instance.RebelLootUpdate.Broadcast();
    }

    #endregion
}
