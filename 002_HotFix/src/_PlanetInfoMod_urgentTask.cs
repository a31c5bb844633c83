/*
 * Fills an urgent-task monster's headline with its level and name after the base refresh; InitUI
 * must run before RefreshInfoUI so the text is bound.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlanetInfoMod_urgentTask : _PlanetInfoMod_base {
	//等级&名字
	private Text _txt_Name;


	public override void InitUI(ObjectGroup ui)
	{
		base.InitUI(ui);
		_txt_Name = UI.Get<Text>("_txt_Name");
	}

	public override void RefreshInfoUI(P_WorldUnitInfo _planetInfo)
	{
		base.RefreshInfoUI(_planetInfo);
		_txt_Name.text = string.Format(Lang.Get("Lv.{0} {1}"), _planetInfo.land_lv, _planetInfo.planet_name2);
	}

}
