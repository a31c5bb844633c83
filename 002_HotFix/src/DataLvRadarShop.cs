/*
 * Holds radar shop level rows in list order. Lookups read the last row as the top level, so an
 * empty list throws.
 */
using System.Collections.Generic;

public class DataLvRadarShop {
	List<cfg_lv_radar_shop> _data;

	public void Init(List<cfg_lv_radar_shop> data) {
		this._data = data;
	}

	public int GetExp(int lv) {
		for (int i = 0; i < _data.Count; i++) {
			if (_data[i].lv == lv) {
				return _data[i].exp;
			}
		}
		// A level that is not found takes the exp of the last row.
		return this._data[this._data.Count - 1].exp;
	}

	public int GetMaxLv() {
		return this._data[this._data.Count - 1].lv;
	}
}
