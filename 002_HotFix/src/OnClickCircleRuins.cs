/*
 * Controls the popup shown when a ruins point on the map is clicked. Awake finds the coordinate
 * text and two buttons: the detail button opens _D_Top_Star, and the send button opens the fleet
 * dialog for the point. OnClick stores the point, writes its coordinates and lays out the buttons.
 * When ActInfo_2108 is in its end step, only the detail button shows, centred.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnClickCircleRuins : JDBehaviour
{
	private Text       _txtPos;
	private Button     _detail;
	private Button     _sendTeam;
	private readonly Vector2[] _twoButtonsPos = {
		new Vector2(-110, -150),
		new Vector2(110,-150),
    };

	private readonly Vector2 _oneButtonPos = new Vector2(0, -150);
	
	private P_WorldUnitInfo _planetInfo;

	public override void Awake()
	{
		base.Awake();
		
		_txtPos   = transform.Find<Text>("Text/Image/Text_Pos");
		_detail   = transform.Find<Button>("Content/Btn_detail");
		_sendTeam = transform.Find<Button>("Content/Btn_sendTeam");
		
		
		_detail.onClick.AddListener(() =>
		{
			DialogManager.Show<_D_Top_Star>().OnShow(_planetInfo);
		});
		
		_sendTeam.onClick.AddListener(() =>
		{
			var planetType = _planetInfo.GetPlanetType();
			var owner      = Singleton<PlayerInfo>.Instance.Info;
			DialogManager.Show<_D_FleetAction_base>().OnShow2108CircleRuins(_planetInfo);
		});
	}

	public void OnClick(P_WorldUnitInfo stellarPoint)
	{
		gameObject.SetActive(true);
		_planetInfo                = stellarPoint;
		_txtPos.text =
			string.Format("<color=#99FFFFFF>{0}</color>{1}", Lang.Get("坐标:"),
				WorldPositionCul.PlanetId_to_WorldPos_String(stellarPoint.planet_id));

		var activityInfo = ActInfo_2108.Instance;
		// With no activity info, it returns before the layout, so the buttons keep their earlier
		// visibility and positions.
		if (activityInfo == null)
			return;

		if (activityInfo.IsInEndStep)
		{
			_sendTeam.gameObject.SetActive(false);
			_detail.transform.localPosition = _oneButtonPos;
		}
		else
		{
			_sendTeam.gameObject.SetActive(true);
			_detail.transform.localPosition   = _twoButtonsPos[0];
			_sendTeam.transform.localPosition = _twoButtonsPos[1];
		}
	}

	public void HideUI()
	{
		gameObject.SetActive(false);
	}
}
