/*
 * Client-side state for automatic pirate attacks. Refresh loads the server snapshot into Info, the
 * battle list and the fleet order, and InitAfterRefresh adds push listeners that keep that
 * snapshot current. StartAttack, GetAutoAtkPirateReward and EndAutoAtkPirate send requests and
 * update local state from their replies. The getters read Info directly, so they need a completed
 * Refresh first.
 */
using System;
using System.Collections.Generic;

public class KillPirateInfo : Singleton<KillPirateInfo>
{
    public List<P_KillPirateBattleInfo> _battleList;
    public bool needRefresh;

    public List<int> FleetIds;

    public P_KillPirate Info{ get; set; }

    /// <summary>
    /// Tip codes compared with the second element of the startAutoAttackPirate reply.
    /// </summary>
    public const int AutoAttackPirateTip_Success = 1;
    public const int AutoAttackPirateTip_FleetShort = 6;
    public const int AutoAttackPirateTip_EnergyShort = 7;

    /// <summary>
    /// 挂机状态 (status): push 2086 stops the run and sets 2.
    /// </summary>
    public static class KillPirateStatus
    {
        public const int StopAndStay = 2;
    }

    public JDEvent<int> StartAutoAttackPirateEvent = new JDEvent<int>("");

    public override void Begin()
    {
        _battleList = new List<P_KillPirateBattleInfo>();
        FleetIds = new List<int>(3);
        needRefresh = true;
    }

    /// <summary>
    /// The list is emptied at once and replaced by the server's details when the reply arrives. The
    /// callback runs after Info and the fleet order are updated.
    /// </summary>
    public void Refresh(Action callback)
    {
        _battleList=new List<P_KillPirateBattleInfo>();
        Rpc.Send("getAutoAttackPirateInfo", null, (P_KillPirate data) =>
        {
            Info=data;
            _battleList = Info.auto_attack_details;
            SaveOrder(data.choose_teams);
            if (callback != null)
                callback();
        }, null);
    }

    public void InitAfterRefresh()
    {
        // Each battle push appends one entry, moves the next attack time, increments today's kill
        // count, and triggers a soldier refresh and a UI broadcast. Pushes that arrive before Info
        // is loaded are dropped.
        EventCenter.Instance.AddPushListener(2087, (id,data) =>
        {
            if (Info == null) return;
            var _item=LitJson.JsonMapper.ToObject<P_KillPirateBattleInfo>(data);
            _battleList.Add(_item);
            Info.next_attack_ts = _item.next_attack_ts;
            Info.today_auto_kill_count++;
            needRefresh = true;
            Singleton<SoldierInfo>.Instance.Refresh();
            EventCenter.Instance.AutoKillPirateRefresh.Broadcast();
        });
        EventCenter.Instance.AddPushListener(2086, (id,data) =>
        {
            if (Info == null) return;
            Info.status = 2;
        });
    }

    /// <summary>
    /// Parses a comma-separated id list, so "3,1,2" becomes [3, 1, 2]. A null or empty string keeps
    /// the current order, and a non-numeric entry makes int.Parse throw.
    /// </summary>
    public void SaveOrder(string order)
    {
        if (!string.IsNullOrEmpty(order))
        {
            FleetIds.Clear();
            string[] split = order.Split(',');
            for (int i = 0; i < split.Length; i++)
            {
                FleetIds.Add(int.Parse(split[i]));
            }
        }
    }
    public void StartAttack(int lv, Action callback)
    {
        // With no fleet chosen, nothing is sent; the alert's button opens the pirate fleet
        // selection dialog.
        if (FleetIds == null || FleetIds.Count <= 0)
        {
            var alert = Alert.Ok(Lang.Get("指挥官，您需要先选择出战的舰队"));
            alert.SetButtonText(Lang.Get("前往选择"));
            alert.SetCallback(()=>{
                    DialogManager.Show<_D_SetPirateFleet>().OnShow(FleetOrderType.Pirate, null);
            });
            return;
        }

        Rpc.SendWithTouchBlocking("startAutoAttackPirate", Json.ToJsonString(lv), data =>
        {
            // The reply is an array: a first element other than 1 means failure, and the second
            // element then holds the message.
            if ((int)data[0] != 1)
            {
                string message = Lang.TranslateJsonString((string)data[1]);
                Alert.Ok(message);
                return;
            }

            int tip = (int)data[1];
            // Listeners receive every tip code; codes other than 1, 6 and 7 are only broadcast,
            // and the callback runs only on success.
            StartAutoAttackPirateEvent.Broadcast(tip);

            if (tip == AutoAttackPirateTip_Success)
            {
                MessageManager.Show(string.Format(Lang.Get("开始自动攻打{0}级海盗"), lv));
                Singleton<PlayerFlagsInfo>.Instance.AddOrUpdateKey("KillPirate", lv.ToString());
                _battleList.Clear();
                if (callback != null)
                    callback();
            }
            else if (tip == AutoAttackPirateTip_FleetShort)
            {
                DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier);
            }
            else if (tip == AutoAttackPirateTip_EnergyShort)
            {
                // For an energy shortage, the third element holds the seconds value passed to the
                // energy dialog.
                int seconds = (int)data[2];
                DialogManager.Show<_D_JumpConfirm>().DoRes(ResType.Energy, seconds);
            }
        });
    }

    public void GetAutoAtkPirateReward(Action callback)
    {
        Rpc.SendWithTouchBlocking("getAutoAttackPirateReward", null, (P_AutoKillReward data) =>
        {
            if (string.IsNullOrEmpty(data.get_items))
            {
                if (callback != null)
                    callback();
                return;
            }
            // Each comma-separated reward is added separately, while the reward message gets the
            // whole string.
            var arrAllRewardStrs = data.get_items.Split(',');
            foreach (var rewardItemIdNumStr in arrAllRewardStrs)
            {
                Uinfo.Instance.AddItem(rewardItemIdNumStr, true);
            }
            MessageManager.ShowRewards(data.get_items);
            if (callback != null)
                callback();
        });
    }
    public void EndAutoAtkPirate(Action callback = null)
    {
        Rpc.SendWithTouchBlocking("endAutoAttackPirate", null, (P_None data) =>
        {
            // The local battle list is cleared only after the server confirms the end.
            _battleList.Clear();
            if (callback != null)
            {
                callback();
            }
        });
    }
    public int GetStatus()
    {
        return Info.status;
    }
    public P_KillPirate GetInfo()
    {
        return Info;
    }
    public List<P_KillPirateBattleInfo> GetBattleInfo()
    {
        return _battleList;
    }
    public int GetTodayKillCount()
    {
        return Info.today_auto_kill_count;
    }
}

/// <summary>
/// Snapshot filled by Refresh. choose_teams is the comma-separated fleet order read by SaveOrder,
/// and status becomes 2 on push 2086.
/// </summary>
public class P_KillPirate
{
    public int next_attack_ts;
    public int attack_count;
    public int termination;
    public string total_reward;
    public int total_count;
    public int pirate_lv;
    public int lose_count;
    public int status;
    public int today_auto_kill_count;
    public List<P_KillPirateBattleInfo> auto_attack_details;
    public string choose_teams;
}

public class P_result_openResProtection
{
    public string cost_items;
    public long dg_protect_ts;
}

public class P_AutoKillReward
{
    public string get_items;
}

public class P_KillPirateBattleInfo
{
    public int win;
    public int times;
    public string reward;
    public int lost_soldiers;
    public int next_attack_ts;
    public int lost_energy;
}
