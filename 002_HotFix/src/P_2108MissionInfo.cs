/// <summary>
/// Progress of one mission, with its config row fetched lazily by tid.
/// </summary>
public class P_2108MissionInfo
{
	/// <summary>
	/// 任务id
	/// </summary>
	public int mission_group;

	/// <summary>
	/// 完成标志
	/// </summary>
	public int finished;

	/// <summary>
	/// 1-已领取;否则未领取
	/// </summary>
	public int get_reward;

	/// <summary>
	/// 已经进行回合数
	/// </summary>
	public int do_number;

	/// <summary>
	/// 任务表id
	/// </summary>
	public int tid;

	private cfg_act_2108_task _data;

	/// <summary>
	/// 1-10升级 2-迭代 3-限时活动
	/// </summary>
	public int type
	{
		get
		{
			if (_data == null)
			{
				// The config row is loaded on first read and cached, so a later change to tid is
				// not picked up.
				_data = Cfg.Activity2108.GetMissionData(tid);
			}
			return _data.type;
		}
	}

	public int lv
	{
		get
		{
			if (_data == null)
			{
				_data = Cfg.Activity2108.GetMissionData(tid);
			}
			return _data.lv;
		}
	}

	/// <summary>
	/// A reward is waiting only when the mission is finished and its reward has not yet been
	/// claimed.
	/// </summary>
	public bool IsToGet()
	{
		if (finished > 0)
		{
			return get_reward == 0;
		}
		return false;
	}
}
