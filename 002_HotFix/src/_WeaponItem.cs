/*
 * Shows one manufacturable equipment entry as a selectable tab button. Refresh fills the icon,
 * quality frame, name and free count from the config row, and hides the can-make marker when
 * locked. Select and Unselect swap the button sprite.
 */
using UnityEngine;
using UnityEngine.UI;
public class _WeaponItem : TabBtnBase
{
    private Image _imgIcon;
    private Image _imgQua;
    private Text _txtName;
    private Text _txtCount;
    private Button _btnShow;
    private GameObject _objLock;
    GameObject _canMake;

    public override void Awake()
    {
        _imgIcon = transform.Find<Image>("ImageIcon", true);
        _imgQua = transform.Find<Image>("ImageQua", true);
        _txtName = transform.Find<Text>("TextName", true);
        _txtCount = transform.Find<Text>("TextCount", true);
        _canMake = transform.Find("CanMake").gameObject;
        _btnShow = transform.GetComponent<Button>();
        _objLock = transform.Find("Lock").gameObject;
    }
    public void Refresh(cfg_manufactory info,bool locked)
    {
        _objLock.SetActive(locked);
        _imgIcon.sprite = Cfg.Equip.GetEquipIcon(info.eid);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(info.quality);
        _txtName.text = Cfg.Equip.GetEquipName(info.equipType, info.quality);
        _txtName.color = _ColorConfig.GetQuaColor(info.quality);
        // The count shows free equipment of this type and quality, prefixed with x.
        _txtCount.text = "x" + Singleton<ShipEquipInfo>.Instance.GetFreeShipEquipCount(info.equipType, info.quality);

        var need = Singleton<ShipEquipInfo>.Instance.NeedShowCanMakeRemind(info.eid);
        // A locked entry never shows the can-make marker, even when a reminder is due.
        _canMake.SetActive(need && !locked);
    }
    public override void Select()
    {
        // The sprite is loaded by resource path on every selection change.
        _btnShow.image.sprite =
            JDResources.Load<Sprite>("Button/btn_321") ;

    }

    public override void Unselect()
    {
        _btnShow.image.sprite =
            JDResources.Load<Sprite>("Button/btn_320");
    }
}
