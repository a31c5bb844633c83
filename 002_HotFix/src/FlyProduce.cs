/*
 * Two production-queue models build on ProduceTeamInfo: one for soldiers and one for tech. Most
 * actions send one blocking RPC whose argument list is built with Json.ToJsonString. The reply is
 * then passed to a base-class hook such as OnProduceStart, OnHarvest or OnProduceCancel, together
 * with the caller's callback. Each subclass also supplies the server function names the base class
 * uses for speedup, queue purchase and refresh, and its rule for free extra queues. Soldier
 * harvests also add the harvested count to SoldierInfo for the same building, while tech harvests
 * go to TechInfo.
 */
using System;
using LitJson;
using Random = UnityEngine.Random;

#pragma warning disable 660,661

[Serializable]
public class SoldierProduceInfo : ProduceTeamInfo
{
	public SoldierProduceInfo(int buildingPos) : base(buildingPos) { }

	public override ProduceType Type { get { return ProduceType.Soldier; } }

	/// <summary>
	/// Free extra queues come from the RobotFactory config row for the building's current level and
	/// position, so the number changes when the building is upgraded.
	/// </summary>
	protected override int GetFreeAddedTeamNum()
	{
		int level = Uinfo.Instance.Building.GetBuildingLv(BuildingPos);
		return Cfg.RobotFactory.GetData(level, BuildingPos).free_queue;
	}

	public override int GetIncreaseTeamPrice()
	{
		// The price is looked up for the next purchase: with 2 queues already added, the price for
		// number 3 is asked for.
		return Cfg.RobotFactory.GetIncreaseTeamPrice(AddedProduceListNum + 1, BuildingPos);
	}

	/// <summary>
	/// The limit comes from config and does not depend on the building position.
	/// </summary>
	public override int MaxIncreasedTeamNum { get { return Cfg.RobotFactory.GetMaxTeamIncreaseCount(); } }

	/// <summary>
	/// The request uses this object's BuildingPos. Only the first parsed item's count is shown as a
	/// reward and added to this building's SoldierInfo entry. When get_items is null or empty,
	/// neither OnHarvest nor the callback runs.
	/// </summary>
	public override void Harvest(int produceId, int buildingPos, Action<P_Item[]> callback)
	{
		Rpc.SendWithTouchBlocking<P_Harvest>("gainSoldiers", Json.ToJsonString(produceId, BuildingPos), data =>
		{
			if (!string.IsNullOrEmpty(data.get_items)) {
				var items = GlobalUtils.ParseItem(data.get_items);
				if (items.Length > 0)
				{
					var count = items[0].count;
					MessageManager.ShowRewards(301.ToString() + "|" + count);
					var s = Singleton<SoldierInfo>.Instance.GetInfo(BuildingPos);
					if (s != null) s.AddSoldier(count);
				}
				OnHarvest(produceId, items, callback);
			}
		});
	}

	/// <summary>
	/// Same flow as Harvest, but it finishes through the OnHarvest overload that takes a
	/// parameterless callback.
	/// </summary>
	public override void HarvestWithAction(int id, Action callback)
	{
		Rpc.SendWithTouchBlocking<P_Harvest>("gainSoldiers", Json.ToJsonString(id, BuildingPos), data =>
		{
			if (!string.IsNullOrEmpty(data.get_items)) {
				var items = GlobalUtils.ParseItem(data.get_items);
				if (items.Length > 0)
				{
					var count = items[0].count;
					MessageManager.ShowRewards(301.ToString() + "|" + count);
					var s = Singleton<SoldierInfo>.Instance.GetInfo(BuildingPos);
					if (s != null) s.AddSoldier(count);
				}
				OnHarvest(id, items, callback);
			}
		});
	}

	/// <summary>
	/// Produce, Cancel and the one-click calls below share one pattern: the reply object goes
	/// unchanged to a base-class hook with the callback, so local state changes only after the
	/// server answers.
	/// </summary>
	public void Produce(int time, Action callback)
	{
		Rpc.SendWithTouchBlocking<P_ProduceResult>("produceSoldier", Json.ToJsonString(time, BuildingPos), data =>
		{
			OnProduceStart(data, callback);
		});
	}

