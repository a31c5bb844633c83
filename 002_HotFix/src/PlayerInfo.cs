/*
 * Keeps the client's copy of the player record in a singleton and keeps it current. Refresh
 * replaces Info wholesale from the server, the push listeners set up by OnRequestFinish patch
 * single fields, and most mutators change Info and then broadcast the matching EventCenter event.
 * OnRequestFinish also hooks UpdateTili onto the time ticker, which counts the stamina timer down
 * locally and asks for a refresh when it runs out. Level changes, whether from a full refresh or
 * an experience push, go through CompareLv. Power pushes for the base on screen are merged within
 * a frame before the change popup shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfo : Singleton<PlayerInfo>
{
    public P_PlayerInfo        Info { get; private set; }
    public P_HeadFrameInfo    HeadFrameInfo { get; private set; }

    public List<P_ChatTitle>    ChatTitlesInfo { get; private set; } = new List<P_ChatTitle>();

    /// <summary>
    /// Set while a stamina-triggered Refresh is in flight, so UpdateTili adds at most one point
    /// until the new Info arrives.
    /// </summary>
    bool      _hasSend;
    /// <summary>
    /// Last tick time seen by UpdateTili. Zero means no tick yet, so the first tick only records
    /// the time.
    /// </summary>
    long      _lastTime;

    /// <summary>
    /// Per base type, the pending pair of the first old power and the latest new power, waiting for
    /// next frame's popup.
    /// </summary>
    Dictionary<BaseType, int[]> _dicPowerChange = new Dictionary<BaseType, int[]>();

    /// <summary>
    /// Applies a purchase result locally and uses only the first item of each parsed list. A cost
    /// with id 10 comes out of gold and any other id out of the bag. A gain with id 40 is added to
    /// fuel and shown, and other gains are ignored.
    /// </summary>
    public void DoneBuyLegendPirateFuel(P_UseItem _result)
    {
        if (!string.IsNullOrEmpty(_result.cost_items))
        {
            P_Item p_item = GlobalUtils.ParseItem(_result.cost_items)[0];
            if (p_item.id == 10)
                Uinfo.Instance.Player.AddGold(-p_item.count);
            else
                Uinfo.Instance.Bag.AddItem(p_item.id, -p_item.count, false);
        }

        if (!string.IsNullOrEmpty(_result.get_items))
        {
            P_Item p_item = GlobalUtils.ParseItem(_result.get_items)[0];
            if (p_item.id == 40)
            {
                // E.g. 3 fuel held and a gain of 5 sets 8 through SetLegendPirateFuel, so the
                // event carries the new total.
                int count          = Uinfo.Instance.Player.Info.u_search_energy + p_item.count;
                SetLegendPirateFuel(count);
                MessageManager.ShowRewards($"{p_item.id}|{p_item.count}");
            }
        }
    }
    public void SetLegendPirateFuel(int newCount)
    {
        Info.u_search_energy = newCount;
        EventCenter.Instance.SearchEnergy.Broadcast(Info.u_search_energy);
    }

    public void SetLegendPirateFuelMax(int max)
    {
        Info.max_u_search_energy = max;
        // The event carries the current fuel count, not the new maximum.
        EventCenter.Instance.SearchEnergy.Broadcast(Info.u_search_energy);
    }

    public void RefreshProtectTs(Action callback = null)
    {
        Rpc.Send<int>("getCastleProtectTs", null, (ts) => {
            Info.protect_ts = ts;
            EventCenter.Instance.ProtectTimeChange.Broadcast();
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// Subtracts the time elapsed between ticks from the stamina countdown, e.g. ticks at 1000 then
    /// 1003 take 3 off u_tili_left_ts. Once the countdown goes below zero with stamina under 100,
    /// one point is added locally and a full Refresh fetches the server's values. _hasSend blocks
    /// repeats until that Refresh returns.
    /// </summary>
    void UpdateTili(long time)
    {
        if (Info == null)
            return;
        if (_lastTime == 0)
        {
            _lastTime = time;
            return;
        }

        // Ticks that don't move forward are ignored, so _lastTime never goes back.
        if (time > _lastTime)
        {
            Info.u_tili_left_ts -= (int)(time - _lastTime);
            _lastTime = time;

            if (Info.u_tili_left_ts < 0 && !_hasSend)
            {
                if (Info.u_tili < 100)
                {
                    AddTili(1);
                    _hasSend = true;
                    Refresh(() =>
                    {
                        _hasSend = false;
                    });
                }
            }
        }
    }

    /// <summary>
    /// With noLeagueIsOk the ids must match exactly. Otherwise the check goes to
    /// GameRules.IsSameLeague. Returns false until Info is loaded.
    /// </summary>
    public bool IsMyLeague(int leagueID, bool noLeagueIsOk = false)
    {
        if (Info != null)
        {
            if (noLeagueIsOk)
                return leagueID == Info.league_id;
            else
                return GameRules.IsSameLeague(Info.league_id, leagueID);
        }

        return false;
    }

    /// <summary>
    /// The old and new level and experience are compared before the swap, so a refresh that crosses
    /// a level still fires the experience and level-up events. On the first load Info is null and
    /// nothing is compared. old_power is reset to the new upower.
    /// </summary>
    public void Refresh(Action onFinish)
    {
        Rpc.Send<P_PlayerInfo>("getPlayerInfo", null, (playerInfo) =>
        {
            if (Info != null)
                CompareLv(Info.uexp, playerInfo.uexp, Info.ulevel, playerInfo.ulevel);
            Info = playerInfo;
            Info.old_power = Info.upower;
            EventCenter.Instance.HeadFrame.Broadcast();
            EventCenter.Instance.UpdatePlayerInfo.Broadcast();
            onFinish?.Invoke();
        });
    }

    public void OnRequestFinish()
    {
        // Every call adds another ticker hook and another set of listeners, so each push would be
        // handled once per call.
        TimeManager.Instance.TimePass += UpdateTili;

        // from pushServer
        EventCenter.Instance.AddPushListener(2024, delegate (int opcode, string str)
        {
            // The first six push listeners drop pushes that arrive while Info is still null.
            if (Info == null)
                return;
            OnPlayerExpChange(str);
        });

        EventCenter.Instance.AddPushListener(2036, delegate (int opcode, string str)
        {
            if (Info == null)
                return;
            OnPlayerPowerChange(str);
        });

        EventCenter.Instance.AddPushListener(2034, delegate (int opcode, string str)
        {
            if (Info == null)
                return;
            OnCastlePostionChange(str);
        });

        EventCenter.Instance.AddPushListener(2037, delegate (int opcode, string str)
        {
            if (Info == null)
                return;
            OnPlayerTiliChange(str);
        });

        EventCenter.Instance.AddPushListener(2045, delegate (int opcode, string str)
        {
            if (Info == null)
                return;
            RefreshProtectTs();
        });

        EventCenter.Instance.AddPushListener(2113, delegate (int opcode, string str)
        {
            if (Info == null)
                return;
            Info.legend_max = int.Parse(str);
        });

        EventCenter.Instance.AddPushListener(2101, delegate (int id, string data)
        {
            // The payload is "fuel,max" or "fuel,max,finishTime". E.g. "5,10,1200" sets
            // se_finish_time to 1200, fuel to 5 and max to 10.
            var infos = data.Split(',');
            if (infos.Length == 3)
            {
                Info.se_finish_time = int.Parse(infos[2]);
            }
            SetLegendPirateFuel(int.Parse(infos[0]));
            SetLegendPirateFuelMax(int.Parse(infos[1]));
        });

        EventCenter.Instance.AddPushListener(2127, delegate (int id, string data)
        {
            Refresh(() => { });
        });

        EventCenter.Instance.CaptEquipChange.AddListener((newId, oldId) =>
        {
            Refresh(null);
        });

        EventCenter.Instance.LeagueChange.AddListener(() =>
        {
            Refresh(null);
        });
    }

    /// <summary>
    /// The payload is "level,exp". The old values are captured before being overwritten, so
    /// CompareLv can measure the gain.
    /// </summary>
    void OnPlayerExpChange(string data)
    {
        var values = data.Split(',');
        var lv = Convert.ToInt32(values[0]);
        var exp = Convert.ToInt32(values[1]);

        var oldExp = Info.uexp;
        var oldLv = Info.ulevel;
        Info.uexp = exp;
        Info.ulevel = lv;

        CompareLv(oldExp, exp, oldLv, lv);
    }

    /// <summary>
    /// When the level differs, both sides add Cfg.Role.GetNeedExpTotal for their level to their
    /// experience. E.g. with totals 1000 for level 4 and 1500 for level 5, going from level 4 with
    /// 400 to level 5 with 100 gives 1600 - 1400 = 200. A zero delta sends no experience event, but
    /// a level change still sends level-up.
    /// </summary>
    void CompareLv(int oldExp, int newExp, int oldLv, int newLv)
    {
        int expDelta;
        bool isLvChange = false;
        if (newLv != oldLv)
        {
            isLvChange = true;
            expDelta = Cfg.Role.GetNeedExpTotal(newLv) + newExp - (Cfg.Role.GetNeedExpTotal(oldLv) + oldExp);
        }
        else
        {
            expDelta = newExp - oldExp;
        }
        if (expDelta != 0)
            EventCenter.Instance.UpdatePlayerExp.Broadcast(expDelta);
        if (isLvChange)
        {
            EventCenter.Instance.PlayerLvUp.Broadcast();

            PlatformSdk.GetInstance().SubmitUinfo(SdkHelper.CreatePlayerInfo());
            // When PlatformWrap.IsOversea() is true, a milestone event is logged only at levels
            // 10, 20, 30 and 50.
            if (PlatformWrap.IsOversea())
            {
                if (newLv == 10)
                    PlatformSdk.GetInstance().AFLogEvent("af_level_10_achieved", "");
                else if (newLv == 20)
                    PlatformSdk.GetInstance().AFLogEvent("af_level_20_achieved", "");
                else if (newLv == 30)
                    PlatformSdk.GetInstance().AFLogEvent("af_level_30_achieved", "");
                else if (newLv == 50)
                    PlatformSdk.GetInstance().AFLogEvent("af_level_50_achieved", "");
            }
        }
    }

    public void AddGold(int gold)
    {
        Info.ugold += gold;
        EventCenter.Instance.UpdateGold.Broadcast();
    }

    public void AddGoldWithoutBroadCast(int gold)
    {
        Info.ugold += gold;
    }

    /// <summary>
    /// Copies stamina, countdown and buy counters from the reply into Info and into the
    /// daily-action record. It then charges data.gold through AddGold, so UpdateGold is raised
    /// before UpdatePlayerTili.
    /// </summary>
    public void BuyTili(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_BuyTili>("buyUserTili", null, (P_BuyTili data) =>
        {
            Uinfo.Instance.DailyAction.Info.tili_buy = data.u_tili_buy_count;

            Info.u_tili_buy_need_gold = data.u_tili_buy_need_gold;
            Info.u_tili_buy_count = data.u_tili_buy_count;
            Info.u_tili = data.u_tili;
            Info.u_tili_left_ts = data.u_tili_left_ts;
            AddGold(-data.gold);
            MessageManager.Show(Lang.Get("购买成功，行动力+100"));
            EventCenter.Instance.UpdatePlayerTili.Broadcast();
            if (callback != null)
                callback();
        });
    }

    public void AddHonor(long honor)
    {
        if (Info == null)
            return;

        Info.uface += honor;
        EventCenter.Instance.UpdatePlayerHonor.Broadcast();
    }

    public void UpgradeOfficeLv()
    {
        Info.uoffice_lv++;
        EventCenter.Instance.UpdatePlayerOffice.Broadcast();
    }

    public void AddTili(int tili)
    {
        Info.u_tili += tili;
        EventCenter.Instance.UpdatePlayerTili.Broadcast();
    }

    public void AddSearchEnergy(int count)
    {
        Info.u_search_energy += count;
        EventCenter.Instance.SearchEnergy.Broadcast(Info.u_search_energy);
    }

    public void ReduceSearchEnergy(int count)
    {
        // Throws before changing anything, so fuel never goes below zero here.
        if (Info.u_search_energy < count)
            throw new Exception("playerinfo u_search_energy not enough");
        Info.u_search_energy -= count;
        EventCenter.Instance.SearchEnergy.Broadcast(Info.u_search_energy);
    }

    public void AddTiliWithoutBroadCast(int tili)
    {
        Info.u_tili += tili;
    }

    /// <summary>
    /// Opens the jump dialog when buys remain today or when today's item use is under 20. Only when
    /// both limits are reached is the exhausted message shown. No purchase is made here.
    /// </summary>
    public void TryBuyTili(Action callback, int needNum)
    {
        var maxBuyCount = Uinfo.Instance.DailyAction.MaxTiliBuyCount;
        var playerBuyCount = Uinfo.Instance.Player.Info.u_tili_buy_count;
        var buyNum = 20;
        var itemNum = Uinfo.Instance.DailyAction.Info.useitem_18001;
        if (playerBuyCount < maxBuyCount || itemNum < buyNum)
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.AF, 0);
        else
            MessageManager.Show(Lang.Get("今日道具恢复次数及购买次数已用尽！"));
    }

    public void BuyItem(int itemid, int count, Action callback)
    {
        Rpc.SendWithTouchBlocking<int>("buyItem", Json.ToJsonString(itemid, count), (cost) =>
        {
            // Item 13 adds 100 stamina straight to Info without a stamina event, item 70038 adds
            // nothing locally, and other items go through Uinfo.AddItem. The server-reported cost
            // is charged to gold in every case.
            if (itemid == 13)
                Uinfo.Instance.Player.Info.u_tili += 100;
            else if (itemid != 70038)
                Uinfo.Instance.AddItem(itemid, count, false);
            AddGold(-cost);
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// The payload is a comma list of "basePos|power" pairs, e.g. "1|5000,3|200". Each position is
    /// mapped to a base type and its field updated. A non-numeric part throws with the whole
    /// payload. Only main-base and dead-star changes feed the popup, and base types outside the
    /// switch are ignored. One UpdatePlayerPower follows all pairs.
    /// </summary>
    void OnPlayerPowerChange(string data)
    {
        var powerInfos = data.Split(',');
        foreach (var powerInfo in powerInfos)
        {
            var basePosPower = powerInfo.Split('|');
            if (!int.TryParse(basePosPower[0], out int basePos))
                throw new Exception("2036 push wrong format data=" + data);
            if (!int.TryParse(basePosPower[1], out int power))
                throw new Exception("2036 push wrong format data=" + data);

            var baseType = GameRules.BasePosToBaseType(basePos);
            switch (baseType)
            {
                case BaseType.MainBase:
                    RefreshPowerShowText(Info.upower, power, baseType);
                    Info.upower = power;
                    Info.old_power = Info.upower;
                    break;
                case BaseType.Moon1:
                    Info.upower_moon_1 = power;
                    break;
                case BaseType.Moon2:
                    Info.upower_moon_2 = power;
                    break;
                case BaseType.DeadStar:
                    RefreshPowerShowText(Info.upower_moon_3, power, baseType);
                    Info.upower_moon_3 = power;
                    break;
            }
        }
        EventCenter.Instance.UpdatePlayerPower.Broadcast();
    }

    /// <summary>
    /// Merges several changes in one frame into one popup. The first change stores its old and new
    /// values and schedules the display for the next frame, and later changes before then only
    /// replace the new value. E.g. 100→120 then 120→150 shows 100→150. Changes for a base not on
    /// screen, or with no difference, are dropped.
    /// </summary>
    void RefreshPowerShowText(int lastPower, int currentPower, BaseType baseType)
    {
        if (baseType != _GameSceneManager.Instance.GetCurrentBaseType())
            return;
        if (lastPower == currentPower)
            return;
        if (!_dicPowerChange.ContainsKey(baseType))
        {
            _dicPowerChange.Add(baseType, new int[] { lastPower, currentPower });
            _Scheduler.Instance.PerformInNextFrame(() =>
            {
                if (_dicPowerChange.ContainsKey(baseType))
                {
                    var powerValue = _dicPowerChange[baseType];
                    _dicPowerChange.Remove(baseType);
                    MessageManager.ShowPowerChange(powerValue[0], powerValue[1], 1.5f, 0.1f, 0.01f, false, 2.0f);
                }
            });
        }
        else
            _dicPowerChange[baseType][1] = currentPower;
    }

    void OnPlayerTiliChange(string data)
    {
        Info.u_tili = int.Parse(data);
        EventCenter.Instance.UpdatePlayerTili.Broadcast();
    }

    void OnCastlePostionChange(string data)
    {
        int newPos          = int.Parse(data);
        int oldPos          = this.Info.castle_id;

        // Updated before the broadcast, so listeners already read the new position from Info.
        this.Info.castle_id = newPos;
        
        P_MovePlanet movePlanet = new P_MovePlanet(newPos, 1);
        
        EventCenter.Instance.MovePlanet.Broadcast(oldPos , movePlanet);

        int newAreaIndex = WorldPositionCul.GetAreaIndex(newPos);
        int oldAreaIndex = WorldPositionCul.GetAreaIndex(oldPos);
        if (newAreaIndex != oldAreaIndex) // 出了当前区域才刷新
            Singleton<WorldFleetInfo>.Instance.RefreshInfo();
    }

    public void CreateEmpty()
    {
        // Gives Info a blank record, so members that read Info without a null check don't fail
        // before the first Refresh.
        Info = new P_PlayerInfo();
    }

    public string GetLeagueName()
    {
        if (!LeagueInfo.Instance.IsInLeague())
            return Lang.Get("联盟");
        return LeagueInfo.Instance.Info.name;
    }

    public void SelectHeadFrame(int itemId, Action ac)
    {
        Rpc.SendWithTouchBlocking<int>("selectHeadFrame", Json.ToJsonString( itemId), (data) =>
        {
            this.Info.photo_frame = itemId;
            ac?.Invoke();
        });
    }

    public void GetRandName(Action<string> callback)
    {
        Rpc.SendWithTouchBlocking<string>("getRandName", null, (data) =>
        {
            if (callback != null)
                callback(data);
        });
    }

    /// <summary>
    /// If the bag holds item 14005, the rename is sent at once with type 1. Otherwise a
    /// confirmation for 500 is shown, and the rename is sent with type 2 only when item 10 reaches
    /// 500. On both paths the name comes from the reply rather than newName, and cost_items goes to
    /// Uinfo.AddItem.
    /// </summary>
    public void ChangeName(string newName, Action callback)
    {
        var type = 0;
        if (Uinfo.Instance.Bag.GetItemCount(14005) > 0)
        {
            type = 1;
            Rpc.SendWithTouchBlocking<ChangeNameInfo>("changeUserName", Json.ToJsonString(newName, type), (data) =>
            {
                Uinfo.Instance.Player.Info.uname = data.uname;
                EventCenter.Instance.UpdatePlayerName.Broadcast();
                Uinfo.Instance.AddItem(data.cost_items);
                if (callback != null)
                    callback();
            });
            return;
        }

        type = 2;
        var opcode = 21;
        var prompt = Uinfo.Instance.Prompt.GetValue(opcode);
        var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶购买{1}×1吗？"), 500, Lang.Get("身份芯片")), 500, prompt);
        d.SetYesCallbackWithPrompt(() =>
        {
            // The prompt choice for opcode 21 is saved whether or not the player can pay.
            Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
            if (ItemHelper.IsCountEnough(10, 500))
            {
                d.Close();
                Rpc.SendWithTouchBlocking<ChangeNameInfo>("changeUserName", Json.ToJsonString(newName, type), (data2) =>
                {
                    Uinfo.Instance.Player.Info.uname = data2.uname;
                    EventCenter.Instance.UpdatePlayerName.Broadcast();
                    Uinfo.Instance.AddItem(data2.cost_items);
                    Alert.Ok(Lang.Get("道具购买成功，人物信息已修改"));
                    if (callback != null)
                        callback();
                });
            }
            else
            {
                d.Close();
            }
        });
    }

    public void ChangeHead(long newFace, Action callback)
    {
        Rpc.SendWithTouchBlocking<int>("changeUserPhoto", Json.ToJsonString(newFace), (data) =>
        {
            Uinfo.Instance.Player.Info.uphoto = data;
            EventCenter.Instance.UpdatePlayerPhoto.Broadcast();
            if (callback != null)
                callback();
        });
    }

    public void GetHeadFrameInfo(Action ac)
    {
        Rpc.SendWithTouchBlocking<P_HeadFrameInfo>("getUserPhotoFrameList", null, (data) =>
        {
            this.HeadFrameInfo = data;
            ac?.Invoke();
        });
    }

    public void GetFrameMissionReward(int tid, Action ac)
    {
        Rpc.SendWithTouchBlocking<P_HeadFrameInfo>("drawPhotoFrameMissionReward", Json.ToJsonString(tid), (data) =>
        {
            ItemHelper.AddItem(data.get_rewards);
            MessageManager.ShowRewards(data.get_rewards);
            this.HeadFrameInfo.photo_frame_list = data.photo_frame_list;
            this.HeadFrameInfo.mission_list = data.mission_list;
            ac?.Invoke();
        });
    }

    public void RefreshChatTitles(Action ac)
    {
        Rpc.SendWithTouchBlocking<List<P_ChatTitle>>("getUserChatTitleList", null, (data) =>
        {
            this.ChatTitlesInfo = data;
            ac?.Invoke();
        });
    }

    public void SelectChatTitle(int titleId, Action ac)
    {
        Rpc.SendWithTouchBlocking<List<P_ChatTitle>>("selectChatTitle", Json.ToJsonString(titleId), (data) =>
        {
            this.ChatTitlesInfo = data;
            ac?.Invoke();
        });
    }

    /// <summary>
    /// Rounds up at six pieces per suit, e.g. 7 pieces give ceil(7/6) = 2 suits and 0 pieces give
    /// 0.
    /// </summary>
    public int UnlockSuitNum()
    {
        var captEquipNum = UnlockCaptEquipNum();
        var captNumPerSuit = 6;
        return Mathf.CeilToInt(captEquipNum / (float)captNumPerSuit);
    }

    public int UnlockCaptEquipNum()
    {
        // Needs Info loaded, and reads equip_num from the role row for the current level.
        var lv = Info.ulevel;
        return Cfg.Role.GetData(lv).equip_num;
    }

    public bool IsBigerEqualArmyGod()
    {
        // True only for uchief 1, 2 or 5. IsBigerEqualGeneral below also accepts 3.
        return Info.uchief == 1 || Info.uchief == 2 || Info.uchief == 5;
    }

    public bool IsBigerEqualGeneral()
    {
        return Info.uchief == 1 || Info.uchief == 2 || Info.uchief == 5 || Info.uchief == 3;
    }
}

// 改名卡
public class ChangeNameInfo
{
    public string uname;
    public string cost_items;
}

public class P_ChatTitle
{
    public int   title_id;
    public long   limit_ts;
    public int wearing;
}

#region 头像框
public class P_HeadFrameInfo
{
    public List<P_HeadFrame>    photo_frame_list;
    public List<P_FrameMission> mission_list;
    /// <summary>
    /// Filled in by drawPhotoFrameMissionReward replies, then passed to ItemHelper.AddItem and
    /// ShowRewards.
    /// </summary>
    public string               get_rewards;
}

public class P_HeadFrame
{
    public int photo_frame_id;
    public long         limit_ts;
}
public class P_FrameMission
{
    public int photo_frame_id;
    public int finished;
    public int do_number;
    public int get_reward;
    public int tid;
}
#endregion
