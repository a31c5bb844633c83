/*
 * A dialog listing activity 2089's spawn rewards. It has one row per entry, and both of its
 * buttons just close it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2089RewardReview : Dialog
{
	ListView _listViewReward;
	Button _btnClose;
	Button _btnOk;

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void InitRef()
	{
		_btnClose = transform.Find<Button>("Main/CloseBtn");
		_btnOk = transform.Find<Button>("Main/ButtonOk");

		_listViewReward = ListView.Create<_Act2089MissionReward>(transform.Find("Main/Scroll View"));
	}
	protected override void OnCreate()
	{
		_btnClose.onClick.AddListener(Close);
		_btnOk.onClick.AddListener(Close);
	}

	public void OnShow()
	{
		Dictionary<int, string> showRewards = ActInfo_2089.Instance.GetStarSpawnRewards();
		_listViewReward.Clear();
		// Each key is passed as the row's maxLv, used to name the spawn, and each value is that
		// row's reward string.
		foreach(var pair in showRewards)
		{
			_listViewReward.AddItem<_Act2089MissionReward>().Refresh(pair.Key, pair.Value);
		}
	}
}
