/*
 * A small dialog listing activity 2081's missions. It sorts the activity's mission list in place
 * and then rebuilds the view. This happens on OnShow and on each mission-list update event while
 * the dialog is showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2081Mission : Dialog
{
	ListView _listView;
	Button _btnClose;

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void InitRef()
	{
		_listView = ListView.Create<_Act2081MissionItem>(transform.Find("Main/Scroll View"));
		_btnClose = transform.Find<Button>("Main/CloseBtn");
	}
	protected override void OnCreate()
	{
		AddEvent(EventCenter.Instance.Act2081MissionListUpdate, RefreshMissionList);
		_btnClose.onClick.AddListener(Close);
	}

	public void OnShow()
	{
		RefreshMissionList();
	}

	void RefreshMissionList()
	{
		if (!IsShowing)
		{
			return;
		}

		_listView.Clear();
		ActInfo_2081 ai = (ActInfo_2081)Singleton<ActivityManager>.Instance.GetActivityInfo(Cfg.Activity2081.ACT_2081);
		// The list is cleared before this check, so a missing activity leaves an empty view.
		if (ai == null)
		{
			return;
		}

		List<P_2081MissionInfo> list = ai.Info.mission_info;
		list.Sort((m1, m2) =>
		{
			// Missions with smaller get_reward come first. Among equal non-zero get_reward, the
			// order is group ascending, then tid descending. Among equal zero get_reward, finished
			// ones come first, then group ascending, then tid ascending.
			return m1.get_reward == m2.get_reward ? (m1.get_reward != 0 ? (m1.mission_group == m2.mission_group ? m2.tid.CompareTo(m1.tid) : m1.mission_group.CompareTo(m2.mission_group)) : (m1.finished == m2.finished ? (m1.mission_group == m2.mission_group ? m1.tid.CompareTo(m2.tid) : m1.mission_group.CompareTo(m2.mission_group)) : m2.finished.CompareTo(m1.finished))) : m1.get_reward.CompareTo(m2.get_reward);
		});

		for (int i = 0; i < list.Count; i++)
		{
			P_2081MissionInfo missionInfo = list[i];
			_Act2081MissionItem item = _listView.AddItem<_Act2081MissionItem>();
			item.Refresh(missionInfo);
		}
	}
}