	public void Cancel(P_ProduceItem info, Action callback)
	{
		Rpc.SendWithTouchBlocking<P_ProduceCancel>("soliderProduceCancel", Json.ToJsonString(info.id), data =>
		{
			OnProduceCancel(data, info, callback);
		});
	}

	public void OneClickProduce(int time, int buildingPos, Action callback)
	{
		Rpc.SendWithTouchBlocking<P_ProduceOneClick>("oneClickProduceSoldier", Json.ToJsonString(time, buildingPos), data =>
		{
			OnOneClickProduce(data, callback);
		});
	}

	/// <summary>
	/// Building position, item string, gold and queue length are sent together as one argument
	/// list; the reply hook also receives buildingPos.
	/// </summary>
	public void OneClickSoldierFinishNow(int buildingPos, string items,int gold,int teamLen,Action callback)
	{
		Rpc.SendWithTouchBlocking<P_ProduceOneClickFinish>("oneClickSoldierProFinishNow", Json.ToJsonString(buildingPos,items,gold,teamLen), data =>
		{
			OnOneClickFinishNow(data,buildingPos, callback);
		});
	}

	/// <summary>
	/// These are the server function names the base class sends for the shared speedup,
	/// queue-purchase and refresh requests.
	/// </summary>
	protected override string GetSpeedupFunctionName() { return "soldierProFinishNow"; }

	protected override string GetIncreaseTeamFunctionName() { return "promoteBarrByGold"; }

	protected override string GetRefreshFunctionName() { return "getSoldierFactoryInfo"; }

	/// <summary>
	/// Declared with new so that callers holding a SoldierProduceInfo reach the base count through
	/// a public method.
	/// </summary>
	public new int GetNonBusyTeamNum() { return base.GetNonBusyTeamNum(); }

	/// <summary>
	/// Returns true when the building is inactive, or when the remaining capacity is smaller than
	/// one batch. Remaining capacity is the buffed robot cap minus the soldiers held and the
	/// soldiers in every queue. Example: a cap of 100 with 60 held and 30 queued leaves 10. With
	/// barr_speed 5, buff 1.0 and a max produce time of 600, one batch is Round(5 × 1.0) × (600 /
	/// 60) = 50, and 10 &lt; 50 gives true.
	/// </summary>
	public bool IsFull() 
	{
		if (!Uinfo.Instance.Building.IsBuildingActive(BuildingPos))
			return true;
		// The team is read from the shared Produce registry and cast to SoldierProduceInfo, so the
		// registry entry for this position must be a soldier team.
		ProduceTeamInfo info = Uinfo.Instance.Produce.GetProduceTeam(BuildingPos);
		int real_robot_num_cap = Singleton<BuffInfo>.Instance.GetRealRobotCap((SoldierProduceInfo)info);
		//已有士兵
		int soldierCount = Uinfo.Instance.Soldier.GetInfo(BuildingPos).soldier_count;

		//正在生产的士兵
		for (int i = 0; i < info.Infos.Count; i++)
		{
			soldierCount += info.Infos[i].count;

		}

		//还可以生产的士兵
		int restSoldierCount = real_robot_num_cap - soldierCount;

		//判断兵工厂等级
		int level = Uinfo.Instance.Building.GetBuildingLv(BuildingPos);

		//队列中兵种产量升级加成
		int speedUpgrade = Cfg.RobotFactoryUpgrade.GetMaxProduceTime(barr_time_lv);

		//计量一次最大产量
		int perTeam = (int)Math.Round(Cfg.RobotFactory.GetData(level, BuildingPos).barr_speed * MainContext.GetModule<BuffInfo>().GetSoldierProduceSpeedBuff(_GameSceneManager.Instance.GetCurrentBaseType())) * (speedUpgrade / 60);

		return restSoldierCount < perTeam;
	}
}

/// <summary>
/// Tech queues send a tech id (tid), and their entries are matched by building_pos and pid.
/// </summary>
[Serializable]
public class TechProduceInfo : ProduceTeamInfo
{
	public TechProduceInfo(int buildingPos) : base(buildingPos) { }

	public override ProduceType Type { get { return ProduceType.Tech; } }

