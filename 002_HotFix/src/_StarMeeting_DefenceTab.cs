/*
 * Defence tab of the star meeting dialog: fills six fixed ship slots from StarMeetingInfo. OnShow
 * asks StarMeetingInfo for all defence ships with SetInfo as the callback, and ship, level,
 * attribute and clone events also call SetInfo. SetInfo marks each slot as defending, free or
 * locked, and stores which ship is being repaired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _StarMeeting_DefenceTab : TabViewBase
{
	private Text _txtEny;
	private _ShipSDItem[] _shipItem;
	private List<P_ShipSdInfo> _ships;
	/// <summary>
	/// Set by OnShow so that only the first SetInfo after a show saves the ship count to
	/// PlayerPrefs, keyed by user id.
	/// </summary>
	private bool _needRecord;

	public override void OnCreate()
	{
		base.OnCreate();
		_txtEny = transform.Find<Text>("Text/TextErg");
		_shipItem = new _ShipSDItem[]
		                              {
		                              	new _ShipSDItem(transform.Find("Scroll View/Viewport/Content/List_1")),
		                              	new _ShipSDItem(transform.Find("Scroll View/Viewport/Content/List_2")),
		                              	new _ShipSDItem(transform.Find("Scroll View/Viewport/Content/List_3")),
		                              	new _ShipSDItem(transform.Find("Scroll View/Viewport/Content/List_4")),
		                              	new _ShipSDItem(transform.Find("Scroll View/Viewport/Content/List_5")),
		                              	new _ShipSDItem(transform.Find("Scroll View/Viewport/Content/List_6"))
		                              };
		_ships = new List<P_ShipSdInfo>(6);

		EventCenter.Instance.SdShipChange.AddListener(SetInfo);
		EventCenter.Instance.ShipLvChanged.AddListener(SetInfo);
		EventCenter.Instance.ShipAttributeChanged.AddListener(SetInfo);
		EventCenter.Instance.TechCloneUpdate.AddListener(SetInfo);
	}

	public override void OnShow()
	{
		_needRecord = true;
		_ships.Clear();
		RefreshInfo();
	}

	private void RefreshInfo()
	{
		_txtEny.text = GLobal.NumFormat(Singleton<ResInfo>.Instance.TotalEnergy);

		Singleton<StarMeetingInfo>.Instance.GetAllShipForSd(SetInfo);
	}

	private void SetInfo()
	{
		_ships = Singleton<StarMeetingInfo>.Instance.GetAllSdInfo();
		var shipCount = _ships.Count;
		if (_needRecord)
		{
			PlayerPrefs.SetInt(User.Uid + "ShieldShipCount", shipCount);
			_needRecord = false;
		}
		Singleton<StarMeetingInfo>.Instance._repairingShipId = FindRepairingShip();
		// Slots within the returned count show their ship, or show as free when ship_id is 0. The
		// remaining slots up to six show as locked.
		for (int i = 0; i < shipCount; i++)
		{
			if (_ships[i].ship_id != 0)
			{
				_shipItem[i].OnShow(_ships[i], i, SDShipState.Defense);
				continue;
			}
			_shipItem[i].OnShow(null, i,  SDShipState.Free);
		}
		for (int i = shipCount; i < _shipItem.Length; i++)
		{
			_shipItem[i].OnShow(null, i, SDShipState.Lock);
		}
	}

	public int FindRepairingShip()
	{
		//找到冷却最长的那个, 优先级 冷却时间，   槽位，   
		var tempList = new List<P_ShipSdInfo>();
		for (int i = 0; i < _ships.Count; i++)
			tempList.Add(_ships[i]);
		// Sorts ascending by last_repair_ts, with index_pos breaking ties. The first ship that
		// exists and has soldier below max_soldier is returned, and 0 is returned when none
		// qualifies. For example, with timestamps 50 and 100, the ship at 50 is checked first.
		tempList.Sort((a, b) => a.last_repair_ts != b.last_repair_ts ? a.last_repair_ts - b.last_repair_ts : a.index_pos - b.index_pos);
		for (int i = 0; i < tempList.Count; i++)
		{
			var sdInfo = tempList[i];
			if (sdInfo.ship_id > 0 && sdInfo.soldier < sdInfo.max_soldier)
			{
				return sdInfo.ship_id;
			}
		}
		return 0;
	}
}
