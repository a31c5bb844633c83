/*
 * Wraps matrix plan mission rows keyed by tid. GetData returns null for an unknown tid, so callers
 * must check the result.
 */
using System.Collections.Generic;

public class DataMatrixPlanMission {
	public Dictionary<int, cfg_matrix_plan_mission> Data { get; private set; }

	public void Init(Dictionary<int, cfg_matrix_plan_mission> data) {
		this.Data = data;	
	}

	public cfg_matrix_plan_mission GetData(int tid) {
		cfg_matrix_plan_mission data = null;
		this.Data.TryGetValue(tid, out data);
		return data;
	}
}
