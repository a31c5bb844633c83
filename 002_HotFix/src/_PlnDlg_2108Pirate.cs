/*
 * Page for activity-2108 pirates, legend pirates and bosses. SetFunction sets the soldier count
 * and the attack-button label by planet type and fills the item module. The attack handler sends
 * each type to its own battle flow.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlnDlg_2108Pirate : _PlanetPage {
	private Button 				_btnAtk;

	private _PlnItemMod			_itemMod;
	private Text				_txtSoldier;

	public override void Init(GameObject obj, _D_Top_Star a) {
		base.Init(obj, a);

		_btnAtk = UI.Get<Button>("_btnAtk");
		_txtSoldier = UI.Get<ObjectGroup>("_infoMod").Get<Text>("_txt_Soldier");
		
		_itemMod = UI.GetGO("_itemMod").AddBehaviour<_PlnItemMod>();
		_itemMod.Init(5);
		
		var btnQuit = UI.Get<Button>("_btnQuit");
		btnQuit.onClick.AddListener(() => {
			Close();
		});
	}
	
	public override void SetFunction() {
		//产物
		_itemMod.ShowProduction("");
		//兵力
		_txtSoldier.text = string.Format(Lang.Get("兵力：{0}"), "unknow");
		var data = GetPlanetInfo();
		var btnText= _btnAtk.gameObject.GetComponentInChildren<Text>();
		// Only legend pirates show a soldier count; other types hide it and label the button
		// attack.
		if (data.GetPlanetType() == PlanetType.Act2108LegendPirate) {
			_txtSoldier.gameObject.SetActive(true);
			_txtSoldier.text = string.Format(Lang.Get("兵力：{0}"), GetPlanetInfo().soldier_count);
			// For legend pirates, the label is join when CheckAtkLeague matches the planet's
			// atk_league against the player's state, and declare war otherwise.
			if (WorldUtils.CheckAtkLeague(GetPlanetInfo().atk_league, Uinfo.Instance.Player.Info.ustate)) {
				btnText.text = Lang.Get("参战");
			} else {
				btnText.text = Lang.Get("宣战");
			}
		} else {
			_txtSoldier.gameObject.SetActive(false);
			btnText.text = Lang.Get("进攻");
		}

		

		//产物
		_itemMod.ShowProduction(GetPlanetInfo().drop, 2108);

		ShowDetail(true);

		string str;
		// Bosses use a fixed production string. Other types join the config beacons and reward:
		// beacons "a" with reward "b" give "a,b", empty beacons give just "b", and an empty reward
		// leaves the beacons alone.
		if (data.GetPlanetType() == PlanetType.Act2108Boss) {
			str = "70083|1,70084|1,70085|1";
		} else {
			var monsterData = Cfg.Activity2108.GetMonsterData(data.land_type, data.land_lv, ActInfo_2108.Instance.MapStep);
			str = monsterData.get_beacons;
			if (!string.IsNullOrEmpty(str) && !string.IsNullOrEmpty(monsterData.get_reward)) {
				str += "," + monsterData.get_reward;
			} else if (!string.IsNullOrEmpty(monsterData.get_reward)) {
				str = monsterData.get_reward;
			}				
		}
		_itemMod.ShowProduction(str, 2108);
	}

	public override void SetButtonClick() {
		base.SetButtonClick();
		_btnAtk.onClick.AddListener(() => {
			var planetType = GetPlanetInfo().GetPlanetType();
			if (planetType == PlanetType.Act2108LegendPirate) {
				// Legend pirates go through a join-or-create flow that gets Close as a callback
				// instead of closing right away.
				WorldWar.Inst.TryJoin2108LegendBattleOrCreateOne(GetPlanetInfo(), Close);
			} else if (planetType == PlanetType.Act2108Boss) {
				DialogManager.Show<_D_FleetAction_base>().OnShow2108Boss(GetPlanetInfo());
				Close();
			} else {
				DialogManager.Show<_D_FleetAction_base>().OnShow2108Pirate(GetPlanetInfo());
				Close();
			}
		});
	}
}
