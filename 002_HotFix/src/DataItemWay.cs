/*
 * Looks up where an item can be obtained, using cfg_item_way rows keyed by item id. Each row has
 * up to four way entries, and each entry has text, an icon and a limit. GetItemData returns null
 * for an unknown id, but the field getters read the row directly, so they throw
 * NullReferenceException for such ids; InfoIsNull lets a caller test first. A limit is a
 * "level|step" string that GetItemOpenLevel and GetItemOpenStep split apart. GetAllWay joins the
 * usable ways into one comma-separated string.
 */
using System;
using System.Collections.Generic;

public class DataItemWay {
	private Dictionary<int, cfg_item_way> Data { get; set; }

	/// <summary>
	/// Stores the dictionary by reference. It must be called before any lookup, or Data is null.
	/// </summary>
	public void Init(Dictionary<int, cfg_item_way> data) {
		this.Data = data;
	}

	public cfg_item_way GetItemData(int itemId) {
		cfg_item_way data = null;
		this.Data.TryGetValue(itemId, out data);
		return data;
	}

	public bool InfoIsNull(int id) {
		return this.GetItemData(id) == null;
	}

	public string GetItemWay1(int id) {
		var data = GetItemData(id);
		return data.way1;
	}

	public string GetItemWay2(int id) {
		var data = GetItemData(id);
		return data.way2;
	}

	public string GetItemWay3(int id) {
		var data = GetItemData(id);
		return data.way3;
	}

	public string GetItemWay4(int id) {
		var data = GetItemData(id);
		return data.way4;
	}

	public string GetItemWay1Icon(int id) {
		var data = GetItemData(id);
		return data.way1_icon;
	}

	public string GetItemWay2Icon(int id) {
		var data = GetItemData(id);
		return data.way2_icon;
	}

	public string GetItemWay3Icon(int id) {
		var data = GetItemData(id);
		return data.way3_icon;
	}

	public string GetItemWay4Icon(int id) {
		var data = GetItemData(id);
		return data.way4_icon;
	}

	public string GetItemWay1Limit(int id) {
		var data = GetItemData(id);
		return data.way1_limit;
	}

	public string GetItemWay2Limit(int id) {
		var data = GetItemData(id);
		return data.way2_limit;
	}

	public string GetItemWay3Limit(int id) {
		var data = GetItemData(id);
		// A missing way3 limit becomes "0|0", so GetItemOpenLevel and GetItemOpenStep both parse 0
		// instead of failing.
		if (string.IsNullOrEmpty(data.way3_limit)) {
			return "0|0";
		}
		return data.way3_limit;
	}

	public string GetItemWay4Limit(int id) {
		var data = GetItemData(id);
		if (string.IsNullOrEmpty(data.way4_limit)) {
			return "0|0";
		}
		return data.way4_limit;
	}

	/// <summary>
	/// Example: "30|2" gives 30. int.Parse throws if the first part is not a number.
	/// </summary>
	public int GetItemOpenLevel(string limit) {
		var strings = limit.Split('|');
		return int.Parse(strings[0]);
	}

	/// <summary>
	/// Example: "30|2" gives 2. A limit with no '|' has only one part, so strings[1] throws
	/// IndexOutOfRangeException.
	/// </summary>
	public int GetItemOpenStep(string limit) {
		var strings = limit.Split('|');
		return int.Parse(strings[1]);
	}

	/// <summary>
	/// An unknown id gives an empty string instead of throwing.
	/// </summary>
	public string GetAllWay(int id) {
		string ret = string.Empty;
		cfg_item_way data = null;
		this.Data.TryGetValue(id, out data);
		if (data == null) {
			return ret;
		}

		if (Effective(data.way1))
			ret += data.way1 + ",";
		if (Effective(data.way2))
			ret += data.way2 + ",";
		if (Effective(data.way3))
			ret += data.way3 + ",";
		// way4 holds an item id that is resolved to its name. A value that is not numeric, or is
		// zero, leaves way4Id at 0 and throws.
		if (Effective(data.way4)) {
			int way4Id;
			int.TryParse(data.way4, out way4Id);
			if (way4Id == 0) {
				throw new Exception("cfg_item_way can't can't find way4 item id=" + id);
			}
			ret += Cfg.Item.GetItemName(way4Id) + ",";
		}
		// Removes the trailing separator. Example: "a,b," becomes "a,b".
		if (ret.Length > 0) {
			ret = ret.TrimEnd(',');
		}
		return ret;
	}

    /// <summary>
    /// A way is skipped when it is null, empty, "0", or the control character U+0007 followed by
    /// "0".
    /// </summary>
    private bool Effective(string str) { //null 0 
		return !string.Equals(str, "0") && !string.Equals(str, "\u0007" + "0") &&
				!string.IsNullOrEmpty(str);
    }

}
