/*
 * Shows a world boss on a planet: its name, coordinates, shortest sailing time, remaining troops,
 * skills and ship model, plus the player's activity action points. OnShow must run before the
 * challenge button is used, because that button reads the planet and boss stored by OnShow. Action
 * points are redrawn on their update event. The ship display opened in OnShow is shut down in
 * OnClose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2081GeminiBoss : Dialog
{
	Text _textBossName;
	Text _textPos;
	Text _textSailingTime;
	Text _textLeftHp;
	Slider _sliderLeftHp;
	Button _btnSelectSupportArm;
	Button _btnAddActActionPoint;
	Text _textActActionPoint;
	Button _btnChallenge;

	List<_CaptainSkillItem2> _listBossSkills;

	P_WorldUnitInfo _planetInfo;
	P_2081BossInfo _bossInfo;

	public override bool IsFullScreen()
	{
		return false;
	}

	public override bool NeedBlurBackground()
	{
		return false;
	}

	protected override void InitRef()
	{
		_textBossName = transform.Find<Text>("Main/Inf/_txtTarget");
		_textPos = transform.Find<Text>("Main/Inf/_txtPosition");
		_textSailingTime = transform.Find<Text>("Main/Inf/_txtTime");
		_textLeftHp = transform.Find<Text>("Main/TextLeftHp");
		_sliderLeftHp = transform.Find<Slider>("Main/Slider");
		_btnChallenge = transform.Find<Button>("Main/BtnChallenge");
		_btnAddActActionPoint = transform.Find<Button>("Main/BtnAddAAP");
		_btnSelectSupportArm = transform.Find<Button>("Main/BtnSelectSupportArm");
		_textActActionPoint = transform.Find<Text>("Main/BtnAddAAP/Text");

		// One skill slot is made for each child of SkillRoot. A boss with more skills than that
		// shows only the first ones.
		_listBossSkills = new List<_CaptainSkillItem2>();
		Transform trans = transform.Find("Main/SkillRoot");
		for (int i = 0, len = trans.childCount; i < len; ++i)
		{
			_listBossSkills.Add(new _CaptainSkillItem2(trans.GetChild(i), (sid, qua) =>
			{
				DialogManager.Show<_D_Top_CaptainSkillTip>().ShowBossSkill(sid, qua);
			}));
		}
	}
	protected override void OnCreate()
	{
		_btnAddActActionPoint.onClick.AddListener(() =>
		{
			DialogManager.Show<_D_Top_Act2081GetTili>().OnShow();
		});
		_btnSelectSupportArm.onClick.AddListener(() =>
		{
			DialogManager.Show<_D_Top_Select2081SupportArm>().OnShow();
		});
		_btnChallenge.onClick.AddListener(() =>
		{
			// When action points are below the attack cost, the get-points dialog opens instead of
			// the attack.
			if (ActInfo_2081.Instance.Info.act_tili < Cfg.Activity2081.ATK_BOSS_COST_TILI)
			{
				DialogManager.Show<_D_Top_Act2081GetTili>().OnShow();
				return;
			}

			// Starts the fleet action against the boss id and planet stored by OnShow.
			DialogManager.Show<_D_FleetAction_base>().OnShowAttackGeminiBoss(_planetInfo, _bossInfo.boss_id);
		});

		AddEvent(EventCenter.Instance.Act2081ActActionPointUpdate, UpdateActActionPoint);
	}

	public void OnShow(P_WorldUnitInfo planetInfo, P_2081BossInfo bossInfo)
	{
		_planetInfo = planetInfo;
		// _planetInfo is assigned first because SetReachTime, called next, reads its planet_id.
		UpdateActActionPoint();

		_textPos.text = string.Format(Lang.Get("坐标:{0}"), WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
		SetReachTime();

		_bossInfo = bossInfo;
		_textBossName.text = Cfg.WorldMonst.GetMonstName(_bossInfo.boss_id);
		_textLeftHp.text = Lang.Get("BOSS剩余兵力:<Color=#{2}>{0}</Color>/{1}", GLobal.NumFormat(_bossInfo.hp), GLobal.NumFormat(_bossInfo.hp_max), "ffff66");

		// Fills the bar with the hp fraction; for example hp 250 of hp_max 1000 gives 0.25.
		_sliderLeftHp.normalizedValue = (float)_bossInfo.hp / (float)_bossInfo.hp_max;

		List<P_MonstSkill> skills = Cfg.WorldMonst.GetMonstSkill(_bossInfo.boss_id);
		RefreshSkills(skills);

		// 显示舰船
		ShowShip(_bossInfo.boss_id);
	}

	void UpdateActActionPoint()
	{
		if (!IsShowing)
		{
			return;
		}

		// Shows current points in green against the configured maximum, for example 3/10.
		_textActActionPoint.text = string.Format("<color=#{2}>{0}</color>/{1}", ActInfo_2081.Instance.Info.act_tili, Cfg.Activity2081.MAX_ACT_TILI, "52d86b");
	}

	void RefreshSkills(List<P_MonstSkill> skills)
	{
		// Slots fill in order from the skill list, and unused slots are hidden. Four slots and two
		// skills show slots 0 and 1 and hide 2 and 3.
		for (int i = 0, len = _listBossSkills.Count; i < len; ++i)
		{
			_CaptainSkillItem2 item = _listBossSkills[i];
			if (skills.Count > i)
			{
				P_MonstSkill skillInfo = skills[i];
				item.gameObject.SetActive(true);
				item.RefresBossMode(skillInfo.sid, skillInfo.lv);
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
	}

	void ShowShip(int shipId)
	{
		// The ship is shown in auto-rotate-only display mode.
		_ShipDisplayControl.Instance.ShowShip(shipId, _ShipDisplayControl.DisplayMode.AutoRotateOnly);
	}

	protected override void OnClose()
	{
		// Pairs with ShowShip so the ship model does not stay on screen after the dialog closes.
		_ShipDisplayControl.Instance.CloseShipShow();
	}

	/// <summary>
	/// Picks the shortest travel time to the planet over the castle and each moon base that exists,
	/// counting only bases that CheckFleetCrossArea allows for this action. If no base qualifies
	/// the time stays 0.
	/// </summary>
	void SetReachTime()
	{
		int minTime = 0;
		for (int baseType = 0; baseType < GameRules.AllBaseType.Count; ++baseType)
		{
			BaseType type = GameRules.AllBaseType[baseType];
			if (type == BaseType.CASTLE || Singleton<MoonsInSpace>.Instance.CheckMoonExists(type))
			{
				int area = WorldPositionCul.GetAreaIndex(_planetInfo.planet_id);
				// isSelfArea is true when the planet is in the player's own area. The check below
				// also gets whether the base shares the planet's area.
				bool isSelfArea = (WorldPosition.GetPlayerAreaIndex() == area);
				// The castle uses the player's castle_id, and a moon uses its entry in MoonList.
				int baseIndex = type == BaseType.CASTLE ? Singleton<PlayerInfo>.Instance.Info.castle_id : Singleton<MoonsInSpace>.Instance.MoonList[type];
				int baseArea = WorldPositionCul.GetAreaIndex(baseIndex);
				if (WorldUtils.Inst.CheckFleetCrossArea(type, FLEET_ACTION_TYPE.GEMINI_BOSS, _planetInfo.planet_id, isSelfArea, baseArea == area, baseIndex))
				{
					int baseTime = WorldUtils.GetReachTime(baseIndex, _planetInfo.planet_id, _planetInfo.GetPlanetType());
					// A minTime of 0 means no time yet, so the first allowed base always sets it.
					// With the castle at 120 and a moon at 90 the result is 90.
					if (0 == minTime || baseTime < minTime)
					{
						minTime = baseTime;
					}
				}
			}
		}

		_textSailingTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("航行时间"), WorldUtils.CountTime(minTime));
	}
}
