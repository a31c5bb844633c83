/*
 * Shows ten on/off push-notification settings and keeps them in sync with the server. The static
 * InitDefault fetches the server's key-to-value map with "getAppPush", builds the table from slot
 * index to key, and fills a ten-slot int array. The constructor reads that static map to set each
 * toggle's starting state, then wires each toggle's clicks to SetEnable with a fixed slot index
 * from 0 to 9. SetEnable sends the whole array with "setAppPush" and, on reply, updates the map
 * and rebuilds the array. InitDefault's callback must have run before any instance is built,
 * because the constructor indexes the static map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class _GameSetting_Push 
{
	/// <summary>
	/// 夜间静息
	/// </summary>
	private _SetFunctionEnable night;

	/// <summary>
	/// 交战提示
	/// </summary>
	private _SetFunctionEnable base_attacked_by;

	/// <summary>
	/// 侦查警报
	/// </summary>
	private _SetFunctionEnable spy_by;

	/// <summary>
	/// 科技研发完成
	/// </summary>
	private _SetFunctionEnable tech_finish;

	/// <summary>
	/// 设施建造完成
	/// </summary>
	private _SetFunctionEnable building_lv_up;

	/// <summary>
	/// 维修厂制造完成
	/// </summary>
	private _SetFunctionEnable work_shop_finish;

	/// <summary>
	/// 军营制造完成
	/// </summary>
	private _SetFunctionEnable produce_soldier_finish;

	/// <summary>
	/// 体力存满
	/// </summary>
	private _SetFunctionEnable tili_full;

	/// <summary>
	/// 每日征收需求已满
	/// </summary>
	private _SetFunctionEnable tax_full;

	/// <summary>
	/// 资源采集时间完成
	/// </summary>
	private _SetFunctionEnable res_collect_finish;

	private Transform transform;

	/// <summary>
	/// Each toggle is found by exact child name under the given root, including the trailing space
	/// in the tech-finish lookup.
	/// </summary>
	public _GameSetting_Push (Transform trs)
	{
		transform 				= trs ;

		night					= new _SetFunctionEnable (transform.Find ("Night"));
		base_attacked_by		= new _SetFunctionEnable (transform.Find ("BeAttacked"));
		spy_by					= new _SetFunctionEnable (transform.Find ("BeInvestigated"));
		tech_finish				= new _SetFunctionEnable (transform.Find ("TechnologyCompletion "));
		building_lv_up			= new _SetFunctionEnable (transform.Find ("BuildingLvUp"));
		work_shop_finish		= new _SetFunctionEnable (transform.Find ("MaterialCompletion"));
		produce_soldier_finish	= new _SetFunctionEnable (transform.Find ("RecruitmentCompletion"));
		tili_full				= new _SetFunctionEnable (transform.Find ("FullTili"));
		tax_full				= new _SetFunctionEnable (transform.Find ("FullCollection"));
		res_collect_finish		= new _SetFunctionEnable (transform.Find ("ResCollection"));

		// InitSet reads the static _data that InitDefault filled, and InitEvent then attaches the
		// click handlers.
		InitSet ();
		InitEvent ();
	}

	/// <summary>
	/// Slot index to server key. The indices must match the ones InitEvent passes to SetEnable and
	/// the positions ReSetPushSetting fills, and the keys are the same strings as the
	/// GamePushSetting fields that InitSet reads.
	/// </summary>
	private static void InitSettingNames()
	{
		_settingNames = new Dictionary<int, string>();
		_settingNames.Add(0, "night");
		_settingNames.Add(1, "base_attacked_by");
		_settingNames.Add(2, "spy_by");
		_settingNames.Add(3, "tech_finish");
		_settingNames.Add(4, "building_lv_up");
		_settingNames.Add(5, "work_shop_finish");
		_settingNames.Add(6, "produce_soldier_finish");
		_settingNames.Add(7, "tili_full");
		_settingNames.Add(8, "tax_full");
		_settingNames.Add(9, "res_collect_finish");
	}

	/// <summary>
	/// The payload for "setAppPush": slot i holds 1 or 0 for key _settingNames[i], and the whole
	/// array is sent on every change.
	/// </summary>
	private static int[] _pushSetting;

	/// <summary>
	/// 数据集合
	/// </summary>
	private static Dictionary<string, int> _data;

	/// <summary>
	/// 设置的值对应的推送类型
	/// </summary>
	private static Dictionary<int, string> _settingNames;

	/// <summary>
	/// The optional callback runs only after the server reply has been stored and the array has
	/// been rebuilt, so callers should build the settings panel from inside it.
	/// </summary>
	public static void InitDefault(Action ca = null){
		Rpc.Send<Dictionary<string, int>>("getAppPush", Json.ToJsonString(), delegate(Dictionary<string, int> _p) {
			_data = _p;
			InitSettingNames();
			ReSetPushSetting();
			if(ca != null) ca();
		});
	}

	/// <summary>
	/// Each toggle passes its own slot index: for example, res_collect_finish uses 9, which maps to
	/// "res_collect_finish" in _settingNames.
	/// </summary>
	private void InitEvent(){
		night.OnEnableClick (delegate() {
			SetEnable(true, 0);
		}).OnDisableClick (delegate() {
			SetEnable (false, 0);
		});

		base_attacked_by.OnEnableClick (delegate() {
			SetEnable(true, 1);
		}).OnDisableClick (delegate() {
			SetEnable (false, 1);
		});

		spy_by.OnEnableClick (delegate() {
			SetEnable(true, 2);
		}).OnDisableClick (delegate() {
			SetEnable (false, 2);
		});

		tech_finish.OnEnableClick (delegate() {
			SetEnable(true, 3);
		}).OnDisableClick (delegate() {
			SetEnable (false, 3);
		});

		building_lv_up.OnEnableClick (delegate() {
			SetEnable(true, 4);
		}).OnDisableClick (delegate() {
			SetEnable (false, 4);
		});

		work_shop_finish.OnEnableClick (delegate() {
			SetEnable(true, 5);
		}).OnDisableClick (delegate() {
			SetEnable (false, 5);
		});

		produce_soldier_finish.OnEnableClick (delegate() {
			SetEnable(true, 6);
		}).OnDisableClick (delegate() {
			SetEnable (false, 6);
		});

		tili_full.OnEnableClick (delegate() {
			SetEnable(true, 7);
		}).OnDisableClick (delegate() {
			SetEnable (false, 7);
		});

		tax_full.OnEnableClick (delegate() {
			SetEnable(true, 8);
		}).OnDisableClick (delegate() {
			SetEnable (false, 8);
		});

		res_collect_finish.OnEnableClick (delegate() {
			SetEnable(true, 9);
		}).OnDisableClick (delegate() {
			SetEnable (false, 9);
		});
	}

	/// <summary>
	/// Only a stored value of exactly 1 counts as enabled; any other value starts the toggle off. A
	/// key missing from the server map throws KeyNotFoundException.
	/// </summary>
	private void InitSet(){
		night.SetDefaultState (_data [GamePushSetting.night] == 1);
		base_attacked_by.SetDefaultState (_data [GamePushSetting.base_attacked_by] == 1);
		spy_by.SetDefaultState (_data [GamePushSetting.spy_by] == 1);
		tech_finish.SetDefaultState (_data [GamePushSetting.tech_finish] == 1);
		building_lv_up.SetDefaultState (_data [GamePushSetting.building_lv_up] == 1);
		work_shop_finish.SetDefaultState (_data [GamePushSetting.work_shop_finish] == 1);
		produce_soldier_finish.SetDefaultState (_data [GamePushSetting.produce_soldier_finish] == 1);
		tili_full.SetDefaultState (_data [GamePushSetting.tili_full] == 1);
		tax_full.SetDefaultState (_data [GamePushSetting.tax_full] == 1);
		res_collect_finish.SetDefaultState (_data [GamePushSetting.res_collect_finish] == 1);
	}

	/// <summary>
	/// The slot is written before the send so that the payload carries the change. For example,
	/// turning off tech_finish sets _pushSetting[3] to 0 and sends an array such as
	/// [1,1,1,0,1,1,1,1,1,1]. _data changes only inside the reply callback.
	/// </summary>
	private void SetEnable(bool _enable, int index){
		int _setting = _enable ? 1 : 0;
		_pushSetting [index] = _setting;
		Rpc.Send<P_None>("setAppPush", JsonMapper.ToJson(_pushSetting), delegate(P_None _p) {
			if(_enable){
				MessageManager.Show(Lang.Get("已开启此推送"));
			}else{
				MessageManager.Show(Lang.Get("已关闭此推送"));
			}
			// After the map is updated, the array is rebuilt from it, so the array and _data agree
			// again after each confirmed change.
			_data[_settingNames[index]] = _setting;
			ReSetPushSetting();
		});
	}

	private static void ReSetPushSetting(){
		// A fresh array is allocated each time, then filled slot by slot from _data through the
		// index-to-key table.
		_pushSetting = new int[10];
		_pushSetting[0] = _data[_settingNames[0]];
		_pushSetting[1] = _data[_settingNames[1]];
		_pushSetting[2] = _data[_settingNames[2]];
		_pushSetting[3] = _data[_settingNames[3]];
		_pushSetting[4] = _data[_settingNames[4]];
		_pushSetting[5] = _data[_settingNames[5]];
		_pushSetting[6] = _data[_settingNames[6]];
		_pushSetting[7] = _data[_settingNames[7]];
		_pushSetting[8] = _data[_settingNames[8]];
		_pushSetting[9] = _data[_settingNames[9]];
	}
}

/// <summary>
/// These are the server keys read by InitSet; they must match the strings in _settingNames.
/// </summary>
public static class GamePushSetting
{
	public static string night = "night";
	public static string base_attacked_by = "base_attacked_by";
	public static string spy_by = "spy_by";
	public static string tech_finish = "tech_finish";
	public static string building_lv_up = "building_lv_up";
	public static string work_shop_finish = "work_shop_finish";
	public static string produce_soldier_finish = "produce_soldier_finish";
	public static string tili_full = "tili_full";
	public static string tax_full = "tax_full";
	public static string res_collect_finish = "res_collect_finish";
}
