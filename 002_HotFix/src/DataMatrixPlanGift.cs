/*
 * Wraps matrix plan gift rows keyed by id. GetData returns null for an unknown id instead of
 * throwing.
 */
using System.Collections.Generic;

public class DataMatrixPlanGift {
	public Dictionary<int, cfg_matrix_plan_gift> Data { get; private set; }

	public void Init(Dictionary<int, cfg_matrix_plan_gift> data) {
		this.Data = data;
	}

	public cfg_matrix_plan_gift GetData(int id) {
		cfg_matrix_plan_gift data = null;
		this.Data.TryGetValue(id, out data);
		return data;
	}
}
