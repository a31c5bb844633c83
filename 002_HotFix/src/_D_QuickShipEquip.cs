/*
 * Full-screen dialog for fitting equipment onto one ship. Three category tabs (weapon, shield,
 * bag) choose which of the ship's unlocked slots fill the left list, and the bag list shows
 * unattached equipment of the matching type. A centre panel shows details for whatever is picked.
 * Selection lives in shared fields: _selectEquipOrder holds the chosen slot number,
 * _toSelectEquipId the picked bag item's ue_id (0 for none), and _selectEquip the equipment the
 * centre panel shows. Picking a slot clears the bag pick and closes the comparison tip; picking a
 * bag item while the slot is occupied opens the tip with the equipment it would replace.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_QuickShipEquip : Dialog
{
	private Image _iconShip;
	private Image _iconShipType;
	private JDText _textShipName;
	private Button _btnEquipWeapon;
	private Button _btnEquipShield;
	private Button _btnEquipBag;
	private List<Button> _btnsEquip = new List<Button>();
	private Button _btnOneClickRemoveEquip;
	private GameObject _objEquipEmpty;
	private ListView _listViewEquip;

	private GameObject _objSelectTip;
	/// <summary>
	/// These tip-panel widgets show the equipment currently in the selected slot, which is the one
	/// a bag pick would replace.
	/// </summary>
	_ShipEquipIcon _equipToReplaceIcon;
	private JDText _textToReplaceEquipName;
	_EquipEnhanceTip _toReplaceEnhanceTip;
	private JDText _textToReplaceProperty;
	private Button _btnCloseSelectTip;

	/// <summary>
	/// _objBusy (Mid1) is the detail panel for a shown item and _objFree (Mid0) is the placeholder
	/// when nothing is shown; RefreshSelectEquip keeps exactly one of them active.
	/// </summary>
	private GameObject _objBusy;
	private GameObject _objFree;
	private _ShipEquipIcon _equipIcon;
	private JDText _textEquipName;
	private _EquipEnhanceTip _enhanceTip;
	private JDText _textProperty;
	private Button _btnEquip;
	private Button _btnEquipRemove;
	private Button _btnEquipLvUp;
	private Button _btnEquipGilding;
	/// <summary>
	/// Tab button sprites for the highlighted and plain looks, captured once in InitRef.
	/// </summary>
	private Sprite _spBtnSelect;
	private Sprite _spBtnUnSelect;

	private Button _btnSort;
	private JDText _textSort;
	private GameObject _objSelectEmpty;
	private ListView _listViewSelect;
	public override bool IsFullScreen()
	{
		return true;
	}

	protected override void InitRef()
	{
		_iconShip = transform.Find<Image>("Menu/Icon/Img_icon", true);
		_iconShipType = transform.Find<Image>("Menu/Icon/Image", true);
		_textShipName = transform.Find<JDText>("Menu/Icon/Text", true);
		_btnEquipWeapon = transform.Find<Button>("Menu/Buttons/ButtonWeapon", true);
		_btnEquipShield = transform.Find<Button>("Menu/Buttons/ButtonShield", true);
		_btnEquipBag = transform.Find<Button>("Menu/Buttons/ButtonBag", true);
		_btnsEquip = new List<Button>() { _btnEquipWeapon, _btnEquipShield, _btnEquipBag };
		// The weapon button's prefab sprite is taken as the highlighted look and the shield
		// button's as the plain look; ChangeEquipTypeBtn swaps these two among the three tabs.
		_spBtnSelect = _btnEquipWeapon.image.sprite;
		_spBtnUnSelect = _btnEquipShield.image.sprite;
		_btnOneClickRemoveEquip = transform.Find<Button>("Menu/Buttons/ButtonOneClickRemove", true);
		_objEquipEmpty = transform.Find<GameObject>("Menu/EmptyEquip", true);
		// Slot items fill this list and bag items fill _listViewSelect below, each built from the
		// child templates under the given scroll views.
		_listViewEquip = ListView.Create<_ShipEquipSlotItem>(transform.Find("Menu/Equip/Scroll View"));
		_equipIcon = transform.Find("Mid1/IconInf/Icon").gameObject.AddBehaviour<_ShipEquipIcon>();
		_textEquipName = transform.Find<JDText>("Mid1/IconInf/TextGildingName", true);
		_textProperty = transform.Find<JDText>("Mid1/IconInf/TextSuitEffect", true);
		_enhanceTip = transform.Find("Mid1/IconInf/EnhanceTip").gameObject.AddBehaviour<_EquipEnhanceTip>();
		_btnEquipRemove = transform.Find<Button>("Mid1/IconInf/Btns/ButtonRemove", true);
		_btnEquipLvUp = transform.Find<Button>("Mid1/IconInf/Btns/ButtonLvUp", true);
		_btnEquipGilding = transform.Find<Button>("Mid1/IconInf/Btns/ButtonGilding", true);
		_btnEquip = transform.Find<Button>("Mid1/IconInf/Btns/ButtonEquip", true);

		_btnSort = transform.Find<Button>("Bag/Obj_sort/Btn_sort", true);
		_textSort = transform.Find<JDText>("Bag/Obj_sort/Btn_sort/Text", true);
		_objSelectEmpty = transform.Find<GameObject>("Bag/ObjEmpty", true);
		_listViewSelect = ListView.Create<_ShipEquipToSelectItem>(transform.Find("Bag/Scroll View"));

		_objBusy = transform.Find("Mid1").gameObject;
		_objFree = transform.Find("Mid0").gameObject;

		_objSelectTip = transform.Find("Tips").gameObject;
		_equipToReplaceIcon = _objSelectTip.transform.Find("IconInf/Icon").gameObject.AddBehaviour<_ShipEquipIcon>();
		_textToReplaceEquipName = _objSelectTip.transform.Find<JDText>("IconInf/TextName", true);
		_textToReplaceProperty = _objSelectTip.transform.Find<JDText>("IconInf/TextDesc", true);
		_toReplaceEnhanceTip = _objSelectTip.transform.Find("IconInf/EnhanceTip").gameObject.AddBehaviour<_EquipEnhanceTip>();
		_btnCloseSelectTip = _objSelectTip.transform.Find<Button>("ButtonBack", true);
	}

	protected override void OnCreate()
	{
		InitButtons();

		InitEvents();
	}

	private void InitButtons()
	{
		// Every tab handler follows the same sequence. RefreshEquips already selects a slot using
		// the old _selectEquipOrder, so the order is reset to -1 and recomputed to get the new
		// tab's default slot. The bag is then rebuilt and the detail panel redrawn.
		_btnEquipWeapon.onClick.AddListener(() =>
		{
			int type = 0;
			ChangeEquipTypeBtn(type);
			RefreshEquips(type);
			_selectEquipOrder = -1;
			_selectEquipOrder = GetDefaultSlotOrder();
			OnSelectEquip(_selectEquipOrder);
			_toSelectEquipId = 0;
			RefreshToSelectEquips(_selectEquipType);
			RefreshSelectEquip(_selectEquip);

		});

		_btnEquipShield.onClick.AddListener(() =>
		{
			int type = 1;
			ChangeEquipTypeBtn(type);
			RefreshEquips(type);
			_selectEquipOrder = -1;
			_selectEquipOrder = GetDefaultSlotOrder();
			OnSelectEquip(_selectEquipOrder);
			_toSelectEquipId = 0;
			RefreshToSelectEquips(_selectEquipType);
			RefreshSelectEquip(_selectEquip);

		});

		_btnEquipBag.onClick.AddListener(() =>
		{
			int type = 2;
			ChangeEquipTypeBtn(type);
			RefreshEquips(type);
			_selectEquipOrder = -1;
			_selectEquipOrder = GetDefaultSlotOrder();
			OnSelectEquip(_selectEquipOrder);
			_toSelectEquipId = 0;
			RefreshToSelectEquips(_selectEquipType);
			RefreshSelectEquip(_selectEquip);

		});
		// Collects occupied slots of the current tab only, since _listViewEquip holds just that
		// category; nothing is sent when every slot is empty.
		_btnOneClickRemoveEquip.onClick.AddListener(() =>
		{
			List<P_ShipEquip> offList = new List<P_ShipEquip>();
			var items = _listViewEquip._listItems;
			for (int i = 0; i < items.Count; i++)
			{
				_ShipEquipSlotItem slot = ((_ShipEquipSlotItem)items[i]);
				if (slot.EquipInfo != null)
				{
					offList.Add(slot.EquipInfo);
				}
			}
			if (offList.Count > 0)
			{
				Singleton<ShipEquipInfo>.Instance.TakeOffEquipGroup(_shipId, offList);
			}
		});

		// Finds the bag item whose ue_id matches the pick. If none matches, or no slot item has
		// the selected slot number, nothing is sent. The slot's current equipment (null when
		// empty) is passed as the one being replaced.
		_btnEquip.onClick.AddListener(() =>
		{
			var items = _listViewSelect._listItems;
			_ShipEquipToSelectItem toSelectEquipItem = null;
			for (int i = 0; i < items.Count; i++)
			{
				_ShipEquipToSelectItem item = ((_ShipEquipToSelectItem)items[i]);
				if (item.EquipInfo != null && item.EquipInfo.ue_id == _toSelectEquipId)
				{
					toSelectEquipItem = item;
					break;
				}
			}
			if (toSelectEquipItem != null && toSelectEquipItem.EquipInfo != null)
			{
				_ShipEquipSlotItem equipSlotItem = GetSlotItem(_selectEquipOrder);
				if (equipSlotItem == null)
				{
					return;
				}
				P_ShipEquip toRemoveEquip = equipSlotItem.EquipInfo;
				Singleton<ShipEquipInfo>.Instance.PutOnEquip(_shipId, equipSlotItem.Slot, toSelectEquipItem.EquipInfo, toRemoveEquip);
			}
		});

		_btnEquipRemove.onClick.AddListener(() =>
		{
			_ShipEquipSlotItem slot = GetSlotItem(_selectEquipOrder);
			if (slot.EquipInfo != null)
			{
				Singleton<ShipEquipInfo>.Instance.TakeOffEquip(slot.EquipInfo);
			}
		});
		// The upgrade dialog is opened with argument 0 here and with 2 for the gilding button;
		// both act on the equipment in the selected slot.
		_btnEquipLvUp.onClick.AddListener(() =>
		{
			_ShipEquipSlotItem slot = GetSlotItem(_selectEquipOrder);
			if (slot.EquipInfo != null)
			{
				DialogManager.Show<_D_ShipEquipUpgrade>().OnShow(slot.EquipInfo, 0);
			}
		});

		_btnEquipGilding.onClick.AddListener(() =>
		{
			_ShipEquipSlotItem slot = GetSlotItem(_selectEquipOrder);
			if (slot.EquipInfo != null)
			{
				DialogManager.Show<_D_ShipEquipUpgrade>().OnShow(slot.EquipInfo, 2);
			}
		});

		// Flips _sortType between 0 and 1 and rebuilds the bag list in the new order; the rebuilt
		// items start with their select tags off.
		_btnSort.onClick.AddListener(() =>
		{
			_sortType++;
			if (_sortType > 1) _sortType = 0;
			RefreshSortText();
			RefreshToSelectEquips(_selectEquipType);
		});

		// Closing the tip reselects the same slot, which clears the bag pick and shows the slot's
		// own equipment again.
		_btnCloseSelectTip.onClick.AddListener(() =>
		{
			OnSelectEquip(_selectEquipOrder);
		});
	}

	private void InitEvents()
	{
		// Each listener returns early unless this dialog is shown, so its widgets are only touched
		// while visible.
		EventCenter.Instance.ShipYardRefresh.AddListener(() =>
		{
			if (DialogManager.IsDialogShown<_D_QuickShipEquip>() == false)
			{
				return;
			}

			// Rebuilds in this order: slots (keeping _selectEquipOrder, since it is already set),
			// bag, detail panel. OnSelectEquip runs last so the slot highlight, the cleared bag
			// pick and the closed tip match the rebuilt lists.
			RefreshEquips(_selectEquipType);
			RefreshToSelectEquips(_selectEquipType);
			RefreshSelectEquip(_selectEquip);
			OnSelectEquip(_selectEquipOrder);
		});
		EventCenter.Instance.FreeEquipChange.AddListener(() =>
		{
			if (DialogManager.IsDialogShown<_D_QuickShipEquip>() == false)
			{
				return;
			}

			RefreshEquips(_selectEquipType);
			RefreshToSelectEquips(_selectEquipType);
			RefreshSelectEquip(_selectEquip);
			OnSelectEquip(_selectEquipOrder);
		});
		// Only the centre panel is redrawn here, and the ueid argument is not used.
		EventCenter.Instance.UpdateGilding.AddListener((ueid =>
		{
			if (DialogManager.IsDialogShown<_D_QuickShipEquip>() == false)
			{
				return;
			}
			RefreshSelectEquip(_selectEquip);
		}));
	}

	/// <summary>
	/// Equipment shown in the centre panel. It is a slot's equipment after OnSelectEquip or the
	/// picked bag item after OnSelectFreeEquip; null shows the Mid0 placeholder.
	/// </summary>
	P_ShipEquip _selectEquip = null;

	int _shipId = 0;
	int _selectEquipType = 0;
	/// <summary>
	/// This is the config slot number (Slot), not a list index; -1 means none chosen yet and makes
	/// GetDefaultSlotOrder pick one.
	/// </summary>
	int _selectEquipOrder = -1;
	/// <summary>
	/// ue_id of the picked bag item; 0 means no pick, which switches the detail buttons from Equip
	/// to remove/upgrade/gilding.
	/// </summary>
	int _toSelectEquipId = 0;
	int _sortType = 0; // 0升序 1降序

	/// <summary>
	/// When equipInfo is given, it chooses the starting tab through GetEquipType and lets
	/// GetDefaultSlotOrder start on the slot holding it; an unmapped type gives -1, which
	/// highlights no tab. RefreshEquips selects a slot before the bag list is rebuilt, so
	/// OnSelectEquip is called again last to redo the bag highlight against the new items.
	/// </summary>
	public void OnShow(int shipId, P_ShipEquip equipInfo = null)
	{
		_shipId = shipId;
		_selectEquipType = 0;
		_selectEquipOrder = -1;
		_selectEquip = equipInfo;
		if (_selectEquip != null)
		{
			_selectEquipType = GetEquipType(_selectEquip);
		}

		ChangeEquipTypeBtn(_selectEquipType);
		RefreshShipInfo();
		RefreshSortText();
		RefreshEquips(_selectEquipType);
		RefreshToSelectEquips(_selectEquipType);
		OnSelectEquip(_selectEquipOrder);
	}

	private void RefreshShipInfo()
	{
		_textShipName.text = Cfg.Ship.GetShipName(_shipId);
		_textShipName.color = _ColorConfig.GetQuaColor(Singleton<ShipYardInfo>.Instance.GetShipQua(_shipId));
		_iconShip.sprite = Cfg.Ship.GetShipIcon(_shipId);
		_iconShipType.sprite = Cfg.Ship.GetShipTypeIcon(Cfg.Ship.GetShipType(_shipId), true);
	}

	/// <summary>
	/// Creates one empty item per unlocked slot of the category. It then places each of the ship's
	/// equipment of that category into the item whose Slot equals its uship_slot; equipment whose
	/// slot has no item is skipped. Example: with slots 3 and 4 unlocked, an equip with uship_slot
	/// 4 fills only the second item.
	/// </summary>
	private void RefreshEquips(int equipType)
	{
		_selectEquipType = equipType;
		_listViewEquip.Clear();
		int slotCount = Cfg.Ship.GetUnlockEquipSlotCountByEquipType(_shipId, equipType);
		for (int i = 0; i < slotCount; i++)
		{
			var item = _listViewEquip.AddItem<_ShipEquipSlotItem>();
			item.Refresh(Cfg.Ship.GeteEquipSlotByTypeAndIndex(_shipId, _selectEquipType, i), null, OnSelectEquip);
		}
		List<P_ShipEquip> equipments = Singleton<ShipEquipInfo>.Instance.GetShipEquip(_shipId);
		for (int i = 0; i < equipments.Count; i++)
		{
			P_ShipEquip equip = equipments[i];
			int type = GetEquipType(equip);
			int slot = equip.uship_slot;
			if (equipType == type)
			{
				for (int j = 0; j < _listViewEquip.ItemCount; j++)
				{
					_ShipEquipSlotItem equipSlot = (_ShipEquipSlotItem)_listViewEquip._listItems[j];
					if (equipSlot.Slot == slot)
					{
						equipSlot.Refresh(slot, equip, OnSelectEquip);
						break;
					}
				}
			}
		}
		// With items present, the default slot is selected. With none, the empty marker shows and
		// the centre panel falls back to the placeholder.
		_selectEquipOrder = GetDefaultSlotOrder();
		if (_listViewEquip.ItemCount > 0)
		{
			_objEquipEmpty.SetActive(false);
			OnSelectEquip(_selectEquipOrder);
		}
		else
		{
			_objEquipEmpty.SetActive(true);
			RefreshSelectEquip(null);
		}
	}

	/// <summary>
	/// A null argument also clears _selectEquip, so later calls that pass _selectEquip keep showing
	/// the placeholder.
	/// </summary>
	private void RefreshSelectEquip(P_ShipEquip selectEquipInfo)
	{
		if (selectEquipInfo == null)
		{
			_objBusy.SetActive(false);
			_objFree.SetActive(true);
			_selectEquip = null;
		}
		else
		{
			_objBusy.SetActive(true);
			_objFree.SetActive(false);

			_textEquipName.text = Cfg.Equip.GetEquipName(selectEquipInfo.e_id, selectEquipInfo.model);
			_textEquipName.color = _ColorConfig.GetQuaColor(selectEquipInfo.qua);
			// Plated equipment shows its gilding suit bonus, counted through GildingInfo; other
			// equipment shows its enhancement description. OpenSelectTip applies the same rule.
			if (selectEquipInfo.plating_id > 0)
			{
				_textProperty.text = Cfg.Gilding.GetSuitBuffDesc(selectEquipInfo.plating_id, Singleton<GildingInfo>.Instance.GetGildingSuitEffectCountByGid(selectEquipInfo.plating_id, selectEquipInfo));
			}
			else
			{
				_textProperty.text = Singleton<ShipEquipEnhanceInfo>.Instance.GetEquipDesc(selectEquipInfo);
			}
			_enhanceTip.Refresh(selectEquipInfo);

			_equipIcon.Refresh(selectEquipInfo);

			// Equip appears only while a bag item is picked and the shown item is unattached.
			// Remove, gilding and upgrade appear only when nothing is picked and the shown item is
			// on this ship. Gilding also needs IconOpen entry 49 unlocked and quality 5 or higher;
			// upgrade also needs CheckUpgradeConditionMeet.
			_btnEquip.gameObject.SetActive(_toSelectEquipId != 0 && selectEquipInfo.uship_id == 0);
			_btnEquipRemove.gameObject.SetActive(_toSelectEquipId == 0 && selectEquipInfo.uship_id == _shipId);
			_btnEquipGilding.gameObject.SetActive(_toSelectEquipId == 0 && selectEquipInfo.uship_id == _shipId && Cfg.IconOpen.IsUnlock(49) && selectEquipInfo.qua >= 5);
			_btnEquipLvUp.gameObject.SetActive(_toSelectEquipId == 0 && selectEquipInfo.uship_id == _shipId && Singleton<ShipEquipInfo>.Instance.CheckUpgradeConditionMeet(selectEquipInfo.id, selectEquipInfo.hid));
		}
	}

	/// <summary>
	/// Pools free equipment with this ship's equipment, then keeps only entries whose e_id equals
	/// the tab's EquipType from config and whose uship_id is 0. A tab of -1 falls back to Cannon.
	/// </summary>
	private void RefreshToSelectEquips(int equipType)
	{
		List<P_ShipEquip> equips = new List<P_ShipEquip>();
		equips.AddRange(Singleton<ShipEquipInfo>.Instance.GetFreeEquips());
		equips.AddRange(Singleton<ShipEquipInfo>.Instance.GetShipEquip(_shipId));
		List<P_ShipEquip> equipsFiltered = new List<P_ShipEquip>();
		EquipType sType = equipType >= 0 ? Cfg.Ship.GetEquipTypeByPart(_shipId, equipType) : EquipType.Cannon;
		for (int i = 0; i < equips.Count; i++)
		{
			P_ShipEquip equip = equips[i];
			if (equip.e_id == sType && equip.uship_id == 0)
			{
				equipsFiltered.Add(equip);
			}
		}
		// Sorts by quality, ascending for _sortType 0 and descending for 1, with ties broken by
		// ascending id. Example: (qua 3, id 9), (5, 2), (5, 7) becomes 3/9, 5/2, 5/7 ascending and
		// 5/2, 5/7, 3/9 descending.
		equipsFiltered.Sort((a, b) =>
		{
			if (a.qua != b.qua)
			{
				if (_sortType > 0)
				{
					return b.qua.CompareTo(a.qua);
				}
				return a.qua.CompareTo(b.qua);
			}
			return a.id.CompareTo(b.id);
		});
		
		_listViewSelect.Clear();
		// Empty results hide the scroll view and show the empty marker instead.
		if (equipsFiltered.Count > 0)
		{
			_listViewSelect.ScrollRect.gameObject.SetActive(true);
			_objSelectEmpty.SetActive(false);
			for (int i = 0; i < equipsFiltered.Count; i++)
			{
				var item = _listViewSelect.AddItem<_ShipEquipToSelectItem>();
				item.Refresh(equipsFiltered[i], OnSelectFreeEquip);
			}
		}
		else
		{
			_listViewSelect.ScrollRect.gameObject.SetActive(false);
			_objSelectEmpty.SetActive(true);
		}

	}

	private void RefreshSortText()
	{
		// Any other _sortType would leave the label unchanged, but the sort button keeps the value
		// at 0 or 1.
		switch (_sortType)
		{
			case 0:
				_textSort.text = Lang.Get("品质升序");
				break;
			case 1:
				_textSort.text = Lang.Get("品质降序");
				break;
		}
	}

	/// <summary>
	/// Fills the comparison tip with the given equipment, using the same name, colour and
	/// description rules as the centre panel.
	/// </summary>
	private void OpenSelectTip(P_ShipEquip equipInfo)
	{
		_objSelectTip.SetActive(true);
		_equipToReplaceIcon.Refresh(equipInfo);
		_textToReplaceEquipName.text = Cfg.Equip.GetEquipName(equipInfo.e_id, equipInfo.model);
		_textToReplaceEquipName.color = _ColorConfig.GetQuaColor(equipInfo.qua);
		_toReplaceEnhanceTip.Refresh(equipInfo);
		if (equipInfo.plating_id > 0)
		{
			_textToReplaceProperty.text = Cfg.Gilding.GetSuitBuffDesc(equipInfo.plating_id, Singleton<GildingInfo>.Instance.GetGildingSuitEffectCountByGid(equipInfo.plating_id, equipInfo));
		}
		else
		{
			_textToReplaceProperty.text = Singleton<ShipEquipEnhanceInfo>.Instance.GetEquipDesc(equipInfo);
		}
	}

	private void CloseSelectTip()
	{
		_objSelectTip.SetActive(false);
	}

	/// <summary>
	/// Highlights the slot whose Slot equals order and shows its equipment; if no item matches,
	/// _selectEquip keeps its previous value. It then calls OnSelectFreeEquip(0) to clear the bag
	/// highlights. CloseSelectTip must come last, because that call opens the tip whenever the slot
	/// is occupied.
	/// </summary>
	private void OnSelectEquip(int order)
	{
		_selectEquipOrder = order;
		_toSelectEquipId = 0;
		var items = _listViewEquip._listItems;
		for (int i = 0; i < items.Count; i++)
		{
			_ShipEquipSlotItem item = ((_ShipEquipSlotItem)items[i]);
			if (item.OnSelect(_selectEquipOrder))
			{
				_selectEquip = item.EquipInfo;
			}
		}

		RefreshSelectEquip(_selectEquip);

		OnSelectFreeEquip(_toSelectEquipId);

		CloseSelectTip();
	}

	/// <summary>
	/// Highlights the bag item with this ue_id and shows it in the centre panel; if none matches,
	/// as with 0, _selectEquip is left as is. When the selected slot holds equipment, the tip opens
	/// with it for comparison against the pick.
	/// </summary>
	private void OnSelectFreeEquip(int ueId)
	{
		_toSelectEquipId = ueId;
		var items = _listViewSelect._listItems;
		for (int i = 0; i < items.Count; i++)
		{
			_ShipEquipToSelectItem item = ((_ShipEquipToSelectItem)items[i]);
			if (item.OnSelect(ueId))
			{
				_selectEquip = item.EquipInfo;
			}
		}
		RefreshSelectEquip(_selectEquip);

		_ShipEquipSlotItem slotItem = GetSlotItem(_selectEquipOrder);
		if (slotItem != null && slotItem.EquipInfo != null)
		{
			OpenSelectTip(GetSlotItem(_selectEquipOrder).EquipInfo);
		}
	}

	/// <summary>
	/// Maps EquipType to a tab index: the four weapon kinds go to 0, Shield to 1, Hp to 2, and
	/// anything else to -1.
	/// </summary>
	private int GetEquipType(P_ShipEquip equipInfo)
	{
		switch (equipInfo.e_id)
		{
			case EquipType.Cannon:
			case EquipType.Missile:
			case EquipType.Laser:
			case EquipType.Plane:
				return 0;
			case EquipType.Shield:
				return 1;
			case EquipType.Hp:
				return 2;
			default:
				return -1;
		}
	}
	/// <summary>
	/// Matches on Slot number rather than list position, and returns null when no item has that
	/// number.
	/// </summary>
	private _ShipEquipSlotItem GetSlotItem(int slot)
	{
		for (int i = 0; i < _listViewEquip.ItemCount; i++)
		{
			_ShipEquipSlotItem equipSlot = (_ShipEquipSlotItem)_listViewEquip._listItems[i];
			if (equipSlot.Slot == slot)
			{
				return equipSlot;
			}
		}
		return null;
	}

	/// <summary>
	/// Keeps an order that is already set. Otherwise it returns the first item's Slot when nothing
	/// is shown, then the Slot holding equipment with _selectEquip's ue_id, and finally
	/// firstSelect. Example: with slots 3, 4, 5 and the shown ue_id in slot 5, it returns 5; if the
	/// ue_id is not found, it returns 3.
	/// </summary>
	private int GetDefaultSlotOrder()
	{
		if (_selectEquipOrder >= 0)
		{
			return _selectEquipOrder;
		}
		int firstSelect = 0;
		for (int i = 0; i < _listViewEquip.ItemCount; i++)
		{
			_ShipEquipSlotItem equipSlot = (_ShipEquipSlotItem)_listViewEquip._listItems[i];

			if (_selectEquip == null)
			{
				return equipSlot.Slot;
			}
			if (firstSelect == 0)
			{
				firstSelect = equipSlot.Slot;
			}
			if (equipSlot.EquipInfo != null && equipSlot.EquipInfo.ue_id == _selectEquip.ue_id)
			{
				return equipSlot.Slot;
			}
		}
		return firstSelect;
	}

	/// <summary>
	/// A type of -1 highlights no tab.
	/// </summary>
	private void ChangeEquipTypeBtn(int type)
	{
		_btnEquipWeapon.image.sprite = type == 0 ? _spBtnSelect : _spBtnUnSelect;
		_btnEquipShield.image.sprite = type == 1 ? _spBtnSelect : _spBtnUnSelect;
		_btnEquipBag.image.sprite = type == 2 ? _spBtnSelect : _spBtnUnSelect;
	}
}

/// <summary>
/// One equipment slot in the left list: Busy shows the fitted item and Free shows the empty state.
/// Both report Slot through the callback given in Refresh.
/// </summary>
class _ShipEquipSlotItem : ListItem
{
	_ShipEquipIcon _iconDetail;
	private GameObject _objBusy;
	private GameObject _objFree;
	private Button _btnSelect;
	private Button _btnSelectFree;
	private GameObject _selectTag;

	public int Slot { get; private set; }
	public P_ShipEquip EquipInfo;

	Action<int> _onSelectEquip;
	public override void OnCreate()
	{
		_objBusy = transform.Find("Busy").gameObject;
		_objFree = transform.Find("Free").gameObject;
		_iconDetail = transform.Find("Busy").gameObject.AddBehaviour<_ShipEquipIcon>();
		_btnSelect = transform.Find<Button>("Busy", true);
		_btnSelectFree = transform.Find<Button>("Free/Button", true);
		_selectTag = transform.Find("Select").gameObject;
		// The Busy button reports only while equipment is fitted; the Free button reports for an
		// empty slot.
		_btnSelect.onClick.AddListener(() =>
		{
			if (EquipInfo != null)
			{
				if (_onSelectEquip != null)
				{
					_onSelectEquip(Slot);
				}
			}
		});
		_btnSelectFree.onClick.AddListener(() =>
		{
			if (_onSelectEquip != null)
			{
				_onSelectEquip(Slot);
			}
		});
	}

	/// <summary>
	/// index is the slot number, not the list position. A null equipInfo shows the Free state and
	/// leaves the icon as it was.
	/// </summary>
	public void Refresh(int index, P_ShipEquip equipInfo, Action<int> callback)
	{
		Slot = index;
		EquipInfo = equipInfo;
		_onSelectEquip = callback;
		_objBusy.SetActive(EquipInfo != null);
		_objFree.SetActive(EquipInfo == null);
		if (EquipInfo != null)
		{
			_iconDetail.Refresh(EquipInfo);
		}
	}

	public bool OnSelect(int index)
	{
		_selectTag.SetActive(Slot == index);
		return Slot == index;
	}

	/// <summary>
	/// Two empty values count as the same; otherwise both must be present with equal ue_id.
	/// </summary>
	public bool CheckSameEquip(P_ShipEquip equipInfo)
	{
		if (EquipInfo == null)
		{
			return equipInfo == null;
		}
		return equipInfo != null && EquipInfo.ue_id == equipInfo.ue_id;
	}
}

/// <summary>
/// Bag entry for one unattached equipment: clicking reports its ue_id, and OnSelect toggles its
/// highlight.
/// </summary>
class _ShipEquipToSelectItem : ListItem
{
	_ShipEquipIcon _iconDetail;
	private Button _btnSelect;
	private GameObject _selectTag;
	private GameObject _newTag;

	P_ShipEquip _equipInfo;
	public P_ShipEquip EquipInfo
	{
		get { return _equipInfo; }
	}
	Action<int> _onSelectEquip;

	public override void OnCreate()
	{
		_iconDetail = transform.gameObject.AddBehaviour<_ShipEquipIcon>();
		_btnSelect = transform.Find<Button>("Img_icon", true);
		_selectTag = transform.Find("Select").gameObject;
		_newTag = transform.Find("New").gameObject;
		_btnSelect.onClick.AddListener(() =>
		{
			if (_onSelectEquip != null)
			{
				_onSelectEquip(_equipInfo.ue_id);
			}
		});
	}

	/// <summary>
	/// Turns the new and select tags off, so a rebuilt list starts with nothing highlighted.
	/// </summary>
	public void Refresh(P_ShipEquip equipInfo, Action<int> onSelectEquip)
	{
		_equipInfo = equipInfo;
		_onSelectEquip = onSelectEquip;
		_iconDetail.Refresh(_equipInfo);
		_newTag.SetActive(false);
		_selectTag.SetActive(false);
	}

	public bool OnSelect(int ueId)
	{
		_selectTag.SetActive(_equipInfo.ue_id == ueId);
		return _equipInfo.ue_id == ueId;
	}
}

/// <summary>
/// Icon widget used by slots, bag items, the centre panel and the tip. The quality colour comes
/// from the config quality of e_id and model rather than the equipment's qua field. The sect sprite
/// and stars come from hid, and the gild marker shows when plating_id is above 0.
/// </summary>
class _ShipEquipIcon : JDBehaviour
{
	private Image _iconEquip;
	private Image _iconQua;
	private Image _sect;
	private Image _gild;
	private ShipEquipStar _star;

	private P_ShipEquip _equip;

	public override void Awake()
	{
		_iconEquip = transform.Find<Image>("Img_icon", true);
		_iconQua = transform.Find<Image>("Img_qua", true);
		_sect = transform.Find<Image>("Img_sect", true);
		_gild = transform.Find<Image>("Img_gild", true);
		_star = transform.Find("Star").gameObject.AddBehaviour<ShipEquipStar>();
	} 

	public void Refresh(P_ShipEquip equip)
	{
		_equip = equip;
		_iconEquip.sprite = Cfg.Equip.GetEquipIcon(equip.e_id, equip.model);
		_iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Equip.GetEquipQua(equip.e_id, equip.model));
		_sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(_equip.hid);
		_gild.gameObject.SetActive(_equip.plating_id > 0);
		_star.Refresh(_equip.hid);
	}
}
