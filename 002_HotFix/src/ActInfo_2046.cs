/*
 * Holds the state of activity 2046: missions built from server records, plus the box level,
 * experience and step. InitUnique rebuilds this state from the activity data. Claiming a mission
 * reward or opening the box sends a request. On reply, each overwrites the box fields, adds the
 * returned items, refreshes the remind mark and broadcasts a UI update for this activity.
 * IsAvaliable combines the duration check with either an openable box or a finished, unclaimed
 * mission.
 */
using System.Collections.Generic;
using UnityEngine;
public class Act2046Mission
{
	public int id { get; private set; }

	public string desc
	{
		get { return Cfg.Activity2046.GetDesc(id); }
	}

	public int totalCount { get; private set; }

	public int getCount { get; private set; }

	public bool isGet { get; set; }

	public bool isFinished { get; set; }

	public List<P_Item> itemList;

	/// <summary>
	/// Rewards come from configuration by tid, not from the server record.
	/// </summary>
	public Act2046Mission(P_ActMissionInfo data)
	{
		id = data.tid;
		isGet = data.get_reward;
		totalCount = data.total_count;
		getCount = data.do_number;
		isFinished = data.finished;
		itemList = Cfg.Activity2046.GetRewards(id);
	}

	public bool IsAvailable()
	{
		return isFinished && !isGet;
	}
}

public class P_ActMissionInfo
{
	public bool get_reward;
	public bool finished;
	public int do_number;
	public int tid;
	public int total_count;
}
public class P_Act2046GetBoxInfo
{
    public int box_level;
    public int box_exp;
    public string get_items;
}
public class P_Act2046GetRewardInfo
{
    public string get_items;
    public int box_exp;
    public int box_level;
}

/// <summary>
/// 新春百宝箱 (2046): missions whose rewards fill the treasure box with experience (item 41, Cfg.Activity2046), and the
/// box of box_level that opens with its need_exp (Cfg.Activity2046Box, the rows of the activity's step).
/// </summary>
public class ActInfo_2046 : ActivityInfo
{
	public List<Act2046Mission> MissionList = new List<Act2046Mission>();

	public int BoxLevel { get; private set; }

	public int BoxExp { get; private set; }

	public int Step { get; private set; }

	/// <summary>
	/// avalue: mission_info (the missions' state, a list of P_ActMissionInfo), box_level, box_exp and step.
	/// </summary>
	public override void InitUnique()
	{
		// Without mission_info the method returns before clearing, so the previous missions and
		// box values stay.
		if (!_data.avalue.ContainsKey("mission_info"))
		{
			return;
		}

		// Clearing first keeps repeated InitUnique calls from duplicating missions.
		MissionList.Clear();
		foreach (var item in LitJson.JsonMapper.ToObject<List<P_ActMissionInfo>>(_data.avalue["mission_info"].ToString()))
		{
			MissionList.Add(new Act2046Mission(item));
		}
		BoxLevel = int.Parse(_data.avalue["box_level"].ToString());
		BoxExp = int.Parse(_data.avalue["box_exp"].ToString());
		Step = int.Parse(_data.avalue["step"].ToString());
	}

	/// <summary>
	/// The experience the box of BoxLevel needs to open.
	/// </summary>
	public int NeedExp
	{
		// Looked up from configuration on every read, so it follows changes to BoxLevel and Step.
		get { return Cfg.Activity2046Box.GetNeedExp(BoxLevel, Step); }
	}

	public bool CanOpenBox()
	{
		// Level 0 never counts as openable; level 2 with BoxExp 150 and NeedExp 120 can open.
		return BoxLevel > 0 && BoxExp >= NeedExp;
	}

	public override bool IsAvaliable()
	{
		return IsDuration() && (CanOpenBox() || MissionList.Exists(m => m.IsAvailable()));
	}

	public void GetMissionReward(Act2046Mission mission)
	{
		Rpc.SendWithTouchBlocking<P_Act2046GetRewardInfo>("getAct2046MissionReward", Json.ToJsonString(new object[] { mission.id }), data =>
		{
			// Only the local mission is marked claimed; box values are replaced by the server's,
			// not added to.
			mission.isGet = true;
			BoxExp = data.box_exp;
			BoxLevel = data.box_level;
			Uinfo.Instance.AddItemAndShow(data.get_items);
			RemindMark();
			EventCenter.Instance.UpdateActivityUI.Broadcast(_aid);
		});
	}

	public void OpenBox()
	{
		Rpc.SendWithTouchBlocking<P_Act2046GetBoxInfo>("openAct2046Box", null, data =>
		{
			BoxExp = data.box_exp;
			BoxLevel = data.box_level;
			Uinfo.Instance.AddItemAndShow(data.get_items);
			RemindMark();
			EventCenter.Instance.UpdateActivityUI.Broadcast(_aid);
		});
	}
}
