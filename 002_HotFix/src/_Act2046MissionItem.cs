using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mission of 2046's page: its description and progress, and Get, Go or Got.
/// </summary>
public class _Act2046MissionItem : ListItem
{
	Text _txtTitle;
	Text _txtPro;
	Button _btnGet;
	Button _btnGo;
	GameObject _objGot;

	Act2046Mission _mission;

	public override void OnCreate()
	{
		_txtTitle = transform.Find<Text>("TextName");
		_txtPro = transform.Find<Text>("TextPro");
		_btnGet = transform.Find<Button>("BtnGet");
		_btnGo = transform.Find<Button>("BtnGo");
		_objGot = transform.Find("Got").gameObject;

		_btnGet.onClick.AddListener(() =>
		{
			((ActInfo_2046)Singleton<ActivityManager>.Instance.GetActivityInfo(2046)).GetMissionReward(_mission);
		});

		_btnGo.onClick.AddListener(() =>
		{
			// The mission's click is the flow that leads to where it is done.
			var flow = Cfg.Activity2046.GetClick(_mission.id);
			if (!string.IsNullOrEmpty(flow))
			{
				MissionUtils.DoCustomFlow(flow);
			}
		});
	}

	public void Refresh(Act2046Mission mission)
	{
		_mission = mission;
		_btnGet.gameObject.SetActive(mission.IsAvailable());
		_btnGo.gameObject.SetActive(!mission.isFinished);
		_objGot.SetActive(mission.isGet);

		_txtTitle.text = mission.desc;
		_txtPro.text = string.Format("{0}/{1}", mission.getCount, mission.totalCount);
	}
}
