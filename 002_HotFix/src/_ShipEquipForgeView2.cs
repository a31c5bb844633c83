/*
 * Drives a panel that shows an equipment item to build or upgrade, its attribute gain, up to six
 * required materials and a forge button. Awake looks up the child widgets by path and wires the
 * button. A caller then fills the panel through RefreshNormal (recipe build or upgrade) or
 * RefreshEnchance (enhancement step). Both store the cost equipment, ship and slot that the click
 * handler later passes to EquipUpgrade. RefreshNeeds stores the parsed materials in _needItems,
 * and the click handler checks them with NeedItemEnough. A successful click plays a sound and a
 * 0.3 s effect before sending the upgrade.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _ShipEquipForgeView2 : JDBehaviour {
	[Tooltip("装备栏")]
	private Image _imgQua;
	private Image _imgIcon;
	private GameObject _eff;
	private Text _txtName;
	private Image _nameBg;
	private Text _txtAtk1;
	private Image _atkBg1;
	private Text _txtAtk2;
	private Image _atkBg2;
	private Button _btnForge;
	private Text _forgeText;
	private Text _note;
	private _ShipEquipNeedItem[] _weaponNeeds;
	private Image _sect;
	private ShipEquipStar _star;

	/// <summary>
	/// Set by RefreshNeeds on every refresh and read by NeedItemEnough on each click.
	/// </summary>
	private P_Item[] _needItems;
	private P_ShipEquip _costEquip;
	private int _shipId;
	private int _slot;

	/// <summary>
	/// RefreshNormal resets the name background to this width, and RefreshEnchance uses it as the
	/// minimum width.
	/// </summary>
	private int _defaultWidth = 250;

	private Dialog _dia;

	/// <summary>
	/// Current forge effect sequence; IsShowingEff uses it to drop clicks while it plays.
	/// </summary>
	private Sequence eff;

	public override void Awake() {
		base.Awake();
		_imgQua = transform.Find<Image>("Equip/ImageQua");
		_imgIcon = transform.Find<Image>("Equip/ImageIcon");
		_nameBg = transform.Find<Image>("Equip/Content/Img_nameBg");
		_txtName = transform.Find<Text>("Equip/Content/Img_nameBg/TextName");
		_atkBg1 = transform.Find<Image>("Equip/Content/Img_atkBg1");
		_txtAtk1 = transform.Find<Text>("Equip/Content/Img_atkBg1/TextAtk1");
		_atkBg2 = transform.Find<Image>("Equip/Content/Img_atkBg2");
		_txtAtk2 = transform.Find<Text>("Equip/Content/Img_atkBg2/TextAtk2");

		_btnForge = transform.Find<Button>("Button");
		_forgeText = transform.Find<Text>("Button/Text");

		_note = transform.Find<Text>("Text_note");

		_eff = transform.Find<GameObject>("Equip/PFB_button_unlock_01");
		// Kept hidden until ShowEffect toggles it on.
		_eff.SetActive(false);

		// Six fixed slots, matching the limit enforced in RefreshNeeds.
		_weaponNeeds = new _ShipEquipNeedItem[6] {
			new _ShipEquipNeedItem(transform.Find("Icon/01")),
			new _ShipEquipNeedItem(transform.Find("Icon/02")),
			new _ShipEquipNeedItem(transform.Find("Icon/03")),
			new _ShipEquipNeedItem(transform.Find("Icon/04")),
			new _ShipEquipNeedItem(transform.Find("Icon/05")),
			new _ShipEquipNeedItem(transform.Find("Icon/06"))
		};
		_sect = transform.Find<Image>("Equip/Img_sect");
		_star = transform.Find<GameObject>("Equip/Star").AddBehaviour<ShipEquipStar>();
		InitEvent();
	}

	public void InitEvent() {
		// Checks run in order: ignore the click during an effect, stop if materials are short
		// (NeedItemEnough has already shown a prompt), then choose the enhancement hid passed to
		// EquipUpgrade.
		_btnForge.onClick.AddListener(() => {
			if (IsShowingEff()) {
				return;
			}
			if (!NeedItemEnough()) {
				return;
			}
			// A null cost equipment means a new build, so hid 0 is sent with the null equipment.
			if (_costEquip == null) {
				AudioManager.Instace.PlaySound(AudioType.Effect, 128, 1, 0.4f, 0, 1, true);
				ShowEffect(() => { Singleton<ShipEquipInfo>.Instance.EquipUpgrade(_costEquip, 0, _shipId, _slot); });
				return;
			}
			// Purple-quality equipment must have an enhancement sect chosen; its hid is sent
			// instead of 0.
			if (Cfg.Equip.GetEquipQua(_costEquip.id) == Cfg.CaptEquip.PurpleQua) {
				var sect = Singleton<ShipEquipEnhanceInfo>.Instance.GetEnhancSectByEquip(_costEquip);
				if (sect == null) {
					throw new Exception("should select sect");
				}
				// At sect level 1 the player is asked to confirm, since the chosen direction
				// cannot be changed; the effect and request only start from the Yes callback.
				if (sect.lv == 1) {
					var d = Alert.YesNo(Lang.Get("选择强化方向后不可更改，是否继续?"));
					d.SetYesCallback(() => {
						AudioManager.Instace.PlaySound(AudioType.Effect, 128, 1, 0.4f, 0, 1, true);
						ShowEffect(() => {
							Singleton<ShipEquipInfo>.Instance.EquipUpgrade(_costEquip, sect.hid, _shipId, _slot);
						});
						d.Close();
					});
					return;
				} else {
					AudioManager.Instace.PlaySound(AudioType.Effect, 128, 1, 0.4f, 0, 1, true);
					ShowEffect(() => { Singleton<ShipEquipInfo>.Instance.EquipUpgrade(_costEquip, sect.hid, _shipId, _slot); });
				}
				return;
			}
			AudioManager.Instace.PlaySound(AudioType.Effect, 128, 1, 0.4f, 0, 1, true);
			ShowEffect(() => { Singleton<ShipEquipInfo>.Instance.EquipUpgrade(_costEquip, 0, _shipId, _slot); });
		});
	}

	/// <summary>
	/// Returns false before the first ShowEffect call, when no sequence exists.
	/// </summary>
	bool IsShowingEff() {
		if (eff == null) {
			return false;
		} else {
			return eff.IsPlaying();
		}
	}

	/// <summary>
	/// Replaces eff on each call. Turning the effect off then on restarts it, and the action runs
	/// only after the 0.3 s interval, so the request follows the visible effect.
	/// </summary>
	void ShowEffect(Action ac) {
		eff = DOTween.Sequence();
		eff.AppendCallback(() => {
			_eff.SetActive(false);
			_eff.SetActive(true);
		}).AppendInterval(0.3f).OnComplete(() => {
			ac();
		});
	}

	/// <summary>
	/// Gain shown is the target attribute minus the cost equipment's attribute. For example, 120
	/// against 90 gives "+30", and with no cost equipment the full value is shown.
	/// </summary>
	public void RefreshNormal(Dialog dia, P_ShipEquip costEquip, int eid, int shipId, int slot) {
		_eff.SetActive(false);

		_dia = dia;
		this._costEquip = costEquip;
		this._shipId = shipId;
		this._slot = slot;

		_sect.gameObject.SetActive(false);
		_star.gameObject.SetActive(false);

		cfg_manufactory recipe = Cfg.ShipEquip.GetData(eid);
		ExposedUI.Expose(new S_MakeEquipBtn(_btnForge, recipe));
		cfg_equip data = Cfg.Equip.GetEquipData(eid);
		_imgQua.color = _ColorConfig.GetQuaColorHSV(recipe.quality);
		_imgIcon.sprite = Cfg.Equip.GetEquipIcon(eid);
		_txtName.text = data.name;
		_txtName.color = _ColorConfig.GetQuaColor(recipe.quality);
		_atkBg2.gameObject.SetActive(false);
		int attributeInt;
		if (this._costEquip == null) {
			attributeInt = 0;
		} else {
			attributeInt = Cfg.Equip.GetEquipData(this._costEquip.id).GetAttribute();
		}
		_txtAtk1.text = data.GetFireDesc() + "+" + (data.GetAttribute() - attributeInt).ToString();
		// The name background goes back to the default width; both attack widgets get the text's
		// preferred width plus 105.
		_nameBg.rectTransform.sizeDelta = new Vector2(_defaultWidth, _nameBg.rectTransform.sizeDelta.y);
		_txtAtk1.rectTransform.sizeDelta = new Vector2(_txtAtk1.preferredWidth + 105, _txtAtk1.rectTransform.sizeDelta.y);
		_atkBg1.rectTransform.sizeDelta = new Vector2(_txtAtk1.preferredWidth + 105, _atkBg1.rectTransform.sizeDelta.y);

		string needItem = Cfg.ShipEquip.GetCost(eid);
		RefreshNeeds(needItem, costEquip);
		string str = string.Empty;
		// An empty fail message means all conditions pass and the button shows green; otherwise
		// the button is hidden and the note explains why.
		if (costEquip == null) {
			str = Singleton<ShipEquipInfo>.Instance.BuildWhiteConditionFailMsg(eid);
			_forgeText.text = Lang.Get("打造装备");
		} else {
			str = Singleton<ShipEquipInfo>.Instance.UpgradeConditionFailMsg(costEquip.id, costEquip.hid);
			_forgeText.text = Lang.Get("升级装备");
		}
		_note.text = str;
		if (string.IsNullOrEmpty(str)) {
			_btnForge.gameObject.SetActive(true);
			_btnForge.image.color = _ColorConfig.ButtonGreen;
		} else {
			_btnForge.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Ship and slot come from the equipment itself, so equipInfo must not be null.
	/// </summary>
	public void RefreshEnchance(Dialog dia, P_ShipEquip equipInfo, cfg_equip_enhance enhanceData) {
		_eff.SetActive(false);

		_dia = dia;
		this._costEquip = equipInfo;
		_shipId = equipInfo.uship_id;
		_slot = equipInfo.uship_slot;

		var data = Cfg.Equip.GetEquipData(enhanceData.id);
		_imgQua.color = _ColorConfig.GetQuaColorHSV(data.model);
		_imgIcon.sprite = Cfg.Equip.GetEquipIcon(data.id);
		_sect.gameObject.SetActive(true);
		_sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(enhanceData.hid);
		_star.Refresh(enhanceData.hid);

		_txtName.text = Cfg.Equip.GetEquipName(enhanceData.id, enhanceData.hid);
		_txtName.color = _ColorConfig.GetQuaColor(Cfg.Equip.GetEquipQua(enhanceData.id));
		_atkBg2.gameObject.SetActive(true);
		int attrInt;
		// Baseline comes from the enhancement table if already enhanced, else the base equipment
		// table; the shown gain is enhanceData's attribute minus it.
		if (Cfg.EquipEnhance.IsEquipEnhanced(equipInfo.hid)) {
			attrInt = Cfg.EquipEnhance.GetData(_costEquip.hid).GetAttribute();
		} else {
			attrInt = Cfg.Equip.GetEquipData(_costEquip.id).GetAttribute();
		}
		_txtAtk1.text = enhanceData.GetFireDesc() + "+" + (enhanceData.GetAttribute() - attrInt).ToString();
		_txtAtk2.text = enhanceData.desc_action;
		// Name background grows with the name. A 300-wide name gives 350, while a 150-wide name
		// keeps 250.
		float max = Mathf.Max(_defaultWidth, _txtName.preferredWidth + 50);
		_nameBg.rectTransform.sizeDelta = new Vector2(max, _nameBg.rectTransform.sizeDelta.y);
		_txtAtk1.rectTransform.sizeDelta = new Vector2(_txtAtk1.preferredWidth + 105, _txtAtk1.rectTransform.sizeDelta.y);
		_atkBg1.rectTransform.sizeDelta = new Vector2(_txtAtk1.preferredWidth + 105, _atkBg1.rectTransform.sizeDelta.y);
		_txtAtk2.rectTransform.sizeDelta = new Vector2(_txtAtk2.rectTransform.sizeDelta.x, _txtAtk2.rectTransform.sizeDelta.y);
		// Second background follows the second text's current width.
		_atkBg2.rectTransform.sizeDelta = new Vector2(_txtAtk2.rectTransform.sizeDelta.x, _atkBg2.rectTransform.sizeDelta.y);

		RefreshNeeds(enhanceData.needs, equipInfo);

		var str = Singleton<ShipEquipInfo>.Instance.UpgradeConditionFailMsg(equipInfo.id, equipInfo.hid);
		_note.text = str;
		if (string.IsNullOrEmpty(str)) {
			_btnForge.gameObject.SetActive(true);
			_btnForge.image.color = _ColorConfig.ButtonGreen;
		} else {
			_btnForge.gameObject.SetActive(false);
		}
		_forgeText.text = Lang.Get("升级装备");
	}

	/// <summary>
	/// Fills the first N slots and clears the rest. For example, four items refresh slots 0–3 and
	/// empty slots 4–5; more than six throws.
	/// </summary>
	private void RefreshNeeds(string needItem, P_ShipEquip equip = null) {
		_needItems = GlobalUtils.ParseItem(needItem);
		if (_needItems.Length > 6) {
			throw new Exception("weapon produce needitems count should <=6");
		}
		int i = 0;
		for (; i < _needItems.Length; i++) {
			_weaponNeeds[i].Refresh(_needItems[i]);
		}
		for (; i < 6; i++) {
			_weaponNeeds[i].SetEmpty();
		}
	}

	/// <summary>
	/// Stops at the first material whose required amount exceeds the bag count and offers a dialog
	/// to go obtain that item; returns true only if every material is covered.
	/// </summary>
	bool NeedItemEnough() {
		for (int i = 0; i < _needItems.Length; i++) {
			var item = _needItems[i];
			if (item.Num > Uinfo.Instance.Bag.GetItemCount(item.Id)) {
				var d = Alert.YesNo(Lang.Get("指挥官，您的打造物资不足，是否前往获取？"));
				d.SetYesCallback(() => {
					DialogManager.Show<_D_GetEquipItem>().OnShow(item.id, item.count);
					d.Close();
				});
				return false;
			}
		}
		return true;
	}
}
