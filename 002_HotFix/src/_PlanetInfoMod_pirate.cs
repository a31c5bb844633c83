/*
 * Shows a pirate planet's level and name headline and a status line, and colours both by whether
 * the player may attack it yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlanetInfoMod_pirate : _PlanetInfoMod_base {
	//headline
	private Text _txt_Name;

	//基础信息，海盗等级 and 状态
	private Text _txt_Statu;

	/// <summary>
	/// Index 0 is the normal name colour and index 1 is the locked-status colour.
	/// </summary>
	private Color[] _colors = new Color[] {
		new Color(1f, 204f / 255f, 0f),
		new Color(1f, 149f / 255f, 79f / 255f)
	};
	
	public override void InitUI(ObjectGroup ui)
	{
		base.InitUI(ui);
		_txt_Name = UI.Get<Text>("_txt_Name");
		_txt_Statu = UI.Get<Text>("_txt_Statu");
	}

	public override void RefreshInfoUI(P_WorldUnitInfo _planetInfo)
	{
		base.RefreshInfoUI(_planetInfo);
		_txt_Name.text = string.Format(Lang.Get("Lv.{0} {1}"), _planetInfo.land_lv, _planetInfo.planet_name2);
		int atk_auth_lv = WorldUtils.Inst.GetEnableAttackPritateLv();
		// A land_type of 201 whose level is above the highest attackable pirate level is locked.
		// For example, with atk_auth_lv 3 and land_lv 5 the name turns red and the status asks the
		// player to beat the Lv.3 pirate first; every other case shows the normal status.
		if (_planetInfo.land_type == 201 && _planetInfo.land_lv > atk_auth_lv) {
			_txt_Name.color = Color.red;
			_txt_Statu.color = _colors[1];
			_txt_Statu.text = Lang.Get("状态：") + string.Format(Lang.Get("请先击败Lv.{0}海盗"), atk_auth_lv);
		} else {
			_txt_Name.color = _colors[0];
			_txt_Statu.color = Color.white;
			_txt_Statu.text = Lang.Get("状态：") + Lang.Get("正常");
		}
	}
}
