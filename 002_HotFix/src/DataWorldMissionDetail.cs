/*
 * Holds world mission details by id; an unknown id gets a new default detail object instead of
 * null or an exception.
 */
using System.Collections.Generic;

public class DataWorldMissionDetail
{
	private Dictionary<int, cfg_world_mission_detail> _data;

	public void Init(Dictionary<int, cfg_world_mission_detail> data) {
		_data = data;
	}
	public  cfg_world_mission_detail GetWMissionDetail(int tid)
	{
		cfg_world_mission_detail item = new cfg_world_mission_detail();
		if (_data.ContainsKey(tid))
		{
			item = _data[tid];
		}
		return item;
	}
}
