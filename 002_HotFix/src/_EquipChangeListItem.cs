/*
 * Draws one row of the equipment change list. OnCreate finds the child widgets and attaches an
 * _EquipEnhanceTip and a ShipEquipStar behaviour, so it must run before Refresh. Refresh stores
 * the equipment, the click callback and the mode, redraws the row, then exposes an
 * S_EquipPutOnButton that wraps the confirm button for the given ship. Both the confirm button and
 * the "can make" button go to OnButtonClick, which passes the current equipment to the stored
 * callback. The _isJumpMake flag only decides which of the two buttons is visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _EquipChangeListItem : ListItem
{
    private Text _textEquipName;
    private Text _textProperty;
    private Image _imgIcon;
    private Button _btnConfirm;
    private P_ShipEquip _equip;
    private GameObject _tips;
    private Button _btnCanMake;
    private bool _isJumpMake = false;
    private JDText _txtTips;

    private _EquipEnhanceTip _enhanceTip;

    private Action<P_ShipEquip> _onClick;

    private Image _sect;
    private Image _gild;
    private ShipEquipStar _star;

    /// <summary>
    /// State is stored before UpdateUI, which reads _equip and _isJumpMake. A new
    /// S_EquipPutOnButton handle is created and exposed on every call.
    /// </summary>
    public void Refresh(P_ShipEquip equip, int shipId, Action<P_ShipEquip> onClick, bool isJumpMake = false)
    {
        _isJumpMake = isJumpMake;
        _equip = equip;
        _onClick = onClick;
        UpdateUI();

        var uiHandle = new S_EquipPutOnButton(_btnConfirm, _equip, shipId);
        ExposedUI.Expose(uiHandle);
    }

    /// <summary>
    /// Quality, icon and name are looked up by e_id together with model, and the quality sets the
    /// name colour. The gild marker appears only when plating_id is above 0, and the sect sprite
    /// and stars are keyed by hid.
    /// </summary>
    private void UpdateUI()
    {
        int qua = Cfg.Equip.GetEquipQua(_equip.e_id, _equip.model);
        _imgIcon.sprite = Cfg.Equip.GetEquipIcon(_equip.e_id, _equip.model);
        _textEquipName.text = Cfg.Equip.GetEquipName(_equip.e_id, _equip.model);
        _textEquipName.color = _ColorConfig.GetQuaColor(qua);
        _sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(_equip.hid);
        _gild.gameObject.SetActive(_equip.plating_id > 0);
        _star.Refresh(_equip.hid);
        _textProperty.text = Singleton<ShipEquipEnhanceInfo>.Instance.GetEquipDesc(_equip, false);
        _enhanceTip.Refresh(_equip);

        // In jump-make mode the tip and the make button replace the confirm button; otherwise the
        // reverse. The click behaviour is the same either way.
        if (_isJumpMake)
        {
            _tips.SetActive(true);
            _btnCanMake.gameObject.SetActive(true);
            _btnConfirm.gameObject.SetActive(false);
        }
        else
        {
            _tips.SetActive(false);
            _btnCanMake.gameObject.SetActive(false);
            _btnConfirm.gameObject.SetActive(true);
        }
    }

    public override void OnCreate()
    {
        _textEquipName = transform.Find<Text>("Name", true);
        _textProperty = transform.Find<Text>("Layout/Property", true);
        _enhanceTip = transform.Find<GameObject>("Layout/EnhanceTip", true).AddBehaviour<_EquipEnhanceTip>();
        _imgIcon = transform.Find<Image>("Icon", true);
        _tips = transform.Find<GameObject>("Tips",true);
        _txtTips = transform.Find<JDText>("Tips/Text", true);
        _btnCanMake = transform.Find<Button>("BtnCanMake", true);
        // The tip label does not depend on the equipment, so it is set once here rather than on
        // every Refresh.
        _txtTips.text = Lang.Get("可打造");
        _btnCanMake.onClick.AddListener(OnButtonClick);

        _btnConfirm = transform.Find<Button>("Button", true);
        _btnConfirm.onClick.AddListener(OnButtonClick);

        _sect = transform.Find<Image>("Img_sect", true);
        _gild = transform.Find<Image>("Img_gild", true);
        _star = transform.Find<GameObject>("Star", true).AddBehaviour<ShipEquipStar>();
    }

    private void OnButtonClick()
    {
        // The callback is stored as given by Refresh, so a null callback makes clicks do nothing.
        if (_onClick != null)
        {
            _onClick(_equip);
        }
    }
}
