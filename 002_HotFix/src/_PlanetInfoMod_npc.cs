/*
 * Fills the NPC planet headline with level and name right away, then asks the server through the
 * isHomePlanet RPC whether this planet is a home planet. When the reply arrives it rewrites the
 * headline: RottenPlanet types get the corroded-name form, and other types get a home-planet
 * suffix when the reply is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlanetInfoMod_npc : _PlanetInfoMod_base {
	//headline
	[SerializeField] private Text _textNpcName;

	public override void InitUI(ObjectGroup ui)
	{
		base.InitUI(ui);
		_textNpcName = UI.Get<Text>("_textNpcName");
	}

	public override void RefreshInfoUI(P_WorldUnitInfo _planetInfo) {
		base.RefreshInfoUI(_planetInfo);
		//头部信息
		var name = Singleton<ServerLeagueList>.Instance.CheckLeagueExist(_planetInfo.cqr_uid) ? _planetInfo.League.name : _planetInfo.planet_name;
		// This is written before the RPC is sent, so the headline is filled while the reply is
		// still pending.
		_textNpcName.text = string.Format(Lang.Get("Lv.{0} {1}"), _planetInfo.land_lv, _planetInfo.planet_name2);
		
		Rpc.Send<int>("isHomePlanet", Json.ToJsonString(new {
			target_id = _planetInfo.planet_id,
		}), value => {
			PlanetType planetType = _planetInfo.GetNpcDetailType();
			if (planetType == PlanetType.RottenPlanet) {
				_textNpcName.text = Lang.Get("Lv.{0} 被腐蚀的{1}", _planetInfo.land_lv, _planetInfo.planet_name2);
			} else {
				_textNpcName.text = string.Format(Lang.Get("Lv.{0} {1}"), _planetInfo.land_lv, _planetInfo.planet_name2);
				if (value == 1) {
					_textNpcName.text += string.Format("({0})",Lang.Get("母星"));
				}
			}	
		});
	}
}
