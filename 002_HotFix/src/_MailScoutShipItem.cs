/*
 * Draws one ship slot of a fleet group. RefreshShipInfo writes the level, name, type icon and
 * troop percentage, then colours the name, background and bar by quality and sets the ship icon.
 * The constructor binds every child component, so the slot object must contain each named path.
 */
using UnityEngine;
using UnityEngine.UI;


public class _MailScoutShipItem : BindTransform
{
    private Text _txtName;
    private Text _txtSoldier;
    private Image _imgShipType;
    private Image _iconShip;
    private Image _imgBg;
    private Image _imgSlider;
    private Image _imgSoldier;

    private Slider _sliderSoldiers;

    public _MailScoutShipItem(Transform trans) : base(trans) {
        _txtName = transform.Find<Text>("_txtName");
        _imgShipType = transform.Find<Image>("ImageType");
        _txtSoldier = transform.Find<Text>("_sliderSoldiers/_txtSoldier");
        _iconShip = transform.Find<Image>("_iconShip");
        _imgBg = transform.Find<Image>("_imgBg");
        _imgSlider = transform.Find<Image>("_sliderSoldiers/Fill Area/_imgSlider");
        _imgSoldier = transform.Find<Image>("_sliderSoldiers/_imgSoldier");

        _sliderSoldiers = transform.Find<Slider>("_sliderSoldiers");
    }

    public void RefreshShipInfo(P_MailShipInfo info)
    {
        SetContent(info);
        SetColor(info);
    }

    private void SetContent(P_MailShipInfo info)
    {
        _txtName.text = Lang.Get("Lv.") + info.ship_lv.ToString() + " " + Cfg.Ship.GetShipName(info.ship_id);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(info.ship_id));
        // The percentage rounds up and is clamped to 0..100. For example, 1 of 300 gives 0.33,
        // shown as 1%, and 350 of 300 gives 100.
        var i = Mathf.Clamp(Mathf.CeilToInt((float)(100.0f * info.soldier / info.hp_max + 0.0f)), 0, 100);
        _txtSoldier.text = i.ToString() + "%";
        // At 100 the percentage text is swapped for the full-troops image.
        _txtSoldier.gameObject.SetActive(i < 100);
        _imgSoldier.gameObject.SetActive(i >= 100);
        _sliderSoldiers.value = i;
        
    }

    private void SetColor(P_MailShipInfo info)
    {
        _txtName.color = _ColorConfig.GetQuaColor(info.qua);
        _imgBg.color = _ColorConfig.GetLightQuaColorHSV(info.qua);
        _imgSlider.color = _ColorConfig.GetQuaColor(info.qua);
        _imgSoldier.color = _ColorConfig.GetLightQuaColorHSV(info.qua);
        _iconShip.sprite = Cfg.Ship.GetShipIcon(info.ship_id);
    }
}
