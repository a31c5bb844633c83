/*
 * Shows one fission station mission row: its description, up to three rewards, a progress or
 * time-left text, and buttons that switch on completion and reward state. `OnCreate` caches the UI
 * and wires the buttons once, and the list then calls `Refresh` with each server mission.
 * `Refresh` stores the mission's config row in `_data`, which the button handlers read later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _FissionMissionItem : ListItem
{
	private JDText _textMission;

	private JDText _textProcess;

	private Button _btnGo;

	private Button _btnGetReward;

	private GameObject _objGotReward;

	private GameObject _objCorner;

	private List<_FissionMissionRewardItem> _rewardList;

	private P_FissionStationMission _mission;

	/// <summary>
	/// Config row for the current mission. It is null until the first `Refresh`, so the button
	/// handlers depend on `Refresh` having run.
	/// </summary>
	private cfg_fission_mission _data;

	public override void OnCreate()
	{
		_textMission = transform.Find<JDText>("TextMission");
		_textProcess = transform.Find<JDText>("TextProcess");
		_btnGo = transform.Find<Button>("Btn_Forward");
		_btnGetReward = transform.Find<Button>("Btn_Get");
		_objGotReward = transform.Find<GameObject>("Btn_Got");
		_objCorner = transform.Find<GameObject>("Tag");
		_rewardList = new List<_FissionMissionRewardItem>
		{
			new _FissionMissionRewardItem(transform.Find("Icon01")),
			new _FissionMissionRewardItem(transform.Find("Icon02")),
			new _FissionMissionRewardItem(transform.Find("Icon03"))
		};
		InitBtn();
	}

	private void InitBtn()
	{
		_btnGo.onClick.AddListener(delegate
		{
			// An empty `click` value makes the go button do nothing.
			if (!string.IsNullOrEmpty(_data.click))
			{
				MissionUtils.DoCustomFlow(_data.click);
			}
		});
		_btnGetReward.onClick.AddListener(delegate
		{
			Singleton<FissionSpaceStationInfo>.Instance.GetMissionReward(_data.tid);
		});
	}

	public void Refresh(P_FissionStationMission mission)
	{
		_mission = mission;
		_data = Cfg.FissionMission.GetData(_mission.tid);
		_textMission.text = _data.mission_desc;
		// The reward text is a comma-separated list. Slots beyond its length are hidden, and
		// entries beyond the three slots are not shown.
		string[] rewards = _data.reward.Split(',');
		for (int i = 0; i < _rewardList.Count; i++)
		{
			if (i >= rewards.Length)
			{
				_rewardList[i].Hide();
				continue;
			}
			_rewardList[i].Refresh(rewards[i]);
		}
		// Missions 205 and 401 show time left instead of a count. Integer division rounds down, so
		// 90000s shows 1 day and 7199s shows 1 hour.
		if (_mission.tid == 205 || _mission.tid == 401)
		{
			long secondsLeft = _mission.finish_ts - TimeManager.ServerTimestamp;
			if (secondsLeft <= 0)
			{
				_textProcess.text = string.Empty;
			}
			else
			{
				_textProcess.text = ((secondsLeft < 86400) ? Lang.Get("剩余{0}时", secondsLeft / 3600) : Lang.Get("剩余{0}天", secondsLeft / 86400));
			}
		}
		else if (_data.need_count > 0)
		{
			_textProcess.text = "<Color=#00ff00>" + GLobal.NumFormat(_mission.do_number) + "</Color>/" + GLobal.NumFormat(_data.need_count);
		}
		else
		{
			_textProcess.text = string.Empty;
		}
		// A finished mission hides the go button and shows either the claim button or the claimed
		// mark, depending on `get_reward`.
		if (mission.finished == 1)
		{
			_btnGo.gameObject.SetActive(value: false);
			_objCorner.SetActive(value: true);
			bool rewardTaken = mission.get_reward > 0;
			_btnGetReward.gameObject.SetActive(!rewardTaken);
			_objGotReward.SetActive(rewardTaken);
		}
		else
		{
			_btnGo.gameObject.SetActive(value: true);
			_objCorner.SetActive(value: false);
			_btnGetReward.gameObject.SetActive(value: false);
			_objGotReward.SetActive(value: false);
		}
	}
}
