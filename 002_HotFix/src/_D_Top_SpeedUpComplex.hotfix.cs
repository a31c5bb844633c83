/*
 * Shows a modal dialog for choosing how many of one bag item to use, either to shorten a running
 * timer (construction, production, tech, tactics, ship reform) or to gain resources. OnShow, or
 * one of its two wrappers that first set extra fields, stores the context and fills the item
 * texts. It then calls CalculateTotalCount, which works out the owned count, the amount still to
 * cover and the value per item, picks a default count and hooks up the slider. The buttons, the
 * input field and the slider all go through OnCahngeUseCount, and _sliderState stops the slider's
 * own change event from feeding back into it. OnUseItem sends the request for the current type,
 * and OnClose resets the state and removes the listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class _D_Top_SpeedUpComplex : Dialog
{
	Text _textTitle;
	Text _textItemName;
	Text _textItemDesc;
	Text _textCount;
	GameObject _countPanel;
	Image _imgIcon;
	InputField _inputUseCount;
	Slider _sliderUseCount;
	Text _textSpeedUpTime;
	Text _textUseCount2;
	Button _btnAdd;
	Button _btnSub;
	Button _btnUse;
	Button _btnCancel;

	/// <summary>
	/// Id of the item being used; every Cfg.Item lookup and bag count is keyed on it.
	/// </summary>
	int _itemId;
	/// <summary>
	/// Count the player has chosen; OnCahngeUseCount keeps it within 0.._totalUseCount, and OnClose
	/// resets it to 0 so the next show picks a fresh default.
	/// </summary>
	int _useCount;
	/// <summary>
	/// Upper bound for the slider and the add button; it starts as the owned count and may be
	/// lowered or extended by CalculateTotalCount.
	/// </summary>
	int _totalUseCount;
	int _haveCount;
	/// <summary>
	/// Resource amount needed, set only through OnShowResource and read by the Item branch of
	/// CalculateTotalCount.
	/// </summary>
	long _totalEnoughAmount;
	/// <summary>
	/// Amount still to cover (time or resources), used to size the default count.
	/// </summary>
	long _leftEnoughAmount;
	ProduceType _type;
	P_BuildingTeamInfo _btInfo;
	int _buildingPos;
	ProduceTeamInfo _ptInfo;
	P_ProduceItem _pItem;
	/// <summary>
	/// Value one item contributes; each total shown is _useCount multiplied by this.
	/// </summary>
	int _speedUpAmount;
	Action<int> _callback;
	/// <summary>
	/// Resource yield of one item for Item types, used both for the totals text and for the
	/// callback value.
	/// </summary>
	int _perResourceCount;
	/// <summary>
	/// Tells OnSliderChange whether a slider change came from code (button, input, sync) or from
	/// the user.
	/// </summary>
	ItemCountSliderState _sliderState;
	int _shipId;

	/// <summary>
	/// Looks up the child widgets by hierarchy path, so each path must match the dialog prefab.
	/// </summary>
	protected override void InitRef()
	{
		_textTitle = transform.Find<Text>("Main/Text/Title");
		_textItemName = transform.Find<JDText>("Main/IconInf/Text_name");
		_textItemDesc = transform.Find<JDText>("Main/IconInf/Text_desc");
		_textCount = transform.Find<JDText>("Main/IconInf/Icon/Image/Text_count");
		_countPanel = transform.Find<Image>("Main/IconInf/Icon/Image").gameObject;
		_imgIcon = transform.Find<Image>("Main/IconInf/Icon/Img_icon");
		_sliderUseCount = transform.Find<Slider>("Main/UsePart/Slider");
		_textSpeedUpTime = transform.Find<JDText>("Main/UsePart/Text_get");
		_textUseCount2 = transform.Find<JDText>("Main/UsePart/Text_get2");
		_inputUseCount = transform.Find<InputField>("Main/UsePart/InputField");
		_btnAdd = transform.Find<Button>("Main/UsePart/Btn_add");
		_btnSub = transform.Find<Button>("Main/UsePart/Btn_reduce");
		_btnUse = transform.Find<Button>("Main/Button/BtnUse");
		_btnCancel = transform.Find<Button>("Main/Button/BtnCanel");
	}

	public override bool IsFullScreen()
	{
		return false;
	}

	/// <summary>
	/// Wires the fixed button and input listeners once; the slider listener is added on each show
	/// in CalculateTotalCount and removed in OnClose.
	/// </summary>
	protected override void OnCreate()
	{
		_btnCancel.onClick.AddListener(Close);
		_btnSub.onClick.AddListener(SubUseCount);
		_btnAdd.onClick.AddListener(AddUseCount);
		_inputUseCount.onEndEdit.AddListener(OnInputCount);
		_btnUse.onClick.AddListener(OnUseItem);
	}

	public void OnShow(ProduceType type, P_ProduceItem pItem, ProduceTeamInfo teamInfo, int buildingPos, int id, Action<int> callback = null)
	{
		_type = type;
		_ptInfo = teamInfo;
		_pItem = pItem;
		_buildingPos = buildingPos;
		// Looks up the building team entry for this position; the Building paths read it later.
		_btInfo = Uinfo.Instance.BuildingTeam.GetInfo(buildingPos);
		_itemId = id;
		_callback = callback;

		_textItemName.text = Cfg.Item.GetItemName(_itemId);
		_textItemName.color = Cfg.Item.GetItemQuaColorById(_itemId);
		_textItemDesc.text = Cfg.Item.GetItemDesc(_itemId);
		_imgIcon.sprite = Cfg.Item.GetItemIcon(_itemId);

		// Must run after _type, _itemId, _pItem and _buildingPos are stored, because it reads all
		// of them.
		CalculateTotalCount();

		// The owned-count badge is hidden when at most one item can be used.
		if(_totalUseCount <= 1)
		{
			_countPanel.SetActive(false);
		}
		else
		{
			_countPanel.SetActive(true);
			_textCount.text = Lang.Get("数量: {0}", _haveCount);
		}

		// Timer-based types subscribe to live time updates so the countdown preview follows the
		// running timer; OnClose removes both listeners.
		if(_type == ProduceType.Building
				|| _type == ProduceType.Tech
				|| _type == ProduceType.CaptEquip
				|| _type == ProduceType.TacticByTech
				|| _type == ProduceType.TacticByBuild
				|| _type == ProduceType.TacticStudy)
		{
			_textTitle.text = "";
			switch(_type)
			{
				case ProduceType.Building:
					ChangeCountDownText(_btInfo);
					EventCenter.Instance.ConstructingTimeUpdate.AddListener(ChangeCountDownText);
					break;
				case ProduceType.Tech:
				case ProduceType.CaptEquip:
				case ProduceType.TacticByBuild:
				case ProduceType.TacticByTech:
				case ProduceType.TacticStudy:
					ChangeCountDownText(_type, _pItem);
					EventCenter.Instance.ProduceTimeUpdate.AddListener(ChangeCountDownText);
					break;
			}
		}
		else if(_type == ProduceType.ShipReform)
		{
			_textSpeedUpTime.text = "";
			_textTitle.text = "";
		}
		else if(_type == ProduceType.Item) //使用资源道具
		{
			_textTitle.text = Lang.Get("资源获取");
		}
		else //其他道具
		{
			_textTitle.text = "";
		}

	}


	public void OnShowResource(ProduceType type, int buildingPos, int id, long needResCount, Action<int> callback = null)
	{
		// Stored before OnShow because CalculateTotalCount reads it for the Item type.
		_totalEnoughAmount = needResCount;
		OnShow(type, null, null, buildingPos, id, callback);
	}

	/// <summary>
	/// 科技中心改造加速物品，只能使用加速
	/// </summary>
	public void OnShowShipReformSpeedUpItem(ProduceType type, int shipId, int itemId)
	{
		// Stored before OnShow because the ShipReform branch of CalculateTotalCount looks the ship
		// up by this id.
		_shipId = shipId;
		OnShow(type, null, null, 0, itemId);
	}
	
	private void OnUseItem()
	{
		switch(_type)
		{
			case ProduceType.Building:
				// Compares against the free VIP speed-up time when it is not negative, and
				// otherwise against the full remaining time. Example: 10 items of 600 give 6000;
				// with 3000 left, 6000 <= 6600 and the request goes straight through, but with
				// 2000 left the alert warns of 4000 overflow.
				bool useFreeVipSpeedUpTime = true;
				int leftTime = 0;
				if(_btInfo != null)
				{
					leftTime = _btInfo.GetCanFreeVipSpeedUpLeftTime();
					if(leftTime < 0)
					{
						useFreeVipSpeedUpTime = false;
						leftTime = _btInfo.GetLeftTime();
					}
				}
				int useBuildTime = Cfg.Item.GetItemUseBaseNum(_itemId) * _useCount;
				if(useBuildTime <= leftTime + 60 * 60)
				{
					int oldLeftTime = _btInfo.GetLeftTime();
					// When the items would finish the build, the request runs inside
					// DoAfterBuildEndEffect; the team info and count are copied into locals first
					// for the delayed callback.
					if(useBuildTime >= oldLeftTime)
					{
						P_BuildingTeamInfo bi = _btInfo;
						int useCount = _useCount;
						_BuildingManager.Instance.DoAfterBuildEndEffect(bi, () => {
							Uinfo.Instance.BuildingTeam.SpeedUpMultiple(_itemId, bi.building_pos, useCount, (int passTime) => {
							});
						});
					}
					else
					{
						Uinfo.Instance.BuildingTeam.SpeedUpMultiple(_itemId, _btInfo.building_pos, _useCount, (int passTime) => {
							Close();
						});
					}
				}
				else
				{
					var content = useFreeVipSpeedUpTime ? Lang.Get("免费加速剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2} 是否继续？") : Lang.Get("剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2}");
					// The alert shows the remaining time and the item total in green and the
					// overflow in red, and the request is only sent on Yes.
					var alert = Alert.YesNo(string.Format(content, string.Format("<Color=#00ff00>{0}</Color>", GLobal.TimeFormat(leftTime, true, true)),
						string.Format("<Color=#00ff00>{0}</Color>", GlobalUtils.UseTimeFormat(useBuildTime)),
						string.Format("<Color=#ff0000>{0}</Color>", GLobal.TimeFormat(useBuildTime - leftTime, true, true))));
					alert.SetYesCallback(() => {
						alert.Close();
						P_BuildingTeamInfo bi = _btInfo;
						int useCount = _useCount;
						// The remaining time is read again on confirmation, since time passes
						// while the alert is open.
						int oldLeftTime = _btInfo.GetLeftTime();
						if(useBuildTime >= oldLeftTime)
						{
							_BuildingManager.Instance.DoAfterBuildEndEffect(bi, () => {
								Uinfo.Instance.BuildingTeam.SpeedUpMultiple(_itemId, bi.building_pos, useCount, (int passTime) => {
								});
							});
						}
						else
						{
							Uinfo.Instance.BuildingTeam.SpeedUpMultiple(_itemId, bi.building_pos, useCount, (int passTime) => {
							});
						}
					});
				}
				break;
			case ProduceType.Soldier:
			case ProduceType.Tech:
			case ProduceType.CaptEquip:
			case ProduceType.TacticByBuild:
			case ProduceType.TacticByTech:
			case ProduceType.TacticStudy:
				bool useFreeSpeedUp = true;
				int freeSpeedUpLeftTime = 0;
				if(_pItem != null)
				{
					// Same pattern as Building, using the free talent speed-up time and falling
					// back to the item's left_time when that is negative.
					freeSpeedUpLeftTime = _pItem.GetCanFreeTalentSpeedUpLeftTime();
					if(freeSpeedUpLeftTime < 0)
					{
						useFreeSpeedUp = false;
						freeSpeedUpLeftTime = _pItem.left_time;
					}
				}
				int useProduceTime = Cfg.Item.GetItemUseBaseNum(_itemId) * _useCount;
				if(useProduceTime <= freeSpeedUpLeftTime + 60 * 60)
				{
					// Tactic types send the request through StateTacticInfo, while the others go
					// through the team info's SpeedUpMultiple.
					if(_type == ProduceType.TacticByBuild 
							|| _type == ProduceType.TacticByTech
							|| _type == ProduceType.TacticStudy
							)
					{
						Singleton<StateTacticInfo>.Instance.SpeedUpTactic(SpeedUpItemMode.Item, _pItem, _itemId, _useCount, () => {
							Close();
						});
					}
					else
					{
						_ptInfo.SpeedUpMultiple(_itemId, _pItem, _useCount, (int passTime) => {
							Close();
						});
					}
				}
				else
				{
					var content = useFreeSpeedUp ? Lang.Get("免费加速剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2}") : Lang.Get("剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2}");
					var alert = Alert.YesNo(string.Format(content, string.Format("<Color=#00ff00>{0}</Color>", GLobal.TimeFormat(freeSpeedUpLeftTime, true, true)),
												string.Format("<Color=#00ff00>{0}</Color>", GlobalUtils.UseTimeFormat(useProduceTime)),
												string.Format("<Color=#ff0000>{0}</Color>", GLobal.TimeFormat(useProduceTime - freeSpeedUpLeftTime, true, true))));
					alert.SetYesCallback(() => {
						alert.Close();
						if(_type == ProduceType.TacticByBuild
								|| _type == ProduceType.TacticByTech
								|| _type == ProduceType.TacticStudy
						  )
						{
							Singleton<StateTacticInfo>.Instance.SpeedUpTactic(SpeedUpItemMode.Item, _pItem, _itemId, _useCount, () => {
								Close();
							});
						}
						else
						{
						_ptInfo.SpeedUpMultiple(_itemId, _pItem, _useCount, (int passTime) => {
							Close();
						});
						}
					});
				}
				break;
			case ProduceType.ShipReform:
				// The ship's reform time left is the comparison base, and the request passes the
				// item and count as one "id|count" string.
				int useShipReformTime = Cfg.Item.GetItemUseBaseNum(_itemId) * _useCount;
				long shipLeftTime = Singleton<ShipYardInfo>.Instance.FindShip(_shipId).ShipReformLeftTime;
				if(useShipReformTime <= shipLeftTime + 60 * 60)
				{			
					Singleton<ShipYardInfo>.Instance.AccelerateShipReform(_shipId, 3, $"{_itemId}|{_useCount}", () => {
						MessageManager.Show(Lang.Get("使用[{0}]x{1}成功", Cfg.Item.GetItemName(_itemId), _useCount));
						Close();
					});
				}
				else
				{
					var content = Lang.Get("剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2}");
					var alert = Alert.YesNo(string.Format(content, string.Format("<Color=#00ff00>{0}</Color>", GLobal.TimeFormat(shipLeftTime, false, true)),
													string.Format("<Color=#00ff00>{0}</Color>", GlobalUtils.UseTimeFormat(useShipReformTime)),
													string.Format("<Color=#ff0000>{0}</Color>", GLobal.TimeFormat(useShipReformTime -  shipLeftTime, false, true))));
					alert.SetYesCallback(() => {
						alert.Close();
						Singleton<ShipYardInfo>.Instance.AccelerateShipReform(_shipId, 3, $"{_itemId}|{_useCount}", () => {
							MessageManager.Show(Lang.Get("使用[{0}]x{1}成功", Cfg.Item.GetItemName(_itemId), _useCount));
							Close();
						});
					});
				}
			break;
			case ProduceType.Item:
				// For resource bags the callback reports base number times count; GoldBag and
				// other items report _perResourceCount times count, as computed in
				// CalculateTotalCount.
				if(Cfg.Item.MetalBagList.Contains(_itemId) || Cfg.Item.CrystalBagList.Contains(_itemId) || Cfg.Item.EnergyBagList.Contains(_itemId))
				{
					ItemHelper.UseItem(_itemId, _useCount, (string itemStr) => {
						Close();
						if(_callback != null)
						{
							_callback(Cfg.Item.GetItemUseBaseNum(_itemId) * _useCount);
						}
					});
				}
				else if(Cfg.Item.SpecialItemList[ItemType.GoldBag].Contains(_itemId)) //氪晶袋
				{
					ItemHelper.UseItem(_itemId, _useCount, (string str) => {
						Close();
						if(_callback != null)
						{
							_callback(_perResourceCount * _useCount);
						}
					});
				}
				else
				{
					ItemHelper.UseItem(_itemId, _useCount, (string str) => {
						Close();
						if(_callback != null)
						{
							_callback(_perResourceCount * _useCount);
						}
					});

				}
				break; //使用资源道具
			// Material types take no action here.
			case ProduceType.Mat:
			case ProduceType.Mat2:
				break;// 材料
				
		}

	}

	void CalculateTotalCount()
	{
		// Does nothing unless DialogManager reports this dialog as shown.
		if(!DialogManager.IsDialogShown<_D_Top_SpeedUpComplex>())
		{
			return;
		}

		// The owned count serves as both the displayed count and the initial upper bound.
		_totalUseCount = _haveCount = (int)Uinfo.Instance.Bag.GetItemCount(_itemId);

		switch(_type)
		{
			case ProduceType.Building:
				_btInfo = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
				// Uses the free VIP speed-up time if it is not negative, and otherwise the full
				// remaining build time.
				_leftEnoughAmount = _btInfo.GetCanFreeVipSpeedUpLeftTime();
				if(_leftEnoughAmount < 0)
				{
					_leftEnoughAmount = _btInfo.GetLeftTime();
				}
				_speedUpAmount = Cfg.Item.GetItemValue(_itemId);
				break;
			case ProduceType.Soldier:
			case ProduceType.CaptEquip:
				_leftEnoughAmount = _pItem.left_time;
				_speedUpAmount = Cfg.Item.GetItemValue(_itemId);
				break;
			case ProduceType.Tech:
			case ProduceType.TacticByBuild:
			case ProduceType.TacticByTech:
				_leftEnoughAmount = _pItem.GetCanFreeTalentSpeedUpLeftTime();
				if(_leftEnoughAmount < 0)
				{
					_leftEnoughAmount = _pItem.left_time;
				}
				_speedUpAmount = Cfg.Item.GetItemValue(_itemId);
				break;
			case ProduceType.TacticStudy:
				_leftEnoughAmount = _pItem.left_time;
				_speedUpAmount = Cfg.Item.GetItemValue(_itemId);
				break;
			case ProduceType.ShipReform:
                _leftEnoughAmount = Singleton<ShipYardInfo>.Instance.FindShip(_shipId).ShipReformLeftTime;
                _speedUpAmount = Cfg.Item.GetItemValue(_itemId);
				break;
			case ProduceType.Item:
				// For action-point items the count is preset from SetUseItemMaxNum and kept at no
				// less than 1. Because it is then non-zero, the default-count block below is
				// skipped.
				if(Cfg.Item.GetItemType(_itemId, true) == ItemType.ActionPoint) //体力
				{
					_useCount = Cfg.Item.SetUseItemMaxNum(_itemId, _haveCount);
					_useCount = Math.Max(_useCount, 1);
					_perResourceCount = Cfg.Item.GetItemUseBaseNum(_itemId);
				}
				else
				{
					int resId = 0;
					//grade产出道具，Cfg.Item.GetItemUseBaseNum()配置的是0，G级资源道具产出但不消耗是个策划新设计
					if(_itemId >= 10021 && _itemId <= 10023)
					{

						switch (_itemId)
						{
							case 10021://金属G产出配置
								resId = 1;
								break;
							case 10022:
								resId = 2;
								break;
							case 10023:
								resId = 3;
								break;
						}
						_perResourceCount = Mathf.RoundToInt(DataItem.GetResTotal(DataItem.GetResType(resId)));
					}
					else
					{
						_perResourceCount = Cfg.Item.GetItemUseBaseNum(_itemId);
						resId = Cfg.Item.GetItemIdInResBag(_itemId);
					}

					// What is still missing is the needed amount minus the owned count of resId.
					_leftEnoughAmount = _totalEnoughAmount - Uinfo.Instance.Bag.GetItemCount(resId);
					_speedUpAmount = _perResourceCount;
					// Caps the count so that count times per-item yield fits in an int, rounded
					// down to a multiple of 100 or 10. Example: a yield of 5,000,000 gives 429,
					// which becomes 400.
					int maxUseItemCount = int.MaxValue / _speedUpAmount; //避免溢出
					if(maxUseItemCount > 100)
					{
						maxUseItemCount = maxUseItemCount / 100 * 100;
					}
					else if(maxUseItemCount > 10)
					{
						maxUseItemCount = maxUseItemCount / 10 * 10;
					}

					if(maxUseItemCount < _totalUseCount)
					{
						_totalUseCount = maxUseItemCount;
					}
				}
				break;

		}
		// A default is chosen only on a fresh show. Example: 5000 left, 600 per item and 20 owned
		// give 8, and non-Item types then get a total of 9, so the slider reaches one item past
		// covering the time.
		if(_useCount == 0)
		{
			_useCount = (int)(_leftEnoughAmount / _speedUpAmount);
			_useCount = _useCount > 0 ? _useCount : 0;
			_useCount = _useCount > _totalUseCount ? _totalUseCount : _useCount;

			if(_type != ProduceType.Item)
			{
				_totalUseCount = _useCount < _totalUseCount ? _useCount + 1 : _totalUseCount;
			}
			else if(_useCount == 0)
			{
				_useCount = 1;
			}

			// These types then fall back to 1 while keeping the extended total; tactic types keep
			// the computed default.
			if(_type == ProduceType.Tech
					|| _type == ProduceType.Soldier
					|| _type == ProduceType.Building
					|| _type == ProduceType.CaptEquip 
					|| _type == ProduceType.ShipReform
					)
			{
				_useCount = 1;
			}

		}


		OnCahngeUseCount();

		// Added after the first sync, so the initial slider write does not reach OnSliderChange on
		// the first show.
		_sliderUseCount.onValueChanged.AddListener(OnSliderChange);
	}

	void AddUseCount()
	{
		// The non-Stable state makes OnSliderChange ignore the slider write that follows; it
		// becomes Stable again next frame. Going past either bound is corrected by the clamp in
		// OnCahngeUseCount.
		_sliderState = ItemCountSliderState.ChangeByBtn;
		_useCount++;
		OnCahngeUseCount();
		_Scheduler.Instance.PerformInNextFrame(() => {
			_sliderState = ItemCountSliderState.Stable;
		});
	}

	void SubUseCount()
	{
		_sliderState = ItemCountSliderState.ChangeByBtn;
		_useCount--;
		OnCahngeUseCount();
		_Scheduler.Instance.PerformInNextFrame(() => {
			_sliderState = ItemCountSliderState.Stable;
		});
	}

	void OnInputCount(string input)
	{
		int cnt;
		if(Int32.TryParse(input, out cnt))
		{
			_sliderState = ItemCountSliderState.ChangeByInput;
			_useCount = cnt;
			OnCahngeUseCount();
		}
		else
		{
			// Text that cannot be parsed is replaced by the current count.
			_inputUseCount.text = _useCount.ToString();
		}
	}

	void OnSliderChange(float arg0)
	{
		// Ignores changes made by code while the state is not Stable.
		if(_sliderState != ItemCountSliderState.Stable)
		{
			return;
		}
		_sliderState = ItemCountSliderState.ChangeByTouch;
		// Maps the slider position to a count. Example: a total of 9 at 0.6 gives 5.4, which
		// rounds to 5.
		_useCount = Mathf.RoundToInt(_totalUseCount * _sliderUseCount.normalizedValue);
		OnCahngeUseCount();
	}

	void OnCahngeUseCount()
	{
		// Clamps the count to 0.._totalUseCount before it is shown anywhere.
		if(_useCount > _totalUseCount)
		{
			_useCount = _totalUseCount;
		}
		else if(_useCount < 0)
		{
			_useCount = 0;
		}

		_inputUseCount.text = _useCount.ToString();
		_sliderUseCount.enabled = false;
		// The slider is moved to match the count; _sliderState, reset next frame at the end of
		// this method, guards OnSliderChange against this write.
		_sliderUseCount.normalizedValue = (float)_useCount / _totalUseCount;
		_sliderUseCount.enabled = true;

		// Timer types show total speed-up time as count times per-item value, while Item types
		// show the total gained, multiplied as long so large yields do not overflow.
		if(_type != ProduceType.Item)
		{
			_textUseCount2.text = Lang.Get("总计加速 {0}", GLobal.TimeFormat(_useCount * _speedUpAmount, true, true));
		}
		else if(Cfg.Item.GetItemType(_itemId, false) == ItemType.GoldBag)
		{
			_textSpeedUpTime.text = Lang.Get("总计获得氪晶 {0}", GLobal.NumFormat(_useCount * (long)_perResourceCount));
			_textUseCount2.text = "";
		}
		else if(Cfg.Item.GetItemType(_itemId, false) == ItemType.FuelBag)
		{
			_textSpeedUpTime.text = Lang.Get("总计获得燃料 {0}", GLobal.NumFormat(_useCount * (long)_perResourceCount));
			_textUseCount2.text = "";
		}
		else
		{
			_textSpeedUpTime.text = Lang.Get("总计获得资源 {0}", GLobal.NumFormat(_useCount * (long)_perResourceCount));
			_textUseCount2.text = "";
		}

		// Sub and use are disabled at zero, and add is disabled at the upper bound.
		_btnSub.interactable = _useCount != 0;
		_btnAdd.interactable = _useCount != _totalUseCount;
		_btnUse.interactable = _useCount != 0;
		
		if(_type == ProduceType.Building)
		{
			if(_btInfo != null)
			{
				ChangeCountDownText(_btInfo);
			}
		}
		else if(_type == ProduceType.Tech
				|| _type == ProduceType.Soldier
				|| _type == ProduceType.CaptEquip)
		{
			if(_pItem != null)
			{
				// The type argument is not read by that overload, so passing Tech covers Soldier
				// and CaptEquip as well.
				ChangeCountDownText(ProduceType.Tech, _pItem);
			}
		}
		_Scheduler.Instance.PerformInNextFrame(() => {
			_sliderState = ItemCountSliderState.Stable;
		});
	}

	void ChangeCountDownText(P_BuildingTeamInfo info)
	{
		// Ignores update events for other building positions, and does nothing when no building
		// info is held.
		if(_btInfo == null || info.building_pos != _btInfo.building_pos)
		{
			return;
		}
		// Previews the timers after using the chosen items. Example: 1000 free time left, 2 items
		// of 600 and 5000 build time left give -200 and 3800, so the green free-speed-up text is
		// shown.
		int speedUpLeftTime = info.GetCanFreeVipSpeedUpLeftTime() - _useCount * _speedUpAmount;
		int leftTime = info.left_time - _useCount * _speedUpAmount;
		_textSpeedUpTime.text = speedUpLeftTime >= 0 ? Lang.Get("{0} 后可获得免费加速", GLobal.TimeFormat(speedUpLeftTime, true, true)) : (leftTime > 0 ? "<Color=#00ff00>"+ Lang.Get("已获得免费加速") + "</Color>" : "<Color=#ff0000>"+ Lang.Get("建造已完成") + "</Color>");
	}

	void ChangeCountDownText(ProduceType type, P_ProduceItem item)
	{
		// Ignores update events for items at other building positions.
		if(_pItem == null || item.building_pos != _pItem.building_pos)
		{
			return;
		}

		int leftTime = item.left_time - _useCount * _speedUpAmount;
		int freeSpeedUpLeftTime = item.GetCanFreeTalentSpeedUpLeftTime();

		// The text stays empty when there is no free talent speed-up time, or when it equals the
		// whole remaining time.
		if(freeSpeedUpLeftTime < 0 || item.left_time == freeSpeedUpLeftTime)
		{
			_textSpeedUpTime.text = "";
		}
		else
		{
			int speedUpLeftTime = item.GetCanFreeTalentSpeedUpLeftTime() - _useCount * _speedUpAmount;
			_textSpeedUpTime.text = speedUpLeftTime > 0 ? Lang.Get("{0} 后可获得免费加速", GLobal.TimeFormat(speedUpLeftTime, true, true)) : (leftTime > 0 ? "<Color=#00ff00>"+ Lang.Get("已获得免费加速") + "</Color>" : "<Color=#ff0000>" + Lang.Get("进度已完成") + "</Color>");
		}
	}

	protected override void OnClose()
	{
		// Clears the per-show state so the next OnShow starts fresh, and removes the listeners
		// added during the show.
		_useCount = 0;
		_totalUseCount = 0;
		_sliderUseCount.onValueChanged.RemoveListener(OnSliderChange);
		_sliderUseCount.normalizedValue = 0;
		_btInfo = null;
		_ptInfo = null;
		_pItem = null;
		_shipId = 0;

		EventCenter.Instance.ConstructingTimeUpdate.RemoveListener(ChangeCountDownText);
		EventCenter.Instance.ProduceTimeUpdate.RemoveListener(ChangeCountDownText);
	}
}
