/*
 * Shows one resource-mine planet in a non-fullscreen dialog and lets the player occupy it, attack
 * its holder or give it up. OnShow fills placeholder text and hides the optional parts, then
 * requests the mine's harvest info; that callback fills in the real values and picks which action
 * buttons are visible. RefreshMineShipItems rebuilds the mining-ship list and picks a selection,
 * and DoSelectMineShip focuses that ship and enables the action buttons once the protection
 * timestamp has passed. Update ticks once a second to refresh countdowns. Ship events and push
 * 2018 re-run the refresh while the dialog is showing.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class _D_Top_AtkMine : Dialog
{
	Text _textMineName;
	Text _textOwnerName;
	Text _textStore;
	Text _textCollectTime;
	Text _textReachTime;
	Text _textInProtect;
	Text _textProtectTime;
	JDText _textPos;
	JDText _textBtnAtk;

	Image _imgIcon;
	_StateFlag _imgState;
	Image _inAct2040;
	Button _btnAtk;
	Button _btnOccupy;
	Button _btnGiveUp;
	Button _btnCancel;
	Button _btnCantAtk;

	/// <summary>
	/// Created the first time the player's own working ship is shown, then reused by every later
	/// OnShow.
	/// </summary>
	_ExploreShipSelectItem _workingItem;

	Transform _itemContent;
	Transform _itemWorkingShip;

	GameObject _mainRoot;

	P_WorldUnitInfo _planetInfo;
	/// <summary>
	/// Filled by the asynchronous harvest reply, so it can lag behind _planetInfo. DoAttack and
	/// CallResBack do nothing while either is null.
	/// </summary>
	P_ResHarvest _resInfo;
	P_ExploreShip _selectMineShip;
	/// <summary>
	/// Stays null unless activity 2040 was enabled when OnShow ran; Update checks it before reading
	/// LeftTime.
	/// </summary>
	ActInfo_2040 _actInfo2040;
	/// <summary>
	/// Text shown by the can't-attack button; only assigned in the activity 2040 branch of the
	/// harvest callback.
	/// </summary>
	string _alertDesc;

	/// <summary>
	/// Server timestamp until which the mine cannot be attacked; every button check compares it
	/// with TimeManager.ServerTimestamp.
	/// </summary>
	long _protectTs;

	/// <summary>
	/// True once DoSelectMineShip has focused a ship; UpdateDjprotectTime uses it to re-enable the
	/// buttons when protection ends.
	/// </summary>
	bool _isSelectShipItem;

	ListView _shipList;

	protected override void InitRef()
	{
		_mainRoot = transform.Find("MainRoot").gameObject;
		_textMineName = transform.Find<Text>("MainRoot/_infoMod/_textName");
		_textOwnerName = transform.Find<Text>("MainRoot/_infoMod/_txt_playerName");
		_textStore = transform.Find<Text>("MainRoot/_infoMod/_text_res_left");
		_textCollectTime = transform.Find<Text>("MainRoot/_infoMod/_txt_ResTime");
		_textReachTime = transform.Find<Text>("MainRoot/_infoMod/_txtReachTime");
		_textInProtect = transform.Find<Text>("MainRoot/_mod_Detail/_textInProtect");
		_textProtectTime = transform.Find<Text>("MainRoot/_infoMod/_text_protectTs");
		_textPos = transform.Find<JDText>("MainRoot/_infoMod/_txtPos");
		_textBtnAtk = transform.Find<JDText>("MainRoot/_mod_Detail/ButtonList/_btnAttack/Text");

		_imgIcon = transform.Find<Image>("MainRoot/_infoMod/IconBack/Icon");
		_imgState = new _StateFlag(transform.Find<RectTransform>("MainRoot/_infoMod/_imgState"));
		_inAct2040 = transform.Find<Image>("MainRoot/_infoMod/_iconProtect");
		_btnAtk = transform.Find<Button>("MainRoot/_mod_Detail/ButtonList/_btnAttack");
		_btnOccupy = transform.Find<Button>("MainRoot/_mod_Detail/ButtonList/_btnHarvest");
		_btnGiveUp = transform.Find<Button>("MainRoot/_mod_Detail/ButtonList/_btnCallBack");
		_btnCancel = transform.Find<Button>("MainRoot/_mod_Detail/ButtonList/_btnCancel");
		_btnCantAtk = transform.Find<Button>("MainRoot/_mod_Detail/ButtonList/_btnCantAtk");

		_itemContent = transform.Find("MainRoot/_mod_Detail/Scroll View/Viewport/Airship");
		_itemWorkingShip = transform.Find("MainRoot/_mod_Detail/WorkingShip");

		// Every item in this list is an _ExploreShipSelectItem, which the casts in
		// DoSelectMineShip and UpdateShipItemTime rely on.
		_shipList = ListView.Create<_ExploreShipSelectItem>(transform.Find("MainRoot/_mod_Detail/Scroll View"));

	}

	public override bool IsFullScreen()
	{
		return false;
	}

	public override bool NeedBlurBackground()
	{
		return false;
	}

	protected override void OnCreate()
	{
		_btnCantAtk.onClick.AddListener(() => {
			Alert.Ok(_alertDesc);
		});
		// Occupy and attack run the same handler; the harvest callback in OnShow decides which of
		// the two is visible.
		_btnOccupy.onClick.AddListener(DoAttack);
		_btnAtk.onClick.AddListener(DoAttack);
		_btnGiveUp.onClick.AddListener(CallResBack);
		_btnCancel.onClick.AddListener(Close);
		AddEvent(EventCenter.Instance.RefreshExploreShipStatus, () =>
		{
			if (IsShowing)
			{
				RefreshMineShipItems();
			}
		});
		AddEvent(EventCenter.Instance.ExplDispatchChange, () =>
		{
			if (IsShowing)
			{
				RefreshMineShipItems();
			}
		});
		// Push 2018 carries a planet id as text. When it matches the shown planet, fresh details
		// are fetched: the dialog re-shows if the planet type is unchanged and closes otherwise.
		AddPushEvent(2018, (int opcode, string data) =>
		{
			if (!IsShowing) { return; }
			if (_planetInfo == null) { return; }
			
			int planetId = int.Parse(data);
			
			if (planetId == _planetInfo.planet_id) {
				WorldNetwork.Inst.GetPlanetDetail(planetId, (newPlanetInfo) => {
					if (newPlanetInfo != null && newPlanetInfo.GetPlanetType() == _planetInfo.GetPlanetType()) {
						OnShow(newPlanetInfo);
					} else {
						this.Close();
					}
				}); 
				
			}
			
		});
		AddEvent(EventCenter.Instance.UpdateSoldierNum, () => {

			if (!IsShowing) {
				return;
			}
			RefreshMineShipItems();
		});

		// Called once here because it only installs the hyperlink callback on the coordinate text.
		SetCoordToTalk();
	}

	/// <summary>
	/// Resets the optional parts before the harvest reply decides which of them to show.
	/// </summary>
	void HideView()
	{
		_itemContent.gameObject.SetActive(false);
		_itemWorkingShip.gameObject.SetActive(false);
		_btnCantAtk.gameObject.SetActive(false);
		_textInProtect.gameObject.SetActive(false);
		_inAct2040.gameObject.SetActive(false);
	}

	public void OnShow(P_WorldUnitInfo getPlanetInfo)
	{
		_shipList.ScrollRect.verticalNormalizedPosition = 1f;
		// Starts from the planet's own protection end; the activity 2040 branch below can only
		// push it later.
		_protectTs = getPlanetInfo.longProtectTime;
		_selectMineShip = null;
		if (!ExploreShipsInfo.Instance.CheckMineOpen())
		{
			_mainRoot.SetActive(false);
			Close();
			return;
		}
		_mainRoot.SetActive(true);
		_actInfo2040 = null;
		if (ActivityManager.Instance.IsActivityEnable(2040))
		{
			_actInfo2040 = (ActInfo_2040)ActivityManager.Instance.GetActivityInfo(2040);
			if (_actInfo2040.CheckMineInAction(getPlanetInfo.planet_id) && getPlanetInfo.cqr_uid > 0)
			{
				// Occupied mines in the activity are protected until the activity ends if that is
				// later. Example: protect 1000, server 900, LeftTime 300 gives 1200 > 1000, so
				// _protectTs becomes 1200.
				if (_actInfo2040.LeftTime + TimeManager.ServerTimestamp > _protectTs)
				{
					_protectTs = _actInfo2040.LeftTime + TimeManager.ServerTimestamp;
				}
				_inAct2040.gameObject.SetActive(true);
			}
			else
			{
				_inAct2040.gameObject.SetActive(false);
			}
		}
		_planetInfo = getPlanetInfo;

		UpdateDjprotectTime();
		_textMineName.text = getPlanetInfo.GetPlanetLvName();
		_textOwnerName.text = string.Format(Lang.Get("所属: {0}"), Lang.Get("暂无"));
		_textStore.text = string.Format(Lang.Get("储量: <Color=#00ff33ff>{0}</Color>/{1}"), "--", "--");
		_textCollectTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("开采时间"), "--");
		_textReachTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("航行时间"), WorldUtils.CountTime(WorldUtils.Inst.GetReachTimeFromBase(getPlanetInfo.planet_id, getPlanetInfo.GetPlanetType())));

		_imgState.SetState(getPlanetInfo.league_id);
		_imgIcon.sprite = Cfg.Item.GetItemIcon(WorldUtils.GetResPlanetType(getPlanetInfo.land_type));
		_textPos.text = string.Format(Lang.Get("坐标: {0}"), WorldPositionCul.PlanetId_to_WorldPos_String(_planetInfo.planet_id));
		

		HideView();
		// If the reply is null, the placeholder texts set above remain and no button visibility is
		// chosen.
		ExploreShipsInfo.Instance.GetMineResInfo(getPlanetInfo.planet_id, (P_ResHarvest res) =>
		{
			_resInfo = res;
			JDDebug.Dump(_resInfo, "resInfo");
			if (_resInfo == null) { return; }
			_textStore.text = string.Format(Lang.Get("储量：<Color=#00ff33ff>{0}</Color>/{1}"), res.res_count, res.max_count);
			_textCollectTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("开采时间"), WorldUtils.CountTime_HMS(_resInfo.ts_left));
			

			_itemContent.gameObject.SetActive(true);
			_itemWorkingShip.gameObject.SetActive(false);
			// cqr_uid > 0 means someone holds the mine. The holder sees give-up and their working
			// ship, another player sees attack, and an empty mine shows occupy.
			if (getPlanetInfo.cqr_uid > 0)
			{
				_textOwnerName.text = string.Format(Lang.Get("所属: {0}"), getPlanetInfo.in_res_uname);

				if (getPlanetInfo.cqr_uid == User.Uid)
				{
					_btnGiveUp.gameObject.SetActive(true);
					_btnAtk.gameObject.SetActive(false);
					_btnOccupy.gameObject.SetActive(false);

					// ship_ids must hold a single integer here, since int.Parse throws on anything
					// else.
					int ship_id = int.Parse(_resInfo.ship_ids);
					_itemContent.gameObject.SetActive(false);
					_itemWorkingShip.gameObject.SetActive(true);

					P_ExploreShip shipInfo = ExploreShipsInfo.Instance.FindMineShip(ship_id);
					if (_workingItem == null)
					{
						_workingItem = _itemWorkingShip.gameObject.AddBehaviour<_ExploreShipSelectItem>();
						_workingItem.OnCreate();
					}

					_workingItem.Init(shipInfo);




				}
				else
				{
					_btnGiveUp.gameObject.SetActive(false);
					_btnAtk.gameObject.SetActive(true);
					_btnOccupy.gameObject.SetActive(false);
				}
			}
			else
			{
				_btnGiveUp.gameObject.SetActive(false);
				_btnAtk.gameObject.SetActive(false);
				_btnOccupy.gameObject.SetActive(true);
			}


			// During activity 2040, on a protected mine the player doesn't hold, the ship list
			// stays only when in_protect equals the player's ustate. Otherwise the can't-attack
			// button and protection countdown replace it.
			if (ActivityManager.Instance.IsActivityEnable(2040) && getPlanetInfo.cqr_uid != User.Uid && _resInfo.in_protect > 0)
			{
				_btnCantAtk.gameObject.SetActive(_resInfo.in_protect != Uinfo.Instance.Player.Info.ustate);
				_itemContent.gameObject.SetActive(_resInfo.in_protect == Uinfo.Instance.Player.Info.ustate);
				_textInProtect.gameObject.SetActive(_resInfo.in_protect != Uinfo.Instance.Player.Info.ustate);
				UpdateProtectTs((int)_actInfo2040.LeftTime);
				_imgState.SetState(_resInfo.in_protect);
				_alertDesc = Lang.Get("<采集保护>活动中\n无法占领敌国区域内的资源矿");
			}
		});

		// Runs again after the request so the status text reflects _resInfo if the reply arrived
		// synchronously.
		UpdateDjprotectTime();
		// needReSelect drops any earlier choice and lets the rebuild pick a default ship.
		RefreshMineShipItems(true);
	}

	private void RefreshMineShipItems(bool needReSelect = false)
	{
		// The selection flag and both buttons are cleared first; only DoSelectMineShip with a
		// non-null ship turns them back on.
		_isSelectShipItem = false;
		_btnOccupy.interactable = _isSelectShipItem && _protectTs < TimeManager.ServerTimestamp;
		_btnAtk.interactable = _btnOccupy.interactable;
		// 重新确认 _selectMineShip
		if (!needReSelect && _selectMineShip != null)
		{
			// A kept selection survives only while it still has a valid id and is Free.
			if (_selectMineShip.ship_id <= 0 || _selectMineShip.status != ExploreShipState.Free)
			{
				_selectMineShip = null;
			}
		}
		else
		{
			_selectMineShip = null;
		}

		// Pooled copy so sorting doesn't reorder ExploreShipsInfo.MineSlots; it is released at the
		// end.
		List<P_ExploreShip> list = ListPool<P_ExploreShip>.Get();
		List <P_ExploreShip> mineShips = ExploreShipsInfo.Instance.MineSlots;
		for (int i = 0, len = mineShips.Count; i < len; ++i)
		{
			list.Add(mineShips[i]);
		}
		list.Sort((P_ExploreShip a, P_ExploreShip b) => {
			return ShipPriority(a) - ShipPriority(b);
		});
		_shipList.Clear();
		// One row per slot up to MaxExploreSlotCount; slots past the owned ships become numbered
		// locks. Example: 4 slots and 2 ships give two ship rows plus locks 3 and 4.
		for (int i = 0, len = ExploreShipsInfo.Instance.MaxExploreSlotCount; i < len; ++i)
		{
			P_ExploreShip data = i < list.Count ? list[i] : null;
			if (i < list.Count)
			{
				_shipList.AddItem<_ExploreShipSelectItem>().Init(list[i], SelectMineShip);
			}
			else
			{
				_shipList.AddItem<_ExploreShipSelectItem>().InitLock(i + 1);
			}

			if (data != null && data.ship_id != 0)
			{
				P_ShipInfo planeInfo = Uinfo.Instance.ShipYard.FindShip(data.ship_id);
				// On a fresh selection, the first Free ship in sorted order with full hp becomes
				// the default.
				if (needReSelect && _selectMineShip == null && data.ship_id > 0 && data.status == ExploreShipState.Free && planeInfo.hp >= planeInfo.hp_max)
				{
					_selectMineShip = data;
				}
			}
		}
		ListPool<P_ExploreShip>.Release(list);


		// Applies the result without healing so focus and buttons match _selectMineShip, including
		// clearing focus when it is null.
		SelectMineShip(_selectMineShip, false);
		UpdateShipItemTime();
	}

	/// <summary>
	/// Sort key, ascending: Free 1, Collecting 2, Flying 3, Repairing 4. Any other status falls
	/// back to the ship's index_pos.
	/// </summary>
	int ShipPriority(P_ExploreShip a)
	{
		if (a.status == ExploreShipState.Free)
		{
			return 1;
		}
		else if (a.status == ExploreShipState.Collecting)
		{
			return 2;
		}
		else if (a.status == ExploreShipState.Flying ||
				a.status == ExploreShipState.Collecting)
		{
			return 3;
		}
		else if (a.status == ExploreShipState.Repairing)
		{
			return 4;
		}
		else
		{
			return a.index_pos;
		}
	}

	/// <summary>
	/// Also the click callback of each list row. With tryHeal, soldiers are refilled first and the
	/// ship is focused only on success. On failure the message shows if any soldiers exist;
	/// otherwise a jump dialog offers recruiting.
	/// </summary>
	void SelectMineShip(P_ExploreShip mineShip, bool tryHeal)
	{
		
		if (!tryHeal)
		{
			DoSelectMineShip(mineShip);
			return;
		}
		ShipYardInfo.Instance.RecoverSoldier(mineShip.ship_id, () =>
		{
			DoSelectMineShip(mineShip);
		}, (string msg) =>
		{
			if (SoldierInfo.Instance.GetAllSoldierNum() > 0)
			{
				Alert.Ok(msg);
			}
			else
			{
				DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier, 0, null, BaseType.MainBase, Lang.Get("兵力不满，战舰无法进行资源采集作业\n请前往募兵"));
			}
		});
	}

	void DoSelectMineShip(P_ExploreShip mineShip)
	{
		// Only the ship row whose info is the same object as mineShip gets refreshed and focused;
		// all other rows lose focus.
		List<ListItem> items = _shipList._listItems;
		_selectMineShip = mineShip;

		if (mineShip == null)
		{
			for (int i = 0, len = items.Count; i < len; ++i)
			{
				(items[i] as _ExploreShipSelectItem).SetFocus(false);
			}
			return;
		}


		_isSelectShipItem = true;
		_btnOccupy.interactable = _isSelectShipItem && _protectTs < TimeManager.ServerTimestamp;
		_btnAtk.interactable = _btnOccupy.interactable;
		for (int i = 0, len = items.Count; i < len; ++i)
		{
			_ExploreShipSelectItem item = items[i] as _ExploreShipSelectItem;
			if (item.GetMineShipInfo() == mineShip)
			{
				item.Refresh();
				item.SetFocus(true);
			}
			else
			{
				item.SetFocus(false);
			}
		}
	}


	void DoAttack()
	{
		// The checks below run in order: ship chosen, protection over, ship healed, not a
		// home-protection zone, then either occupied-target confirmation or occupation cap.
		if (_planetInfo == null || _resInfo == null) { return; }

		if (_selectMineShip == null || _selectMineShip.ship_id == 0)
		{
			if (ExploreShipsInfo.Instance.MineShips.Count > 0)
			{
				Alert.Ok(Lang.Get("未选择出征战舰"));
			}
			else
			{
				Alert.Ok(Lang.Get("未部署出征战舰"));
			}

			return;
		}

		if (_protectTs > TimeManager.ServerTimestamp)
		{
			Alert.Ok(Lang.Get("该矿点处于保护状态"));
			return;
		}

		P_ShipInfo planeInfo = ShipYardInfo.Instance.FindShip(_selectMineShip.ship_id);
		// A damaged ship with soldiers available is healed and the list rebuilt instead of
		// attacking, so the player must press again.
		if (planeInfo.hp < planeInfo.hp_max && SoldierInfo.Instance.GetAllSoldierNum() > 0)
		{
			SelectMineShip(_selectMineShip, true);
			RefreshMineShipItems();
			return;
		}

		string txt = "";
		if (_resInfo.home_state != 0 && _planetInfo.league_id == _resInfo.home_state)
		{
			txt = Lang.Get("目标资源矿所在区域为母星保护安全区，无法进攻");
			Alert.Ok(txt);
			return;
		}

		if (!string.IsNullOrEmpty(_planetInfo.in_res_uname))
		{
			txt = Lang.Get("目标已被其他指挥官占领，是否派遣舰队前往攻占？");

			// Attacking while the player's own mine protection is active adds a warning that it
			// will be lost; a successful attack zeroes dj_protect_ts locally.
			if (PlayerInfo.Instance.Info.dj_protect_ts > TimeManager.ServerTimestamp)
			{
				txt = Lang.Get("目标已被其他指挥官占领，是否派遣舰队前往攻占？进攻该目标会使我方资源矿保护失效。");
			}
			_AlertYesNo dialog = Alert.YesNo(txt);
			dialog.SetYesCallback(() =>
			{
				dialog.Close();
				WorldFleetInfo.Instance.CheckFleet_Alert(new List<int>() { 0 }, FLEET_ACTION_TYPE.RES, _planetInfo, () => {
					// Rechecked because a list refresh or new show can change these fields while
					// the confirmations are open.
					if (_planetInfo == null || _selectMineShip == null) { return; }
					ExploreShipsInfo.Instance.AtkMine(_planetInfo.planet_id, _selectMineShip.ship_id, () =>
					{
						Uinfo.Instance.Player.RefreshProtectTs();
						TO_Report.Inst.PlaySound(10003);
						PlayerInfo.Instance.Info.dj_protect_ts = 0;
						Close();
					});
				}, false, true);
			});
			return;
		}

		// Cap check for empty mines. Example: max_cqr 3 and cur_cqr 3 gives 3 <= 3, so the alert
		// lists 3 and nothing is sent.
		if (_resInfo.max_cqr <= _resInfo.cur_cqr)
		{
			Alert.Ok(string.Format(Lang.Get("抱歉，您最多只能占领{0}座资源矿，无法占领更多了。"), _resInfo.max_cqr));
			return;
		}

		ExploreShipsInfo.Instance.AtkMine(_planetInfo.planet_id, _selectMineShip.ship_id, () =>
		{
			TO_Report.Inst.PlaySound(10003);
			Close();
		});
	}

	/// <summary>
	/// Confirmation shows the remaining capacity max_cqr - cur_cqr (5 - 2 shows 3). On success the
	/// world view is flagged for update and the dialog closes.
	/// </summary>
	void CallResBack()
	{
		if (_planetInfo == null || _resInfo == null) { return; }
		_AlertYesNo dialog = Alert.YesNo(Lang.Get("是否放弃该资源矿，放弃后将立刻获得已开采的资源，您还可以占领{0}个资源矿。", _resInfo.max_cqr - _resInfo.cur_cqr));
		dialog.SetYesCallback(() =>
		{
			dialog.Close();
			ExploreShipsInfo.Instance.GiveUpMine(_planetInfo.planet_id, () =>
			{
				WorldTrigger.Inst.SetWorldUpdate(true);
				Close();
			});
		});
	}

	const float RefreshTime = 1f;
	float _deltaTime;
	/// <summary>
	/// Frame time accumulates and the refresh runs once per RefreshTime second; _deltaTime is reset
	/// to 0, so any overshoot past a second is dropped.
	/// </summary>
	public override void Update()
	{
		_deltaTime += Time.deltaTime;
		if (_deltaTime >= RefreshTime)
		{


			// Live countdown and stock only for held mines whose harvest has started; GetNowLeft
			// derives the current stock from server time.
			if (_planetInfo != null && _resInfo != null && _planetInfo.cqr_uid > 0 && _resInfo.ts_start != 0)
			{
				_textCollectTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("开采时间"), WorldUtils.getLastTime_HMS(_resInfo.ts_end));
				_textStore.text = string.Format(Lang.Get("储量：<Color=#00ff33ff>{0}</Color>/{1}"), _resInfo.GetNowLeft(TimeManager.ServerTimestamp), _resInfo.max_count);
			}
			if (_actInfo2040 != null)
			{
				UpdateProtectTs((int)_actInfo2040.LeftTime);
			}
			UpdateShipItemTime();
			UpdateDjprotectTime();
			_deltaTime = 0f;
		}
	}

	void UpdateShipItemTime()
	{
		List<ListItem> items = _shipList._listItems;
		for (int i = 0; i < items.Count; ++i)
		{
			(items[i] as _ExploreShipSelectItem).UpdateTime( TimeManager.ServerTimestamp);
		}
	}

	/// <summary>
	/// After protection ends, the status reads home protection when the planet's league equals a
	/// non-zero home_state and normal otherwise, and the buttons follow the selection flag. During
	/// protection it shows a countdown and disables occupy.
	/// </summary>
	public void UpdateDjprotectTime()
	{
		if (_protectTs < TimeManager.ServerTimestamp)
		{
			if (_resInfo == null || _resInfo.home_state == 0 || _planetInfo.league_id != _resInfo.home_state)
			{
				_textProtectTime.text = Lang.Get("状态：{0}", Lang.Get("正常"));
			}
			else
			{
				_textProtectTime.text = Lang.Get("状态：{0}", Lang.Get("母星保护"));
			}
			_btnOccupy.interactable = _isSelectShipItem;
			_btnAtk.interactable = _btnOccupy.interactable;
			_textBtnAtk.text = Lang.Get("前往占领");
		}
		else
		{
			_textProtectTime.text = string.Format(Lang.Get("保护中：{0}"), WorldUtils.getLastTime_DHMS(_protectTs));
			_btnCantAtk.enabled = false;
			_btnOccupy.interactable = false;
			_textBtnAtk.text = Lang.Get("保护中");
		}
		
		
	}

	void UpdateProtectTs(int LeftTime)
	{
		// LeftTime is a count of seconds, formatted as days, hours, minutes and seconds.
		_textInProtect.text = string.Format(Lang.Get("保护中 {0}", WorldUtils.CountTime_DHMS(LeftTime)));
	}

	void SetCoordToTalk()
	{
		_textPos.SetHyperlinkCallback((JDText text, string url) =>
		{
			// The link text is split on '|' and fields 3 and 4 are parsed as x and y, so it needs
			// at least five integer-valued fields.
			string[] paramArray = url.Split('|');
			Vector2 coord = new Vector2(int.Parse(paramArray[3]), int.Parse(paramArray[4]));
			DialogManager.Show<_D_Talk>().OnShowWithCoord(coord);
		});
	}
}
