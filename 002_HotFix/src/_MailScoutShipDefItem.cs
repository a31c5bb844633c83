/*
 * Shows one harbor guard entry with a quality-coloured name, a level, a health slider and an icon.
 * Refresh stores the data and Show draws it, so Show needs a prior Refresh.
 */
using UnityEngine;
using UnityEngine.UI;


public class _MailScoutShipDefItem : ListItem
{
    private Image _image;
    private Image _imgIcon;
    private Text _txtName;
    private Text _txtLv;
    private Slider _sdrHp;
    private P_ShipYardMonst _info;

    public override void OnCreate()
    {
        _image = transform.Find<Image>("ButtonUpgrade/Image");
        _imgIcon = transform.Find<Image>("ButtonUpgrade/ImageIcon");
        _txtName = transform.Find<Text>("ButtonUpgrade/TextName");
        _txtLv = transform.Find<Text>("ButtonUpgrade/Text_LvNub");
        _sdrHp = transform.Find<Slider>("ButtonUpgrade/Slider");
    }

    public void Refresh(P_ShipYardMonst info)
    {
        _info = info;
        Show();
    }

    public void Show()
    {
        // The localized template takes the colour text as {0} and the quality number as {1}, so
        // the level shown in the name is the quality value.
        _txtName.text = string.Format(Lang.Get("<Color={0}>{1}级军港守卫</Color>"), _ColorConfig.GetShipDefQuaColorText(_info.qua), _info.qua);
        _txtLv.text = _info.ship_lv.ToString();
        // The cast to float avoids integer division, so 300 soldiers of a 1200 maximum gives 0.25.
        _sdrHp.value = (float)_info.soldier / _info.hp_max;
        _sdrHp.image.color = _ColorConfig.GetQuaColor(_info.qua);
        _image.color = _ColorConfig.GetQuaColorHSV(_info.qua);
        _imgIcon.sprite = Cfg.Ship.GetShipIconByString(_info.image);
    }
}
