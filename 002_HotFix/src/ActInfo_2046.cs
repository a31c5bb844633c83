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
	/// Copies the server mission state once. itemList is fetched here, while desc is looked up on
	/// every read.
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

	/// <summary>
	/// A mission is claimable only when finished and not yet claimed.
	/// </summary>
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
