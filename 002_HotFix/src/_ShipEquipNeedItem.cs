/*
 * Shows one required material slot as empty, as a piece of equipment with its name, or as an item
 * with owned versus needed count. SetEmpty and each Refresh set at most one of _item and _equip
 * and clear the other. A click therefore opens the item source dialog for an item or an equipment
 * tip for equipment, and does nothing when the slot is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _ShipEquipNeedItem
{

	private Image _imgIcon;
	private Image _imgQua;
	private Image _imgNull;
	private Text _txtNum;
	private Button _btnTips;
	private Transform _transform;
	private P_Item _item;
	private P_ShipEquip _equip;
	private Image _sect;
	private ShipEquipStar _star;

	public _ShipEquipNeedItem (Transform t)
	{
		_transform = t;
		_imgIcon = _transform.Find<Image> ("ImageIcon");
		_imgQua = _transform.Find<Image> ("ImageQua");
		_imgNull = _transform.Find<Image> ("ImageNull");
		_txtNum = _transform.Find<Text>("Text");
		_btnTips = _transform.Find<Button>("");
		_sect = _transform.Find<Image>("Img_sect");
		_star = _transform.Find<GameObject>("Star").AddBehaviour<ShipEquipStar>();
		_btnTips.onClick.AddListener (() => {
			if (_item != null) {
				DialogManager.Show<_D_GetEquipItem>().OnShow (_item.id, _item.count);
			}
			if (_equip != null) {
				ItemHelper.ShowTip (100, _equip.id, _btnTips.transform, _equip.hid);
			}

		});
	}
	public void SetEmpty ()
	{
		_item = null;
		_equip = null;
		_imgIcon.gameObject.SetActive (false);
		_imgQua.gameObject.SetActive (false);
		_imgNull.gameObject.SetActive (true);
		_txtNum.text = "";
		// States that are not equipment reset the sect sprite and the stars with hid 0.
		_sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(0);
		_star.Refresh(0);
	}

	public void Refresh (P_ShipEquip equip)
	{
		_equip = equip;
		_item = null;
		_imgIcon.gameObject.SetActive (true);
		_imgQua.gameObject.SetActive (true);
		_imgNull.gameObject.SetActive (false);
		_imgIcon.sprite = Cfg.Equip.GetEquipIcon (equip.id);
		_imgQua.color = _ColorConfig.GetQuaColorHSV (Cfg.Equip.GetEquipQua (equip.id));
		_sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(equip.hid);
		_star.Refresh(equip.hid);
		
		string name = Cfg.Equip.GetEquipName (equip.id);
		string qua = _ColorConfig.GetQuaColorText (Cfg.Equip.GetEquipQua (equip.id));

		// The equipment name is wrapped in its quality colour tag.
		_txtNum.text = string.Format("<color={1}>{0}</color>",name, qua );
	}

	public void Refresh (P_Item item)
	{
		_item = item;
		_equip = null;
		_imgIcon.gameObject.SetActive (true);
		_imgQua.gameObject.SetActive (true);
		_imgNull.gameObject.SetActive (false);
		_imgIcon.sprite = Cfg.Item.GetItemIcon (item.id);
		_imgQua.color = _ColorConfig.GetQuaColorHSV (Cfg.Item.GetItemQua (item.id));

		long count = Uinfo.Instance.Bag.GetItemCount (item.id);
		// The owned count is green when it covers the need and red otherwise; for example, 4 owned
		// and 6 needed shows a red 4 followed by /6.
		string color = count >= item.count ? "#00ff00ff": "#ff0000ff";

		_txtNum.text = string.Format("<Color={2}>{0}</Color>/{1}",GLobal.NumFormat(count),GLobal.NumFormat(item.count),color);

		_sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(0);
		_star.Refresh(0);
    }
}
