/*
 * Binds the child widgets of one equipment slot and either shows a `P_ShipEquip` in it or resets
 * it to an empty slot. `Refresh` fills the icon, the quality tint, the sect sprite, the gild badge
 * and the stars, and `Clear` hides them again. The owning page calls one or the other for each
 * slot.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public class _BagResolveItem : BindTransform
{
    Image _icon;
    Image _qua;
    /// <summary>
    /// Public so the owning page can attach the click handler that opens the equipment picker.
    /// </summary>
    public Button _equip;
    Text _txtRefrom;
    Image _sect;
    Image _gild;
    ShipEquipStar _star;

    public _BagResolveItem(Transform trans) : base(trans)
    {
        _icon = trans.Find<Image>("Img_icon");
        _qua = trans.Find<Image>("Img_qua");
        _equip = trans.Find<Button>("Btn_change");
        _txtRefrom = trans.Find<Text>("Text");
        _sect = transform.Find<Image>("Img_sect");
        _gild = transform.Find<Image>("Img_gild");
        _star= transform.Find<GameObject>("Star").AddBehaviour<ShipEquipStar>();
    }

    public void Refresh(P_ShipEquip info)
    {
        _icon.gameObject.SetActive(true);
        _qua.gameObject.SetActive(true);

        // Quality comes from both `e_id` and `model`, and it only drives the tint colour.
        int qua = Cfg.Equip.GetEquipQua(info.e_id, info.model);

        _icon.sprite = Cfg.Equip.GetEquipIcon(info.id);
        _qua.color = _ColorConfig.GetQuaColorHSV(qua);

        _sect.sprite =  Cfg.EquipEnhance.GetEquipSectSpriteByHid(info.hid);
        // The gild badge is visible only when `plating_id` is positive, so 0 or a negative value
        // hides it.
        _gild.gameObject.SetActive(info.plating_id>0);
        _star.Refresh(info.hid);
    }

    public void Clear()
    {
        _icon.gameObject.SetActive(false);
        _qua.gameObject.SetActive(false);
        _equip.gameObject.SetActive(true);
        _txtRefrom.text = "";

        // Asks for the sect sprite of hid 0 so the previous equipment's sprite does not stay
        // behind.
        _sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(0);
        _gild.gameObject.SetActive(false);
        _star.gameObject.SetActive(false);
    }
}
