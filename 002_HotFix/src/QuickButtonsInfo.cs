/*
 * Tracks the group battles the player can join, fetched with searchEnableGroupBattle and pruned by
 * timers. It also caches whether the center area of the world map is unlocked. GetPid cycles
 * through the joinable battles in turn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

#pragma warning disable 660,661

public class QuickButtonsInfo : Singleton<QuickButtonsInfo>
{
	public List<P_WorldUnitInfo_sim> EnableGroupBattle = new List<P_WorldUnitInfo_sim>();

	/// <summary>
	/// Round-robin cursor for GetPid.
	/// </summary>
	int battlePt = 0;

	/// <summary>
	/// Replaces the list, then schedules a removal at each battle's end time (left_ts after the
	/// current server time). The timer removes every entry on that planet, but only while that
	/// exact object is still listed, so timers from an older fetch do nothing.
	/// </summary>
	public void SearchEnableGroupBattle(Action callback)
	{
		Rpc.SendWithTouchBlocking<List<P_WorldUnitInfo_sim>>("searchEnableGroupBattle", null, info =>
		{
			EnableGroupBattle.Clear();
			EnableGroupBattle.AddRange(info);
			for (int i = 0, len = EnableGroupBattle.Count; i < len; i++)
			{
				P_WorldUnitInfo_sim battle = EnableGroupBattle[i];
				UpdateManager.Instance.AddEvent(battle.left_ts + TimeManager.ServerTimestamp, () =>
				{
					if (EnableGroupBattle.Contains(battle))
					{
						for (int j = EnableGroupBattle.Count - 1; j >= 0; j--)
						{
							var enableBattle = EnableGroupBattle[j];
							if (enableBattle.planet_id == battle.planet_id)
							{
								EnableGroupBattle.Remove(enableBattle);
							}
						}
					}
				});
			}

			if (callback != null)
			{
				callback();
			}
		});
	}

	public bool IsCenterUniverseOpen = false;

	/// <summary>
	/// Once the unlocked areas include WorldConfig.CENTER_AREA_INDEX, the result is cached and
	/// later calls skip the request; the callback runs in both cases.
	/// </summary>
	public void CheckCenterUniverse(Action callback)
	{
		if (IsCenterUniverseOpen)
		{
			callback();
		}
		else
		{
			Rpc.SendWithTouchBlocking<string>("getUnlockMapPosStr", Json.ToJsonString(), str =>
			{
				foreach (var s in str.Split(','))
				{
					if (int.Parse(s) == WorldConfig.CENTER_AREA_INDEX)
					{
						IsCenterUniverseOpen = true;
						break;
					}
				}

				callback();
			});
		}
	}

	public void OnBattlePush(int opcode, string msg, Action callback)
	{
		switch (opcode)
		{
			case 2026:
				SearchEnableGroupBattle(callback);
				break;
		}
	}

	//获取可参战的pid，不可用则返回0
	public int GetPid()
	{
		// Returns the entries in turn and wraps to the start; with 3 battles, it returns indices
		// 0, 1, 2, 0.
		if (EnableGroupBattle.Count == 0)
			return 0;

		if (battlePt >= EnableGroupBattle.Count)
			battlePt = 0;

		var battle = EnableGroupBattle[battlePt++];
		if (battle != null)
			return battle.planet_id;
		throw new Exception("cannot find the battle!");
	}


}
