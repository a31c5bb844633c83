/*
 * Shows one special-ship build entry for the current building and runs its draw flow. It finds the
 * P_SpecialUnlock for the selected id, then fills in the title, description, cost or free-draw
 * state and a level-gated button. It also lays out up to six part markers around the 3D ship
 * model. The button calls DrawSpecialShip, whose callback stores the drawn part and draw result
 * and calls Refresh(true); that plays a DOTween sequence popping up the reward items, then flies a
 * pooled light effect onto the new part. While that sequence (_totalseq) plays, Select only sets
 * dirty, and the postponed OnSelect runs once the fly effect ends.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class _ShipFactoryTab : TabViewBase2
{
	public P_SpecialUnlock _info;
	
	private P_DrawSpecial _infoDraw;
	private cfg_battle_ship _ship;
	private JDText _tipGo;
	
	private RectTransform _rewardContent;
	/// <summary>
	/// Resting local positions of the three reward slots, matched by index to _listReward;
	/// GetRewardEff tweens each slot to its entry and the non-animated path places it there
	/// directly.
	/// </summary>
	private Vector3[] rewardPos = {new Vector3(-172, 0, 0), new Vector3(0, 0, 0), new Vector3(172, 0, 0)};
	
	/// <summary>
	/// Static, so every instance shares it; it is set in OnSelect and read only in the draw
	/// callback's exception message.
	/// </summary>
	private static int _shipId;
	/// <summary>
	/// Distance in canvas units between a part's dot and its icon, used by CalculatePos.
	/// </summary>
	private int _dis = 100;
	
	
	private Text _title;
	private Text _note;
	private Text _desc;
	private Text _price;
	private GameObject _cost;
	private GameObject _reward;
	private Button _btn;
	private Text _btnText;
	private Text _txtScore;

	
	private _SpecialRewardItem[] _listReward;
	private RectTransform _shipRoot;
	private RectTransform _dot;
	private cfg_ship_shop_unlock _data;
	/// <summary>
	/// Both arrays hold six entries, and index i belongs to part number i + 1, as UnitToIndex and
	/// SetUnitPostion assume.
	/// </summary>
	private RectTransform[] _dots;
	private Image[] _units;
	/// <summary>
	/// Part number from the latest draw, 0 when the draw gave no part; GetRewardEff copies it into
	/// its completion callback and then resets it to 0.
	/// </summary>
	private int _unit;
	private GameObject _effFly;
	private Pool<GameObject> _effPool;
	
	private GameObject _objTime;
	private Text _time;
	private Text _progress;
	private Image _progressImg;

	private GameObject _boxRect;
	private Button _btnDetail;
	/// <summary>
	/// Set when Select arrives while the reward sequence is playing; SetFlyLightEff then calls
	/// OnSelect if the tab is still selected.
	/// </summary>
	private bool dirty = false;

	/// <summary>
	/// Commander level that the config requires for this ship; below it the timer is hidden and the
	/// button is grayed.
	/// </summary>
	private int _lv;
	private Sequence _totalseq;

	public override void Awake()
	{
		_title = transform.Find<Text>("Title/Text_name");
		_btnDetail = transform.Find<Button>("Content/Slider/Img_progress");
		_note = transform.Find<Text>("Content/Btns/Text_note");
		_desc = transform.Find<Text>("Scroll View/Viewport/Text_desc");
		_progress = transform.Find<Text>("Content/Slider/Text_progress");
		_progressImg = transform.Find<Image>("Content/Slider/Img_progress");
		_boxRect = transform.Find("Content/Slider").gameObject;
		
		_price = transform.Find<Text>("Content/Btns/Cost/Text_price");
		_cost = transform.Find("Content/Btns/Cost").gameObject;
		_reward = transform.Find("RewardContent").gameObject;
		_btn = transform.Find<Button>("Content/Btns/Btn");
		_btnText = transform.Find<Text>("Content/Btns/Btn/Text");


		_shipRoot = transform.Find<RectTransform>("RawImg");
		_objTime = transform.Find("Obj_time").gameObject;
		_time = transform.Find<Text>("Obj_time/Text_time");


		_tipGo = transform.Find<JDText>("Content/Btns/TextTip");
		_txtScore = transform.Find<JDText>("TextScore");
		_dots = new[]
		{
			transform.Find<RectTransform>("RawImg/Img_dot"),
			transform.Find<RectTransform>("RawImg/Img_dot (1)"),
			transform.Find<RectTransform>("RawImg/Img_dot (2)"),
			transform.Find<RectTransform>("RawImg/Img_dot (3)"),
			transform.Find<RectTransform>("RawImg/Img_dot (4)"),
			transform.Find<RectTransform>("RawImg/Img_dot (5)")
		};

		_units = new[]
		{
			transform.Find<Image>("RawImg/01"),
			transform.Find<Image>("RawImg/01 (1)"),
			transform.Find<Image>("RawImg/01 (2)"),
			transform.Find<Image>("RawImg/01 (3)"),
			transform.Find<Image>("RawImg/01 (4)"),
			transform.Find<Image>("RawImg/01 (5)")
		};
		_effFly = transform.Find("PFB_FlyLight_Eff").gameObject;

		_rewardContent = transform.Find<RectTransform>("RewardContent");
		_listReward = new[]
		{
			new _SpecialRewardItem(_rewardContent.Find("01")),
			new _SpecialRewardItem(_rewardContent.Find("01 (1)")),
			new _SpecialRewardItem(_rewardContent.Find("01 (2)"))
		};

		// Pooled copies of the _effFly template are activated when taken and deactivated when put
		// back, so several fly effects can run at once.
		_effPool = PoolFactory.Create(
			() => UnityEngine.Object.Instantiate(_effFly),
			effGo => effGo.SetActive(true),
			effGo => effGo.SetActive(false), 4);

		_btnDetail.onClick.AddListener(() =>
		{
			ShowBoxDetail();
		});
		// Registered once in Awake. On level-up it hides the timer while the level is still short
		// and re-evaluates the button; it does nothing before the first Select sets _info.
		EventCenter.Instance.PlayerLvUp.AddListener(() =>
		{
			if(_info == null)
				return;
			if (Singleton<PlayerInfo>.Instance.Info.ulevel < _lv)
			{
				_objTime.SetActive(false);
			}
			SetBtnState();
		});
	}

	private void ShowBoxDetail()
	{
		var bt = Cfg.Building.GetBaseTypeByPos(_D_ShipFactory.CurBuildingPos);
		var draw = Singleton<ShipShopInfo>.Instance.GetHighLvDrawInfoByBaseType(bt);
		if (draw == null)
			return;
		var cfg = Cfg.ShipDisplay.GetShipDisplay(draw.id);
		var tip = Lang.Get("定制造舰达到指定次数，可获得一次本基地当前最高品质造舰池免费造舰。");
		var title = Lang.Get("<color=#{0}>免费高级造舰</color>", cfg.desc2_color);
		DialogManager.Show<_D_ItemTip>().OnShow(title, 1, tip, _btnDetail.transform.position, false);
	}


	/// <summary>
	/// Below the required level it returns without touching the timer, keeping whatever state
	/// earlier calls left. Otherwise the timer hides once the entry has expired or is unlocked,
	/// else it shows the remaining seconds.
	/// </summary>
	public void UpdateTime(long ts)
	{
		if (_info == null)
			return;
		if(Singleton<PlayerInfo>.Instance.Info.ulevel < _lv)
		{
			return;
		}
		if (_info.end_ts <= ts || Uinfo.Instance.SpecialShip.HasUnlockedShip(_info))
		{
			_objTime.SetActive(false);
			return;
		}
		_objTime.SetActive(true);
		// Clamped at zero; e.g. end_ts 1000 and ts 940 give 60 seconds.
		var t = System.Math.Max(0, (int)(_info.end_ts - ts));
		_time.text = GLobal.TimeFormat(t);
	}

	public override void Select()
	{
		base.Select();
		_info = GetInfoBySpId();
		_lv = Cfg.ShipUnlock.GetShipUnlock(_info.ship_id, _info.display_id).user_lv;
		if (Singleton<PlayerInfo>.Instance.Info.ulevel < _lv)
		{
			_objTime.SetActive(false);
		}
		_ShipDisplayControl.Instance.ShowShip(_info.ship_id);
		// A running reward animation is not interrupted here; the rebuild is left to the end of
		// the fly effect.
		if (_totalseq != null && _totalseq.IsPlaying())
		{
			dirty = true;
			return;
		}

		OnSelect();
	}

	public void OnSelect()
	{
	
		dirty = false;
		// Fetched again because a draw may have replaced the entry since Select.
		_info = GetInfoBySpId();
		UpdateTime(TimeManager.ServerTimestamp);

		_effFly.SetActive(false);
		_shipId = _info.ship_id;
		_data = Cfg.ShipUnlock.GetShipUnlock(_info.ship_id, _info.display_id);
		_ship = Cfg.Ship.GetPlayerShipData(_info.ship_id);
		_title.text = string.Format("[{0}] {1}", Cfg.Ship.GetShipTypeNameByType(_ship.type), _ship.name);
		_title.color = _ColorConfig.GetQuaColor(_ship.qua);
		_txtScore.text = Lang.Get("战舰评分 {0}", Cfg.Ship.GetShipScore(_ship.ship_id));

		Refresh();
		
		_btn.onClick.SetListener(() =>
		{
			if (_info == null)
			{
				return;
			}
			// A paid draw is stopped when ItemHelper.IsCountEnough reports too few of item 10 for
			// the configured gold price; free draws skip this check.
			if (_info.free_draw == false && !ItemHelper.IsCountEnough(10, _data.gold))
			{
				return;
			}
			Uinfo.Instance.SpecialShip.DrawSpecialShip(_info.ship_id, _info.display_id, _info.free_draw,
				(unit, data) =>
				{
					_unit = unit;
					// Unit 0 means the draw gave no part; any other unit must have a configured
					// position, or the callback throws before the reward is shown.
					if (_unit != 0 && !_data._unitPos.ContainsKey(_unit))
						throw new Exception("shipid have no this unit shipid=" + _shipId + "unit" + _unit);

					_infoDraw = data;
					Refresh(true);
				});
		});
	}

	private P_SpecialUnlock GetInfoBySpId()
	{
		var id = _D_ShipFactory.GetCurrentSpId();
		// For position 3007 the lists of 3007, 1007 and 2007 are searched in that order and the
		// first matching ship_id wins; otherwise only the current position is searched. Without a
		// match the method throws.
		if (_D_ShipFactory.CurBuildingPos == 3007)
		{
			var list = new[]
			{
				Uinfo.Instance.SpecialShip.InfoByPos(_D_ShipFactory.CurBuildingPos),
				Uinfo.Instance.SpecialShip.InfoByPos(1007),
				Uinfo.Instance.SpecialShip.InfoByPos(2007)
			};
			foreach (var info in list)
			{
				for (var i = 0; i < info.special_ships.Count; i++)
				{
					if (info.special_ships[i].ship_id == id)
						return info.special_ships[i];
				}
			}
		}
		else
		{
			var info = Uinfo.Instance.SpecialShip.InfoByPos(_D_ShipFactory.CurBuildingPos);
			for (var i = 0; i < info.special_ships.Count; i++)
			{
				if (info.special_ships[i].ship_id == id)
					return info.special_ships[i];
			}
		}

		throw new Exception("can't find SpecialShip shipid = " + id);
	}

	public void Refresh(bool refresh = false)
	{
		// Complete(true) also fires the sequence's callbacks, including the fly effect, so a new
		// draw never overlaps the old animation.
		if (_totalseq != null && _totalseq.IsPlaying())
		{
			_totalseq.Complete(true);
		}

		// _infoDraw is set only by the draw callback and is never cleared here, so after the first
		// draw the reward row stays visible on later refreshes.
		if (_infoDraw != null)
		{
			_reward.SetActive(true);
			_btnText.text = Lang.Get("继续造舰");
			RefershItem(_infoDraw, refresh);
		}
		else
		{
			_btnText.text = Lang.Get("造舰");
			_reward.SetActive(false);
		}

		SetText();
		// With refresh true this only makes sure part positions are resolved, leaving marker
		// changes to the fly effect.
		SetUnitPostion(refresh);
	}

	private void SetText()
	{
		// Three description cases: all parts lit, a single-part ship, or the multi-part text,
		// whose wording depends on whether activity 2051's set id equals SpId.
		if (_info.units.Count == _data.unit_num)
		{
			_desc.alignment = TextAnchor.MiddleCenter;
			_desc.text = Lang.Get("您已点亮全部配件，战舰已被激活");
		}
		else if (_data.unit_num == 1)
		{
			_desc.alignment = TextAnchor.MiddleCenter;
			_desc.text = Lang.Get("点亮全部配件，战舰即可激活");
		}
		else
		{
			_desc.alignment = TextAnchor.MiddleLeft;
			var actInfo_2051 = (ActInfo_2051) Singleton<ActivityManager>.Instance.GetActivityInfo(2051);

			if (actInfo_2051 != null && actInfo_2051.GetSetId() == SpId)
			{
				_desc.text = Lang.Get("点亮全部配件，战舰即可激活；时空漩涡定制造舰倒计时与活动倒计时一致，无延长机制。");
			}
			else
			{
				_desc.text = Lang.Get("点亮全部配件，战舰即可激活；每次获得零件，倒计时将延长24小时，倒计时结束本次造舰结束。");
			}
		}

		// The progress box is hidden for single-part ships and once every part is lit.
		if (_data.unit_num == 1 || _info.units.Count == _data.unit_num)
		{
			_boxRect.SetActive(false);
		}
		else
		{
			_boxRect.SetActive(true);
		}
		
		// Button area has three states: completed, free draw (green button) and paid draw (purple
		// button with price).
		if(_info.units.Count == _data.unit_num)
		{
			_note.gameObject.SetActive(true);
			_cost.SetActive(false);;
			_note.gameObject.SetActive(false);
			_progress.gameObject.SetActive(false);
		}
		else if (_info.free_draw)
		{
			_note.gameObject.SetActive(true);
			_progress.gameObject.SetActive(true);
			_cost.SetActive(false);
			_note.text = string.Format(Lang.Get("免费造舰{0}次"), 1);
			// The float cast avoids integer division; e.g. draw_num 3 and draw_max 10 give a fill
			// of 0.3.
			_progressImg.fillAmount = _info.draw_num / (float)_info.draw_max;
			_progress.text = string.Format(Lang.Get("<Color=#00FF00FF>{0}</Color>/{1}"), _info.draw_num, _info.draw_max);
			_btn.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Green);
		}
		else
		{

			_cost.SetActive(true);
			_note.gameObject.SetActive(false);
			_progress.gameObject.SetActive(true);
			_price.text = _data.gold.ToString();
			_progressImg.fillAmount = _info.draw_num / (float)_info.draw_max;
			_progress.text = string.Format(Lang.Get("<Color=#00FF00FF>{0}</Color>/{1}"), _info.draw_num, _info.draw_max);
			_btn.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Purple);
		}
		
		SetBtnState();

	}
	
	/// <summary>
	/// The required level is reloaded from config each time. At or above it, the button shows only
	/// while parts are missing; below it, the button keeps its visibility and only gets the gray
	/// sprite.
	/// </summary>
	private void SetBtnState()
	{
		
		_lv = Cfg.ShipUnlock.GetShipUnlock(_info.ship_id, _info.display_id).user_lv;

		if (Singleton<PlayerInfo>.Instance.Info.ulevel >= _lv)
		{
			_btn.gameObject.SetActive(_info.units.Count != _data.unit_num);
			_tipGo.text = Lang.Get("限时未完成定制造舰，流程将会消失");
		}
		else
		{
			_btn.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Gray);
			_tipGo.text = Lang.Get("指挥官等级{0}级解锁", _lv);
		}
	}

	/// <summary>
	/// For a real part, the effect flies from the reward row to the part icon in one second, then
	/// lights the icon and arrow. It shows the ship dialog 0.5 seconds later and runs a postponed
	/// OnSelect. For unit 0 only the postponed OnSelect runs.
	/// </summary>
	private void SetFlyLightEff(int unit, string reward)
	{

		if (unit != 0)
		{
			var index = UnitToIndex(unit);
			var eff = _effPool.Get();
			eff.transform.position = _rewardContent.transform.position;
			// The pooled instance is tweened and then returned to the pool.
			eff.transform.DOMove(_units[index].transform.position, 1).SetEase(Ease.InQuart).OnComplete((() =>
			{
				_effPool.Put(eff);

				var angle = _units[index].rectTransform.Find<Image>("Img_angle");
				_units[index].sprite = SpriteConfig.GetUnitSprit(unit, true);
				angle.sprite = GetArrowSprit(false);
				_units[index].rectTransform.Find("Eff").gameObject.SetActive(true);
				_Scheduler.Instance.PerformWithDelay(0.5f, () => ShowGetShip(reward));
				if (dirty && IsSelected)
				{
					OnSelect();
				}
			}));
		}
		else
		{
			_effFly.SetActive(false);
			if (dirty && IsSelected)
			{
				OnSelect();
			}
		}
	}
	
	/// <summary>
	/// Part numbers start at 1, so part 1 maps to array index 0.
	/// </summary>
	private int UnitToIndex(int unit)
	{
		return unit - 1;
	}
	
	private void SetUnitPostion(bool refresh)
	{
		// Part positions are resolved from config lazily, on first use.
		if (_data._unitPos == null)
		{
			_data.ResolveUnitPos();
		}

		if (refresh)
		{
			return;
		}
		// All six markers are hidden first so that only configured parts reappear.
		for (int i = 0; i < _dots.Length; i++)
		{
			_dots[i].gameObject.SetActive(false);
			_units[i].gameObject.SetActive(false);
		}

		// Each key is a part number from 1 to 6; the value's xyz is a point on the ship model and
		// its w is a direction in degrees.
		foreach (var kv in _data._unitPos)
		{
			var i = kv.Key - 1;
			if (i < 0 || i > 5)
			{
				throw new Exception("cfg_ship_shop_unlock unit_pos pos num should in [1,6]");
			}
			_dots[i].gameObject.SetActive(true);
			_units[i].gameObject.SetActive(true);
			var angle = _units[i].rectTransform.Find<Image>("Img_angle");
			var pos = ShipPosToCanvas(kv.Value);
			_dots[i].anchoredPosition = pos;
			// The icon sits _dis units from the dot along direction w; e.g. w 0 puts it 100 units
			// right, w 90 puts it 100 units up.
			_units[i].rectTransform.anchoredPosition = CalculatePos(pos, kv.Value.w);
			angle.rectTransform.localEulerAngles = new Vector3(0, 0, CalculateRotation(kv.Value.w));
			if (_info.units.Contains(kv.Key))
			{
				_units[i].sprite = SpriteConfig.GetUnitSprit(kv.Key, true);
				_units[i].rectTransform.Find("Eff").gameObject.SetActive(true);
				angle.sprite = GetArrowSprit(false);
			}
			else
			{
				_units[i].sprite = SpriteConfig.GetUnitSprit(kv.Key);
				_units[i].rectTransform.Find("Eff").gameObject.SetActive(false);
				angle.sprite = GetArrowSprit();
			}

		}
	}

	/// <summary>
	/// The arrow sprite is turned a further 90 degrees from the icon's direction.
	/// </summary>
	float CalculateRotation(float angle)
	{
		return angle + 90;
	}

	Vector2 CalculatePos(Vector2 v2, float angle)
	{
		float x = Mathf.Cos(angle * Mathf.Deg2Rad);
		float y = Mathf.Sin(angle * Mathf.Deg2Rad);
		return v2 + _dis * new Vector2(x, y);
	}

	Vector2 ShipPosToCanvas(Vector3 v)
	{
		// n is treated as 0..1 viewport coordinates and re-centred on the root; e.g. n.x 0.75 on a
		// width of 800 gives x 200.
		var n = _ShipDisplayControl.Instance.ModelToNdc(v);
		var x = (n.x - 0.5f) * _shipRoot.rect.width;
		var y = (n.y - 0.5f) * _shipRoot.rect.height;
		return new Vector2(x, y);
	}

	private void ShowGetShip(string reward)
	{
		// The dialog opens only when the reward string parses to exactly one item: a player ship
		// opens the normal display, anything else opens the repeat display with its count.
		if (string.IsNullOrEmpty(reward))
			return;
		
		var r = GlobalUtils.ParseItem3(reward);
		if (r.Length == 1)
		{
			var shipId = _info.ship_id;
			if (Cfg.Ship.IsPlayerShip(r[0].itemid))
			{
				DialogManager.Show<_D_ShipDisplay>().OnShow(shipId);
			}
			else
			{
				DialogManager.Show<_D_ShipDisplay>().OnShowRepeat(shipId, r[0].count);
			}
		}
	}

	public void RefershItem(P_DrawSpecial data, bool refresh)
	{
		string rewardStr = data.get_reward;
		_reward.SetActive(true);
		P_Item3[] reward_item3 = GlobalUtils.ParseItem3(rewardStr);
		
		// Shows at most three items; slots without an item are hidden.
		var c = Mathf.Min(reward_item3.Length, _listReward.Length);
		var i = 0;
		if (refresh)
		{
			// Animated path: the slots start at the centre with zero scale and GetRewardEff grows
			// and moves them out.
			for (; i < c; i++)
			{
				_listReward[i].transform.localPosition = Vector3.zero;
				_listReward[i].transform.localScale = Vector3.zero;
			
				_listReward[i].SetVisible(true);
				_listReward[i].Refresh(reward_item3[i]);
			}
			GetRewardEff(c);
			for (; i < _listReward.Length; i++)
			{
				_listReward[i].SetVisible(false);
			}

			return;
		}
		for (; i < c; i++)
		{
			_listReward[i].transform.localPosition = rewardPos[i];
			_listReward[i].transform.localScale = Vector3.one;
			
			_listReward[i].SetVisible(true);
			_listReward[i].Refresh(reward_item3[i]);
		}
			for (; i < _listReward.Length; i++)
		{
			_listReward[i].SetVisible(false);
		}
	}
	
	public void GetRewardEff(int count)
	{
		_totalseq = DOTween.Sequence();
		// Each item rotates for 0.4 seconds, with its 0.3-second scale-up joined, then scales back
		// while moving to its slot for 0.3 seconds; three items take about 2.1 seconds in all. The
		// sound plays once per item while the sequence is built, not as a sequence callback.
		for (int i = 0; i < count; i++)
		{
			Tween t1 = _listReward[i].transform.DORotate(new Vector3(0, 360, 0), 0.4f,RotateMode.FastBeyond360);
			Tween t2 = _listReward[i].transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f);
			Game.Instance.AudioManager.PlaySound(AudioType.Effect, 81);
			Tween t3 = _listReward[i].transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
			Tween t4 = _listReward[i].transform.DOLocalMove(rewardPos[i],  0.3f);
			_totalseq.Append(t1);
			_totalseq.Join(t2);
			_totalseq.Append(t3);
			_totalseq.Join(t4);
			if (i == 0)
			{
				// Text and button state are refreshed after the first item's pop rather than at
				// the end.
				_totalseq.AppendCallback((SetText));
			}
		}
		// Copied into locals so the completion callback still sees this draw after _unit is reset
		// below.
		var unit = _unit;
		var reward = _infoDraw.get_items;
		// At the start the cost and button are hidden, so no new draw can begin until SetText
		// restores them.
		_totalseq.PrependCallback((() =>
		{
			_cost.gameObject.SetActive(false);
			_btn.gameObject.SetActive(false);
		})).OnComplete((() =>
		{
			SetFlyLightEff(unit,reward);
		}));
		_unit = 0;
	}

	public override void Unselect()
	{
		base.Unselect();
		// Closes the 3D ship view opened by Select.
		_ShipDisplayControl.Instance.CloseShipShow();
	}

	/// <summary>
	/// The default argument gives the unlit arrow (icon_256); lit parts pass false for icon_257.
	/// </summary>
	private Sprite GetArrowSprit(bool free = true)
	{
		return free ? JDResources.Load<Sprite>("Icon/icon_256") : JDResources.Load<Sprite>("Icon/icon_257");
	}
}

/// <summary>
/// Binds one reward slot's icon, quality frame, count and name; Refresh fills them from a parsed
/// item and makes a click show that item's tip.
/// </summary>
public class _SpecialRewardItem : BindTransform
{
	private Image _icon;
	private Image _iconQua;
	private Text _text;
	private Text _name;

	public _SpecialRewardItem(Transform trans) : base(trans)
	{
		_icon = transform.Find<Image>("Img_icon");
		_iconQua = transform.Find<Image>("Img_qua");
		_text = transform.Find<Text>("Text_count");
		_name = transform.Find<Text>("Text_name");
	}

	public void Refresh(P_Item3 reward)
	{
		var x = ItemForShow.Create(reward.itemid, reward.count);
		_icon.sprite = x.GetIcon();
		_iconQua.color = _ColorConfig.GetQuaColorHSV(x.GetQua());
		_text.text = "x" + GLobal.NumFormat(x.GetCount());
		_name.text = x.GetName();

		transform.GetComponent<Button>().onClick.SetListener(() =>
		{
			ItemHelper.ShowTip(reward.itemid, reward.count, transform);
		});
	}
}
