/*
 * Shows a player planet's headline plus star-destroyer lock info. RefreshInfoUI clears the weapon
 * texts and looks up a star destroyer aimed at this planet. If that lock has a positive end_ts, it
 * is kept in _endTs for the per-second countdown drawn by UpdateTime, and the other planet's
 * details are fetched to name it. InitUI must run first, because it subscribes UpdateTime to the
 * second tick and captures the default countdown colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlanetInfoMod_player : _PlanetInfoMod_base {
	//headline
	private Text _textPlayerName;

	//歼星炮信息
	private Text _txt_SpecialWeapon;
	private Text _txt_SpecialWeapon2;
	private int _endTs;
	private Color _txt_SpecialWeapon2Color;

	public override void InitUI(ObjectGroup ui)
	{
		base.InitUI(ui);
		_textPlayerName = UI.Get<Text>("_textPlayerName");
		_txt_SpecialWeapon = UI.Get<Text>("_txt_SpecialWeapon");
		_txt_SpecialWeapon2 = UI.Get<Text>("_txt_SpecialWeapon2");
		// This colour is kept so the countdown can be restored to it after it has been turned
		// green on the attacker side.
		_txt_SpecialWeapon2Color = _txt_SpecialWeapon2.color;
		TimeManager.Instance.TimePassSecond += UpdateTime;
	}


	public override void RefreshInfoUI(P_WorldUnitInfo _planetInfo) {
		base.RefreshInfoUI(_planetInfo);

		_textPlayerName.text = string.Format(Lang.Get("Lv.{0} {1}"), _planetInfo.land_lv, _planetInfo.planet_name2);


		JDDebug.Dump(_planetInfo, "RefreshInfoUI");
		//歼星炮信息
		_endTs = 0;
		_txt_SpecialWeapon.text = "";
		_txt_SpecialWeapon2.text = "";

		P_checkStarDestroyer starDestroyer = WorldInfo.Inst.LookupStarDestroyerByTarget( _planetInfo.planet_id );
		if (starDestroyer != null
		    && starDestroyer.end_ts > 0) {
			_endTs = starDestroyer.end_ts;
			// Called at once so the countdown appears without waiting for the next tick.
			UpdateTime(TimeManager.ServerTimestamp);
			// When this planet is the defender, the attacker is named and the countdown keeps its
			// default colour. Otherwise this planet is the attacker, so the countdown turns green
			// and the defender is named.
			if (_planetInfo.planet_id == starDestroyer.def_castle_id) {
				_txt_SpecialWeapon2.color = _txt_SpecialWeapon2Color;
				WorldNetwork.Inst.GetPlanetDetail(starDestroyer.atk_castle_id, atkData => {
					_txt_SpecialWeapon.text = string.Format(Lang.Get("已被歼星炮锁定：{0}"), atkData.GetPlanetLvName());					
				});
			} else {
				_txt_SpecialWeapon2.color = Color.green;
				WorldNetwork.Inst.GetPlanetDetail(starDestroyer.def_castle_id, defData => {
					_txt_SpecialWeapon.text = string.Format(Lang.Get("歼星炮锁定目标：{0}"), defData.GetPlanetLvName());
				});
			}
		}
	}

	public void UpdateTime(long serverTime) {
		// Ticks are ignored while the panel is hidden or while no lock is active.
		if (UI.gameObject.activeSelf && _endTs > 0) {
			_txt_SpecialWeapon2.text = string.Format(Lang.Get("攻击倒计时：{0}"), WorldUtils.getLastTime_shortCut(_endTs));
		}
	}
}
