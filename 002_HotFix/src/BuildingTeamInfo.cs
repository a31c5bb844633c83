/*
 * Keeps the client copy of the building construction teams and turns server updates into
 * construction start and finish events. Refresh and each action method (start, finish, accelerate,
 * speed up, buy a team) send an RPC. Each of them except FinishConstruct feeds the returned team
 * list into OnRefresh, which matches old and new entries by team id. UpdatePerSceond counts busy
 * teams down and asks the server again once an entry is overdue. It also watches the end time of
 * the team with team_id 2. Infos must be set by OnRefresh or CreateEmpty before most queries,
 * since only UpdatePerSceond and GetFreeTeamNum check it for null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;


/// <summary>
/// 建筑队列
/// </summary>
[Serializable]
public class BuildingTeamInfo : Singleton<BuildingTeamInfo>
{
	private const int MaxTeamNum = 5;

	/// <summary>
	/// 所有建筑队列数据
	/// </summary>
	public List<P_BuildingTeamInfo> Infos { get; private set; }
    /// <summary>
    /// 当前基地建筑队列数据
    /// </summary>
    public List<P_BuildingTeamInfo> CurrentBaseInfos {
        // The base of an entry is team_id / 100 in integer division, so team ids 100, 200 and 300
        // give 1, 2 and 3, while ids 1 and 2 give 0. The same list object is cleared and refilled
        // on every read, so a result kept from an earlier read changes under the caller.
        get {
            if (_currentBaseInfos == null) {
                _currentBaseInfos = new List<P_BuildingTeamInfo>();
            }
            _currentBaseInfos.Clear();

            int curBaseType = (int)_GameSceneManager.Instance.GetCurrentBaseType();
            var total = Infos.Count;
            for (var i = 0; i < total; i++) {
                var item = Infos[i];
                var baseType = item.team_id / 100;
                if (curBaseType == baseType) {
                    _currentBaseInfos.Add(item);
                }
            }
            return _currentBaseInfos;
        }
    }
    /// <summary>
    /// Cache behind CurrentBaseInfos, created on first read and reused afterwards.
    /// </summary>
    private List<P_BuildingTeamInfo> _currentBaseInfos;

	// 商用建造道的到期时间戳
	public long build_team_ts;

	// 商用建造道的到期时间
	private long _constructTeamTimeOutTime;

	public override void Begin()
	{
		// After a team purchase the timeout watch is rearmed, but only while team 2 has a future
		// end time; the other two listeners reload the whole list.
		EventCenter.Instance.BuyUseConstructTeam.AddListener (
			
            () => 
            {
                if (HasCommercialTeam()) {                    
                    _constructTeamTimeOutTime = GetBuildingEndTime();
                    _goldTeamFinish = false;
                }
            }
            
		);


        // 废墟改建
        EventCenter.Instance.WreckageReform.AddListener(
            ()=>
            {
                Refresh(null);

            });

        EventCenter.Instance.SocketReconnected.AddListener(
            ()=>{

                Refresh(null);
            }
            );
	}
		
	public void Refresh(Action callback)
	{
		// OnRefresh runs before the callback, so the callback already sees the updated Infos and
		// the start and finish events have been broadcast.
		Rpc.Send<List<P_BuildingTeamInfo>>(
			"getBuildingTeamInfo",null,
			(List<P_BuildingTeamInfo> data) =>
			{
				OnRefresh(data);
				if(callback != null)
				{
					callback();
				}
			}
		);
	}

	/// <summary>
	/// 跨服结算建筑队列的刷新
	/// </summary>
	public void RefreshWhenSeasonEnd(Action callback)
	{
		// Only the entry at building_pos 3022 is reconciled here. The loop stops at the first such
		// entry that is not busy, that the server no longer returns, or whose new state is neither
		// free nor busy.
		Rpc.Send<List<P_BuildingTeamInfo>>(
			"getBuildingTeamInfo", null,
			(List<P_BuildingTeamInfo> data) =>
			{
				for (var i = 0; i < Infos.Count; i++)
				{
					var item = Infos[i];
					if (item.building_pos != 3022)
						continue;

					if (item.used != ProduceState.Busy)
						break;

					// A team that the server no longer returns is dropped and its build reported
					// finished, as OnRefresh does with a team missing from the new list.
					var updateInfo = FindItemByTeamId(item.team_id, data);
					if (updateInfo == null)
					{
						// RemoveAt is followed by break, so the shifted indices after it are never
						// visited.
						Infos.RemoveAt(i);
						EventCenter.Instance.ConstructingFinish.Broadcast(item);
						EventCenter.Instance.BuildingTeamUpdate.Broadcast();
						break;
					}
					// The fresh entry replaces the old one at the same index before the two states
					// are compared.
					Infos[i] = updateInfo;

					if (updateInfo.used == ProduceState.Free)
					{
						EventCenter.Instance.ConstructingFinish.Broadcast(item);
					}
					else
					{
						if (updateInfo.used != ProduceState.Busy)
							break;

						// Still busy but on another position or level counts as one build finished
						// and another started.
						if (item.building_pos != updateInfo.building_pos || item.building_level != updateInfo.building_level)
						{
							EventCenter.Instance.ConstructingFinish.Broadcast(item);
							EventCenter.Instance.ConstructingStart.Broadcast(updateInfo);
						}
					}
				}

				if (callback != null)
				{
					callback();
				}
			}
		);
	}

	/// <summary>
	/// 建筑队列返回的时间(小于等于0的时候，建筑队列变为空闲)
	/// </summary>
	public int GetConstructingLeftTime(int buildingPos)
	{
		// A building with no team entry returns 0, the same value as a finished build.
		var ret = 0;
		var item = FindListItem(buildingPos);
		if (item != null)
		{
			ret = item.GetLeftTime();
		}
		return ret;
	}

	/// <summary>
	/// 正在建造
	/// </summary>
	public bool IsConstructing(int buildingPos)
	{
		// True only for an entry on this position whose state is Busy; a free entry that still
		// names the position does not count.
		var len = Infos.Count;
		for (int m = 0; m < len; m++) {
			P_BuildingTeamInfo item = Infos[m];
			if (item.building_pos == buildingPos && item.used == ProduceState.Busy) {
				return true;
			}
        }
		return false;
	}


    /// <summary>
    /// Subtracts dt from every busy entry and reports whether a server check is needed. With dt 1
    /// and left_time 1, the next call reaches 0 and broadcasts ConstructingTimeUp unless the
    /// entry's effect flag is set. Two calls later left_time is -2, at or below -1.5, so it is
    /// reset to 0, flagged as finishing and the method returns true. The finishing flag keeps one
    /// entry object from asking twice; OnRefresh puts the objects from the server in its place.
    /// </summary>
    private bool UpdateTime(int dt) {
        bool shouldCheckFinish = false;
        int len = Infos.Count;
        for (int i = 0; i < len; i++)
		{
            P_BuildingTeamInfo baseInfo = Infos[i];
            if (baseInfo.used == ProduceState.Busy) {
                baseInfo.left_time -= dt;
                EventCenter.Instance.ConstructingTimeUpdate.Broadcast(baseInfo);
                
                if (baseInfo.left_time <= 0) {
                    // 1.播放建筑完成动效
                    if(!baseInfo.__isEndEffectPlayed__)
                    {
                        EventCenter.Instance.ConstructingTimeUp.Broadcast(baseInfo);
                    }
                    // 2.超时时间到了之后，还没有拉取到接口数据，此时，强制check一下，更新数据
                    
                    if (baseInfo.left_time <= -1.5f) {
                        baseInfo.left_time = 0;
                        if(!baseInfo.__isFinishing__)
                        {
                            baseInfo.__isFinishing__ = true;
                            shouldCheckFinish = true;
                        }
                    }
                    
                }
            }
        }

        #region 添加跨服数据更新逻辑

        // Runs on every call, including calls with dt 0, until the refresh started by
        // OnConstructTeamTimeOut sets _goldTeamFinish.
        if (!_goldTeamFinish)
        {
            if (_constructTeamTimeOutTime < TimeManager.ServerTimestamp)
                OnConstructTeamTimeOut();
        }

        #endregion
       
        return shouldCheckFinish;
    }

    /// <summary>
    /// Ticks before the first team list arrives do nothing.
    /// </summary>
    public void UpdatePerSceond(int dt) {
        if (Infos == null) {
            return;
        }
        if (UpdateTime(dt)) {
            CheckFinish();
        }
    }

    /// <summary>
    /// dt 0 consumes no time but still broadcasts ConstructingTimeUpdate for busy entries and
    /// reruns the timeout checks.
    /// </summary>
    public void ExtraUpdateTime() {
        UpdateTime(0);
    }


    // 从服务器去check有没有完成
    private void CheckFinish() {
        // The follow-up UpdateTime(0) ignores its result, so a check started here does not chain
        // into another refresh by itself.
        Refresh(() => {
            UpdateTime(0);
        });
    }


	/// <summary>
	/// 用新的队列数据更新本地队列，并广播建造开始、结束
	/// </summary>
	public void OnRefresh(List<P_BuildingTeamInfo> newTeamInfo)
	{
        // The assert only reports a null list; execution continues either way.
        if (!(newTeamInfo != null)) {
            Debug.Assert(newTeamInfo != null, "");
        }
		

		// The first list is taken as it is, with no start or finish events.
		if (Infos == null)
		{
			Infos = newTeamInfo;
			#region 新增跨服时间字段计算
			build_team_ts = GetBuildingEndTime();
			if (HasCommercialTeam())
			{
				_constructTeamTimeOutTime = GetBuildingEndTime();
				_goldTeamFinish = false;
			}

			#endregion
		}
		else
		{
			// Five slots are reconciled by team id: i 0 and 1 give ids 1 and 2, and i 2 to 4 give
			// 100 * (i - 1), that is 100, 200 and 300. Entries with any other team id are neither
			// added, removed nor compared here.
			for (var i = 0; i < 5; i++)
			{
				P_BuildingTeamInfo oldInfo, newInfo;

				// 组装新老 队列 ID
				if (i < 2)
				{
					oldInfo = FindItemByTeamId(i + 1);
					newInfo = FindItemByTeamId(i + 1, newTeamInfo);
				}
				else
				{
					var constructTeamId = 100 * (i - 1);
					oldInfo = FindItemByTeamId(constructTeamId);
					newInfo = FindItemByTeamId(constructTeamId, newTeamInfo);
				}

				if (oldInfo != null || newInfo != null)
				{
					EventCenter ef = EventCenter.Instance;
					if (oldInfo == null)
					{
						// A team new to the client is appended, and reported as started if it
						// arrives busy.
						Infos.Add(newInfo);
						if (newInfo.used == ProduceState.Busy)
						{
							ef.ConstructingStart.Broadcast(newInfo);
						}
						ef.BuildingTeamUpdate.Broadcast();
					}
					else if (newInfo == null)
					{
						// A team the server no longer returns is removed and, if it was busy,
						// reported finished.
						Infos.Remove(oldInfo);
						if (oldInfo.used == ProduceState.Busy)
						{
							ef.ConstructingFinish.Broadcast(oldInfo);
						}
						EventCenter.Instance.BuildingTeamUpdate.Broadcast();
					}
					else
					{
						// Replacing at the same index keeps the entry's position in Infos.
						Infos[Infos.IndexOf(oldInfo)] = newInfo;

						if (oldInfo.used == ProduceState.Busy && newInfo.used == ProduceState.Free)
						{
							// The building level is written from the old entry before
							// ConstructingFinish, so listeners read the level that entry carried.
							Uinfo.Instance.Building.SetBuildingLv(oldInfo.building_pos, oldInfo.building_level);
							ef.ConstructingFinish.Broadcast(oldInfo);
						}
						else if (oldInfo.used == ProduceState.Free && newInfo.used == ProduceState.Busy)
						{
							ef.ConstructingStart.Broadcast(newInfo);
						}
						else if (oldInfo.used == ProduceState.Busy && newInfo.used == ProduceState.Busy)
						{
							JDDebug.Dump(oldInfo, "oldInfo");
							JDDebug.Dump(newInfo, "newInfo");

							// Busy to busy is reported only when the position or level changed;
							// the same build continuing raises no event.
							if (oldInfo.building_pos != newInfo.building_pos || oldInfo.building_level != newInfo.building_level) {
								ef.ConstructingFinish.Broadcast(oldInfo);
								Uinfo.Instance.Building.SetBuildingLv(oldInfo.building_pos, oldInfo.building_level);
								ef.ConstructingStart.Broadcast(newInfo);
							}
						}
					}
				}
			}
			// Both values are recomputed from the merged list, and ExtraUpdateTime then broadcasts
			// the new remaining times.
			build_team_ts = GetBuildingEndTime();
			ExtraUpdateTime ();

			#region 新增跨服数据更新

			// If team 2 has a future end time, the timeout watch is rearmed at that time.
			if (HasCommercialTeam())
			{
				_constructTeamTimeOutTime = GetBuildingEndTime();
				_goldTeamFinish = false;
			}

			#endregion
		}
	}

	/// <summary>
	/// 拉取建造队列接口返回之后，发现已经够时间了，但还是没有变空
	/// 两种情况：1.建造时间结束，但锁冲突，这个情况很少，没有必要特殊处理 2.广播发出了，但还没有返回之后的逻辑
	/// </summary>
	private void OnConstructTeamTimeOut()
	{
		// By the time the callback runs, OnRefresh has already rearmed the watch if the end time
		// moved into the future. If the time is still past, the end is broadcast and the watch
		// stops until a later refresh or purchase sets _goldTeamFinish to false again.
		Refresh(() =>
		{
			if (GetBuildingEndTime() <= TimeManager.ServerTimestamp)
			{
				EventCenter.Instance.ConstructTeamTimeFinish.Broadcast();
				_constructTeamTimeOutTime = 0;
				_goldTeamFinish = true;
			}
		});
    }
    #region 
    /// <summary>
    /// Returns the first entry with the id, or null when there is none; the list must not be null.
    /// </summary>
    private P_BuildingTeamInfo FindItemByTeamId(int teamId, List<P_BuildingTeamInfo> list)
	{
		P_BuildingTeamInfo ret = null;
		int len = list.Count;
		for (int m = 0; m < len; m++) {
			var item = list[m];
			if (item.team_id == teamId) {
				ret = item;
				break;
			}
        }

		return ret;
	}
	public P_BuildingTeamInfo FindItemByTeamId(int teamId)
	{
		return FindItemByTeamId(teamId, Infos);
	}
    #endregion

    /// <summary>
    /// The request carries the position and the building type derived from it. Status 1 applies the
    /// cost string and the new team list in data[2], then hands the callback the entry for this
    /// position, null if none matches. Statuses 2 and 100 show fixed messages, and any other status
    /// shows the server text in data[1].
    /// </summary>
    public void StartConstructing(int buildingPos, Action<P_BuildingTeamInfo> callback = null) {
        int buildingType = DataBuilding.BuildingPosToBuildingType(buildingPos);

		Rpc.SendWithTouchBlocking("doBuildingLvUp", Json.ToJsonString(new object[] { buildingPos, buildingType }),
		(JsonData data) => 
		{
			var status = (int)data[0];
			switch (status)
			{
			case 1:
				Game.Instance.AudioManager.PlaySound (AudioType.UI, 12);
                string cost = data[1].ToString();
				Uinfo.Instance.AddAndReduceItem("",cost);
				var newTeamInfo = Rpc.ToObject<List<P_BuildingTeamInfo>>(data[2]);
				OnRefresh(newTeamInfo);
				if (callback != null)
				{
					callback(FindListItem(buildingPos));
				}
				break;
			case 2:
				MessageManager.Show(Lang.Get("建筑队列繁忙！"));
				break;
			case 100:
				MessageManager.Show(Lang.Get("资源不足！"));
				break;
			default:
				Alert.Ok(Lang.TranslateJsonString(data[1].ToString (), false));
				break;
			}
		});
    }

    public void FinishConstruct(int buildingPos, Action<P_BuildingTeamInfo> callback = null) {
        // The level is set and ConstructingFinish is broadcast with an entry built only from the
        // response's position, type and level. Infos is not updated here, so the callback gets
        // whatever FindListItem finds in the current list.
        Rpc.SendWithTouchBlocking<P_OneClickBuild>(
            "upgradeRightNow", Json.ToJsonString(new object[] { buildingPos }),
            (P_OneClickBuild data) => {
                Game.Instance.AudioManager.PlaySound (AudioType.UI, 12);
                Uinfo.Instance.AddAndReduceItem("", data.cost);
                Singleton<BuildingInfo>.Instance.SetBuildingLv(data.build_info.building_pos, data.build_info.building_level);
                EventCenter.Instance.ConstructingFinish.Broadcast(new P_BuildingTeamInfo() {
                    building_pos = data.build_info.building_pos,
                    building_type = data.build_info.building_type,
                    building_level = data.build_info.building_level
                });
                if (callback != null) {
                    callback(FindListItem(buildingPos));
                }
            }
        );
    }

    /// <summary>
    /// Returns the first non-null entry on the position, or null.
    /// </summary>
    private P_BuildingTeamInfo FindListItem(int buildingPos) {
        P_BuildingTeamInfo teamInfo = null;
        int len = Infos.Count;
        for (var i = 0; i < len; ++i) {
            P_BuildingTeamInfo item = Infos[i];
            if (item != null && item.building_pos == buildingPos) {
                teamInfo = item;
                break;
            }
        }
        return teamInfo;
    }

    /// <summary>
    /// 获取对应建筑的id，若未在队列里面，返回-1
    /// </summary>
	public int GetTeamId(int buildingPos)
	{
		// -1 marks a building without a team; the speed-up methods check for it and show an alert
		// instead of sending.
		var ret = -1;
		for(var i = 0; i < Infos.Count; i++)
		{
			var item = Infos[i];
			if(item.building_pos == buildingPos)
			{
				ret = item.team_id;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// accelerationList must hold at least one item, since ItemToString strips the trailing comma
	/// by removing the last character. On success each listed item is taken out of the bag by its
	/// Num before the returned team list is applied.
	/// </summary>
	public void Accelerate(ProduceType type, int teamId, List<P_Item> accelerationList, Action callback = null) 
	{
		string itemStr = ItemToString(accelerationList);
		int speedupType = (int)ProduceType.Building;
        if (teamId == -1) {
            Alert.Ok(Lang.Get("该建筑未在建造中"));
            return;
        }

		Rpc.SendWithTouchBlocking<P_AccelerateBuildingOneKey>("buildingLvUpOneClickAcc",
		Json.ToJsonString(new object[] { speedupType, teamId, itemStr }), 
		(P_AccelerateBuildingOneKey data) =>
		{
			foreach (var item in accelerationList) {
				Singleton<BagInfo>.Instance.AddItem(item.id, -item.Num);
			}
			OnRefresh(data.building_team);
            if (callback != null) {
                callback();
            }
		});
	}

	/// <summary>
	/// Joins items as id|Num pairs separated by commas: ids 101 and 102 with counts 2 and 1 give
	/// "101|2,102|1".
	/// </summary>
	private string ItemToString(List<P_Item> accelerationList) {
		string itemStr = "";
		foreach (var item in accelerationList) {
			itemStr += item.id + "|" + item.Num + ",";
		}
		itemStr = itemStr.Remove(itemStr.Length -1, 1);
		return itemStr;
	}

	// 立即完成
	public void SpeedUp(int buildingPos, Action callback = null) 
	{
		// The gold the server reports is deducted locally, and the success message appears only
		// when that amount is above 0.
		var teamId = GetTeamId(buildingPos);
        if (teamId == -1) {
            Alert.Ok(Lang.Get("该建筑未在建造中"));
            return;
        }

		Rpc.SendWithTouchBlocking<P_ConstructingSpeedup>("BuildingLvUpNowCharge",
		Json.ToJsonString(new object[] { teamId }),
		(P_ConstructingSpeedup data) =>
		{
			Uinfo.Instance.Player.AddGold(-data.gold);
			if(data.gold > 0)
			{
				MessageManager.Show(Lang.Get("使用[{0}氪晶]加速建筑成功", data.gold));
			}

			OnRefresh(data.building_team);
			if( callback != null)
			{
				callback();
			}
		});
	}

	/// <summary>
	/// buyType is 1 when the player owns the item and 2 otherwise. One owned item is removed only
	/// in the first case, while data.gold is deducted in both. The callback receives speedUpTime
	/// exactly as passed in.
	/// </summary>
	public void SpeedUpByProp(int buildingPos, int itemId, bool has, int speedUpTime, Action<int> callback = null) 
	{
		var teamId = GetTeamId(buildingPos);
        if (teamId == -1) {
            Alert.Ok(Lang.Get("该建筑未在建造中"));
            return;
        }

		int buyType = has ? 1 : 2;

		Rpc.SendWithTouchBlocking<P_ConstructingSpeedup>("useAccTimeItem",
		Json.ToJsonString(new object[] { itemId, buyType, (int)ProduceType.Building, teamId}),
		(P_ConstructingSpeedup data) =>
		{
            if (has) {
				Uinfo.Instance.AddItem(itemId, -1);
            }
            Uinfo.Instance.Player.AddGold(-data.gold);
			if(buyType == 1) {
				MessageManager.Show(Lang.Get("使用[{0}]x{1}成功", Cfg.Item.GetItemName (itemId), 1));
			}
			else if(buyType == 2 || buyType == 3) {
				MessageManager.Show(Lang.Get("购买[{0}]x{1}，并使用成功", Cfg.Item.GetItemName (itemId), 1));
			}

			OnRefresh(data.building_team);
			if( callback != null)
			{
				callback(speedUpTime);
			}
		});
    }

	/// <summary>
	/// The callback gets the item's configured value times count, so a value of 300 used 4 times
	/// gives 1200.
	/// </summary>
	public void SpeedUpMultiple(int itemId, int buildingPos, int count, Action<int> callback = null)
	{
		var teamId = GetTeamId(buildingPos);
        if (teamId == -1) {
            Alert.Ok(Lang.Get("该建筑未在建造中"));
            return;
        }

		Rpc.SendWithTouchBlocking<P_ConstructingSpeedup>("useAccTimeItemMutiple",
		Json.ToJsonString(new object[] { itemId, (int)ProduceType.Building, teamId, count}),
		(P_ConstructingSpeedup data) =>
		{
			Uinfo.Instance.Bag.AddItem(itemId, -count);
			var totalTime = Cfg.Item.GetItemValue(itemId)*count;
			MessageManager.Show(Lang.Get("使用[{0}]x{1}成功", Cfg.Item.GetItemName (itemId), count));
			OnRefresh(data.building_team);
			if( callback != null)
			{
				callback(totalTime);
			}
		});
	}

	public P_BuildingTeamInfo GetInfo(int buildingPos)
	{
		return FindListItem(buildingPos);
	}

	/// <summary>
	/// Unlocks at player level 15 and above.
	/// </summary>
	public bool HasSecondTeamUnlock()
	{
		return Uinfo.Instance.Player.Info.ulevel >= 15;
	}

	public bool IsSecondTeamEnable()
	{
		// All three must hold: more than one team in the current base, team 2 not yet expired, and
		// the main base being the current one.
		return CurrentBaseInfos.Count > 1 && GetBuildingEndTime() > TimeManager.ServerTimestamp 
		&& _GameSceneManager.Instance.GetCurrentBaseType() == BaseType.MainBase;
	}


	/// <summary>
	/// 获取委托建筑队列的时间
	/// </summary>
	public long GetBuildingEndTime()
	{
		// End timestamp of the entry with team_id 2, or 0 when there is none, which makes
		// HasCommercialTeam false.
		var total = Infos.Count;
		for (var i = 0; i < total; i++)
		{
			var item = Infos[i];
			if (item.team_id == 2) 
			{
				return item.team_endts;
			}
		}

		return 0;
	}

	/// <summary>
	/// 购买金色建造道
	/// </summary>
	public void BuyBusinessTeam(int type, Action callback)
	{
		// OnRefresh runs before BuyUseConstructTeam is broadcast, so Begin's listener already sees
		// the new end time.
		Rpc.SendWithTouchBlocking<P_UnlockBuildingTeam>("addBuildingTeamTsByGold",
			Json.ToJsonString(new object[] {type}),
			(P_UnlockBuildingTeam data) =>
			{
				Uinfo.Instance.AddItem(data.cost_items,false,false);
				OnRefresh(data.building_team);
				EventCenter.Instance.BuyUseConstructTeam.Broadcast();
				if (callback != null)
				{
					callback();
				}
			});
	}


	/// <summary>
	/// 空闲的建筑队列的数量
	/// </summary>
	public int GetFreeTeamNum()
	{
		// Counts entries that are free and whose team_endts is still in the future; a free entry
		// with team_endts 0 or in the past is not counted.
		if(Infos == null)
		{
			return 0;
		}
		var ret = 0;
		for(var i = 0; i < Infos.Count; i++)
		{
			var item = Infos[i];
			if(item.team_endts > TimeManager.ServerTimestamp && item.used == ProduceState.Free)
			{
				ret ++;
			}
		}
		return ret;
	}


	/// <summary>
	/// 当前基地是否有空闲的建造道
	/// </summary>
	public bool IsBaseConstructTeamFree(BaseType baseType = BaseType.Undefined)
	{
		// For the main base, the first free entry with team id 1 or 2 gives true and busy ones are
		// skipped. Any base also returns at the first entry whose id equals the base type times
		// 100, so base 2 is decided by team 200 alone.
		if (baseType == BaseType.Undefined)
			baseType = _GameSceneManager.Instance.GetCurrentBaseType();
		for(var i = 0; i < Infos.Count; i++)
		{
			var item = Infos[i];
			
			// 等于0 ，表示基地1
			if (baseType == BaseType.MainBase)
			{
				if (item.team_id == 1 || item.team_id == 2)
				{
					if (item.used != ProduceState.Free)
						continue;
					
					return true;
				}
			}

			// 基地2
			if (item.team_id == (int)baseType*100)
			{
				return item.used == ProduceState.Free;
			}
		}

		return false;
	}


	/// <summary>
	/// 是否拥有商用的建造道
	/// </summary>
	public bool HasCommercialTeam()
	{
		// True while team 2's end time is after the current server time.
		return GetBuildingEndTime() - TimeManager.ServerTimestamp > 0;
	}


    /// <summary>
    /// After this the next OnRefresh goes through the merge branch, so each of the five known teams
    /// arrives as an addition, with start events for busy ones.
    /// </summary>
    public void CreateEmpty() {
        Infos = new List<P_BuildingTeamInfo>();
    }
    /// <summary>
    /// Starts true, so no timeout check runs until a refresh or purchase finds team 2 with a future
    /// end time.
    /// </summary>
    private bool _goldTeamFinish = true;
}

/// <summary>
/// Response of upgradeRightNow: the cost string and the building that finished.
/// </summary>
public class P_OneClickBuild {
    public string cost;
    public P_BuildInfo build_info;
}

public class P_BuildInfo {
    public int building_pos;
    public int building_type;
    public int building_level;
}