	/// <summary>
	/// The reply reaches TechInfo before OnHarvest, which gets no item list, so tech state is
	/// already updated when the callback runs.
	/// </summary>
	public override void Harvest(int teamId, int buildingPos, Action<P_Item[]> callback)
	{
		Rpc.SendWithTouchBlocking<P_HarvestTech>("gainTech",
		Json.ToJsonString(teamId, buildingPos),
		data =>
		{
			Singleton<TechInfo>.Instance.HandleTechHarvested(data);
			OnHarvest(teamId, null, callback);
		});
	}

	public override void HarvestWithAction(int id, Action callback)
	{

	}
	protected override string GetSpeedupFunctionName() { return "techProFinishNow"; }

	protected override string GetIncreaseTeamFunctionName() { return "promoteTechTeamByGold"; }

	protected override string GetRefreshFunctionName() { return "getTechFactoryInfo"; }

	/// <summary>
	/// Only tid is sent, without a building position.
	/// </summary>
	public void Produce(int tid, Action callback)
	{
		Rpc.SendWithTouchBlocking<P_ProduceResult>("produceTech",
			Json.ToJsonString(tid),
			data =>
			{
				OnProduceStart(data, callback);
			});
	}

	/// <summary>
	/// Starts and finishes a tech in one request; buildingPos is only used to build the event
	/// payload, which is created here rather than taken from Infos. In the reply, items are
	/// consumed and talents updated first. Then ProduceFinish is broadcast, TechInfo records the
	/// harvest, Harvest and RobotChange are broadcast, and the callback runs last.
	/// </summary>
	public void OneClickProduce(int tid, int buildingPos, Action callback)
	{
		#pragma warning disable 472,660,661
		Rpc.SendWithTouchBlocking<P_OneClickTechInfo>("produceTechRightNow",
		Json.ToJsonString(tid),
			data =>
			{
				Uinfo.Instance.AddAndReduceItem("", data.need_items);
				Singleton<TalentInfo>.Instance.SetTalentInfo(data.talent_info);
				var info = new P_ProduceItem() {building_pos = buildingPos, pid = data.harvest_info.tid};
				EventCenter.Instance.ProduceFinish.Broadcast(this.Type, info);
				Singleton<TechInfo>.Instance.HandleTechHarvested(data.harvest_info);
				EventCenter.Instance.Harvest.Broadcast(this.Type, info);
				EventCenter.Instance.RobotChange.Broadcast();
				if (callback != null) callback();
			});
	}

	/// <summary>
	/// True only when a team sits at pos and its used field is nonzero; no team at pos gives false.
	/// </summary>
	public bool IsFreeByPos(int pos)
	{
		P_ProduceItem teamInfo = GetTeamByPos(pos);
		if (teamInfo != null && teamInfo.used != 0)
			return true;
		return false;
	}

	/// <summary>
	/// True when any queue entry for tech tid has a nonzero used value.
	/// </summary>
	public bool IsNotFree(int tid)
	{
		for (int i = 0; i < Infos.Count; i++)
		{
			if (Infos[i].pid == tid && Infos[i].used != 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// One free extra queue once the building is unlocked, otherwise none.
	/// </summary>
	protected override int GetFreeAddedTeamNum()
	{
		if (!Uinfo.Instance.Building.IsBuildingUnlock(BuildingPos)) return 0;
		return 1;
	}

	/// <summary>
	/// Linear search that returns the first entry at that position, or null.
	/// </summary>
	public P_ProduceItem GetTeamByPos(int pos)
	{
		for (int i = 0; i < Infos.Count; i++)
		{
			if (Infos[i].building_pos == pos)
			{
				return Infos[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Null when no team is at pos or when its state is not ProduceState.Finish.
	/// </summary>
	public P_ProduceItem GetFinishTeamByPos(int pos)
	{
		P_ProduceItem info = GetTeamByPos(pos);
		if (info != null && info.used == ProduceState.Finish)
		{
			return info;
		}
		return null;
	}

}

/// <summary>
/// Reply of produceTechRightNow: the items to deduct, the harvest to apply and the updated talent
/// data.
/// </summary>
public class P_OneClickTechInfo
{
	public string need_items;
	public P_HarvestTech harvest_info;
	public P_TalentInfo talent_info;
}
