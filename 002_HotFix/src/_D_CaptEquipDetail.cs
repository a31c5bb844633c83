/*
 * Shows one piece of captain equipment and offers upgrade, equip or replace, and take-off actions
 * for it. Refresh stores the equipment record in _info, looks up its config row into _data and
 * hands both to the _CaptEquipReplaceItem view; the button handlers wired in OnCreate read those
 * two fields, so Refresh must run before any click. Upgrade and replace schedule this dialog's
 * close for the next frame and open the next dialog right away. Take-off closes the dialog only
 * from the completion callback of the take-off request.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_CaptEquipDetail : Dialog {

	/// <summary>
	/// Created in OnCreate over the "Main/Main" child; Refresh forwards the record and config row
	/// to it.
	/// </summary>
	private _CaptEquipReplaceItem _captEquip;

	private Button _btnLvUp;
	private Button _btnReplace;
	private Button _btnDown;

	private Text _upText;
	private Text _repalce;
	
	/// <summary>
	/// Config row found by _info.id in Refresh; the handlers read its slotType, and the upgrade
	/// handler passes it to GetNextQuaCdrEquip.
	/// </summary>
	private cfg_commander_equip _data;
	private P_CaptEquip _info;

	private Button _closeBtn;
	
	protected override void InitRef()
	{
		_btnLvUp = transform.Find<Button>("Main/Button/Btn_lvUp");
		_btnReplace = transform.Find<Button>("Main/Button/Btn_replace");
		_btnDown=transform.Find<Button>("Main/Button/Btn_down");
		
		_upText = transform.Find<Text>("Main/Button/Btn_lvUp/Text");
		_repalce = transform.Find<Text>("Main/Button/Btn_replace/Text");

		_closeBtn = transform.Find<Button>("CloseButton");
	}

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void OnCreate()
	{
		_captEquip = new _CaptEquipReplaceItem(transform.Find("Main/Main"));

		_btnLvUp.onClick.AddListener(delegate
		{
			// Close is only scheduled, so the upgrade dialog is opened in the same click while
			// this dialog still exists.
			_Scheduler.Instance.PerformInNextFrame(() => Close());
			DialogManager.Show<_D_CaptEquipReform>().OnShow(Cfg.CaptEquip.GetNextQuaCdrEquip(_data));
		});

		_btnReplace.onClick.AddListener(delegate
											{
												_Scheduler.Instance.PerformInNextFrame(() => Close());
												// An index of 0 means the item is not worn: the
												// put-on dialog gets the whole record, otherwise the
												// switch dialog is opened for this slot type and
												// index.
												if (_info.index == 0)
												{
													DialogManager.Show<_D_CaptEquipPutOn>().Refresh(_info);
												}
												else
												{
													DialogManager.Show<_D_Top_SwitchCaptWear>().OnShowBySlot(_data.slotType, _info.index);
												}
											});

		_btnDown.onClick.AddListener(delegate
		{
			// The index, slot type and id identify the worn item; the message and Close run only
			// inside the callback, not at click time.
			Singleton<CaptEquipInfo>.Instance.TakeOffCaptEquip(_info.index, _data.slotType, _info.id, () =>
			{
				MessageManager.Show(Lang.Get("卸下装备成功"));
				Close();
			});
		
		});

		_closeBtn.onClick.AddListener(Close);
	}

	public void Refresh(P_CaptEquip info)
	{
		_info = info;

		_data = Cfg.CaptEquip.GetData(info.id);

		_captEquip.Refresh(info, _data);

		/** 升级/改装  */
		if (_data.qua >= Singleton<CaptEquipInfo>.Instance.MaxQua())
		{
			// Upgrade is hidden at or above the quality cap. Every branch sets the button's
			// visibility, so a reused dialog never keeps the state of the previous item.
			_btnLvUp.gameObject.SetActive(false);
		}
		else if (Cfg.CaptEquip.IsGiftEquip(info.id))
		{
			// Gift equipment cannot be upgraded, even below the cap.
			_btnLvUp.gameObject.SetActive(false);
		}
		else
		{
			// Text, enabled flag and green sprite are set again on every refresh, so earlier
			// changes to the button do not carry over.
			_btnLvUp.gameObject.SetActive(true);
			_upText.text = Lang.Get("升级");

			_btnLvUp.enabled = true;
			_btnLvUp.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Green);
		}

		//是否将他装备上去了
		if (info.index == 0)
		{
			// The replace label and the take-off button follow the same index test as the replace
			// handler.
			_repalce.text = Lang.Get("装备_[动词]_");

			_btnDown.gameObject.SetActive(false);
		}
		else
		{
			_repalce.text = Lang.Get("更换");

			_btnDown.gameObject.SetActive(true);
		}
	}
}

public class _CaptEquipReplaceItem : BindTransform
{

	private Image _icon;
	private Image _qua;
	private Text _name;
	private Text _needLv;
	private Text _desc2;
	private Text _desc;
		
	/// <summary>
	/// Looks up all child widgets once, by path under the transform it is given.
	/// </summary>
	public _CaptEquipReplaceItem(Transform trans) : base(trans)
	{
		//Icon
		_icon = transform.Find<Image>("Icon/Img_icon");
		_qua = transform.Find<Image>("Icon/Img_qua");
		
		//name　等级
		_name = transform.Find<Text>("Text_name");
		_needLv = transform.Find<Text>("Text_needLv");
		_desc2 = transform.Find<Text>("Text/Text_desc2");

		//描述
		_desc = transform.Find<Text>("Text_desc");
	}

	public void Refresh(P_CaptEquip info,cfg_commander_equip data)
	{
		// Icon, quality tint and name colour all come from the config row; the record is passed in
		// but is not read here.
		_icon.sprite = Cfg.CaptEquip.GetCaptEquipSprite(data);
		_qua.color = _ColorConfig.GetQuaColorHSV(data.qua);

		_name.text = data.e_name;
		_name.color = _ColorConfig.GetQuaColor(data.qua);

		_needLv.text = string.Format(Lang.Get("穿戴等级：{0}"), data.need_lv);
		
		// The slot name is shown in brackets and coloured by quality.
		_desc.text = string.Format("[{0}]",Cfg.CaptEquip.GetCaptEquipSlotName(data.slotType));
		_desc.color = _ColorConfig.GetQuaColor(data.qua);
		

		// Two quality colours tell whether the player's level meets need_lv; reaching the level
		// exactly counts as meeting it.
		if (Uinfo.Instance.Player.Info.ulevel >= data.need_lv)
		{
			_needLv.color = _ColorConfig.GetQuaColor(2);
		}
		else
		{
			_needLv.color = _ColorConfig.GetQuaColor(5);
		}
		

		_desc2.text = data.Describe;
		
	}
}
