/*
 * Copy-base planet page built on the player page. It adds attack, reinforce and defence-strength
 * widgets. Attacks are gated on commander level, protection and earlier wars against the same
 * base. It shows either attack or reinforce, depending on whether the base belongs to the player's
 * state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _PlnDlg_CopyBase : _PlanetPage_player {
	private Button 		_btnAtk;
	private Button		_btnCantAtk;
	private Button		_btnReinForce;

	private _PlnItemMod			_itemMod;
	private Text				_textDef;

	public override void Init(GameObject obj, _D_Top_Star a) {
		base.Init(obj, a);
		_btnAtk = UI.Get<Button>("_btnAtk");
		_btnCantAtk = UI.Get<Button>("_btnCantAtk");
		_btnReinForce = UI.Get<Button>("_btnHelpDefence");
		_textDef = UI.Get<Text>("_text_Def");
		
		_itemMod = UI.GetGO("_itemMod").AddBehaviour<_PlnItemMod>();
		_itemMod.Init(5);
	}

	private void OpenAttackPlayerDialog() {
		DialogManager.Show<_D_CreateAttackPlayer>().OnShow(GetPlanetInfo());
		Close();
	}
	
	private void AtkPlayer() {
		// An attack needs commander level 30 and no active long protection; both are checked in
		// that order before any server request.
		if (Uinfo.Instance.Player.Info.ulevel < 30) {
			Alert.Ok(string.Format(Lang.Get("指挥官不足{0}级，无法发起基地战"), 30));
			return;
		}
		if (GetPlanetInfo().longProtectTime > TimeManager.ServerTimestamp) {
			Alert.Ok(Lang.Get("目标处于保护状态"));
			return;
		}
		//检查是否已攻击过该玩家
		WorldWar.GetPlanetWarInfoBase(GetPlanetInfo().planet_id, data => {
			for (int i = data.Count, j = 0; j < i; j++) {
				if (data[j].uid == User.Uid) {
					Alert.Ok(Lang.Get("无法对同一玩家重复发起基地战"));
					return;
				}
			}
			OpenAttackPlayerDialog();	
		}, OpenAttackPlayerDialog);
	
	}

	private void Support() {
		DialogManager.Show<_D_Reinforce>().OnShow(GetPlanetInfo());
		Close();
	}

	public override void SetButtonClick () {
		base.SetButtonClick();

		_btnAtk.onClick.AddListener(AtkPlayer);
		_btnReinForce.onClick.SetListener(Support);
	}

	public override void SetFunction() {
		// The base call switches the page to the detail view.
		base.SetFunction();
		_itemMod.ShowProduction("");
		WorldUtils.SetAtkButtonSprite(_btnAtk, Singleton<WorldFleetInfo>.Instance.CheckFleetFree());
		_btnCantAtk.gameObject.SetActive(false);

		var planetInfo = GetPlanetInfo();
		_textDef.gameObject.SetActive(false);
		// Defence strength appears only when npc_status is nonzero. Current below total is shown
		// orange, for example 500/800, while a full force is shown green.
		if (planetInfo.npc_status != 0) {
			_textDef.gameObject.SetActive(true);
			if (planetInfo.nowleft < planetInfo.allleft) {
				_textDef.text = string.Format("{0} <Color=#ff6600ff>{1}</Color>/{2}", Lang.Get("兵力"), GLobal.NumFormat(planetInfo.nowleft),
					GLobal.NumFormat(planetInfo.allleft));
			} else {
				_textDef.text = string.Format("{0} <Color=#00FF33FF>{1}</Color>/{2}", Lang.Get("兵力"), GLobal.NumFormat(planetInfo.nowleft),
					GLobal.NumFormat(planetInfo.allleft));
			}
		}
		// Exactly one of attack or reinforce is shown, split on whether the planet's state equals
		// the player's state.
		_btnAtk.gameObject.SetActive(GetPlanetInfo().state != Singleton<PlayerInfo>.Instance.Info.ustate);
		_btnReinForce.gameObject.SetActive(GetPlanetInfo().state == Singleton<PlayerInfo>.Instance.Info.ustate);
		_btnCollection.gameObject.SetActive(false);
	}
}
