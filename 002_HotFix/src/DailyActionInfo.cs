/*
 * Tracks the player's daily counters, such as pirate count, state build, captain bail and yard
 * shield repairs, together with their daily caps. Begin waits for LoadingFinish before Init
 * registers listeners. Server pushes then bump daily_pirate_count and broadcast
 * DailyPirateCountChange, and the server's hour-0 tick reloads the whole record and the player
 * info. Most getters read Info directly, so Info must have been loaded by Refresh before they are
 * called.
 */
using System;

public class DailyActionInfo : Singleton<DailyActionInfo>
{
	public P_DailyAction Info { get; private set; }

	/// <summary>
	/// The daily cap on buying tili is looked up from VIP config by the current VIP shop level.
	/// </summary>
	public int MaxTiliBuyCount
	{
		get
		{
			return Cfg.Vip.GetTiliById(Uinfo.Instance.VipShop.GetShopInfo().shop_level);
		}
	}
	public const int MaxRepairCount = 3;
	public const int MaxBailTimes = 5;
    public const int MaxDailyStateBuildCount = 11;
    public const int MaxShareShipInfoCount = 3;
    public const int MaxShareBattleLogCount = 3;
    public const int MaxShareScoutCount = 3;
    public const int MaxShipExpExchange = 3;

    public const int MaxStrongBrigadeBox = 10; //强壮船组每天可用
    public const int MaxSpiritBox = 20; //精神物品每天可用


    public void AddUsedSpiritBox(int count)
    {
        Info.useitem_18001 += count;
    }


    public override void Begin ()
	{
        EventCenter.Instance.LoadingFinish.AddListener(Init);
    }

    public void Init() {
        EventCenter.Instance.Push.AddListener (delegate(int opcode, string msg) {
			switch (opcode) {
			case NetOpCode.GetDayCount:
				Info.daily_pirate_count=int.Parse(msg);
                EventCenter.Instance.DailyPirateCountChange.Broadcast();
                break;
            case NetOpCode.SendEmail: // 发送邮件（完成中转任务次数）
                var emailData = msg.Split(',');
                // Counts only mails whose second comma-separated field is the
                // trans-mission-completed template.
                if (emailData.Length >= 2 && int.Parse(emailData[1]) == (int)EmailTemplate.EmailTransMissionCompleted)
                {
                    ++Info.daily_pirate_count;
                    EventCenter.Instance.DailyPirateCountChange.Broadcast();
                }
                break;
            case NetOpCode.YardCleanPirate:
                ++Info.daily_pirate_count;
                EventCenter.Instance.DailyPirateCountChange.Broadcast();
                break;
            default:
				break;
			}
		});

		EventCenter.Instance.ServerRefreshHour.AddListener (delegate(int hour) {
			// Only the hour-0 tick resets the counters.
			if (hour != 0) {
				return;
			}
			this.Refresh (null);
            Singleton<PlayerInfo>.Instance.Refresh(null);
		});
        EventCenter.Instance.AddPushListener(NetOpCode.EndCrossSeason, delegate (int opCode, string msg) {
            ++Info.daily_pirate_count;
            EventCenter.Instance.DailyPirateCountChange.Broadcast();
        });
    }

    public void Refresh (Action callback)
	{
        Rpc.Send<P_DailyAction>("getDayCount", null, delegate (P_DailyAction data) {
            var oldInfo = Info;
			this.Info = data;
            EventCenter.Instance.DailyShipExpExchangeTimesChange.Broadcast();
            // Fires when the counter is first loaded or has changed; the exp exchange event above
            // fires on every refresh.
            if (oldInfo == null || oldInfo.yard_shield_repair_count != Info.yard_shield_repair_count)
            {
                EventCenter.Instance.YardFreeRepairChange.Broadcast();
            }

            if (callback != null) {
				callback ();
			}
		});
	}

    public bool CanStateBuild()
    {
        return this.Info.state_build < MaxDailyStateBuildCount;
    }

    public int GetLeftStateBuildCount()
    {
        // Outside a league, or in a league whose level is zero or below, no state builds remain.
        // Otherwise, with 4 used, 11 - 4 = 7 remain.
        if (!Singleton<LeagueInfo>.Instance.IsInLeague() || Singleton<LeagueInfo>.Instance.Info.lv <= 0)
        {
            return 0;
        }
        return MaxDailyStateBuildCount - this.Info.state_build;
    }

    public int GetTodayBailTimes()
    {
        return this.Info.day_captain_bail_time;
    }

    public int GetMaxBailTimes()
    {
        return MaxBailTimes;
    }

    public void AddBailTimes(int count)
    {
        Info.day_captain_bail_time += count;
    }

    public int GetYardShieldFreeCount()
    {
        return Info.yard_shield_repair_count;
    }
    public int GetYardShieldMaxFreeCount()
    {
        return MaxRepairCount;
    }

    public int GetDailyShipExpChangeCount()
    {
        return Info.daily_exp_lv_exchange_times;
    }
}
