/*
 * Page for an activity-2108 obsolete base or module pack. Init binds the attack and quit buttons,
 * an item module, a state flag and two info texts, and subscribes UpdateOpenTime to the per-second
 * tick. SetFunction lays out the buttons by whether the base belongs to the player's state and
 * shows production from the activity config. It then requests the base info asynchronously; the
 * reply stores end_ts and discus_name, which UpdateOpenTime reads each second to show the
 * remaining open or occupation time.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PlnDlg_2108Obsolete : _PlanetPage {
	private Button 				_btnAtk;
	private JDText				_textBtnAtk;
	private Button				_btnQuit;

	private _PlnItemMod			_itemMod;
	private JDText				_textLeftOpenTime;
	private JDText				_textOccupyName;
	private _StateFlag			_state;

	private int					_endTs;
	private string 				_discusName;

	public override void Init(GameObject obj, _D_Top_Star a) {
		base.Init(obj, a);

		_btnAtk = UI.Get<Button>("_btnAtk");
		_textBtnAtk = _btnAtk.transform.Find<JDText>("Text", true);
		
		_itemMod = UI.GetGO("_itemMod").AddBehaviour<_PlnItemMod>();
		_itemMod.Init(5);
		_state = new _StateFlag(obj.transform.Find<RectTransform>("_infoMod/_imgState", true));
		
		_btnQuit = UI.Get<Button>("_btnQuit");
		_btnQuit.onClick.AddListener(() => {
			Close();
		});
		_textLeftOpenTime = obj.transform.Find<JDText>("_infoMod/_txtLeftTime", true);
		_textOccupyName = obj.transform.Find<JDText>("_infoMod/_txtOccupy", true);
		
		TimeManager.Instance.TimePassSecond += UpdateOpenTime;
	}

	private void UpdateOpenTime(long t) {
		// Nothing is written outside the activity's duration or when the text object was not
		// found.
		if (!Singleton<ActivityManager>.Instance.IsActDuration(2108) || _textLeftOpenTime == null) {
			return;
		}
		// An empty occupier name shows remaining open time, while a named occupier shows remaining
		// occupation time; with no end timestamp the text is cleared.
		if (string.IsNullOrEmpty(_discusName)) {
			_textLeftOpenTime.text = _endTs > 0
				? Lang.Get("剩余开放时间: {0}", GLobal.TimeFormat(_endTs - TimeManager.ServerTimestamp))
				: string.Empty;
		} else {
			_textLeftOpenTime.text = _endTs > 0
				? Lang.Get("剩余占领时间: {0}", GLobal.TimeFormat(_endTs - TimeManager.ServerTimestamp))
				: string.Empty;
		}
	}

	public override void SetFunction() {
		//产物
		_itemMod.ShowProduction("");
		//状态
		_state.SetState(GetPlanetInfo().state,false);

		// For a base in the player's own state, attack is hidden and quit is centred. Otherwise
		// attack is shown (labelled recycle for module packs) and quit moves to the left slot of
		// the double-button layout.
		if (GetPlanetInfo().state == Singleton<PlayerInfo>.Instance.Info.ustate) {
			_btnAtk.gameObject.SetActive(false);
			_btnQuit.transform.localPosition = Vector3.zero;
		} else {
			_btnAtk.gameObject.SetActive(true);
			_textBtnAtk.text = GetPlanetInfo().GetPlanetType() == PlanetType.Act2108ModulePack
				? Lang.Get("回收"): Lang.Get("进攻");
			_btnQuit.transform.localPosition = new Vector3(-84, 0f, 0f);
		}
		ShowDetail(true);
		// The attack sprite reflects whether a fleet is free and whether the long protection has
		// expired.
		WorldUtils.SetAtkButtonSprite(_btnAtk, Singleton<WorldFleetInfo>.Instance.CheckFleetFree()
			&& GetPlanetInfo().longProtectTime <= TimeManager.ServerTimestamp);
		
		var planetInfo = GetPlanetInfo();
		if (planetInfo.GetPlanetType() != PlanetType.Act2108ModulePack) {
			var monsterData = Cfg.Activity2108.GetMonsterData(planetInfo.land_type, planetInfo.land_lv, ActInfo_2108.Instance.MapStep);
			// Beacons and reward are joined with a comma only when a reward exists; for example,
			// beacons "a" and an empty reward give just "a".
			string str = monsterData.get_beacons + (string.IsNullOrEmpty(monsterData.get_reward) ? string.Empty : ("," + monsterData.get_reward));
			
			_itemMod.ShowProduction(str, 2108);
		}
		//解锁信息
		_textLeftOpenTime.gameObject.SetActive(false);
		_textOccupyName.gameObject.SetActive(false);
		var info = (ActInfo_2108) Singleton<ActivityManager>.Instance.GetActivityInfo(2108);
		if (info != null) {
			info.GetObsoleteBaseInfo(GetPlanetInfo().planet_id, data => {
				// Returns without touching the widgets if the page object is gone when the reply
				// arrives.
				if (gameObject == null) {
					return;
				}
				_textLeftOpenTime.gameObject.SetActive(true);
				_textOccupyName.gameObject.SetActive(true);
				_endTs = data.end_ts;
				_discusName = data.discus_name;
				// Refreshes at once instead of waiting for the next tick; UpdateOpenTime ignores
				// its argument.
				UpdateOpenTime(0);
				if (GetPlanetInfo().GetPlanetType() == PlanetType.Act2108ModulePack) {
					// An empty discus_name is shown as pirate, both for the drop owner and for the
					// occupier.
					_textOccupyName.text = Lang.Get("当前掉落: {0}", string.IsNullOrEmpty(data.discus_name) ? Lang.Get("海盗") : data.discus_name);
				} else {
					_textOccupyName.text = Lang.Get("当前占领: {0}", string.IsNullOrEmpty(data.discus_name) ? Lang.Get("海盗") : data.discus_name);
				}
				if (planetInfo.GetPlanetType() == PlanetType.Act2108ModulePack) {
					// For module packs, the production shown is the reply's reward, which replaces
					// the empty production set earlier.
					_itemMod.ShowProduction(data.get_reward, 2108);
				}
			});
		}
	}

	public override void SetButtonClick() {
		base.SetButtonClick();
		_btnAtk.onClick.AddListener(() => {
			DialogManager.Show<_D_FleetAction_base>().OnShowAttackObsoleteBase(GetPlanetInfo());
			Close();
		});
	}
}
