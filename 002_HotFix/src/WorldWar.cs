/*
 * Client-side entry points for starting, joining and supplying alliance battles on world targets.
 * The Try* methods check whether the target is already attacked by the player's side, and check
 * local caps. They then open the join dialog, raise a confirmation alert whose Yes button opens
 * the create dialog, or stop with a notice. The static methods send server RPCs with positional
 * JSON arrays. Their caller callbacks run only from the response handler, and most handlers first
 * refresh ships and resources through RefreshShipAndRes and play a report sound.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Text;
using UnityEngine.Rendering;
using System.Security.Cryptography;
using LitJson;
using Hashtable = System.Collections.Hashtable;
using UnityEngine.UI;
using Spine;
using Spine.Unity;



public class WorldWar {
    /// <summary>
    /// Created on the first read of Inst and reused afterwards; the instance itself keeps no battle
    /// state.
    /// </summary>
    private static WorldWar _inst;
    public static WorldWar Inst {
        get {
            if (_inst == null) {
                _inst = new WorldWar();
            }
            return _inst;
        }
    }

    // 【联盟】【开启战役（加入战役）】
    public void TryJoinGroupBattle(P_WorldUnitInfo _planetInfo, System.Action _yesCallback) {
        // _yesCallback is also passed as the failure callback, so it still runs when the planet
        // has no wars. After the response it runs exactly once in each branch, and the join dialog
        // opens only if one war belongs to the player's league.
        GetPlanetWarInfoBase(_planetInfo.planet_id, (List<P_PlanetWarInfo> warList) => {
            foreach (P_PlanetWarInfo item in warList) {
                if (Singleton<PlayerInfo>.Instance.IsMyLeague(item.league_id,false)) {
                    if (_yesCallback != null) _yesCallback();
                    DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
                    return;
                }
            }
            if(_yesCallback != null) _yesCallback();
        }, _yesCallback);
    }

    // 【联盟】【开启战役】
    public void TryJoinGroupBattle_orCreateOne(P_WorldUnitInfo _planetInfo, System.Action _yesCallback, bool ShowCreateNotice = true) {
        // _yesCallback is called without a null check everywhere in this method, so callers must
        // pass a non-null action.
        if (WorldUtils.CheckAtkLeague(_planetInfo.atk_league, Singleton<LeagueInfo>.Instance.Info.id)) {
            JoinAttackGroup(_planetInfo);
            _yesCallback();
            return;
        }

        // When the player's league_id equals 1, the method shows an alert and returns without
        // calling _yesCallback.
        if (Singleton<PlayerInfo>.Instance.Info.league_id == 1) {
            Alert.Ok(Lang.Get("未加入联盟"));
            return;
        }

        // With the notice, _yesCallback runs on Yes and the alert stays open until the pirate info
        // arrives. Without it, the callback and the request happen at once. In both paths the
        // returned h_cost becomes the create dialog's energy cost.
        if (ShowCreateNotice) {
            var d = CreateLegendPirateAlert();
            d.SetYesCallback(() => {
                _yesCallback();
                GetLegendPirateInfo(_planetInfo, (P_getLegendPirateInfo data) => {
                    d.Close();
                    CreateAttackGroup(_planetInfo, data.h_cost);
                });
            });

        }else {
            _yesCallback();
            GetLegendPirateInfo(_planetInfo, (P_getLegendPirateInfo data) => {
                CreateAttackGroup(_planetInfo, data.h_cost);
            });
        }
    }
    //传奇海盗重大改版对应方法
    //【联盟】【2108】【开启战役】
    public void TryJoin2108LegendBattleOrCreateOne(P_WorldUnitInfo _planetInfo, System.Action _yesCallback)
    {
        // Unlike the other join checks, this one compares atk_league against the player's ustate
        // rather than the league id.
        if (WorldUtils.CheckAtkLeague(_planetInfo.atk_league, Uinfo.Instance.Player.Info.ustate))
        {
            JoinAttackGroup(_planetInfo);
            _yesCallback();
            return;
        }
        // Once the claimed count reaches the maximum, a warning replaces the reward prompt, but
        // Yes still opens the create dialog. Both paths pass a cost of 0.
        var maxGetCount = ActInfo_2108.Instance.MaxLegendRewardGetCount;
        var getCount = ActInfo_2108.Instance.LegendRewardGetCount;
        if (getCount >= maxGetCount)
        {
            var d = Alert.YesNo(Lang.Get("与机仆主脑舰队战斗将不再获得奖励，是否继续？"));
            d.SetYesCallback(() =>
            {
                d.Close();
                _yesCallback();
                DialogManager.Show<_D_CreateGroupBattle>().OnShow(_planetInfo, 0);
            });
            return;
        }
        // Remaining rewards are max minus claimed; with a max of 3 and 1 claimed, the prompt shows
        // 2.
        var _d_OK = Alert.YesNo(Lang.Get("是否对机仆主脑舰队宣战（当前还可领取{0}次奖励）", maxGetCount - getCount));
        _d_OK.SetYesButonText(Lang.Get("宣战"));
        // Declining only closes the alert; _yesCallback is not called.
        _d_OK.SetNoCallback(() =>
        {
            _d_OK.Close();
        });
        _d_OK.SetYesCallback(() =>
            {
                _yesCallback();
                _d_OK.Close();
                DialogManager.Show<_D_CreateGroupBattle>().OnShow(_planetInfo, 0);

            });

    }
    // 【联盟】【世界任务】【加入战斗】
    private void JoinAttackGroup(P_WorldUnitInfo _planetInfo) {
        DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
    }

    // 【联盟】【世界任务】【创建战斗】
    private void CreateAttackGroup(P_WorldUnitInfo planetInfo, int _costEnergy) {
        // The cap is the tech value, floored at 1. A value of 0 still allows one battle, so with
        // one existing battle the request is refused.
        int MAXNUM = Mathf.Max(1, Singleton<TechInfo>.Instance.GetCurrentTechValue(33000));
        if (Uinfo.Instance.StateWar.CheckHasMyLegendBattle_Count() >= MAXNUM) {
            // The shorter message is shown when GetNextLvTech returns the current level. Otherwise
            // the message adds a hint about raising the tech level.
            if (Singleton<TechInfo>.Instance.GetNextLvTech(33000) == Singleton<TechInfo>.Instance.GetCurrentTechLv(33000))
            {
                Alert.Ok(String.Format(Lang.Get("指挥官您可发起的传奇海盗战已达上限！"), MAXNUM));
            }
            else
            {
                Alert.Ok(String.Format(Lang.Get("指挥官您可发起的传奇海盗战已达上限！（提升科技等级可增加发起数量）"), MAXNUM));
            }
            return;
        }
        int opcode = 50;
        bool show = Singleton<PromptInfo>.Instance.GetValue(opcode);
        // The recommendation alert appears only when legend_max is 0, the league is not already
        // attacking, and the prompt flag stored under opcode 50 is set. Otherwise the create
        // dialog opens directly.
        if (Uinfo.Instance.Player.Info.legend_max == 0 && !WorldUtils.CheckAtkLeague(planetInfo.atk_league, Singleton<LeagueInfo>.Instance.Info.id) && show) {
            var cfgItem = Cfg.LegendPirate.GetLegendPirate_challenge(planetInfo.land_type, planetInfo.land_lv);
            // The config string is split on '|', and the first two fields fill the recommended
            // fleet count and level. Fewer than two fields fall back to "0" and "0".
            var tarr = cfgItem.Split('|');
            if (tarr.Length < 2)
                tarr = new string[] { "0", "0" };

            var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("推荐以{0}支{1}级玩家的舰队发动攻击。是否宣战？"), tarr[0], tarr[1]), 1, true);
            d.SetYesCallbackWithPrompt(() => {
                // The prompt choice is saved before the alert closes, so later calls read the
                // updated flag.
                Singleton<PromptInfo>.Instance.SetPrompt(opcode, d.setPrompt);
                d.Close();
                DialogManager.Show<_D_CreateGroupBattle>().OnShow(planetInfo, _costEnergy);
            });

        } else {
            DialogManager.Show<_D_CreateGroupBattle>().OnShow(planetInfo, _costEnergy);
        }
    }


    // 【联盟】【开启世界boss高级腐蚀卫兵战役】
    public void ShowCreateGroupBattle(P_WorldUnitInfo _planetInfo, System.Action _yesCallback) {
        string q;
        switch (_planetInfo.GetPlanetType()) {
            case PlanetType.PirateLegend:
                int MAXNUM = Mathf.Max(1, Singleton<TechInfo>.Instance.GetCurrentTechValue(33000));
                // The shown count is the cached count plus one, and StateWar.Refresh is only
                // requested after the message is built. With MAXNUM 3 and one cached battle, the
                // message reads 2 launched and 1 remaining.
                int curNum1 = 1+ Uinfo.Instance.StateWar.CheckHasMyLegendBattle_Count();
                q = String.Format(Lang.Get("您已对目标发起了战役，准备时间结束后开战。指挥官可点击战役标识加入战役。已发起{0}个，还可以发起{1}个。"), curNum1, (MAXNUM - curNum1));
                DoneCreateGroupBattle(q, _planetInfo, _yesCallback);
                Uinfo.Instance.StateWar.Refresh(() => { });
                break;
            case PlanetType.WorldBossGrandServant:
                // This fixed cap of 3 matches the limit enforced in
                // TryJoinGrandServantBattleOrCreateOne.
                int MAXNUM_GrandServant = 3;
                int curNum2 = 1 + Singleton<StateWarInfo>.Instance.CheckHasMyGrandServantBattleCount();
                q = String.Format(Lang.Get("您已对目标发起了战役，准备时间结束后开战。指挥官可点击战役标识加入战役。已发起{0}个，还可以发起{1}个。"), curNum2, (MAXNUM_GrandServant - curNum2));
                DoneCreateGroupBattle(q, _planetInfo, _yesCallback);
                Uinfo.Instance.StateWar.Refresh(() => { });
                break;
            default:
                q = Lang.Get("您已对目标发起了战役，准备时间结束后开战。指挥官可点击战役标识加入战役。");
                DoneCreateGroupBattle(q, _planetInfo, _yesCallback);
                break;
        }
    }

    private void DoneCreateGroupBattle(string confirmDesc, P_WorldUnitInfo _planetInfo, System.Action _yesCallback) {
        // Only the No button's text is set, so No leaves the alert to its default handling.
        _AlertYesNo _dOK = Alert.YesNo(confirmDesc);
        _dOK.SetYesButonText(Lang.Get("加入战役"));
        _dOK.SetNoButonText(Lang.Get("返回"));

        // For legendary pirates, Yes re-queries the planet's wars through TryJoinGroupBattle,
        // which opens the join dialog only if one belongs to the league. The alert closes before
        // that asynchronous response arrives.
        _dOK.SetYesCallback(() => {
            if (_planetInfo.GetPlanetType() == PlanetType.PirateLegend) {
                TryJoinGroupBattle(_planetInfo, _yesCallback);
            } else {
                if (_yesCallback != null) _yesCallback();
                DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
            }
            _dOK.Close();
        });
        
    }
    /// <summary>
    /// 传奇海盗
    /// </summary>
    /// <param name="planetInfo"></param>
    public static void CreateGroupLegendPirate(P_WorldUnitInfo planetInfo) {
        // Same flow as the notice path in TryJoinGroupBattle_orCreateOne but with no caller
        // callback; the alert closes only once the pirate info arrives.
        var d = CreateLegendPirateAlert();
        d.SetYesCallback(() => {
            GetLegendPirateInfo(planetInfo, (P_getLegendPirateInfo data) => {
                d.Close();
                DialogManager.Show<_D_CreateGroupBattle>().OnShow(planetInfo, data.h_cost);
            });
        });
    }

    public void TryJoinGrandServantBattleOrCreateOne(P_WorldUnitInfo _planetInfo, System.Action _yesCallback) {
        // 用联盟id判定
        if (WorldUtils.CheckAtkLeague(_planetInfo.atk_league, Singleton<LeagueInfo>.Instance.Info.id)) {
            JoinAttackGroup(_planetInfo);
            _yesCallback();
            return;
        }

        int MAXNUM = 3;
        int curNum = Singleton<StateWarInfo>.Instance.CheckHasMyGrandServantBattleCount();
        if (curNum >= MAXNUM) {
            Alert.Ok(Lang.Get("同时发起的对世界Boss高级腐蚀卫兵宣战已达最大数量"));
            return;
        }

        // With one battle already launched, the alert offers 3 − 1 = 2 more declarations.
        var d = Alert.YesNo(Lang.Get("是否对世界Boss高级腐蚀卫兵宣战（当前还可宣战{0}次）", (MAXNUM - curNum)));
        d.SetYesButonText(Lang.Get("宣战"));
        d.SetNoCallback(() => {
            d.Close();
        });
        d.SetYesCallback(() => {
            _yesCallback();
            d.Close();

            // The confirmation from ShowCreateGroupBattle appears only after the server accepts
            // the attack. The null callback is safe because the non-pirate branch of
            // DoneCreateGroupBattle null-checks it.
            ActInfo_2072.Inst.CreateAttackWorldBossGrandServent(_planetInfo.planet_id, () => {
                ShowCreateGroupBattle(_planetInfo, null);// 创建战役成功后，弹出确认逻辑
            });// 发起对腐蚀卫兵的进攻
        });
    }

    /// <summary>
    /// Only the No button is wired here; callers must attach their own Yes callback.
    /// </summary>
    public static _AlertYesNo CreateLegendPirateAlert() {
        var d = Alert.YesNo(Lang.Get("本势力尚未对此传奇海盗发起宣战"));
        d.SetYesButonText(Lang.Get("宣战"));
        d.SetNoCallback(() => {
            d.Close();
        });
        return d;
    }

    public static void GetLegendPirateInfo(P_WorldUnitInfo planetInfo, Action<P_getLegendPirateInfo> callback) {
        int planet_id = planetInfo.planet_id;
        var land_type = planetInfo.land_type;
        int land_lv = planetInfo.land_lv;
        // The fields go as a positional array, so their order is part of the request.
        string g = Json.ToJsonString(new object[] { planet_id, land_type, land_lv });
        Rpc.Send<P_getLegendPirateInfo>("getLegendPirateInfo", g, callback);
    }

    public static void GetPlanetWarInfoBase(int cid, Action<List<P_PlanetWarInfo>> callback, System.Action callback_false) {
        Action<List<P_PlanetWarInfo>> d = (List<P_PlanetWarInfo> data) => {
            // War names are translated in place before the list reaches callback. A null or empty
            // list calls only callback_false, and either callback may be null.
            if (data != null && data.Count > 0) {
                foreach (var war in data) {
                    war.planet_name = Lang.TranslateJsonString(war.planet_name);
                }
                if (callback != null)
                    callback(data);
            }
            else if (callback_false != null)
                callback_false();
        };
        
        
        Rpc.Send<List<P_PlanetWarInfo>>("getGroupInfoDetailByPos", Json.ToJsonString(new object[] { cid }), d);
    }

    /// <summary>
    /// 【侧】获取该星球的任务 【战役】详细信息
    /// </summary>
    public static void GetGroupInfoDetailByPos(int cid, Action<List<P_PlanetWarInfo>> callback, System.Action callback_false) {
        GetPlanetWarInfoBase (cid, callback, callback_false);
    }

    // 【侧】刷新飞船，资源信息    
    public static void RefreshShipAndRes(string atkList) {

        // Converts a ';'-separated list to ','-separated, dropping empty segments; "12;;34;"
        // becomes "12,34". A list with no ';' passes through unchanged, such as the comma list
        // from CreateAtkUserGroup.
        var atkListArr = atkList.Split(';');
        var atkListTemplist = new StringBuilder();
        for (var index = 0; index < atkListArr.Length; index++) {
            var item = atkListArr[index];
            if (!String.IsNullOrEmpty(item)) {
                if (atkListTemplist.Length == 0) {
                    atkListTemplist.Append(item);
                } else {
                    atkListTemplist.Append(',');
                    atkListTemplist.Append(item);
                }
            }
        }
        atkList = atkListTemplist.ToString();
        Singleton<ShipYardInfo>.Instance.RefreshShipInfoList(atkList);
        Singleton<ResInfo>.Instance.Refresh();
    }

    // 【侧】根据基地类型刷新：行星防护状态，基地详情
    public static void RefreshByBaseList(List<BaseType> atkBaseList) {
        // A planet base refreshes its protection timestamp; every other base type refreshes moon
        // detail by its enum value.
        foreach (BaseType baseType in atkBaseList) {
            if (baseType == BaseType.BaseType_Planet)
                Uinfo.Instance.Player.RefreshProtectTs();
            else
                Uinfo.Instance.Moon.RefreshBaseDetail((int)baseType);
        }
    }

    /// <summary>
    /// 【侧】【我的宇宙站】创建
    /// </summary>
    public static void CreateSpaceStation(int planetId, string atkList, Action<int> callback) {
        var jsonString = Json.ToJsonString(new object[] { planetId, atkList });
        Rpc.SendWithTouchBlocking("createSpaceStation", jsonString, (int data) => {
            RefreshShipAndRes(atkList);
            Game.Instance.AudioManager.PlaySound(AudioType.Sound2d, AudioSoundType.SoundUnitUpgradingIn, 1f, 0f, 0f, 1f);

            if (callback != null)
                callback(data);
        });
    }

    /// <summary>
    /// 【加入战役】！！！
    /// </summary>
    private static void AddToGroup(string jsonString, string atkList, Action callback) {

        // Shared by both public overloads; the legend overload differs only by appending the
        // battle type as a fourth array element.
        Rpc.SendWithTouchBlocking("addToGroup", jsonString, (P_None data) => {
            RefreshShipAndRes(atkList);
            TO_Report.Inst.PlaySound(SoundType.ID_2001);
            if (callback != null)
                callback();
        });
    }

    // 【侧】【战役】【加入战役】
    public static void AddToGroup(int gtid, string atkList, int landType, Action callback) {
        AddToGroup(Json.ToJsonString(new object[] { gtid, atkList, landType }), atkList, callback);
    }

    public static void AddToGroup(int gtid, string atkList, int landType, LegendPirateBattleType legendPirateBattleType, Action callback) {
        AddToGroup(Json.ToJsonString(new object[] { gtid, atkList, landType, (int)legendPirateBattleType }), atkList, callback);
    }

    /// <summary>
    /// 【侧】【世界任务】【创建进攻】
    /// </summary>
    /// <param name="atkList">攻击选取部队，间隔为','</param>
    public static void CreateAtkUserGroup(P_WorldUnitInfo planetInfo, string atkList, List<BaseType> atkBaseList, ActionTypeParams actionTypeParams, Action callback) {

        var jsonString = Json.ToJsonString(new object[] { planetInfo.planet_id, atkList, (int)actionTypeParams.type, planetInfo.land_type });
        Rpc.SendWithTouchBlocking("createAtkUserGroup", jsonString, (P_None result) => {

            // 刷新
            RefreshByBaseList(atkBaseList);
            JDDebug.Dump(actionTypeParams.cost, "costItem");
            // The item cost is subtracted locally by adding its negated count rather than
            // refetched from the server.
            ItemHelper.AddItem(actionTypeParams.cost.id, -actionTypeParams.cost.count);
            RefreshShipAndRes(atkList);
            TO_Report.Inst.PlaySound(SoundType.ID_2001);
            Game.Instance.AudioManager.PlaySound(AudioType.Sound2d, AudioSoundType.SoundUnitLevelUp, 1f, 0f, 0f, 1f);

            if (callback != null)
                callback();
        });
    }

    //传奇海盗
    public static void CreateAtkLegendPirate(int planetId, string atkList, LegendPirateBattleType legendPirateBattleType, Action callback) {
        var jsonString = Json.ToJsonString(new object[] { planetId, atkList, (int)legendPirateBattleType });
        Rpc.SendWithTouchBlocking("createAtkLegendPirate", jsonString, (P_None data) => {
            TO_Report.Inst.PlaySound(SoundType.ID_2001);
            RefreshShipAndRes(atkList);

            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// 攻打城池
    /// </summary>
    /// <param name="planetId"></param>
    /// <param name="atkList"></param>
    public static void DoAtkCastle(int planetId, string atkList, int landType, Action callback) {
        // The trailing 1 is a fixed fourth element. The response array carries a result code at
        // index 0 and, for other codes, a message at index 1.
        var jsonString = Json.ToJsonString(new object[] { planetId, atkList, landType, 1});
        Rpc.SendWithTouchBlocking("doAtkCastle", jsonString, (LitJson.JsonData data) => {
            LitJson.JsonData jd = data;
            int r = (int)jd[0];

            // Code 1 refreshes and plays the sound, and code 100 refreshes and shows that code.
            // Any other code shows the translated message, and callback runs in all three cases.
            if (r == 1) {
                RefreshShipAndRes(atkList);
                TO_Report.Inst.PlaySound(SoundType.ID_2001);
            } else if (r == 100) {
                RefreshShipAndRes(atkList);
                Alert.Ok(Lang.Get("未定义返回值:{0}", 100));
            } else {
                Alert.Ok(Lang.TranslateJsonString(data[1].ToString()));
            }

            if (callback != null)
                callback();
        });
    }

    // 【侧】【世界任务】【加入防御】
    public static void AddToDefGroup(int gtid, string atkList, int land_type, Action callback) {

        var jsonString = Json.ToJsonString(new object[] { gtid, atkList, land_type });
        Rpc.SendWithTouchBlocking("addToDefGroup", jsonString, (P_None data) => {
            RefreshShipAndRes(atkList);
            TO_Report.Inst.PlaySound(SoundType.ID_2001);
            if (callback != null)
                callback();
        });
    }

    // 【侧】【战役】【部队驻扎】
    public static void AddShipToDefense(int cqr_uid, string atkList, int land_type, Action successCallback, Action errCallback) {
        var jsonString = Json.ToJsonString(new object[] { cqr_uid, atkList, land_type });

        // This is the only request here with an error handler: it shows the message, then calls
        // errCallback.
        Rpc.SendWithTouchBlocking<P_None>("addShipToDefense", jsonString, (data) => {
            RefreshShipAndRes(atkList);            TO_Report.Inst.PlaySound(SoundType.ID_2001);
            if (successCallback != null)
                successCallback();
        }, errMsg => {
            Alert.Ok(errMsg);
            if (errCallback != null)
                errCallback();
        });
    }


    // 【黑洞要塞战】attend
    public static void DoBlackHoleBattleAttend(string atkList, int targetPoint) {
        // The first array element selects the command: attend sends 1, assault sends 6, and
        // DoBlackHoleBattleCommand passes its caller's value. Attend refreshes the ship list with
        // atkList as given, without the ';' conversion or a resource refresh.
        var jsonString = Json.ToJsonString(new object[] { 1, atkList, targetPoint });
        Rpc.SendWithTouchBlocking<P_None>("doBlackHoleBattle", jsonString, data => {
            Singleton<ShipYardInfo>.Instance.RefreshShipInfoList(atkList);
        });
    }

    // 【黑洞要塞战】assault
    public static void DoBlackHoleBattleAssault(int fleetID, int fortressID, int _costKp) {
        var jsonString = Json.ToJsonString(new object[] { 6, fleetID, fortressID });
        Rpc.SendWithTouchBlocking<List<P_BHB_BattleReportString>>("doBlackHoleBattle", jsonString, data => {
            DialogManager.Show<_D_BlackHoleBattle_AssaultReport>().OnShow(data);
            // Gold is deducted locally only for a positive cost, after the assault report dialog
            // opens.
            if (_costKp > 0)
                Uinfo.Instance.Player.AddGold(-_costKp);
        });
    }

    // 【黑洞要塞战】命令
    public static void DoBlackHoleBattleCommand(int fleetID, int fortressID, int command) {
        var jsonString = Json.ToJsonString(new object[] { command, fleetID, fortressID });
        // The reply is the gold spent. Commands 7 and 1 also refresh soldiers, and a positive cost
        // is deducted locally.
        Rpc.SendWithTouchBlocking<int>("doBlackHoleBattle", jsonString, costGold => {
            if (command == 7 || command == 1) {
                Uinfo.Instance.Soldier.Refresh();
            }
            if (costGold > 0) {
                Uinfo.Instance.Player.AddGold(-costGold);
            }
        });
    }

}

internal class P_MoveCastle {
    public int cost_gold;
    public string cost_items;
    public int target_castle_id;
}
public class P_GetLegendCount {
    public int max_count;
    public int count;
}
