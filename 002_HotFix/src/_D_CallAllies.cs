/*
 * Shows and drives the summon dialog for a world unit. OnShow clears the texts and asks the server
 * for summon info. The reply goes to SetCallAlliesInfo, which stores it and switches the layout
 * between starting a summon and answering one. It chooses free or item cost and calls Update once.
 * Update then runs every second through TimeManager.TimePassSecond, showing the summon's remaining
 * time, then the cooldown, and finally ending or marking the summon available. Starting a summon
 * goes through DoCallAllies and DoCallAllies_send, which may charge gold for missing items.
 * Answering goes through DoHeedCall. Close clears _planetInfo, which makes Update and
 * SetCallAlliesInfo return at once.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;



/// 召唤队友
public class _D_CallAllies : Dialog
{
	private Button _btnCallAllies;
	private Button _btnHeedCall;
	private Button _btnAddItems;

	GameObject _modCostItem;
	GameObject _itemCost;
	GameObject _freeCost;
	
	Text _txtMaxTime;
	Text _txtPlayerCount;
	Text _txtCostItem;
	
	Text _txtLastTime;
	Text _txtTitle;
	Text _textDesc1;
	
	P_WorldUnitInfo _planetInfo;
	P_SummonsInfo _sumninfo;

	/// <summary>
	/// Free summon allowance for the player's chief rank; set in SetCallAlliesInfo and compared
	/// with _sumninfo.do_free_count.
	/// </summary>
	int _freeWarpMaxCount;
	
	private string _timeDesc;
	/// <summary>
	/// Server timestamp when the current summon ends (sms_ets); later than now means a summon is
	/// running.
	/// </summary>
	private int _timeSummon;
	/// <summary>
	/// Cooldown end time, only set for the owner of a non-player planet; zero otherwise, which
	/// keeps the cooldown branch in Update inactive.
	/// </summary>
	private int _timeCooldown;

	
	void DoCallAllies_send()
	{
		var num = (int)Uinfo.Instance.Bag.GetItemCount(ItemId.LowerBase);
		// cost_items is read as comma-separated "id|count" pairs; only the count of the first pair
		// is used, and the bag is checked for ItemId.LowerBase.
		var costItemNum = int.Parse(_sumninfo.cost_items.Split(',')[0].Split('|')[1]);
		// While free uses remain the item cost drops to 0, so the shortfall branch below is
		// skipped.
		if (_freeWarpMaxCount > _sumninfo.do_free_count)
		{
			costItemNum = 0;
		}
		// 虫洞道具不足
		if (num < costItemNum)
		{
			var costItemCount = costItemNum - num;
			// Example: needing 3 items with 1 in the bag gives costItemCount 2, so the price is
			// twice the shop gold price of one item.
			var price = Cfg.ShopItem.GetItemGoldPrice(ItemId.LowerBase) * costItemCount;

			// With the buy prompt turned off, the shortfall is paid in gold without asking and the
			// request carries 1.
			if (!Uinfo.Instance.Prompt.GetValue((int)PromptCode.BuyGold))
			{
				if (!ItemHelper.IsCountEnough(10, price))
				{
					return;
				}
				Rpc.Send<singSummonsData>("singsSummons", Json.ToJsonString(1), delegate(singSummonsData data)
				{
					Alert.Ok(Lang.TranslateJsonString(data.desc), null);
					WorldTrigger.Inst.SetWorldUpdate(true);
					Close();
				});
				return;
			}

			var _needIndex = (int)PromptCode.BuyGold;
			var isKeepPrompt = Uinfo.Instance.Prompt.GetValue(_needIndex);
			var txt = string.Format(Lang.Get("低级迁移基地数量不足，是否需要花费{0}氪晶购买{1}个低级迁移基地？"), price, costItemCount);

			var dd = Alert.YesNo(txt);
			dd.SetYesCallback(() =>
			{
				if (ItemHelper.IsCountEnough(10, price))
				{
					Rpc.Send<singSummonsData>("singsSummons", Json.ToJsonString(1), delegate(singSummonsData data)
					{
						TO_Report.Inst.PlaySound(SoundType.ID_10006);
						// On success the gold spent is taken off locally and the held items are
						// removed, mirroring what the purchase consumed.
						Uinfo.Instance.Player.AddGold(-price);
						if (num > 0)
						{
							Uinfo.Instance.Bag.AddItem(ItemId.LowerBase, -num);
						}
						Alert.Ok(Lang.TranslateJsonString(data.desc), null);
						WorldTrigger.Inst.SetWorldUpdate(true);
						Close();
					}, null, true, false, 0);
				}
				dd.Close();
			}).SetNoCallback(() => { });

			return;
		}
		// The normal path sends no argument, unlike the gold-purchase paths, which send 1.
		Rpc.Send<singSummonsData>("singsSummons", Json.ToJsonString(), delegate(singSummonsData data)
		{
			TO_Report.Inst.PlaySound(SoundType.ID_10006);
			Alert.Ok(Lang.TranslateJsonString(data.desc), null);
			
            if(num > 0)
            {
                // The local bag is reduced by the item cost only when the player held some, so a
                // free summon with items in the bag subtracts 0.
                Uinfo.Instance.Bag.AddItem(ItemId.LowerBase, -costItemNum, false);
            }
            WorldTrigger.Inst.SetWorldUpdate(true);
            Close();
        }, null, true, false, 0);
	}

	void DoCallAllies()
	{
		// Player-planet summons are limited by daily count and cost; any other planet type uses
		// the remains effect, which closes the dialog on completion.
		if (_planetInfo.GetPlanetType() == PlanetType.Player)
		{
			if(_sumninfo.do_count >= _sumninfo.max_times)
			{
				Alert.Ok(Lang.Get("指挥官，今日召唤次数已用完，无法发起召唤"));
				return;
			}

			// With free uses left, the confirmation showing the cost is skipped.
			if (_sumninfo.do_free_count < _freeWarpMaxCount)
			{
				DoCallAllies_send();
				return;
			}

			var alert = Alert.YesNo(string.Format(Lang.Get("使用{0}，\n召唤{1}名队友降临本星区。\n（今日次数:{2}/{3}）")
				,WorldUtils.ItemStrToDesc(_sumninfo.cost_items), _sumninfo.max_players, _sumninfo.do_count, _sumninfo.max_times));
			alert.SetYesCallback(() =>
			{
				DoCallAllies_send();
				alert.Close();
			});
		}else
		{
			Singleton<RemainsEffInfo>.Instance.DoRemainEffect1(RemainMtid.DeadStarCallAllies, -1, Close);
			return;
		}
	}

	void SetCallAlliesInfo(P_SummonsInfo sumninfo)
	{
		// The server reply can arrive after the dialog closed, which nulls _planetInfo; such late
		// replies are dropped.
		if (!IsShowing || null == _planetInfo)
			return;

		_sumninfo = sumninfo;
		_timeSummon = _planetInfo.sms_ets;
		_timeCooldown = 0;
		
		//初始
		_txtLastTime.gameObject.SetActive(true);
		
		_txtMaxTime.gameObject.SetActive(false);
		_modCostItem.gameObject.SetActive(false);
		_btnCallAllies.gameObject.SetActive(false);
		_btnHeedCall.gameObject.SetActive(false);
		_txtTitle.text = Lang.Get("召唤信息");

		// The initiate layout appears only for the unit's owner (cqr_uid) once no summon is
		// running; everyone else gets the answer layout.
		if(_planetInfo.cqr_uid == User.Uid && _timeSummon < TimeManager.ServerTimestamp)
		{
			_txtTitle.text = Lang.Get("发起召唤");
			_modCostItem.gameObject.SetActive(true);
			_btnCallAllies.gameObject.SetActive(true);
		}
		else
		{
			_btnHeedCall.gameObject.SetActive(true);
			_txtTitle.text = Lang.Get("响应召唤");
		}

		if (_planetInfo.GetPlanetType() == PlanetType.Player)
		{
			
			if(_planetInfo.cqr_uid == User.Uid){
				_txtMaxTime.gameObject.SetActive(true);
				// Remaining daily summons are max_times minus do_count, for example 5 − 2 shows 3.
				_txtMaxTime.text = string.Format(Lang.Get("{0}: <Color={2}>{1}</Color>"),Lang.Get("今日剩余召唤次数"), - _sumninfo.do_count + _sumninfo.max_times, "#00ff00ff");
			}
			
			_textDesc1.text = Lang.Get("军长以上官职指挥官可召唤本势力其他指挥官到附近区域");

			if (_timeSummon > TimeManager.ServerTimestamp)
			{
				// During an active summon the count shows free slots as max_players minus
				// sms_count over max_players.
				_txtPlayerCount.text = string.Format(Lang.Get("{0}: <Color={3}>{1}/{2}</Color>"),
					Lang.Get("本次召唤人数"), _sumninfo.max_players - _planetInfo.sms_count, _sumninfo.max_players, "#ffff66ff");
			}
			else
			{
				_btnCallAllies.gameObject.SetActive(true);
				_txtPlayerCount.text = string.Format(Lang.Get("{0}: <Color={2}>{1}</Color>"),
					Lang.Get("最大召唤人数"), _sumninfo.max_players, "#ffff66ff");
			}
		}
		else
		{
			if (_planetInfo.cqr_uid == User.Uid)
			{
				//火箭冷却时间
				_timeCooldown = Singleton<RemainsInfo>.Instance.GetRemainByMtid(RemainMtid.DeadStarCallAllies).next_use_time;
			}
			
			_textDesc1.text = Lang.Get("使用星海奇观中召唤遗迹功能，召唤本势力其他指挥官到附近区域");

			if (_timeSummon > TimeManager.ServerTimestamp)
			{
				// Non-player units use remain_max_count for the running summon, but the idle text
				// below still shows max_players.
				_txtPlayerCount.text = string.Format(Lang.Get("{0}: <Color={3}>{1}/{2}</Color>"),
									Lang.Get("本次召唤人数"), _sumninfo.remain_max_count - _planetInfo.sms_count, _sumninfo.remain_max_count, "#ffff66ff");
			}
			else
			{
				_btnCallAllies.gameObject.SetActive(true);
				_txtPlayerCount.text = string.Format(Lang.Get("{0}: <Color={2}>{1}</Color>"),
									Lang.Get("最大召唤人数"), _sumninfo.max_players, "#ffff66ff");
			}
		}

		_freeWarpMaxCount = Cfg.ChiefRights.GetFreeGroupWarpCount(Uinfo.Instance.Player.Info.uchief);

		// Non-player units always show the free-cost panel, whatever the free allowance.
		if (_sumninfo.do_free_count < _freeWarpMaxCount || _planetInfo.GetPlanetType() == PlanetType.DeadStar)
		{
			_freeCost.SetActive(true);
			_itemCost.SetActive(false);
		}
		else
		{
			_freeCost.SetActive(false);
			_itemCost.SetActive(true);
			
			var costItem = new P_Item();
			// Like the send path this takes the first comma-separated pair, so it reads the first
			// pair's id and count.
			var firstCostPair = _sumninfo.cost_items.Split(',')[0].Split('|');
			costItem.id = int.Parse(firstCostPair[0]);
			costItem.count = int.Parse(firstCostPair[1]);

			var havaCount = (int)Uinfo.Instance.Bag.GetItemCount(costItem.id);
			// The held amount is coloured red when short of the required count and green
			// otherwise.
			if (costItem.count > havaCount)
			{
				_txtCostItem.text = string.Format("<Color=#00ccffff>{0}</Color><Color=#ff3333ff>{1}</Color>/ {2}"
					, Cfg.Item.GetItemName(costItem.id), havaCount, costItem.count);
			}
			else
			{
				_txtCostItem.text = string.Format("<Color=#00ccffff>{0}</Color><Color=#00ff00ff>{1}</Color>/ {2}"
					, Cfg.Item.GetItemName(costItem.id), havaCount, costItem.count);
			}
		}

		// Called right away so the timer text is correct before the next TimePassSecond tick.
		Update(TimeManager.ServerTimestamp);
	}

	public override void Close()
	{
		base.Close();
		// Clearing the unit after base.Close makes the per-second Update and any pending reply do
		// nothing.
		_planetInfo = null;
	}

	public void Update(long serverTime)
	{
		if (!IsShowing || null == _planetInfo)
			return;

		//本次召唤持续时间
		if (_timeSummon >= serverTime)
		{
			_txtLastTime.text = string.Format(Lang.Get("{0}: <Color={2}>{1}</Color>"), Lang.Get("本次召唤持续时间"), WorldUtils.getLastTime(_timeSummon), "#00ff00ff");
			return;
		}
		else if (_timeCooldown >= serverTime)
		{
			_txtLastTime.text = string.Format(Lang.Get("{0}: <Color={2}>{1}</Color>"), Lang.Get("冷却中"), WorldUtils.getLastTime(_timeCooldown), "#00ff00ff");
			return;
		}

		// Non-owners watching an ended summon get a notice and the dialog closes.
		if (_planetInfo.cqr_uid != User.Uid)
		{
			Alert.Ok(Lang.Get("召唤已结束"));
			Close();
			return;
		}

		if (_planetInfo.GetPlanetType() == PlanetType.Player)
		{
			_txtLastTime.gameObject.SetActive(false);
		}
		else
		{
			_txtLastTime.text = Lang.Get("状态：可用");
		}
	}


	protected override void InitRef()
	{
		_itemCost = cuh.Get<GameObject>("_itemCost");
		_freeCost = cuh.Get<GameObject>("_freeCost");

		_btnCallAllies = cuh.Get<Button>("_btnCallAllies");
		_btnHeedCall = cuh.Get<Button>("_btnHeedCall");
		_btnAddItems = cuh.Get<Button>("_btnAddItems");
		
		_btnAddItems.gameObject.SetActive(false);
		
		_modCostItem = cuh.Get<Transform>("_modCostItem").gameObject;
		_txtCostItem = cuh.Get<Text>("_txtCostItem");

		_txtMaxTime = cuh.Get<Text>("_txtMaxTime");
		_txtPlayerCount = cuh.Get<Text>("_txtPlayerCount");
		_txtTitle = cuh.Get<Text>("_txtTitle");

		_txtLastTime = cuh.Get<Text>("_txtLastTime");
		_textDesc1 = cuh.Get<Text>("TextDesc1");

		_btnCallAllies.onClick.AddListener(DoCallAllies);
		
		//响应召唤
		_btnHeedCall.onClick.AddListener(() =>
		{
			// Answering players who already have a DeadStar base are sent to the teleport dialog
			// instead of moving here.
			if (Singleton<MoonsInSpace>.Instance.MoonList[BaseType.DeadStar] > 0 && _planetInfo.cqr_uid != User.Uid)
			{
				var dialog = DialogManager.Show<_D_BaseTeleport>();
				dialog.OnShow(_planetInfo);
				Close();
				return;
			}

			// If the unit is the player's own castle, the DeadStar is moved and an extra
			// confirmation appears while a wormhole exists; otherwise the main base is moved.
			if (_planetInfo.planet_id == Singleton<PlayerInfo>.Instance.Info.castle_id)
			{
				var dd = Alert.YesNo(string.Format(Lang.Get("响应召唤将迁移{0}至该星区的随机位置,是否确定？"),
													GameText.GetBaseName(BaseType.DeadStar)));
				dd.SetYesCallback(() =>
				{
					if (Singleton<WormHoleInfo>.Instance.CheckExistWormHoleNow())
					{
						dd.Close();
						var dd1 = Alert.YesNo(Lang.Get("虫洞存在时，死星迁移或被攻破将导致虫洞失效，是否继续迁移？"));
						dd1.SetYesCallback(() =>
						{
							DoHeedCall(BaseType.DeadStar, dd1);
						});
						return;
					}
					DoHeedCall(BaseType.DeadStar, dd);
				}).SetNoCallback(() => { });
			}
			else
			{
				var dd = Alert.YesNo(string.Format(Lang.Get("响应召唤将迁移{0}至该星区的随机位置,是否确定？"),
										GameText.GetBaseName(BaseType.MainBase)));
								dd.SetYesCallback(() =>
								{
									DoHeedCall(BaseType.MainBase, dd);
								}).SetNoCallback(() => { });
			}
		});

		// A remains level-up re-requests summon info while a cooldown is shown, so the cooldown
		// time is refreshed.
		EventCenter.Instance.RemainLvUp.AddListener((mtid) =>
		{
			if (IsShowing && _timeCooldown > 0)
			{
				OnShow(_planetInfo);
			}
		});

		// Subscribed once in InitRef; the IsShowing and _planetInfo checks in Update keep it
		// harmless while hidden.
		TimeManager.Instance.TimePassSecond += Update;
	}

	private void DoHeedCall(BaseType type, _AlertYesNo alert)
	{
		// The request encodes the base to move as 1 for DeadStar and 0 for the main base.
		var id = type == BaseType.DeadStar ? 1 : 0;
		Rpc.SendWithTouchBlocking(
			"acceptSummons",
			Json.ToJsonString(_planetInfo.planet_id, _planetInfo.land_type, id),
			(int pid) =>
			{
				MessageManager.Show(
					string.Format(Lang.Get("指挥官，{0}已迁移至{1}"),
						GameText.GetBaseName(type),
						WorldPositionCul.PlanetId_to_WorldPos_String(pid)));
				// The reply carries the new planet id, which is used for the message and the
				// camera jump before both dialogs close.
				WorldConfig.WorldController.JumpTo(pid);
				
				alert.Close();
				Close();
			});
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
	}

	public void OnShow(P_WorldUnitInfo planetInfo)
	{
		_planetInfo = planetInfo;

		_txtLastTime.text = " ";
		_txtCostItem.text = " ";
		_txtMaxTime.text = " ";
		_txtPlayerCount.text = " ";

		
		// Summon info is requested per owner and base index; the answer fills in the rest of the
		// dialog.
		Rpc.Send<P_SummonsInfo>("getSummonsInfo", Json.ToJsonString(_planetInfo.cqr_uid, planetInfo.GetBaseIndex()), SetCallAlliesInfo);
	}
}

/// <summary>
/// Response of singsSummons; desc is translated and shown in the result alert.
/// </summary>
internal class singSummonsData
{
    public string desc;

    public int cost;
}
