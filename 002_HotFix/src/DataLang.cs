/*
 * Wraps the cfg_lang_translate rows, keyed by id. Lookups by id throw when the id is missing.
 * Lookups by language code scan every row and compare codes case-insensitively under the current
 * culture, taking the first match.
 */
using System;
using System.Collections.Generic;

public class DataLang {
	public Dictionary<int,cfg_lang_translate> Data { get; private set; }

	public void Init(Dictionary<int,cfg_lang_translate> data) {
		this.Data= data;
	}

	public cfg_lang_translate GetDataById(int id) {
		cfg_lang_translate data = null;
		this.Data .TryGetValue(id,out data);
		if (data==null) {
			throw new Exception("can't find cfg_lang_translate id ="+id);
		}
		return data;
	}

	public string GetName(int id) {
		var data = GetDataById(id);
		return data.name;
	}

	public string GetLangCode(int id) {
		var data = GetDataById(id);
		return data.lang_code;
	}

	/// <summary>
	/// For a matching code, fills the localized "translated by {0}" text with the row's name. For
	/// an unknown code, returns the localized "auto translation" text.
	/// </summary>
	public string GetName(string code) {
		foreach (var item in Data) {
			if (string.Equals(item.Value .lang_code,code,StringComparison.CurrentCultureIgnoreCase)) {
				return string.Format( Lang.Get("由{0}翻译"),item.Value .name);
			}
		}
		return Lang.Get("自动翻译");
	}

	/// <summary>
	/// Throws when the table is empty. A code with no matching row gives false.
	/// </summary>
	public bool AutoTrans(string code) {
		if (this.Data.Count==0) {
			throw new Exception("can't find cfg_lang_translate");
		}
		foreach (var item in Data) {
			if (string.Equals(item.Value .lang_code,code,StringComparison.CurrentCultureIgnoreCase)) {
				return item.Value.auto_trans;
			}
		}
		return false;
	}

	/// <summary>
	/// True only when both codes auto-translate and differ, ignoring case. Example: "en" and "EN"
	/// give false.
	/// </summary>
	public bool BothAutoTrans(string code1,string code2) {
		if (AutoTrans(code1) && AutoTrans(code2) && !string.Equals(code1,code2,StringComparison.CurrentCultureIgnoreCase)) {
			return true;
		}
		return false;
	}
}
