/*
 * Wraps matrix plan prize rows keyed by id. Init records the first row's id and the largest exp
 * among the rows, and the getters turn prize strings into P_Item values.
 */
using System.Collections.Generic;
using System.Linq;

public class DataMatrixPlanPrize {
	public Dictionary<int, cfg_matrix_plan_prize> Data { get; private set; }
	public int MaxExp { get; private set; }
	public int StartIndex { get; private set; }

	public void Init(Dictionary<int, cfg_matrix_plan_prize> data) {
		Data = data;
		// Takes the id of the first entry in the dictionary's enumeration order.
		StartIndex = data.Values.ToList()[0].id;

		// Walks consecutive ids from StartIndex. Example: ids 5, 6 and 7 give i from 5 to 7. A gap
		// in the ids makes Data[i] throw KeyNotFoundException.
		for (int i = StartIndex; i < StartIndex + Data.Count; i++) {
			var dataone = Data[i];
			if (dataone.exp > MaxExp) {
				MaxExp = dataone.exp;
			}
		}
	}

	public cfg_matrix_plan_prize GetData(int id) {
		cfg_matrix_plan_prize data = null;
		Data.TryGetValue(id, out data);
		return data;
	}

	public P_Item GetFreePrize(int id) {
		var str = GetData(id).prize_free;
		// An empty free prize string gives null, not an empty item.
		if (string.IsNullOrEmpty(str)) {
			return null;
		}
		return new P_Item(str);
	}

	public List<P_Item> GetProPrizeList(int id) {
		var str = GetData(id).prize_pro;
		if (string.IsNullOrEmpty(str)) {
			return null;
		}
		return new List<P_Item>(GlobalUtils.ParseItem(str));
	}

	/// <summary>
	/// Negative ids give false without a lookup.
	/// </summary>
	public bool IsSpecial(int id) {
		if (id < 0) {
			return false;
		}
		return GetData(id).special == 1;
	}
}
