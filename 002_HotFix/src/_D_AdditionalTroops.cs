/*
 * Dialog for adding soldiers to a world planet. OnShow shows the current and maximum troop counts
 * and the soldier cost. The add button sends addSoliderToNpcBase, then refetches the planet and
 * the soldier info before redrawing and broadcasting AdditionalTroops. While the dialog is
 * showing, a push with id 2018 whose data parses to the shown planet's id refetches and redraws
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_AdditionalTroops : Dialog
{
	private Text _desc;
	private Text _soliderNum;
	private Text _costDesc;
	private Button _addButton;
	private P_WorldUnitInfo _planetInfo;
	private Button _closeButton;

	protected override void InitRef()
	{
		_desc = transform.Find<Text>("Main/Bg/DescText", true);
		_soliderNum = transform.Find<Text>("Main/Mid_01/soliderNum/Text", true);
		_costDesc = transform.Find<Text>("Main/Mid_01/costNum/Text", true);
		_addButton = transform.Find<Button>("Main/Button", true);
		_closeButton = transform.Find<Button>("Main/CloseBtn", true);
		_addButton.onClick.AddListener(AddSolider);
		_closeButton.onClick.AddListener(Close);
	}

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void OnCreate()
	{
		// The listener goes on the global Push event once, on create, and reads _planetInfo, which
		// OnShow must already have set.
		EventCenter.Instance.Push.AddListener((id, data) => 
		{
			if(IsShowing)
				if(id == 2018)
				{
					var planetId = int.Parse(data);
					if(planetId == _planetInfo.planet_id)
					{
						WorldNetwork.Inst.GetPlanetDetail(planetId, newPlanetInfo =>
						{
							if(newPlanetInfo != null)
								OnShow(newPlanetInfo);
						});
					}
				}
		});
	}

	
	public void OnShow(P_WorldUnitInfo info)
	{
		_planetInfo = info;
		_desc.text = Lang.Get("为{0}补充兵力", _planetInfo.planet_name2);
		_soliderNum.text = Lang.Get("当前兵力 <Color=#00ff00>{0}</Color>/{1}", GLobal.NumFormat(_planetInfo.nowleft), GLobal.NumFormat(_planetInfo.allleft));

		if(info.nowleft < info.allleft)
		{
			_costDesc.gameObject.SetActive(true);
			_addButton.gameObject.SetActive(true);
			// The cost is the missing amount capped at a tenth of the maximum, using integer
			// division. With allleft 5000, nowleft 4800 gives min(200, 500) = 200, and nowleft
			// 1000 gives min(4000, 500) = 500.
			var leftHp = _planetInfo.allleft - _planetInfo.nowleft;
			var needSoldierNum = _planetInfo.allleft / 10;
			var finalNeedSoldierNum = leftHp < needSoldierNum ? leftHp : needSoldierNum;
			// If the player's total soldiers cannot cover the cost, the button stays visible but
			// is disabled.
			if (Singleton<SoldierInfo>.Instance.GetAllSoldierNum() >= finalNeedSoldierNum)
			{
				_costDesc.text = Lang.Get("消耗:士兵X<Color=#00ff00>{0}</Color>", GLobal.NumFormat(finalNeedSoldierNum));
				_addButton.interactable = true;
			}
			else
			{
				_costDesc.text = Lang.Get("消耗:士兵X<Color=#ff0000>{0}</Color>", GLobal.NumFormat(finalNeedSoldierNum));
				_addButton.interactable = false;
			}
		}
		else
		{
			// At full troops both the cost line and the button are hidden.
			_addButton.gameObject.SetActive(false);
			_costDesc.gameObject.SetActive(false);
		}
	}

	private void AddSolider()
	{
		Rpc.SendWithTouchBlocking<P_None>("addSoliderToNpcBase", Json.ToJsonString(new object[]
		{
			_planetInfo.planet_id,
			User.Uid
		}), data =>
		{
			// The planet is refetched, then soldier info, then the dialog redraws, so the
			// affordability check uses the updated soldier count; a null planet reply skips all of
			// this.
			WorldNetwork.Inst.GetPlanetDetail(_planetInfo.planet_id, newPlanetInfo =>
			{
                if (newPlanetInfo != null)
                {
                    Singleton<SoldierInfo>.Instance.Refresh(() => 
                    {
                        OnShow(newPlanetInfo);
						EventCenter.Instance.AdditionalTroops.Broadcast();
                    });
                }

			});
		});
	}
}
