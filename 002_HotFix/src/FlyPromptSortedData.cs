/*
 * Keeps a per-day list of confirmation prompts the player has turned off, saved as JSON in the
 * player flag "DailyNotice". Init sets up the record that every other method reads. It loads the
 * saved data and empties the list when the saved day differs from today's server day. After Begin,
 * the list is also emptied when the server hour reaches 0. Notice shows a yes/no alert with a
 * prompt option unless the opcode is suppressed; on yes it runs the action and stores the player's
 * choice through SetPrompt.
 */
using System;
using System.Collections.Generic;
using LitJson;

#pragma warning disable 660,661,649

[Serializable]
public class PromptInfo : Singleton<PromptInfo>
{
	/// <summary>
	/// The saved record holds the server day of year it belongs to and the opcodes suppressed on
	/// that day.
	/// </summary>
	private P_DailyNotice _dailyInfo;

	public override void Begin()
	{
		base.Begin();
		EventCenter.Instance.ServerRefreshHour.AddListener(ClearOnNextDay);
	}

	public override void End()
	{
		base.End();
		EventCenter.Instance.ServerRefreshHour.RemoveListener(ClearOnNextDay);
	}

	/// <summary>
	/// Only the hour-0 broadcast starts a new day: the record takes today's day number, empties the
	/// list and is saved, so every prompt shows again.
	/// </summary>
	void ClearOnNextDay(int hour)
	{
		if (hour == 0)
		{
			int dayOfYear = TimeManager.ServerDateTime.DayOfYear;
			_dailyInfo.dayofyear = dayOfYear;
			_dailyInfo.idSet.Clear();
			SaveToServer();
		}
	}
	
	/// <summary>
	/// Defaults are set before parsing, so an empty string or a parse that throws leaves a fresh,
	/// empty record for today. A saved record from another day is emptied here but not written
	/// back.
	/// </summary>
	public void Init(string infoStr)
	{
		SetDefaultValue();
		if (string.IsNullOrEmpty(infoStr))
			return;
		try
		{
			_dailyInfo = JsonMapper.ToObject<P_DailyNotice>(infoStr);
			int dayOfYear = TimeManager.ServerDateTime.DayOfYear;
			if (_dailyInfo.dayofyear != dayOfYear)
			{
				_dailyInfo.idSet.Clear();
				_dailyInfo.dayofyear = dayOfYear;
			}
		}
		catch (Exception)
		{
			
		}
	}

	void SetDefaultValue()
	{
		_dailyInfo = new P_DailyNotice();
		_dailyInfo.dayofyear = TimeManager.ServerDateTime.DayOfYear;
		_dailyInfo.idSet = new List<int>();
	}

	/// <summary>
	/// Passing true removes the opcode so the alert shows again; passing false adds it so the alert
	/// is skipped. The server is written only when the list actually changes, so calling
	/// SetPrompt(5, false) twice saves once.
	/// </summary>
	public void SetPrompt(int opcode,bool prompt)
	{ 
		if (prompt && _dailyInfo.idSet.Contains(opcode))
		{
			_dailyInfo.idSet.Remove(opcode);
			SaveToServer();
		}
		if (!prompt && !_dailyInfo.idSet.Contains(opcode))
		{
			_dailyInfo.idSet.Add(opcode);
			SaveToServer();
		}
	}

	/// <summary>
	/// The flag is created on the first save and updated after that; both paths write the whole
	/// record as JSON.
	/// </summary>
	private void SaveToServer()
	{
		if (!Singleton<PlayerFlagsInfo>.Instance.IsExist("DailyNotice"))
		{
			Singleton<PlayerFlagsInfo>.Instance.AddKey("DailyNotice", JsonMapper.ToJson(_dailyInfo), null);
		}
		else
		{
			Singleton<PlayerFlagsInfo>.Instance.SetFlagValue("DailyNotice",JsonMapper.ToJson(_dailyInfo), null);
		}
	}

	/// <summary>
	/// True means the alert should be shown, that is, the opcode is not suppressed today.
	/// </summary>
	public bool GetValue(int opcode)
	{
		return !_dailyInfo.idSet.Contains(opcode);
	}

	/// <summary>
	/// Does nothing at all when ItemHelper.IsCountEnough(10, chargeCost) is false. Otherwise a
	/// suppressed opcode runs the action at once. If not suppressed, the alert shows chargeCost; on
	/// yes the action runs, the alert closes, and its setPrompt value is stored.
	/// </summary>
	public void Notice(int opcode,string alertStr,int chargeCost, Action action)
	{
		if (!ItemHelper.IsCountEnough(10, chargeCost)) return;
		if (!GetValue(opcode))
		{
			if (action != null) action();
		}
		else
		{
			var alert = _AlertWithPrompt.YesNo(alertStr, chargeCost, true);
			alert.SetYesCallbackWithPrompt(() =>
			{
				if (action != null) action();
				alert.Close();
				SetPrompt(opcode, alert.setPrompt);
			});
		}
	}

	/// <summary>
	/// Same as the other overload but without the balance check, passing 1 as the alert's cost
	/// value.
	/// </summary>
	public void Notice(int opcode, string alertStr, Action action)
	{
		if (!GetValue(opcode))
		{
			if (action != null) action();
		}
		else
		{
			var alert = _AlertWithPrompt.YesNo(alertStr, 1f, true);
			alert.SetYesCallbackWithPrompt(() =>
			{
				if (action != null) action();
				alert.Close();
				SetPrompt(opcode, alert.setPrompt);
			});
		}
	}
}

