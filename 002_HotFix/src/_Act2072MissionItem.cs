
/*
 * A mission row for activity 2072 that switches between a claim button, a go button and a claimed
 * marker. Refresh keeps the mission it was given, and both button listeners read that stored
 * mission. Clicks before the first Refresh see no mission.
 */
using UnityEngine;
using UnityEngine.UI;

public class _Act2072MissionItem : ListItem
{
	Text _txtTitle;
	Button _btnGet;
	Button _btnGo;
	GameObject _objGot;

	Text _textAddExp;
	P_WorldBossMission _missionInfo;
	
	public override void OnCreate()
	{
		_txtTitle = transform.Find<Text>("TextName");
		_btnGet = transform.Find<Button>("BtnGet");
		_btnGo = transform.Find<Button>("BtnGo");
		_objGot = transform.Find("Got").gameObject;

		_textAddExp = _btnGet.transform.Find<Text>("Text");

		// Asks the activity to hand out the reward for the mission stored by the last Refresh.
		_btnGet.onClick.AddListener(() => {
			ActInfo_2072.Inst.GetMissionReward(_missionInfo.tid);
		});

		_btnGo.onClick.AddListener(() =>
		{
			// Before any Refresh there is no mission, so the go button does nothing.
			if (_missionInfo == null)
			{
				return;
			}

			// The configured click flow for this mission is run only when it is non-empty.
			var flow = Cfg.Activity2072.GetClickFlow(_missionInfo.tid);
			if (!string.IsNullOrEmpty(flow))
			{
				MissionUtils.DoCustomFlow(flow);
			}
		});
	}

	public void Refresh(P_WorldBossMission missionInfo)
	{
		_missionInfo = missionInfo;
		// Exactly one of the three objects is shown. With finished <= 0 only Go shows. With
		// finished > 0, get_reward <= 0 shows Get and get_reward > 0 shows Got.
		_btnGet.gameObject.SetActive(missionInfo.finished > 0 && missionInfo.get_reward <= 0);
		_btnGo.gameObject.SetActive(missionInfo.finished <= 0);
		_objGot.SetActive(missionInfo.finished > 0 && missionInfo.get_reward > 0);

		// The configured description is itself a format string, and its {0} receives the
		// green-coloured do_number.
		_txtTitle.text = string.Format(Cfg.Activity2072.GetMissionDesc(missionInfo.tid), string.Format("<Color=#00ff33>{0}</Color>", GLobal.NumFormat(missionInfo.do_number)));

		var exp = Lang.Get("进度+{0}", Cfg.Activity2072.GetAddExp(missionInfo.tid));
		_textAddExp.text = exp;
	}
}
