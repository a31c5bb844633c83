/*
 * Shows one fleet chip in a list. OnCreate finds the child widgets once and hooks the icon's
 * button. Refresh must run before clicks or SetSelect matter, because it stores the chip and the
 * callback that both of them use. It then fills in the icon, the quality colour, the level and the
 * fleet badge.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


internal class _SelectFleetChipItem : ListItem
{
	public override void OnCreate()
	{
		_objSelect = UguiExtension.Find<GameObject>(transform, "Select", true);
		_icon = UguiExtension.Find<Image>(transform, "ImageIcon", true);
		_iconQua = UguiExtension.Find<Image>(transform, "ImageQua", true);
		_textLv = UguiExtension.Find<JDText>(transform, "TextLv", true);
		_imgFleetCornerBack = UguiExtension.Find<Image>(transform, "FleetBack", true);
		_textFleet = UguiExtension.Find<JDText>(transform, "FleetBack/FleetText", true);
		_btnSelect = UguiExtension.Find<Button>(transform, "ImageIcon", true);
		// The listener reads _info and _callback when clicked, so this one registration always
		// uses whatever Refresh stored last. Before any Refresh, a click does nothing.
		_btnSelect.onClick.AddListener(delegate()
		{
			if (_callback != null)
			{
				_callback(_info);
			}
		});
	}

	public void Refresh(P_FleetChipInfo info, P_FleetChipInfo selectInfo, Action<P_FleetChipInfo> callback)
	{
		_info = info;
		_callback = callback;
		// A null selectInfo means nothing is selected. Otherwise the item is highlighted when the
		// ids match.
		_objSelect.SetActive(selectInfo != null && info.id == selectInfo.id);
		_icon.sprite = Cfg.FleetChip.GetChipIcon(_info.chip_id);
		_iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.FleetChip.GetQuality(_info.chip_id));
		_textLv.text = Lang.Get("+{0}", new object[]
		{
			_info.lv
		});
		// A team_id above zero means the chip is assigned to a fleet. At zero or below, the badge
		// is hidden and its colour and text are left unchanged.
		_imgFleetCornerBack.gameObject.SetActive(_info.team_id > 0);
		if (_info.team_id > 0)
		{
			int qua = GameRules.TeamIdToQua(_info.team_id);
			_imgFleetCornerBack.color = _ColorConfig.GetQuaColorHSV(qua);
			_textFleet.text = Singleton<ShipYardInfo>.Instance.GetFleetNameOfPosByTeamId(_info.team_id);
		}
	}

	public void SetSelect(int id)
	{
		// Compares with the id from the last Refresh, so the highlight can change without
		// refilling the whole item.
		_objSelect.SetActive(_info.id == id);
	}

	
	private GameObject      _objSelect;
	private Image           _icon;
	private Image           _iconQua;
	private JDText          _textLv;
	private Image           _imgFleetCornerBack;
	private JDText          _textFleet;
	private Button          _btnSelect;
	private P_FleetChipInfo _info;
	private Action<P_FleetChipInfo> _callback;
}
