/*
 * Keeps the client's copy of activity 2081's state and applies each server reply to it. The data
 * comes from avalue["data"] in InitUnique; later changes go through RPCs whose success callbacks
 * edit Info in place, move items through Uinfo and broadcast an EventCenter event so open pages
 * refresh. Costs a reply does not carry, such as arm unlock and upgrade items and the boss
 * attack's action points, are read from Cfg.Activity2081 and deducted locally.
 */
using System;
using System.Collections.Generic;
using LitJson;
using msg.proto.SmallStarActivity;

/// <summary>
/// 双星活动: action points (item 70038) spent on the Gemini bosses of the world, missions, an
/// exchange, a shop, and up to four support arms (ids 1 to 4) of which one is taken into battle.
/// </summary>
public class ActInfo_2081 : ActivityInfo
{
    private static ActInfo_2081 _inst;
    public static ActInfo_2081 Instance
    {
        get
        {
            // A cached instance outside the activity's duration is dropped and this call returns
            // null; an empty cache is filled from ActivityManager.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(2081))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2081)Singleton<ActivityManager>.Instance.GetActivityInfo(2081);
            }
            return _inst;
        }
    }

    public P_2081Info Info;

    public override void InitUnique()
    {
        // Outside the duration neither the cache nor Info is set, so Info stays null.
        if (!this._data.IsDuration())
        {
            return;
        }

        _inst = this;
        this.Info = JsonMapper.ToObject<P_2081Info>(this._data.avalue["data"].ToString());
    }

    /// <summary>
    /// The arm of that id, or null while it is locked.
    /// </summary>
    public P_2081SupportArm GetSupportArmInfo(int id)
    {
        return Info.support_arms.Find(arm => arm.id == id);
    }

    public int GetUnlockSupportArmCount()
    {
        // Counts only entries whose lv is above zero; an entry at level 0 is left out.
        return Info.support_arms.FindAll(arm => arm.lv > 0).Count;
    }

    public void UnlockSupportArm(int id, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2081SupportArm>("unlockAct2081SupportArm", Json.ToJsonString(id), data =>
        {
            // The reply holds only the new arm, so the unlock cost is taken from config and
            // removed here before the arm is appended.
            var cost = Cfg.Activity2081.GetSupportArmUnlockItem(id);
            Uinfo.Instance.AddItem(cost.id, -cost.count);
            Info.support_arms.Add(data);
            callback();
            EventCenter.Instance.Act2081SupportArmListUpdate.Broadcast();
        });
    }

    public void UpgradeSupportArm(int sid, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2081SupportArm>("upgradeAct2081SupportArm", Json.ToJsonString(sid), data =>
        {
            var arm = Info.support_arms.Find(a => a.sid == sid);
            // The cost is looked up with the arm's level before the reply's level is written: an
            // arm at lv 3 pays the lv 3 upgrade price, then takes data.lv.
            var cost = Cfg.Activity2081.GetSupportArmUpGradeItem(arm.id, arm.lv);
            Uinfo.Instance.AddItem(cost.id, -cost.count);
            arm.lv = data.lv;
            callback();
            EventCenter.Instance.Act2081SupportArmListUpdate.Broadcast();
        });
    }

    /// <summary>
    /// Takes this arm into battle; the others are put down.
    /// </summary>
    public void SelectSupportArm(int sid)
    {
        Rpc.SendWithTouchBlocking<P_None>("selectAct2081SupportArm", Json.ToJsonString(sid), data =>
        {
            foreach (var arm in Info.support_arms)
            {
                // Only the arm with this sid gets choose 1 and every other gets 0; an sid not in
                // the list leaves every arm at 0.
                arm.choose = arm.sid == sid ? 1 : 0;
            }
        });
    }

    public void GetTaskReward(int tid)
    {
        Rpc.SendWithTouchBlocking<string>("getAct2081TaskReward", Json.ToJsonString(tid), getItems =>
        {
            Info.mission_info.Find(m => m.tid == tid).get_reward = 1;
            Uinfo.Instance.AddItemAndShow(getItems);
            EventCenter.Instance.Act2081MissionListUpdate.Broadcast();
        });
    }

    public void ExchangeReward(int exchangeId, Action<string> callback)
    {
        Rpc.SendWithTouchBlocking<P_2081Exchange>("exchangeAct2081Reward", Json.ToJsonString(exchangeId), data =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item);
            // The exchange's used count is raised by one locally instead of being read back from
            // the reply.
            Info.exchange_info.Find(e => e.exchange_id == exchangeId).exchange_num++;
            callback(data.get_item);
            EventCenter.Instance.Act2081ExchangeListUpdate.Broadcast();
        });
    }

    /// <summary>
    /// Buys action points with crystals (item 10); the server gives the new action points.
    /// </summary>
    public void BuyShopItem(int id, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2081Exchange>("buyAct2081ShopItem", Json.ToJsonString(id), data =>
        {
            // Nothing is gained as an item here; the reply's act_tili replaces the stored points
            // outright rather than being added.
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
            Info.act_tili = data.act_tili;
            callback();
            EventCenter.Instance.Act2081ActActionPointUpdate.Broadcast();
        });
    }

    public void GetWildBossInfo(int planetId, Action<P_2081BossInfo> callback)
    {
        Rpc.Send<P_2081BossInfo>("getAct2081BossInfo", Json.ToJsonString(planetId), callback);
    }

    /// <summary>
    /// Sends the fleets (";"-separated) at the boss; each attack costs ATK_BOSS_COST_TILI action
    /// points.
    /// </summary>
    public void AtkWildBoss(P_WorldUnitInfo planetInfo, string fleetList, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("atkAct2081Boss", Json.ToJsonString(planetInfo.planet_id, fleetList), data =>
        {
            // The reply carries no points, so the configured cost is subtracted from the local
            // count.
            Info.act_tili -= Cfg.Activity2081.ATK_BOSS_COST_TILI;
            callback();
            EventCenter.Instance.Act2081ActActionPointUpdate.Broadcast();
        });
    }
}
