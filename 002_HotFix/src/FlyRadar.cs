/*
 * Client cache of the player's radars. It is loaded with getUserRadarList and kept in sync by the
 * equip, upgrade, lock and dismantle requests. Begin must run first: it creates the collections
 * the other methods use and subscribes refreshes to the ship-part takedown event and a server
 * push. Three structures share the radar objects: _useRadarList holds all of them, RadarOnShipDict
 * indexes the equipped ones by ship id, and _newRadars holds the ids marked new. Requests change
 * these only in their reply callbacks, except ResolveRadar, which removes radars before sending.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Text;
using UnityEngine;

#pragma warning disable 660,661

public class RadarInfo : Singleton<RadarInfo>
{
	/// <summary>
	/// Null until the first Refresh, which lets Refresh tell a first load from a later one.
	/// </summary>
	private List<P_RadarInfo> _useRadarList;

	public List<P_RadarInfo> _resolve; //选中分解的雷达

	public List<P_RadarInfo> _freeRadar; //缓存的空闲雷达

	/// <summary>
	/// Ids of radars to show as new, read and written through P_RadarInfo.is_new.
	/// </summary>
	private HashSet<int> _newRadars;

	/// <summary>
	/// Reused buffer for the id list that ResolveRadar sends.
	/// </summary>
	private StringBuilder _sb;

	/// <summary>
	/// Equipped radars keyed by ship_id. Each ship maps to at most one radar, because
	/// Dictionary.Add rejects a second entry for the same key.
	/// </summary>
	public Dictionary<int, P_RadarInfo> RadarOnShipDict;

	private HashSet<int> _checkSameId;

	/// <summary>
	/// Values sent to setUserRadarLock.
	/// </summary>
	private const int UnLock = 0;

	private const int Lock = 1;

	/// <summary>
	/// On later refreshes, ids missing from the old list are marked new; the first load marks
	/// nothing. Duplicate ids are rejected before extra attributes are parsed and the ship index is
	/// rebuilt. RadarNumChange fires after all of that.
	/// </summary>
	public void Refresh(Action callback)
	{
		Rpc.Send<List<P_RadarInfo>>("getUserRadarList", null, delegate(List<P_RadarInfo> data)
		{
			if (_useRadarList != null)
			{
				for (int i = 0; i < data.Count; i++)
				{
					if (GetRadarInfoById(data[i].id) == null)
						_newRadars.Add(data[i].id);
				}
			}

			_useRadarList = data;
			CheckSameId();
			for (int i = 0; i < _useRadarList.Count; i++)
			{
				P_RadarInfo radar = _useRadarList[i];
				radar._extraAttr = JsonMapper.ToObject<Dictionary<string, int>>(radar.extra_attr);
			}
			RebuildRadarCache();
			EventCenter.Instance.RadarNumChange.Broadcast();
			if (callback != null) callback();
		});
	}
	#region PutRadarOnShip

	/// <summary>
	/// Throws on the first repeated id; for example, ids 4, 7, 4 fail at the second 4.
	/// </summary>
	public void CheckSameId()
	{
		_checkSameId.Clear();
		for (int i = 0; i < _useRadarList.Count; i++)
		{
			if (!_checkSameId.Add(_useRadarList[i].id))
			{
				throw new Exception("same radar id=" + _useRadarList[i].id);
			}
		}
	}

	/// <summary>
	/// Radars with ship_id 0 are not on a ship and are left out of the index.
	/// </summary>
	public void RebuildRadarCache()
	{
		RadarOnShipDict.Clear();
		for (int i = 0; i < _useRadarList.Count; i++)
		{
			P_RadarInfo radar = _useRadarList[i];
			if (radar.ship_id != 0)
			{
				RadarOnShipDict.Add(radar.ship_id, radar);
			}
		}
	}

	public override void Begin()
	{
		_resolve = new List<P_RadarInfo>(6);
		_freeRadar = new List<P_RadarInfo>(6);
		_newRadars = new HashSet<int>();
		_sb = new StringBuilder(20);
		_checkSameId = new HashSet<int>();
		RadarOnShipDict = new Dictionary<int, P_RadarInfo>();
		EventCenter.Instance.ShipTakeDownAllParts.AddListener(() => { Refresh(null); });
		EventCenter.Instance.AddPushListener(2623, (opcode, msg) => { Refresh(null); });
	}

	/// <summary>
	/// equiped is the radar already on shipId, or null. Its entry is removed and its ship_id
	/// cleared before check is added, because Add throws while shipId is still a key.
	/// </summary>
	public void PutRadarOnShip(P_RadarInfo equiped, P_RadarInfo check, int shipId, Action callback = null)
	{
		Rpc.SendWithTouchBlocking<P_ShipAndRadar>("putRadarOnShip", Json.ToJsonString(check.id, shipId), data =>
		{
			if (data.ship_info != null)
			{
				Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_info, true);
				EventCenter.Instance.ShipAttributeChanged.Broadcast();
			}

			check.ship_id = shipId;
			if (equiped != null)
			{
				RadarOnShipDict.Remove(equiped.ship_id);
				equiped.ship_id = 0;
			}

			RadarOnShipDict.Add(shipId, check);
			if (callback != null) callback();
			EventCenter.Instance.RadarOnOffShip.Broadcast();
		});
	}

	#endregion

	#region UpgradeRadar

	/// <summary>
	/// Level and extra attributes are copied from the reply onto the cached object and _extraAttr
	/// is reparsed, so references held elsewhere see the change.
	/// </summary>
	public void UpgradeRadar(P_RadarInfo info, Action callback)
	{
		Rpc.SendWithTouchBlocking<P_ShipAndRadar>("upgradeRadar", Json.ToJsonString(info.id), data =>
		{
			if (data.ship_info != null)
			{
				Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_info, true);
				EventCenter.Instance.ShipAttributeChanged.Broadcast();
			}

			info.upgrade_lv = data.radar_info.upgrade_lv;
			info.extra_attr = data.radar_info.extra_attr;
			info._extraAttr = JsonMapper.ToObject<Dictionary<string, int>>(info.extra_attr);
			if (callback != null) callback();
			EventCenter.Instance.RadarUpgrade.Broadcast();
		});
	}
	#endregion

	#region ResolveRadar

	/// <summary>
	/// Sends the radars selected in _resolve as comma-separated ids; for example, ids 12, 15 and 20
	/// give "12,15,20". _resolve must hold at least one radar. The radars leave the list and the
	/// free cache before the request; the reply clears the selection and adds the returned items.
	/// </summary>
	public void ResolveRadar(Action<P_ResolveReward> callback)
	{
		_sb.Length = 0;
		_sb.Append(_resolve[0].id);
		_useRadarList.Remove(_resolve[0]);
		_freeRadar.Remove(_resolve[0]);
		for (int i = 1; i < _resolve.Count; i++)
		{
			_sb.Append(',');
			_sb.Append(_resolve[i].id);
			_useRadarList.Remove(_resolve[i]);
			_freeRadar.Remove(_resolve[i]);
		}

		Rpc.SendWithTouchBlocking<P_ResolveReward>("resolveRadar", Json.ToJsonString(_sb.ToString()), data =>
		{
			_resolve.Clear();
			if (!string.IsNullOrEmpty(data.get_items))
				Uinfo.Instance.AddItem(data.get_items);
			EventCenter.Instance.RadarNumChange.Broadcast();
			if (callback != null) callback(data);
		});
	}
	#endregion

	#region TakeRadarFromShip
	/// <summary>
	/// The index entry is removed using the old ship_id before ship_id is set to 0.
	/// </summary>
	public void TakeRadarFromShip(P_RadarInfo equiped, Action callback)
	{
		Rpc.SendWithTouchBlocking<P_ShipAndRadar>("takeRadarFromShip", Json.ToJsonString(equiped.id),
			data =>
			{
				if (data.ship_info != null)
				{
					Singleton<ShipYardInfo>.Instance.CheckSingleShipAttrChange(data.ship_info, true);
					EventCenter.Instance.ShipAttributeChanged.Broadcast();
				}

				RadarOnShipDict.Remove(equiped.ship_id);
				equiped.ship_id = (0);
				if (callback != null) callback();
				EventCenter.Instance.RadarOnOffShip.Broadcast();
			});
	}
	#endregion
	/// <summary>
	/// Asks for the opposite of the current lock state, then takes islock from the reply rather
	/// than from the requested value.
	/// </summary>
	public void SetRaderLock(P_RadarInfo radar, Action callback)
	{
		int i = radar.islock ? UnLock : Lock;
		Rpc.SendWithTouchBlocking<P_RadarInfo>("setUserRadarLock", Json.ToJsonString(radar.id,i ), data =>
		{ 
			radar.islock = data.islock;
			MessageManager.Show(radar.islock?Lang.Get("雷达已开启保护"):Lang.Get("雷达已解除锁定保护"));
			EventCenter.Instance.RadarStateChange.Broadcast(radar.id);
			if (callback != null) callback();
		});
	}

	public void SetAllRadarRead()
	{
		_newRadars.Clear();
	}
	/// <summary>
	/// Takes the radar from TempInfo, where P_ResolveReward puts radars from replies. If it is not
	/// there, the whole list is fetched again instead.
	/// </summary>
	public void AddRadar(int radar_id)
	{
		P_RadarInfo radar = Singleton<TempInfo>.Instance.PopRadarInfo(radar_id);
		if (radar != null)
		{
			radar._extraAttr = JsonMapper.ToObject<Dictionary<string, int>>(radar.extra_attr);
			_newRadars.Add(radar.id);
			_useRadarList.Add(radar);
			EventCenter.Instance.RadarNumChange.Broadcast();
		}
		else
			Refresh(null);
	}

	public List<P_RadarInfo> GetRadarList()
	{
		return _useRadarList;
	}

	/// <summary>
	/// Rebuilds and returns the shared _freeRadar list, so an earlier result changes on the next
	/// call. It holds radars that are neither on a ship nor locked.
	/// </summary>
	public List<P_RadarInfo> GetFreeRadarList()
	{
		_freeRadar.Clear();
		for (int i = 0; i < _useRadarList.Count; i++)
		{
			if (!GLobal.IsShip(_useRadarList[i].ship_id) && !_useRadarList[i].islock)
			{
				_freeRadar.Add(_useRadarList[i]);
			}
		}
		return _freeRadar;
	}

	/// <summary>
	/// Unlike GetFreeRadarList, locked radars that are not on a ship are counted.
	/// </summary>
	public int GetFreeRadarCount()
	{
		int count = 0;
		for (int i = 0; i < _useRadarList.Count; i++)
		{
			if (!GLobal.IsShip(_useRadarList[i].ship_id))
			{
				count++;
			}
		}
		return count;
	}

	public P_RadarInfo GetShipRadarInfo(int shipId)
	{
		if (RadarOnShipDict.ContainsKey(shipId))
		{
			return RadarOnShipDict[shipId];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Id 0 never matches.
	/// </summary>
	public P_RadarInfo GetRadarInfoById(int id)
	{
		for (int i = 0; i < _useRadarList.Count; i++)
		{
			P_RadarInfo info = _useRadarList[i];
			if (info.id == id && id != 0)
			{
				return info;
			}
		}

		return null;
	}

	public P_RadarInfo GetRadarInfoByRadarId(int radarId)
	{
		for (int i = 0; i < _useRadarList.Count; i++)
		{
			P_RadarInfo info = _useRadarList[i];
			if (info.radar_id == radarId && radarId != 0)
			{
				return info;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns whether the first radar with this config radar_id is on a ship, and throws when no
	/// radar has it.
	/// </summary>
	public bool IsUsed(int radarId)
	{
		for (int i = 0; i < _useRadarList.Count; i++)
		{
			if (_useRadarList[i].radar_id == radarId)
				return _useRadarList[i].ship_id != 0;
		}
		throw new Exception("no this radar id:" + radarId);
	}

	/// <summary>
	/// The final order is quality ascending, and within one quality, fewer extra attributes come
	/// first; for example, quality 2 sorts before 3.
	/// </summary>
	public void SortOrder()
	{
		_useRadarList.Sort((a, b) => a.id - b.id);

		_useRadarList.Sort((a, b) =>
		{
			int q1 = Cfg.Radar.GetQuailty(a.radar_id);
			int q2 = Cfg.Radar.GetQuailty(b.radar_id);
			if (q1 == q2)
			{
				return a._extraAttr.Count - b._extraAttr.Count;
			}

			return q1 - q2;
		});
	}

	public bool GetRadarIsNew(int id)
	{
		return _newRadars.Contains(id);
	}

	/// <summary>
	/// RadarReadChange fires only when the set actually changes.
	/// </summary>
	public void SetRadarIsNew(int id, bool isNew)
	{
		bool changed;
		if (isNew)
		{
			changed = _newRadars.Add(id);
		}
		else
		{
			changed = _newRadars.Remove(id);
		}

		if (changed)
		{
			EventCenter.Instance.RadarReadChange.Broadcast(id);
		}
	}
}

/// <summary>
/// Callers treat ship_info as optional and check it for null before using it.
/// </summary>
public class P_ShipAndRadar
{
	public P_ShipInfo ship_info;//拆除雷达 拆除部件用到
	public P_RadarInfo radar_info;
}


public class P_RadarInfo
{
	public int uid;//所有者
	public int radar_id;
	public int main_attr;
	public string extra_attr; //保持原格式，配表格式为Dictionary<int, int>
	public Dictionary<string, int> _extraAttr; //缓存的配表格式extraAttr
	public int ship_id;
	public int upgrade_lv;
	public int id;
	public bool islock;//是否锁定

	/// <summary>
	/// The flag is kept by id in RadarInfo._newRadars, not on this object, so it survives a Refresh
	/// that replaces the objects.
	/// </summary>
	public bool is_new
	{
		get { return Singleton<RadarInfo>.Instance.GetRadarIsNew(id); }
		set { Singleton<RadarInfo>.Instance.SetRadarIsNew(id, value); }
	}

	/// <summary>
	/// A radar_id of 0 marks an empty slot; P_ResolveReward skips such entries.
	/// </summary>
	public bool IsEmpty() { return radar_id == 0; }

	public Sprite lockSprite 
	{ 
		get 
		{
			if (islock)
				return JDResources.Load<Sprite>("Icon/icon_271");
			else
				return JDResources.Load<Sprite>("Icon/icon_272");
		}
	}
}

public class P_AttrIdQua
{
	public int id;
	public int qua;
}

/// <summary>
/// OnToObject pushes each non-empty returned radar to TempInfo, and only when Uinfo.Instance is not
/// null.
/// </summary>
public class P_ResolveReward : IProtocolPostprocess
{
	public string get_items;
	public P_RadarInfo[] get_radars;

	public void OnToObject()
	{
		if (get_radars != null && Uinfo.Instance != null)
		{
			for (int i = 0; i < get_radars.Length; i++)
			{
				var radar = get_radars[i];
				if (!radar.IsEmpty())
				{
					Singleton<TempInfo>.Instance.PushRadarInfo(radar);
				}
			}
		}
	}
}