/// <summary>
/// These are the keys kept in the daily list. The values have gaps, and since every feature shares
/// one list, each feature needs its own distinct value.
/// </summary>
public class PromptOpcode
{
	public const int SpeedupTehc = 0;

	public const int SpeedupBuild = 1;

	public const int SpeedupRobot = 2;

	public const int SpeedupProduce = 3;

	public const int Recall = 4;

	public const int FleetWarp = 5;

	public const int BuySpeedupProp = 6;

	public const int BuyProtect = 7;

	public const int BuyResBox = 8;

	public const int BuyBuildingQueue = 9;

	public const int BuyAutoBuilding = 10;

	public const int BuyTili = 11;

	public const int RefreshDailyTasks = 12;

	public const int ResetDailyTasks = 13;

	public const int FinishDailyTasks = 14;

	public const int SpaceTrader = 15;

	public const int TradeShip = 16;

	public const int Scout = 17;

	public const int BuyMonthCard = 18;

	public const int WashShip = 19;

	public const int BuyMat = 20;

	public const int ChangeCommanderFace = 21;

	public const int BuyShipExp = 22;

	public const int BuyBroadcast = 23;

	public const int BuyDefensive = 24;

	public const int Teleport = 25;

	public const int RemoveOffice = 26;
	/// <summary>
	/// 星域战斗结果分享
	/// </summary>
	public const int ShareBattleResult = 27;
	/// <summary>
	/// 发电邮
	/// </summary>
	public const int SendEmail = 28;
	/// <summary>
	/// change需求 船只升阶操作变更
	/// </summary>
	public const int UpgradeMonst = 29;

	public const int Lottery2044Once = 30;

	public const int Lottert2044Ten = 31;

	public const int CaptainTrain = 32;
	/// <summary>
	/// 舰船 舰船模块框位购买预警
	/// </summary>
	public const int ExpandModuleBuy = 33;
	/// <summary>
	/// 舰船 机甲装甲购买预警
	/// </summary>
	public const int MachineArmourBuy = 34;
	/// <summary>
	/// 舰船 强化提速购买预警
	/// </summary>
	public const int SpeedUpStateScoreBuy = 35;
	/// <summary>
	/// 舰船 船长功能材料不足预警
	/// </summary>
	public const int CaptainTrainCostItem = 36;
	/// <summary>
	/// 星核模块购买预警
	/// </summary>
	public const int EnergyCoreBuy = 37;
	/// <summary>
	/// 购卖挑战买预警
	/// </summary>
	public const int ShopBuyRemain = 38;

	public const int LeagueGradeUpTip = 39;

	public const int LeagueOverExpTip = 40;
	/// <summary>
	/// 活动2059，套牌抽重置次数消耗金币弹窗提示
	/// </summary>
	public const int ActResetCard2059 = 41;
	/// <summary>
	/// 活动2059，兑换次数刷新不消耗金币弹窗提示
	/// </summary>
	public const int ActExchange2059 = 42;
	/// <summary>
	/// 活动2059，需要金币才能重置的金币使用弹窗提示
	/// </summary>
	public const int NeedCoin2059 = 43;
	/// <summary>
	/// 舰船测试场
	/// </summary>
	public const int BlackMarket = 44;

	public const int BuyGift = 45;

	public const int SystemHelp = 46;
	/// <summary>
	/// 舰船超武购买预警
	/// </summary>
	public const int BuyWav = 47;
	/// <summary>
	/// 舰船 装配部件 购买预警
	/// </summary>
	public const int BuyShipParts = 48;
	/// <summary>
	/// 舰船 船坞刷新怪物 清CD购买预警
	/// </summary>
	public const int ClearShipYardMonstTime = 49;

	public const int LegendPirate = 50;
	/// <summary>
	/// 礼包提示
	/// </summary>
	public const int BuyMatrixPlanGift = 51;
	/// <summary>
	/// 单抽
	/// </summary>
	public const int DrawCapt = 52;

	public const int UpgradeParticleMQua = 53;

	public const int ReformParticleMatrix = 54;

	public const int PerpetuateParticleM = 55;

	public const int DestroyFissionStationItem = 56;

	public const int BuyActivityActionPoint = 57;

	public const int ShipDrawNotice = 61;

	public const int FlightRebelTimes = 62;

	public const int BreakTrain = 63;

	public const int DrawCapt2 = 64;

	public const int Act2095MoveFuel = 65;

	public const int RemainDraw = 66;

	public const int RepairShield = 67;

	public const int SkipLuckDrawAnime = 68;

	public const int PerpetuateStationMatrix = 69;

	public const int ReformStationMatrix = 70;

	public const int TimeSpaceShop = 71;

	public const int LuckDraw = 72;

	public const int Act2095BuyFuel = 74;

	public const int BuyRemainChip = 77;

	public const int Act2108OpenStateBox = 78;

	public const int Act211OpenPrismCore = 79;

	public const int ChipBreakCheck = 80;

	public const int GildingBreakCheck = 81;

	public const int RandomGildingCost = 82;

	public const int Act2087BattleSpeedUp = 83;

	public const int RepairStationOpenTip = 84;

	public const int BuyPassTicket = 90;

	public const int ChargeCapt = 500;

	public const int StarTravelShop = 501;

	public const int RebelRewardSearch = 502;
}

/// <summary>
/// Mapped by LitJson, so field names must match the keys in the saved JSON.
/// </summary>
public class P_DailyNotice
{
	public int dayofyear;

	public List<int> idSet;
}
